// Stand-in for the Unity player itself: the host's API (scenes, resources, input, frames) and the frame loop.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static partial class Player
	{
		public static float frameTime = 1f / 30f;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool throwErrors;
		public static bool quitRequested;
		public static int unloadCount;
		public static string guiClick;
		public static float? guiSliderValue;
		public static List<string> guiLabels = new List<string>();
		public static List<string> javaCalls = new List<string>();
		public static Vector3 acceleration;
		public static string[] joystickNames = new string[0];

		static string prefs = Environment.GetEnvironmentVariable("BOTS_PREFS") ?? Path.Combine(Path.GetTempPath(), "bots_prefs.txt");

		public static string prefsFile
		{
			get { return prefs; }
			set { prefs = value; PlayerPrefs.loaded = false; }
		}

		internal static event Action<float> FixedStepHook;
		internal static event Action FrameHook;
		internal static event Action ResetHook;

		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		// How each asset was built, so that a level load can load it fresh (ProcessLoads).
		static Dictionary<Object, Func<GameObject>> builders = new Dictionary<Object, Func<GameObject>>(ReferenceEqualityComparer.Instance);
		static bool inFrame;
		static double fixedAccum;

		public static void Reset()
		{
			loads.Clear();
			destroyQueue.Clear();
			timedDestroys.Clear();
			buildDepth = 0;
			assetDepth = 0;
			foreach (MonoBehaviour b in pending) b._pending = false;
			pending.Clear();
			foreach (GameObject go in objects.ToArray())
				if (!go._destroyed && (object)go._transform._parent == null) DestroyNow(go);
			objects.Clear();
			MonoBehaviour.invokes.Clear();
			MonoBehaviour.coroutines.Clear();
			scenes.Clear();
			resources.Clear();
			builders.Clear();
			Time.Reset();
			Input.Reset();
			fixedAccum = 0;
			Screen.width = 800;
			Screen.height = 480;
			RenderSettings.fogColor = Color.white;
			RenderSettings.skybox = null;
			Application.loadedLevelName = "";
			PlayerPrefs.loaded = false;
			frameTime = 1f / 30f;
			platform = RuntimePlatform.Android;
			quitRequested = false;
			unloadCount = 0;
			guiClick = null;
			guiSliderValue = null;
			guiLabels.Clear();
			javaCalls.Clear();
			acceleration = Vector3.zero;
			joystickNames = new string[0];
			if (ResetHook != null) ResetHook();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void RegisterResource(string path, Object asset)
		{
			path = path.Replace('\\', '/');
			string ext = Path.GetExtension(path);
			if (ext.Length > 0 && ext.Length < 6) path = path.Substring(0, path.Length - ext.Length);
			resources[path] = asset;
		}

		public static void Build(Action build)
		{
			buildDepth++;
			try { build(); }
			finally { buildDepth--; }
			if (buildDepth > 0) return;
			List<MonoBehaviour> list = new List<MonoBehaviour>(pending);
			pending.Clear();
			list.Sort((a, b) => a._id.CompareTo(b._id));
			foreach (MonoBehaviour b in list) b._pending = false;
			foreach (MonoBehaviour b in list) Refresh(b);
		}

		public static GameObject MakeAsset(Func<GameObject> build)
		{
			GameObject asset;
			assetDepth++;
			try { asset = build(); }
			finally { assetDepth--; }
			builders[asset] = build;
			return asset;
		}

		public static void Frame()
		{
			if (inFrame) throw new InvalidOperationException("Player.Frame called inside a frame");
			inFrame = true;
			try
			{
				ProcessLoads();
				Input.BeginFrame();
				Time.Advance(frameTime);
				fixedAccum += Time.deltaTime;
				// Fixed steps catch up on all the time owed, with no cap like Unity's
				// Time.maximumDeltaTime. The 1e-6 slack lets a step run when float error leaves
				// the total a hair short of fixedDeltaTime.
				while (Time.timeScale > 0f && fixedAccum >= Time.fixedDeltaTime - 1e-6)
				{
					fixedAccum -= Time.fixedDeltaTime;
					StartPending();
					Time.inFixedStep = true;
					try
					{
						Each("FixedUpdate");
						if (FixedStepHook != null) FixedStepHook(Time.fixedDeltaTime);
					}
					finally { Time.inFixedStep = false; }
				}
				StartPending();
				Each("Update");
				MonoBehaviour.RunInvokes();
				MonoBehaviour.RunCoroutines();
				Each("LateUpdate");
				if (FrameHook != null) FrameHook();
				guiLabels.Clear();
				// OnGUI runs just once per frame here, with no GUI event behind it, while Unity
				// calls it one or more times per frame: for layout, for repaint and for each input
				// event.
				Each("OnGUI");
				FlushDestroy();
				ProcessLoads();
			}
			finally { inFrame = false; }
		}

		public static void Run(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / frameTime - 1e-4);
			for (int i = 0; i < n; i++) Frame();
		}

		public static void SetKey(KeyCode key, bool down) { Input.keys.Set(key, down); }

		public static void SetButton(string name, bool down) { Input.buttons.Set(name, down); }

		public static void SetAxis(string name, float value) { Input.axes[name] = value; }

		public static void SetTouch(bool down, Vector2 position)
		{
			Input.pointer = position;
			Input.mouse.Set(0, down);
		}

		// The app quitting, or going to the background and back: the game's objects hear of it first, as Unity tells them.
		public static void Quit() { SendToAll("OnApplicationQuit", null, false); }

		public static void Pause(bool paused) { SendToAll("OnApplicationPause", paused, true); }

		internal static void SendToAll(string method, object arg, bool hasArg)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go._destroyed && go.activeInHierarchy) SendMessageTo(go, method, arg, hasArg);
		}

		static void StartPending()
		{
			foreach (MonoBehaviour b in Running())
			{
				if (!b._onEnabled || b._started) continue;
				b._started = true;
				Send(b, "Start");
			}
		}

		static void Each(string method)
		{
			foreach (MonoBehaviour b in Running())
				if (b._onEnabled && b._started) Send(b, method);
		}

		static List<MonoBehaviour> Running()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				if (go._destroyed) continue;
				foreach (Component c in go._components)
				{
					MonoBehaviour b = c as MonoBehaviour;
					if ((object)b != null && b._onEnabled) list.Add(b);
				}
			}
			return list;
		}
	}
}
