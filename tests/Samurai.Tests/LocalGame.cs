using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GameServer;
using Samurai.Network;

namespace Samurai.Tests
{
	/// <summary>
	/// The server stand-in, served by its own loop in the test's process on a free port of 127.0.0.1,
	/// and the start program run against it with lines of taps on its standard input.
	/// </summary>
	sealed class LocalGame : IDisposable
	{
		readonly HttpListener m_listener = new HttpListener();
		public readonly GameApi api = new GameApi(Repo("stubs/GameServer/cdn"));
		public readonly List<string> paths = new List<string>();
		/// <summary>Paths answered once with a server error before they are served.</summary>
		public readonly HashSet<string> failOnce = new HashSet<string>();
		public readonly string url;

		public LocalGame()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			m_listener.Prefixes.Add(url);
			m_listener.Start();
			new Thread(() =>
			{
				while (m_listener.IsListening)
				{
					try
					{
						HttpListenerContext context = m_listener.GetContext();
						string path = context.Request.Url.AbsolutePath.TrimStart('/');
						bool fail;
						lock (paths)
						{
							paths.Add(path);
							fail = failOnce.Remove(path);
						}
						if (fail)
						{
							context.Response.StatusCode = 500;
							context.Response.Close();
						}
						else
							GameServer.Program.Serve(api, context);
					}
					catch (Exception)
					{
					}
				}
			}) { IsBackground = true }.Start();
		}

		/// <summary>A path of the repository, from the test's output folder.</summary>
		public static string Repo(string path)
		{
			string folder = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(folder, "Samurai.sln")))
				folder = Path.GetDirectoryName(folder);
			return Path.Combine(folder, path);
		}

		/// <summary>Runs the start on a data folder with the given input lines; returns what it printed.</summary>
		public string Start(string dataFolder, string input, int frames = 150)
		{
			ProcessStartInfo info = new ProcessStartInfo("dotnet");
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Samurai.Start.dll"));
			info.ArgumentList.Add(dataFolder);
			info.ArgumentList.Add(frames.ToString());
			info.Environment[cServerSettings.SERVER_URL_VARIABLE] = url;
			info.RedirectStandardInput = true;
			info.RedirectStandardOutput = true;
			using (Process start = Process.Start(info))
			{
				start.StandardInput.Write(input);
				start.StandardInput.Close();
				string log = start.StandardOutput.ReadToEnd();
				if (!start.WaitForExit(300000) || start.ExitCode != 0)
					throw new Exception("the start did not end well:\n" + log);
				return log;
			}
		}

		/// <summary>
		/// The taps of a new player's tutorial quest, after the first download: its story demo skipped, its 2D
		/// demo read, its battle won with the attack on the tapped target, its result and reward.
		/// </summary>
		public const string TutorialQuest = "tap SkipButtonDemo3d\nscreen\ntap Demo2DWindow/Back\ntap Demo2DWindow/Back\nscreen\nscreen\ntap UITargetOne/Button\nscreen\ntap UITargetOne/Button\ntap UIFinish/Tap\nscreen\nscreen\ntap TapScreenButton\nscreen\ntap TapScreenButton\nscreen\ntap TapScreenButton\nscreen\n";

		/// <summary>A new player's walk from the title to the home screen: the sign-up, the tutorial quest and the login bonus.</summary>
		public const string NewPlayerToHome = "tap StartButton\ntap YesButton\ntap Random\ntap SignUp\nscreen\ntap ButtonRoot/Button\nscreen\n" + TutorialQuest
			+ "tap ButtonRoot/Button\nscreen\ntap UILoginBonus/Button\nscreen\ntap UILoginBonus/Button\nscreen\nscreen\nscreen\nscreen\nscreen\nscreen\n";

		public static string NewDataFolder()
		{
			return Path.Combine(Path.GetTempPath(), "SamuraiTests-" + Guid.NewGuid().ToString("N"));
		}

		public void Dispose()
		{
			m_listener.Close();
		}
	}
}
