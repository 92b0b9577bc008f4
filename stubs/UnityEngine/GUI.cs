// Stand-in for Unity 4's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle): nothing drawn, labels recorded for the host.
namespace UnityEngine
{
	public class GUI
	{
		public static void Label(Rect position, string text, GUIStyle style) { Player.guiLabels.Add(text); }

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
		{
			if (Player.guiSliderValue == null) return value;
			float v = Mathf.Clamp(Player.guiSliderValue.Value, Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
			Player.guiSliderValue = null;
			return v;
		}
	}

	public class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { Player.guiLabels.Add(text); }

		/// <summary>
		/// True only when Player.guiClick equals this text, which is then cleared; Unity returns
		/// true on a mouse click over the button.
		/// </summary>
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			Player.guiLabels.Add(text);
			if (Player.guiClick != text) return false;
			Player.guiClick = null;
			return true;
		}

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }

		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}

	public sealed class GUILayoutOption { }

	public class GUIStyle { }

	public class GUISkin : Object
	{
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle horizontalSlider { get; set; } = new GUIStyle();
		public GUIStyle horizontalSliderThumb { get; set; } = new GUIStyle();
	}
}
