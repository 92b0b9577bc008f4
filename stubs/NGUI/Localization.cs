// Stand-in for NGUI 3.x Localization (reads the table Resources/Localization.csv shipped with the game).
using System.Collections.Generic;
using System.IO;
using System.Text;

public static class Localization
{
	static Dictionary<string, string[]> mDictionary;
	static string[] mLanguages;
	static int mIndex;

	public static string[] knownLanguages { get { Load(); return mLanguages; } }

	public static string language
	{
		get { Load(); return mLanguages[mIndex]; }
		set
		{
			Load();
			int i = System.Array.IndexOf(mLanguages, value);
			if (i >= 0) mIndex = i;
		}
	}

	public static string Get(string key)
	{
		Load();
		string[] row;
		if (key == null || !mDictionary.TryGetValue(key, out row)) return key;
		if (mIndex < row.Length && row[mIndex].Length > 0) return row[mIndex];
		return row.Length > 0 && row[0].Length > 0 ? row[0] : key;
	}

	static void Load()
	{
		if (mDictionary != null) return;
		mDictionary = new Dictionary<string, string[]>();
		mLanguages = new string[] { "English" };
		// Reads the table with System.IO from a Resources folder beside the program, where NGUI
		// loads it through Unity's Resources.Load. A missing file leaves only English and no keys,
		// so Get returns each key unchanged.
		string path = Path.Combine(System.AppContext.BaseDirectory, "Resources", "Localization.csv");
		if (!File.Exists(path)) return;
		List<List<string>> rows = ParseCsv(File.ReadAllText(path));
		if (rows.Count == 0) return;
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		for (int r = 1; r < rows.Count; r++)
		{
			List<string> row = rows[r];
			if (row[0].Length == 0) continue;
			mDictionary[row[0]] = row.GetRange(1, row.Count - 1).ToArray();
		}
	}

	static List<List<string>> ParseCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(field.ToString()); field.Length = 0; }
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				row.Add(field.ToString()); field.Length = 0;
				if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
				row = new List<string>();
			}
			else field.Append(c);
		}
		row.Add(field.ToString());
		if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
		return rows;
	}
}
