using System;

namespace Samurai.Network
{
	/// <summary>
	/// Addresses of the servers the client talks to.
	/// One setting gives them all: the environment variable SAMURAI_SERVER_URL, the base address of
	/// the game's server (for example "http://127.0.0.1:8400/"). Auth and Game are that address, the
	/// CDN is its "cdn/" folder and banners the CDN's "banner/" folder; chat and multiplay use its host
	/// with the ports SAMURAI_CHAT_PORT and SAMURAI_MULTIPLAY_PORT. Without the variable the address
	/// is this machine, port 8400.
	/// </summary>
	public static class cServerSettings
	{
		public const string SERVER_URL_VARIABLE = "SAMURAI_SERVER_URL";
		public const string CHAT_PORT_VARIABLE = "SAMURAI_CHAT_PORT";
		public const string MULTIPLAY_PORT_VARIABLE = "SAMURAI_MULTIPLAY_PORT";
		public const string DEFAULT_SERVER_URL = "http://127.0.0.1:8400/";
		public const int DEFAULT_CHAT_PORT = 8401;
		public const int DEFAULT_MULTIPLAY_PORT = 8402;

		private static string serverURL
		{
			get
			{
				string url = Environment.GetEnvironmentVariable(SERVER_URL_VARIABLE);
				if (string.IsNullOrEmpty(url))
				{
					url = DEFAULT_SERVER_URL;
				}
				return url.EndsWith("/") ? url : url + "/";
			}
		}

		private static int portSetting(string variable, int defaultPort)
		{
			int port;
			return int.TryParse(Environment.GetEnvironmentVariable(variable), out port) ? port : defaultPort;
		}

		public static string authURL { get { return serverURL; } }

		public static string gameURL { get { return serverURL; } }

		public static string cdnURL { get { return serverURL + "cdn/"; } }

		public static string bannerURL { get { return cdnURL + "banner/"; } }

		public static string chatIP { get { return new Uri(serverURL).Host; } }

		public static int chatPort { get { return portSetting(CHAT_PORT_VARIABLE, DEFAULT_CHAT_PORT); } }

		public static string multiplayIP { get { return new Uri(serverURL).Host; } }

		public static int multiplayPort { get { return portSetting(MULTIPLAY_PORT_VARIABLE, DEFAULT_MULTIPLAY_PORT); } }

		/// <summary>
		/// Host part of an address written "host:port", as the game status gives the chat server.
		/// </summary>
		public static string GetIP(string address)
		{
			if (string.IsNullOrEmpty(address))
			{
				return chatIP;
			}
			int colon = address.LastIndexOf(':');
			return (colon < 0) ? address : address.Substring(0, colon);
		}

		/// <summary>
		/// Port part of an address written "host:port"; the chat port setting when there is none.
		/// </summary>
		public static int GetPort(string address)
		{
			int port;
			if (!string.IsNullOrEmpty(address))
			{
				int colon = address.LastIndexOf(':');
				if (colon >= 0 && int.TryParse(address.Substring(colon + 1), out port))
				{
					return port;
				}
			}
			return chatPort;
		}
	}
}
