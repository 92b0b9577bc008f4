// Stand-in for UnityEngine.PlayerPrefs (Unity 4 engine): kept in the text file Player.prefsFile, written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static bool loaded;
		static Dictionary<string, object> values = new Dictionary<string, object>();

		static Dictionary<string, object> Values
		{
			get
			{
				if (!loaded) Load();
				return values;
			}
		}

		static void Load()
		{
			loaded = true;
			values.Clear();
			if (!File.Exists(Player.prefsFile)) return;
			foreach (string line in File.ReadAllLines(Player.prefsFile))
			{
				string[] f = line.Split('\t');
				if (f.Length != 3) continue;
				string key = Unescape(f[1]), v = Unescape(f[2]);
				if (f[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (f[0] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
				else values[key] = v;
			}
		}

		static void Write()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values)
			{
				string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : string.Format(CultureInfo.InvariantCulture, "{0}", kv.Value);
				sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(Player.prefsFile));
			if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(Player.prefsFile, sb.ToString());
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Each Set writes the whole file at once, so a value lasts even without Save, unlike
			// Unity, which keeps changes in memory until Save or quit.
			Write();
		}

		public static void SetInt(string key, int value) { Set(key, value); }

		public static void SetFloat(string key, float value) { Set(key, value); }

		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		/// <summary>
		/// Every change has already been written, so Save only rewrites the file, and does nothing
		/// until a read or a write has loaded it.
		/// </summary>
		public static void Save() { if (loaded) Write(); }
	}
}
