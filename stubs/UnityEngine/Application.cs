// Stand-in for UnityEngine.Application, Screen, Debug and RuntimePlatform (Unity 4 engine; no engine here; Debug output is dropped).
namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";

		public static RuntimePlatform platform { get { return Player.platform; } }

		public static void LoadLevel(string name) { Player.LoadLevel(name, false); }

		public static void LoadLevelAdditive(string name) { Player.LoadLevel(name, true); }

		/// <summary>
		/// Does nothing here; Unity hands the URL to the system to open.
		/// </summary>
		public static void OpenURL(string url) { }

		public static void Quit() { Player.quitRequested = true; }
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1, WindowsEditor = 7, IPhonePlayer = 8, Android = 11
	}

	public static class Screen
	{
		public static int width { get; set; } = 800;

		public static int height { get; set; } = 480;
	}

	public static class Debug
	{
		public static void Log(object message) { }

		public static void LogWarning(object message) { }

		public static void DrawLine(Vector3 start, Vector3 end) { }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}
}
