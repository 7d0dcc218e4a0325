namespace Samurai
{
	/// <summary>
	/// The managers that the download and web content code reaches from anywhere.
	/// </summary>
	public static class cScriptReferences
	{
		private static readonly cCpkManager g_CpkManager = new cCpkManager();
		private static readonly cHotFixManager g_HotFixManager = new cHotFixManager();
		private static readonly cLogSender g_LogSender = new cLogSender();
		private static readonly cNetworkStatusManager g_NetworkStatusManager = new cNetworkStatusManager();

		/// <summary>
		/// The one game manager; the index is kept for callers that name one.
		/// </summary>
		public static App.cGameManager GetGameManager(int index)
		{
			return App.cGameManager.GetInstance();
		}

		public static Network.cNetworkManager GetNetworkManager()
		{
			return Network.cNetworkManager.GetInstance();
		}

		public static App.cResourceManager GetResourceManager()
		{
			return App.cResourceManager.GetInstance();
		}

		public static cCpkManager GetCpkManager()
		{
			return g_CpkManager;
		}

		public static cHotFixManager GetHotFixManager()
		{
			return g_HotFixManager;
		}

		public static cLogSender GetLogSender()
		{
			return g_LogSender;
		}

		public static cNetworkStatusManager GetNetworkStatusManager()
		{
			return g_NetworkStatusManager;
		}
	}
}
