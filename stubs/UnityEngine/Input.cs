// Stand-in for UnityEngine.Input, KeyCode and Touch (Unity 4 engine; no device here): the host presses through Player.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal class Edges<T>
		{
			public HashSet<T> held = new HashSet<T>(), down = new HashSet<T>(), up = new HashSet<T>();
			HashSet<T> pendDown = new HashSet<T>(), pendUp = new HashSet<T>();

			public void Set(T k, bool d)
			{
				if (d && held.Add(k)) pendDown.Add(k);
				if (!d && held.Remove(k)) pendUp.Add(k);
			}

			public void Begin()
			{
				down = pendDown; up = pendUp;
				pendDown = new HashSet<T>(); pendUp = new HashSet<T>();
			}
		}

		internal static Edges<KeyCode> keys = new Edges<KeyCode>();
		internal static Edges<string> buttons = new Edges<string>();
		internal static Edges<int> mouse = new Edges<int>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Vector2 pointer;
		static Touch touch;
		static bool touchActive, touchPresent, touchEndNext;

		internal static void BeginFrame()
		{
			keys.Begin();
			buttons.Begin();
			mouse.Begin();
			// The single touch follows mouse button 0 and the pointer, with at most one touch at a
			// time; a desktop Unity player reports no touches from the mouse.
			touch.deltaPosition = pointer - touch.position;
			touch.position = pointer;
			touchPresent = true;
			if (mouse.down.Contains(0))
			{
				touchActive = true;
				touchEndNext = !mouse.held.Contains(0);
				touch.phase = TouchPhase.Began;
				touch.deltaPosition = Vector2.zero;
			}
			else if (touchActive && (mouse.up.Contains(0) || touchEndNext))
			{
				touchActive = touchEndNext = false;
				touch.phase = TouchPhase.Ended;
			}
			else if (touchActive) touch.phase = touch.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
			else touchPresent = false;
		}

		internal static void Reset()
		{
			keys = new Edges<KeyCode>();
			buttons = new Edges<string>();
			mouse = new Edges<int>();
			axes.Clear();
			pointer = Vector2.zero;
			touch = new Touch();
			touchActive = touchPresent = touchEndNext = false;
		}

		public static bool GetKeyDown(KeyCode key) { return keys.down.Contains(key); }

		public static bool GetKeyUp(KeyCode key) { return keys.up.Contains(key); }

		// By key name: the game reads the pad's buttons as "joystick 1 button N".
		public static bool GetKey(string name) { return buttons.held.Contains(name); }

		/// <summary>
		/// An unknown key name gives false here, while Unity throws for a name it does not know.
		/// </summary>
		public static bool GetKeyDown(string name) { return buttons.down.Contains(name); }

		/// <summary>
		/// An unknown axis name gives 0 here, while Unity throws; values come exactly as the host
		/// set them, with no sensitivity or gravity smoothing.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static bool anyKeyDown { get { return keys.down.Count > 0 || buttons.down.Count > 0 || mouse.down.Count > 0; } }

		public static Vector3 mousePosition { get { return pointer; } }

		public static bool GetMouseButton(int button) { return mouse.held.Contains(button); }

		public static bool GetMouseButtonDown(int button) { return mouse.down.Contains(button); }

		public static bool GetMouseButtonUp(int button) { return mouse.up.Contains(button); }

		public static int touchCount { get { return touchPresent ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			if (index != 0 || !touchPresent) throw new System.ArgumentException("Index out of bounds.");
			return touch;
		}

		public static Vector3 acceleration { get { return Player.acceleration; } }

		public static string[] GetJoystickNames() { return Player.joystickNames; }
	}

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Home = 278
	}
}
