using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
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
							context.Response.KeepAlive = false;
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
			using (Process start = Run(dataFolder, frames))
			{
				start.StandardInput.Write(input);
				start.StandardInput.Close();
				string log = start.StandardOutput.ReadToEnd();
				if (!start.WaitForExit(300000) || start.ExitCode != 0)
					throw new Exception("the start did not end well:\n" + log);
				return log;
			}
		}

		Process Run(string dataFolder, int frames)
		{
			ProcessStartInfo info = new ProcessStartInfo("dotnet");
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Samurai.Start.dll"));
			info.ArgumentList.Add(dataFolder);
			info.ArgumentList.Add(frames.ToString());
			info.Environment[cServerSettings.SERVER_URL_VARIABLE] = url;
			info.RedirectStandardInput = true;
			info.RedirectStandardOutput = true;
			return Process.Start(info);
		}

		/// <summary>
		/// Runs the start on a data folder with its standard input kept open: the walk gives its next lines
		/// after what the screen shows.
		/// </summary>
		public Walk Begin(string dataFolder, string input)
		{
			return new Walk(Run(dataFolder, 150), input);
		}

		/// <summary>A start whose lines are given as its screens call for them; disposing it ends the start.</summary>
		public sealed class Walk : IDisposable
		{
			readonly Process m_start;
			readonly StringBuilder m_log = new StringBuilder();
			readonly Thread m_reader;
			int m_screens;
			bool m_ended;

			public Walk(Process start, string input)
			{
				m_start = start;
				m_reader = new Thread(() =>
				{
					string line;
					while ((line = m_start.StandardOutput.ReadLine()) != null)
						lock (m_log)
						{
							m_log.Append(line).Append('\n');
							Monitor.PulseAll(m_log);
						}
					lock (m_log)
					{
						m_ended = true;
						Monitor.PulseAll(m_log);
					}
				}) { IsBackground = true };
				m_reader.Start();
				Give(input);
			}

			public void Give(string lines)
			{
				m_start.StandardInput.Write(lines);
				m_start.StandardInput.Flush();
			}

			/// <summary>
			/// Gives a screen and returns what it printed. The line after it is one that the start does not
			/// know, whose answer tells where the screen ends.
			/// </summary>
			string Screen()
			{
				string end = "? screen " + ++m_screens + " ";
				lock (m_log)
				{
					int from = m_log.Length, at;
					Give("screen\nscreen " + m_screens + "\n");
					while ((at = m_log.ToString(from, m_log.Length - from).IndexOf(end)) < 0)
						if (m_ended || !Monitor.Wait(m_log, 300000))
							throw new Exception("the start shows no screen:\n" + m_log);
					string log = m_log.ToString(from, at);
					return log.Substring(log.LastIndexOf("screen: "));
				}
			}

			/// <summary>
			/// Looks at the screen until it shows what is asked, giving after each screen that does not the
			/// lines that it calls for; fails the test, with what the start printed, when none of the screens shows it.
			/// </summary>
			public void Until(Func<string, bool> shown, Func<string, string> then = null, int screens = 40)
			{
				string screen = Screen();
				for (int i = 1; !shown(screen); i++)
				{
					if (i == screens)
						lock (m_log)
							throw new Exception("no screen of " + screens + " showed what the walk waits for:\n" + m_log);
					if (then != null)
						Give(then(screen));
					screen = Screen();
				}
			}

			/// <summary>
			/// Gives the tap, and again on each screen that does not yet show it taken but still shows its target, where
			/// it came before its view read input.
			/// </summary>
			public void Tap(string tap, Func<string, bool> taken)
			{
				Give(tap);
				Until(taken, s => Shows(s, tap) ? tap : "", 10);
			}

			/// <summary>The screen lists the target of the tap ("tap PATH[#N]", as the start finds it) among its buttons.</summary>
			static bool Shows(string screen, string tap)
			{
				string path = tap.Substring("tap ".Length).TrimEnd('\n');
				int n, mark = path.LastIndexOf('#');
				if (mark > 0 && int.TryParse(path.Substring(mark + 1), out n))
					path = path.Substring(0, mark);
				else
					n = 1;
				foreach (Match button in Regex.Matches(screen, "^  button (.*?)(#\\d+)?$", RegexOptions.Multiline))
				{
					string full = button.Groups[1].Value;
					if ((full == path || full.EndsWith("/" + path)) && --n == 0)
						return true;
				}
				return false;
			}

			/// <summary>The battle takes a command: the samurai's (or kunoichi's) command waits for its target.</summary>
			public static bool TakesInput(string screen)
			{
				return screen.Contains("  button UIMain/UITargetOne/Button\n");
			}

			/// <summary>
			/// The given tap (the samurai's blow on the enemy) each time a screen shows the battle taking a command, again
			/// where a tap came before the battle read input, until the battle is over and its result shows.
			/// </summary>
			public void FightToTheResult(string tap = "tap UITargetOne/Button\n")
			{
				Until(s => s.StartsWith("screen: FieldResult"), s => TakesInput(s) ? tap : "", 80);
			}

			/// <summary>Quits; returns all that the start printed.</summary>
			public string End()
			{
				Give("quit\n");
				m_start.StandardInput.Close();
				if (!m_start.WaitForExit(300000) || m_start.ExitCode != 0)
					throw new Exception("the start did not end well:\n" + m_log);
				m_reader.Join();
				lock (m_log)
					return m_log.ToString();
			}

			public void Dispose()
			{
				if (!m_start.HasExited)
					m_start.Kill();
				m_start.Dispose();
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
