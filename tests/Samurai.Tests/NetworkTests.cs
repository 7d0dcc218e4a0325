using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Samurai.App;
using Samurai.Network;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The game's requests: a CDN file that fails, from the start against the server stand-in, and a
	/// reply without OK through cNetworkManager and cNetworkRequest from an HTTP listener on this machine,
	/// with the engine's frames stepped until the request is done.
	/// </summary>
	public class NetworkTests
	{
		/// <summary>Answers every request with one reply.</summary>
		sealed class LocalServer : IDisposable
		{
			readonly HttpListener m_listener = new HttpListener();
			public readonly int port;

			public LocalServer(string reply)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				m_listener.Start();
				byte[] body = Encoding.UTF8.GetBytes(reply);
				new Thread(() =>
				{
					while (m_listener.IsListening)
					{
						try
						{
							HttpListenerContext context = m_listener.GetContext();
							context.Response.OutputStream.Write(body, 0, body.Length);
							context.Response.Close();
						}
						catch (Exception)
						{
						}
					}
				}) { IsBackground = true }.Start();
			}

			public void Dispose()
			{
				m_listener.Close();
			}
		}

		sealed class Host : aMb
		{
		}

		static cNetworkManager Manager(LocalServer server)
		{
			UnityEngine.Player.dataFolder = Path.Combine(Path.GetTempPath(), "SamuraiNetworkTests");
			Environment.SetEnvironmentVariable(cServerSettings.SERVER_URL_VARIABLE, "http://127.0.0.1:" + server.port + "/");
			if (cResourceManager.GetInstance() == null)
				new cResourceManager(false, null);
			return new cNetworkManager(new GameObject("network test").AddComponent<Host>());
		}

		static void Run(cNetworkManager manager, cNetworkRequest request)
		{
			manager.mb.StartCoroutine(request.request());
			QuestGame.Until(() => request.isDone);
		}

		/// <summary>
		/// A CDN file that fails after the sign-up shows the retry dialog, and its Retry loads the
		/// file again. At the next start a data transfer that fails is pooled as an error, whose report
		/// the game sends a few seconds later: it is answered, and the player goes on into the tutorial.
		/// </summary>
		[Fact]
		public void DownloadErrorShowsTheRetryDialogWhoseRetryLoadsTheFileAgain()
		{
			using (LocalGame game = new LocalGame())
			{
				const string list = "cdn/1/b5077c0466bfa3b3e196f02b87073354/03729d9a8612fade0d05838f49d32fb2";
				game.failOnce.Add(list);
				string data = LocalGame.NewDataFolder();
				string log = game.Start(data, "tap StartButton\ntap YesButton\ntap Random\ntap SignUp\ntap YesNoDialog/Window/BottomParts/YesNo/YesButton\nscreen\nquit\n");
				Assert.Contains("tap Generic Root/YesNoDialog/Window/BottomParts/YesNo/YesButton\n", log);
				lock (game.paths)
					Assert.Equal(2, game.paths.Count(p => p == list));

				game.failOnce.Add("auth/migrate");
				log = game.Start(data, "tap InheritButton\ntap YesButton\ntap CodeInheritSprite\ntap ScrollView/Code\ntype ABCD2345\ntap YesButton\ntap Agree/AgreeButton\n"
					+ "tap StartButton\nscreen\ntap ButtonRoot/Button\nscreen\ntap SkipButtonDemo3d\nscreen\ntap Demo2DWindow/Back\ntap Demo2DWindow/Back\nscreen\nscreen\nquit\n");
				Assert.DoesNotContain("HttpErrorCode_404", log);
				Assert.Contains("scene: FieldWaveMain", log);
				lock (game.paths)
					Assert.Contains("api/v1/common/report", game.paths);
			}
		}

		[Fact]
		public void ReplyWithoutOkIsAnErrorYetItsCodeIsRead()
		{
			using (LocalServer server = new LocalServer("{\"code\":\"SpaAlreadyWashed\",\"Notices\":[]}"))
			{
				cNetworkManager manager = Manager(server);
				cNetworkRequest request = manager.request(new cApiSpaWashRequest(), true);
				Run(manager, request);

				Assert.True(request.isError);
				Assert.Equal(cApiSpaWashResponse.eCode.SpaAlreadyWashed, ((cApiSpaWashResponse)request.getResponseData()).code);
			}
		}

		[Fact]
		public void BlankReplyIsAnError()
		{
			using (LocalServer server = new LocalServer(" "))
			{
				cNetworkManager manager = Manager(server);
				cNetworkRequest request = manager.request(new cApiSpaWashRequest(), true);
				Run(manager, request);

				Assert.True(request.isError);
			}
		}

		/// <summary>A gateway body whose last record ends with a newline gives the servers it lists.</summary>
		[Fact]
		public void GatewayBodyEndingWithANewlineIsRead()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			new Thread(() =>
			{
				using (TcpClient peer = listener.AcceptTcpClient())
				{
					StreamReader reader = new StreamReader(peer.GetStream());
					while (!string.IsNullOrEmpty(reader.ReadLine()))
					{
					}
					byte[] reply = Encoding.UTF8.GetBytes("HTTP/1.0 200 OK\r\n\r\ntype:field\tfieldId:7\tport:4000\n");
					peer.GetStream().Write(reply, 0, reply.Length);
				}
			}) { IsBackground = true }.Start();
			GatewayClient client = new GatewayClient("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
			System.Collections.IEnumerator connect = client.Connect();
			while (connect.MoveNext())
				Thread.Sleep(1);
			listener.Stop();

			Assert.True(client.Success);
			Assert.Equal(4000, client.Field(7, 0).Port);
		}
	}
}
