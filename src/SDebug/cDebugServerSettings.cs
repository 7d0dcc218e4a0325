using System.Collections;
using System.Collections.Generic;
using Samurai.Network;

namespace Samurai
{
	namespace SDebug
	{
		/// <summary>
		/// Server list of the debug entry menu. Until Resources/DebugServerSettings overrides them,
		/// every address is the one the game's server settings give, one entry per server type.
		/// </summary>
		public class cDebugServerSettings
		{
			public Dictionary<string, ArrayList> serverlist;

			public string custom_auth_url = cServerSettings.authURL;
			public string custom_game_url = cServerSettings.gameURL;
			public string custom_cdn_url = cServerSettings.cdnURL;
			public string custom_banner_url = cServerSettings.bannerURL;
			public string custom_chat_ip = cServerSettings.chatIP;
			public string custom_multiplay_ip = cServerSettings.multiplayIP;

			public bool usedDummyToken;
			public string dummyToken = string.Empty;
			public bool usedDummyCDN;
			public string dummyCDNversion = string.Empty;
			public bool usedDummyApp;
			public string dummyAppversion = string.Empty;
			public bool offline_mode;

			public cDebugServerSettings()
			{
				serverlist = new Dictionary<string, ArrayList>() {
					{ "auth",      new ArrayList() { custom_auth_url } },
					{ "game",      new ArrayList() { custom_game_url } },
					{ "cdn",       new ArrayList() { custom_cdn_url } },
					{ "banner",    new ArrayList() { custom_banner_url } },
					{ "chat",      new ArrayList() { custom_chat_ip } },
					{ "multiplay", new ArrayList() { custom_multiplay_ip } },
				};
			}
		}
	}
}
