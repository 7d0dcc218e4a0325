using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GameServer;
using Samurai.Network;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The start's boot against the server stand-in's answers on this machine.
	/// </summary>
	public class StartTests
	{
		/// <summary>The server stand-in's answers, on a free port of 127.0.0.1.</summary>
		sealed class LocalGameServer : IDisposable
		{
			readonly HttpListener m_listener = new HttpListener();
			readonly GameApi m_api = new GameApi(Path.GetTempPath());
			public readonly List<string> paths = new List<string>();
			public readonly string url;

			public LocalGameServer()
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
				probe.Stop();
				m_listener.Prefixes.Add(url);
				m_listener.Start();
				new Thread(Serve) { IsBackground = true }.Start();
			}

			void Serve()
			{
				while (true)
				{
					try
					{
						HttpListenerContext context = m_listener.GetContext();
						HttpListenerRequest request = context.Request;
						string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
						GameApi.Reply reply = m_api.Handle(request.HttpMethod, request.Url.AbsolutePath, request.Url.Query, request.Headers["Host"], request.Headers["Authorization"], body);
						lock (paths)
							paths.Add(request.Url.AbsolutePath.TrimStart('/'));
						context.Response.StatusCode = reply.status;
						context.Response.OutputStream.Write(reply.body, 0, reply.body.Length);
						context.Response.Close();
					}
					catch (Exception)
					{
						if (!m_listener.IsListening)
							return;
					}
				}
			}

			public void Dispose()
			{
				m_listener.Close();
			}
		}

		/// <summary>
		/// The start command, run as its own program for a number of frames against the server
		/// stand-in's answers: the boot logs in and loads the title scene without an error.
		/// </summary>
		[Fact]
		public void StartLogsInAndLoadsTheTitleWithoutAnError()
		{
			using (LocalGameServer server = new LocalGameServer())
			{
				System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("dotnet");
				info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Samurai.Start.dll"));
				info.ArgumentList.Add(Path.Combine(Path.GetTempPath(), "SamuraiStartTests-" + Guid.NewGuid().ToString("N")));
				info.ArgumentList.Add("150");
				info.Environment[cServerSettings.SERVER_URL_VARIABLE] = server.url;
				info.RedirectStandardOutput = true;
				using (System.Diagnostics.Process start = System.Diagnostics.Process.Start(info))
				{
					string log = start.StandardOutput.ReadToEnd();
					Assert.True(start.WaitForExit(60000));
					Assert.Equal(0, start.ExitCode);
					Assert.DoesNotContain("Exception", log);
					Assert.DoesNotContain("Error", log);
				}
				lock (server.paths)
					Assert.Equal(new[] { "rpc/common/host", "auth/register", "auth/accesstoken", "api/v1/officialinfo/maintenance", "api/v1/common/status" }, server.paths);
			}
		}
	}
}
