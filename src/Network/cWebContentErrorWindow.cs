namespace Samurai
{
	/// <summary>
	/// The window that a web content shows while it loads and when loading fails.
	/// </summary>
	public static class cWebContentErrorWindow
	{
		private static bool g_isShow;

		public static bool isShow { get { return g_isShow; } }

		public static void Create(int type)
		{
			g_isShow = true;
		}

		public static void Destroy()
		{
			g_isShow = false;
		}
	}
}
