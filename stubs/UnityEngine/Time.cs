// Stand-in for UnityEngine.Time (Unity 4 engine; no engine here): game time follows timeScale, real time does not.
namespace UnityEngine
{
	public static class Time
	{
		internal static double gameTime, realTime;
		internal static bool inFixedStep;
		static float delta, unscaledDelta, scale = 1f;

		public static float time { get { return (float)gameTime; } }

		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : delta; } }

		public static float unscaledDeltaTime { get { return unscaledDelta; } }

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float realtimeSinceStartup { get { return (float)realTime; } }

		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float frame)
		{
			frameCount++;
			unscaledDelta = frame;
			delta = frame * scale;
			// Real time moves by the set frame length, not by the wall clock as in Unity.
			realTime += frame;
			gameTime += delta;
		}

		internal static void Reset()
		{
			gameTime = realTime = 0;
			inFixedStep = false;
			delta = unscaledDelta = 0f;
			scale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
