// The host's part: registers the scenes and prefabs, loads the first scene, runs frames and reads the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

static class Program
{
	public const string FirstScene = "LanguageSelection";

	static string shownLevel, shownFont;
	static Dictionary<string, string> shownLabels = new Dictionary<string, string>();

	public static void Register()
	{
		Parts.Register();
		BattleScenes.Register();
		MenuScenes.Register();
	}

	static int Main(string[] args)
	{
		Register();
		Application.LoadLevel(FirstScene);
		Player.Frame();
		Print();
		string line;
		while (!Player.quitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			if (line == "quit") break;
			try
			{
				Run(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("! " + (e.InnerException ?? e).Message);
			}
			Print();
		}
		// The quit command, the end of input or the game's Application.Quit: the game's objects hear of it first.
		Player.Quit();
		Player.Reset();
		return 0;
	}

	static void Run(string line)
	{
		string[] w = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Length > w[0].Length ? line.Substring(w[0].Length).Trim() : "";
		switch (w[0])
		{
			case "wait": Player.Run(Num(w[1])); break;
			case "frame": for (int i = w.Length > 1 ? (int)Num(w[1]) : 1; i > 0; i--) Player.Frame(); break;
			case "key": Player.SetKey(Key(w[1]), true); Player.Frame(); break;
			case "keyup": Player.SetKey(Key(w[1]), false); Player.Frame(); break;
			case "tap": Player.SetKey(Key(w[1]), true); Player.Frame(); Player.SetKey(Key(w[1]), false); Player.Frame(); break;
			case "button": Player.SetButton(rest.EndsWith(" up") ? rest.Substring(0, rest.Length - 3) : rest, !rest.EndsWith(" up")); Player.Frame(); break;
			case "axis": Player.SetAxis(rest.Substring(0, rest.LastIndexOf(' ')), Num(rest.Substring(rest.LastIndexOf(' ') + 1))); Player.Frame(); break;
			case "gamepad": Player.joystickNames = rest.Length > 0 ? new[] { rest } : new string[0]; Player.Frame(); break;
			case "tilt": Player.acceleration = new Vector3(Num(w[1]), Num(w[2]), Num(w[3])); Player.Frame(); break;
			case "touch": Player.SetTouch(true, new Vector2(Num(w[1]), Num(w[2]))); Player.Frame(); break;
			case "untouch": Player.SetTouch(false, Input.mousePosition); Player.Frame(); break;
			case "click":
				Send(Find(rest), "OnPress", true);
				Send(Find(rest), "OnPress", false);
				Send(Find(rest), "OnClick", null);
				Player.Frame();
				break;
			case "press": Send(Find(rest), "OnPress", true); Player.Frame(); break;
			case "release": Send(Find(rest), "OnPress", false); Player.Frame(); break;
			case "call": Call(Find(w[1]), w[2], w.Length > 3 ? w[3] : null); Player.Frame(); break;
			case "type": Call(Find("TextboxManager"), "SetText", rest); Player.Frame(); break;
			case "show": shownLabels.Clear(); break;
			case "pause": Player.Pause(true); break;
			case "resume": Player.Pause(false); Player.Frame(); break;
			default: throw new ArgumentException("unknown command: " + w[0]);
		}
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	static KeyCode Key(string s) { return (KeyCode)Enum.Parse(typeof(KeyCode), s, true); }

	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null) throw new ArgumentException("no active object named " + name);
		return go;
	}

	static void Send(GameObject go, string method, object arg)
	{
		if (arg == null) go.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
	}

	// As a scene's button would: the named method on the object's components, with a number, text or named object's component argument.
	static void Call(GameObject go, string method, string arg)
	{
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			foreach (var m in mb.GetType().GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
			{
				var ps = m.GetParameters();
				if (m.Name != method || ps.Length != (arg == null ? 0 : 1)) continue;
				object[] a = arg == null ? new object[0] : new object[] { Convert(arg, ps[0].ParameterType) };
				if (a.Length == 1 && a[0] == null) continue;
				m.Invoke(mb, a);
				return;
			}
		}
		throw new ArgumentException("no method " + method + " on " + go.name);
	}

	static object Convert(string arg, Type t)
	{
		int i;
		float f;
		if (t == typeof(string)) return arg;
		if (t == typeof(int) && int.TryParse(arg, out i)) return i;
		if (t == typeof(float) && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		if (t == typeof(bool)) return arg == "true";
		if (t.IsEnum) return Enum.Parse(t, arg, true);
		// A component argument (e.g. a TournmentStructure): the named object's component, as an Inspector reference would give.
		if (typeof(Component).IsAssignableFrom(t) && GameObject.Find(arg) != null) return GameObject.Find(arg).GetComponent(t);
		return null;
	}

	// What the screen shows: scene changes and the active labels whose text changed since the last command.
	static void Print()
	{
		if (Application.loadedLevelName != shownLevel)
		{
			shownLevel = Application.loadedLevelName;
			Console.WriteLine("== scene " + shownLevel);
		}
		var now = new Dictionary<string, string>();
		foreach (UILabel label in (UILabel[])UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
		{
			if (!label.enabled || string.IsNullOrEmpty(label.text) || !Visible(label.transform)) continue;
			string key = Path(label.transform);
			now[key] = label.text;
			string old;
			if (!shownLabels.TryGetValue(key, out old) || old != label.text)
			{
				// The font the label draws with, when it is not the one of the label printed before.
				string font = label.bitmapFont != null && label.bitmapFont.replacement != null ? label.bitmapFont.replacement.name : "none";
				if (font != shownFont) Console.WriteLine("== font " + (shownFont = font));
				Console.WriteLine("  " + key + ": " + label.text.Replace("\n", " / "));
			}
		}
		shownLabels = now;
	}

	// A widget faded out by its own or a parent's alpha is not seen.
	static bool Visible(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			UIRect rect = t.GetComponent<UIRect>();
			if (rect != null && rect.alpha < 0.01f) return false;
		}
		return true;
	}

	static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}
}
