// Stand-in for UnityEngine.Time: a simulated clock that the engine advances 1/30 s a frame (times
// timeScale for the scaled times), so runs repeat exactly.
namespace UnityEngine
{
	public static class Time
	{
		internal static double now;
		internal static double unscaledNow;
		internal static double fixedNow;
		internal static double levelLoadTime;
		internal static float delta;
		internal static float unscaledDelta;
		internal static bool inFixedStep;

		public static float timeScale { get; set; } = 1f;

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static int frameCount { get; internal set; }

		// In FixedUpdate these are the fixed step's, as in Unity.
		public static float deltaTime
		{
			get { return inFixedStep ? fixedDeltaTime : delta; }
		}

		public static float time
		{
			get { return (float)(inFixedStep ? fixedNow : now); }
		}

		public static float fixedTime
		{
			get { return (float)fixedNow; }
		}

		public static float unscaledDeltaTime
		{
			get { return unscaledDelta; }
		}

		public static float unscaledTime
		{
			get { return (float)unscaledNow; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)unscaledNow; }
		}

		public static float timeSinceLevelLoad
		{
			get { return (float)(now - levelLoadTime); }
		}

		internal static void Advance(float frameTime)
		{
			frameCount++;
			unscaledDelta = frameTime;
			unscaledNow += frameTime;
			delta = frameTime * timeScale;
			now += delta;
		}

		internal static void Reset()
		{
			now = unscaledNow = fixedNow = levelLoadTime = 0;
			delta = unscaledDelta = 0f;
			inFixedStep = false;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
