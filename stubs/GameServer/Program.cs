// Stand-in for the game's servers (auth, game and CDN): serves HTTP on 127.0.0.1 for the game client.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace GameServer
{
	/// <summary>
	/// Settings: the port is the first argument, else SAMURAI_SERVER_PORT, else 8400 (the port the
	/// client's cServerSettings uses when SAMURAI_SERVER_URL is not set). The CDN files are served
	/// from the folder given as second argument, else SAMURAI_CDN_DIR, else the "cdn" folder that ships beside the program.
	/// </summary>
	public static class Program
	{
		public const int DefaultPort = 8400;

		public static int Main(string[] args)
		{
			int port = DefaultPort;
			string portSetting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SAMURAI_SERVER_PORT");
			if (!string.IsNullOrEmpty(portSetting) && !int.TryParse(portSetting, out port))
			{
				Console.Error.WriteLine("usage: GameServer [PORT [CDN_FOLDER]]");
				return 2;
			}
			string cdnFolder = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("SAMURAI_CDN_DIR");
			if (string.IsNullOrEmpty(cdnFolder))
				cdnFolder = Path.Combine(AppContext.BaseDirectory, "cdn");

			GameApi api = new GameApi(Path.GetFullPath(cdnFolder));
			int multiplayPort;
			if (!int.TryParse(Environment.GetEnvironmentVariable("SAMURAI_MULTIPLAY_PORT"), out multiplayPort))
				multiplayPort = 8402;
			new MultiplayServer(api, multiplayPort);
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Console.WriteLine("game server stand-in on http://127.0.0.1:" + port + "/, CDN files from " + Path.GetFullPath(cdnFolder));
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				try
				{
					Serve(api, context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
				}
			}
		}

		public static void Serve(GameApi api, HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			GameApi.Reply reply = api.Handle(request.HttpMethod, request.Url.AbsolutePath, request.Url.Query, request.Headers["Host"], request.Headers["Authorization"], body);
			Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + reply.status);
			context.Response.StatusCode = reply.status;
			// Each answer closes its connection: the listener resets a kept one once it has been idle for 15 s, which a request sent then would meet.
			context.Response.KeepAlive = false;
			context.Response.ContentType = reply.contentType;
			context.Response.ContentLength64 = reply.body.Length;
			context.Response.OutputStream.Write(reply.body, 0, reply.body.Length);
			context.Response.Close();
		}
	}
}
