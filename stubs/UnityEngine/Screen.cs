// Stand-in for UnityEngine.Screen: a fixed 1024x768 screen.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width
		{
			get { return 1024; }
		}

		public static int height
		{
			get { return 768; }
		}

		public static float dpi
		{
			get { return 160f; }
		}

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
