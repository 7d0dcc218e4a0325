// Stand-in for Unity's engine: Screen, a fixed 1280x720 display that keeps the resolution it is given (a size of 0 changes nothing), and SleepTimeout.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 1280;

		public static int height { get; private set; } = 720;

		public static float dpi
		{
			get { return 320f; }
		}

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		// A size of 0 (none given) leaves the display as it is.
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			if (width <= 0 || height <= 0)
				return;
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
