using System;
using System.Collections.Generic;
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
	/// API calls through cNetworkManager and cNetworkRequest to an HTTP listener on this machine,
	/// with the engine's frames stepped until the request is done.
	/// </summary>
	public class NetworkTests
	{
		/// <summary>
		/// Answers each request with the next of its replies and records what it was sent.
		/// </summary>
		sealed class LocalServer : IDisposable
		{
			readonly HttpListener m_listener = new HttpListener();
			readonly Queue<KeyValuePair<int, string>> m_replies = new Queue<KeyValuePair<int, string>>();
			public readonly List<string> paths = new List<string>();
			public readonly List<string> authorizations = new List<string>();
			public readonly int port;

			public LocalServer(params KeyValuePair<int, string>[] replies)
			{
				foreach (KeyValuePair<int, string> reply in replies)
					m_replies.Enqueue(reply);
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				m_listener.Start();
				new Thread(Serve) { IsBackground = true }.Start();
			}

			void Serve()
			{
				while (true)
				{
					HttpListenerContext context;
					try
					{
						context = m_listener.GetContext();
					}
					catch (Exception)
					{
						return;
					}
					KeyValuePair<int, string> reply;
					lock (this)
					{
						paths.Add(context.Request.Url.PathAndQuery);
						authorizations.Add(context.Request.Headers["Authorization"]);
						reply = m_replies.Count > 1 ? m_replies.Dequeue() : m_replies.Peek();
					}
					byte[] body = Encoding.UTF8.GetBytes(reply.Value);
					try
					{
						context.Response.StatusCode = reply.Key;
						context.Response.OutputStream.Write(body, 0, body.Length);
						context.Response.Close();
					}
					catch (Exception)
					{
						// the game gave up on this request (a timeout): nothing to answer
					}
				}
			}

			public void Dispose()
			{
				m_listener.Close();
			}
		}

		sealed class Host : aMb
		{
		}

		static KeyValuePair<int, string> Reply(int status, string body)
		{
			return new KeyValuePair<int, string>(status, body);
		}

		const string StatusReply = "{\"code\":\"OK\",\"DlcVersion\":\"7\",\"Exist\":true,\"ShortId\":42,\"Game\":\"http://game/\",\"Notices\":[{\"NoticeType\":4,\"ValuesA\":[1],\"ValuesB\":[]}]}";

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

		[Fact]
		public void RequestGoesToTheGameServerAndItsReplyFillsTheResponse()
		{
			// a game that another test boots in this process would send its own requests here
			if (!QuestGame.InOwnProcess(nameof(RequestGoesToTheGameServerAndItsReplyFillsTheResponse)))
				return;
			using (LocalServer server = new LocalServer(Reply(200, "{\"code\":\"OK\",\"access_token\":\"T1\",\"expires_in\":3600}"), Reply(200, StatusReply)))
			{
				cNetworkManager manager = Manager(server);
				manager.mb.StartCoroutine(manager.RequestAccessToken());
				QuestGame.Until(() => manager.isAccessTokenValid);
				cNoticeParam[] notices = null;
				Action<cNoticeParam[]> callback = n => notices = n;
				cNetworkRequest.AddNoticeCallback(callback);
				cNetworkRequest request = manager.request(new cApiGameStatusGetRequest(), true);
				Run(manager, request);
				cNetworkRequest.RemoveNoticeCallback(callback);

				Assert.False(request.isError);
				Assert.Equal(new[] { "/auth/accesstoken", "/api/v1/common/status" }, server.paths);
				Assert.Equal("galnovo T1", server.authorizations[1]);
				cApiGameStatusGetResponse response = (cApiGameStatusGetResponse)request.getResponseData();
				Assert.Equal("7", response.DlcVersion);
				Assert.True(response.Exist);
				Assert.Equal(42u, response.ShortId);
				Assert.Equal("http://game/", response.Game);
				Assert.Equal(4u, Assert.Single(notices).NoticeType);
			}
		}

		/// <summary>
		/// A CDN file that fails after the sign-up shows the retry dialog, and its Retry loads the
		/// file again.
		/// </summary>
		[Fact]
		public void DownloadErrorShowsTheRetryDialogWhoseRetryLoadsTheFileAgain()
		{
			using (LocalGame game = new LocalGame())
			{
				const string list = "cdn/1/b5077c0466bfa3b3e196f02b87073354/03729d9a8612fade0d05838f49d32fb2";
				game.failOnce.Add(list);
				string log = game.Start(LocalGame.NewDataFolder(), "tap StartButton\ntap YesButton\ntap Random\ntap SignUp\ntap YesNoDialog/Window/BottomParts/YesNo/YesButton\nscreen\nquit\n");
				Assert.Contains("tap Generic Root/YesNoDialog/Window/BottomParts/YesNo/YesButton\n", log);
				lock (game.paths)
					Assert.Equal(2, game.paths.Count(p => p == list));
			}
		}

		[Fact]
		public void ReplyWithoutOkIsAnErrorYetItsCodeIsRead()
		{
			using (LocalServer server = new LocalServer(Reply(200, "{\"code\":\"SpaAlreadyWashed\",\"Notices\":[]}")))
			{
				cNetworkManager manager = Manager(server);
				cNetworkRequest request = manager.request(new cApiSpaWashRequest(), true);
				Run(manager, request);

				Assert.True(request.isError);
				Assert.Equal(cApiSpaWashResponse.eCode.SpaAlreadyWashed, ((cApiSpaWashResponse)request.getResponseData()).code);
			}
		}
	}
}
