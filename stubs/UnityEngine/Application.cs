// Stand-in for UnityEngine.Application, Screen, Debug and RuntimePlatform (Unity 4 engine; no engine here).
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";

		public static RuntimePlatform platform { get { return Player.platform; } }

		public static bool isEditor { get { return Player.platform == RuntimePlatform.WindowsEditor || Player.platform == RuntimePlatform.OSXEditor; } }

		public static bool isPlaying { get { return true; } }

		public static void LoadLevel(string name) { Player.LoadLevel(name, false); }

		public static void LoadLevelAdditive(string name) { Player.LoadLevel(name, true); }

		public static void OpenURL(string url) { Player.lastUrl = url; }

		public static void Quit() { Player.quitRequested = true; }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public static class Screen
	{
		public static int width { get; set; } = 800;

		public static int height { get; set; } = 480;
	}

	public static class Debug
	{
		static void Write(string kind, object message)
		{
			if (Player.verbose) Console.Error.WriteLine(kind + (message == null ? "Null" : message.ToString()));
		}

		public static void Log(object message) { Write("", message); }

		public static void Log(object message, Object context) { Write("", message); }

		public static void LogWarning(object message) { Write("Warning: ", message); }

		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }

		public static void LogError(object message) { Write("Error: ", message); }

		public static void LogError(object message, Object context) { Write("Error: ", message); }

		public static void LogException(Exception exception) { Write("Exception: ", exception); }

		public static void DrawLine(Vector3 start, Vector3 end) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

		public static void DrawRay(Vector3 start, Vector3 dir) { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}
}
