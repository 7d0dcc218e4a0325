using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Field.FieldRpc;
using Online.RPC;
using Samurai.App;
using Samurai.Network;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// A multiplayer server on this machine. Each connection is framed by the game's own Peer and
	/// its packets are read by the game's own server-side RPC class, which the subclass wires.
	/// </summary>
	abstract class LocalRpcServer : IDisposable
	{
		readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
		readonly List<string> m_Requests = new List<string>();
		Peer m_Peer;
		public readonly int Port;

		protected LocalRpcServer()
		{
			m_Listener.Start();
			Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
			new Thread(Serve) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Wires a new connection's RPC and returns what reads one packet and dispatches it.
		/// </summary>
		protected abstract Action<Stream> Accept(Peer peer);

		protected void Log(string request)
		{
			lock (m_Requests)
				m_Requests.Add(request);
		}

		public string[] Requests
		{
			get { lock (m_Requests) return m_Requests.ToArray(); }
		}

		/// <summary>
		/// Closes the current connection as the game's Peer does: a zero-length frame, then the socket.
		/// </summary>
		public void Drop()
		{
			m_Peer.Close("dropped by the test");
		}

		void Serve()
		{
			while (true)
			{
				TcpClient tcp;
				try
				{
					tcp = m_Listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				using (tcp)
				{
					NetworkStream stream = tcp.GetStream();
					Peer peer = new Peer("test server");
					peer.Open(stream);
					Action<Stream> dispatch = Accept(peer);
					m_Peer = peer;
					try
					{
						byte[] length = new byte[PacketHeader.HeaderLength];
						while (Fill(stream, length))
						{
							byte[] body = new byte[IPAddress.NetworkToHostOrder(BitConverter.ToInt32(length, 0))];
							if (body.Length == 0 || !Fill(stream, body))
								break;
							dispatch(new MemoryStream(body));
						}
						peer.Close("end of connection");
					}
					catch (Exception)
					{
					}
				}
			}
		}

		static bool Fill(Stream stream, byte[] buffer)
		{
			for (int read = 0; read < buffer.Length; )
			{
				int n = stream.Read(buffer, read, buffer.Length - read);
				if (n == 0)
					return false;
				read += n;
			}
			return true;
		}

		public void Dispose()
		{
			m_Listener.Stop();
			if (m_Peer != null)
				m_Peer.Close("server stopped");
		}
	}

	/// <summary>
	/// The field server: answers each login with Login, and logs what the client sends.
	/// </summary>
	sealed class FieldServer : LocalRpcServer
	{
		public MultiplayAuthResult Login = new MultiplayAuthResult
		{
			logins = new[] { new MultiplayFieldPlayerLogin { Id = "P1", Name = "Ann", ResourceId = 2, playerId = 11 } },
			startTime = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc),
			nowTime = new DateTime(2020, 1, 1, 0, 5, 0, DateTimeKind.Utc),
			field = new MultiplayField
			{
				Players = new[] { new MultiplayFieldPlayerUnit { Id = "P1", X = 3, Y = 8 } },
				Enemys = new[] { new MultiplayFieldEnemyUnit { Id = 4, EnemyPartyId = 1, X = 5, Y = 2, Encount = 1 } },
				logouts = new string[0],
			},
		};
		public Action<FieldServerToFieldClient, long> OnChatList = (rpc, id) => { };
		public Action<FieldServerToFieldClient, string> OnChatSend = (rpc, text) => { };
		public FieldServerToFieldClient Rpc { get; private set; }

		protected override Action<Stream> Accept(Peer peer)
		{
			FieldServerToFieldClient rpc = new FieldServerToFieldClient(peer.Write);
			rpc.OnMultiplayAuth = x => { Log(string.Format("auth {0} {1}", x.multiplayQuestID, x.json)); rpc.MultiplayAuthResult(Login); };
			rpc.OnMultiplayFieldPlayerMove = x => Log(string.Format("move {0},{1} {2}", x.newX, x.newY, x.newDirection));
			rpc.OnMultiplayFieldEncount = x => Log("encount " + x);
			rpc.OnChatList = x => { Log("chat list " + x); OnChatList(rpc, x); };
			rpc.OnChatSend = x => { Log("chat " + x); OnChatSend(rpc, x); };
			Rpc = rpc;
			return stream => rpc.Parse(stream).Dispatch();
		}
	}

	/// <summary>
	/// The battle server: answers the encounter login with the start of the battle.
	/// </summary>
	sealed class BattleServer : LocalRpcServer
	{
		protected override Action<Stream> Accept(Peer peer)
		{
			Battle.BattleRpc.BattleServerToBattleClient rpc = new Battle.BattleRpc.BattleServerToBattleClient(peer.Write);
			rpc.OnMultiplayFieldEncount = x =>
			{
				Log(string.Format("encount {0} hp {1} battle {2} {3} {4}", x.Id, x.hp, x.battleId, x.reauthStatus, x.json));
				rpc.MultiplayBattleStartResponse(new Battle.BattleRpc.MultiplayBattleStartInfo
				{
					FieldEnemyUnit = new Battle.BattleRpc.MultiplayFieldEnemyUnit { Id = (byte)x.Id, EnemyPartyId = 1, Encount = 2 },
				});
			};
			return stream => rpc.Parse(stream).Dispatch();
		}
	}

	/// <summary>
	/// The multiplayer field and battle connections as the game makes them, through
	/// cMultiplayFieldController and cMultiplayBattleController, to servers on this machine.
	/// </summary>
	public class MultiplayTests
	{
		internal const string Json = "{\"PlayerId\":\"P1\"}";

		/// <summary>
		/// Starts the game's managers once, as the boot scene does.
		/// </summary>
		static void Boot()
		{
			if (cGameManager.GetInstance() == null)
			{
				UnityEngine.Player.dataFolder = Path.Combine(Path.GetTempPath(), "SamuraiMultiplayTests");
				new GameObject("Supervisor").AddComponent<cMbSupervisor>();
				UnityEngine.Player.Step();
			}
		}

		/// <summary>
		/// Runs frames until the condition holds; the network runs on the game's worker threads, so
		/// the wait is in real time.
		/// </summary>
		internal static void StepUntil(Func<bool> done)
		{
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			while (!done() && watch.Elapsed.TotalSeconds < 5)
			{
				UnityEngine.Player.Step();
				Thread.Sleep((int)(UnityEngine.Player.frameTime * 1000));
			}
			Assert.True(done());
		}

		/// <summary>
		/// Runs frames for a while in real time, long enough for a login on this machine.
		/// </summary>
		static void Settle()
		{
			for (int i = 0; i < 20; i++)
			{
				UnityEngine.Player.Step();
				Thread.Sleep(5);
			}
		}

		static void Run(IEnumerator routine)
		{
			bool done = false;
			cGameManager.StartCoroutine(Finish(routine, () => done = true));
			StepUntil(() => done);
		}

		static IEnumerator Finish(IEnumerator routine, Action end)
		{
			yield return routine;
			end();
		}

		/// <summary>
		/// Logs in to the field as cMultiplayQuestResumptionHandler does. A frame goes first, so that
		/// the monitor the last test deleted is gone and not found again by name.
		/// </summary>
		internal static cMultiplayFieldController Login(FieldServer server, out RpcClient.Define.MultiplayAuthResult result)
		{
			Boot();
			UnityEngine.Player.Step();
			cMultiplayFieldController field = cMultiplayFieldController.Generate();
			RpcClient.Define.MultiplayAuthResult got = null;
			Run(field.auth("127.0.0.1", server.Port, "P1", 7, 1u, Json, null, x => got = x));
			result = got;
			return field;
		}

		[Fact]
		public void FieldLoginHandsOverPlayersAndEnemiesAndUpdatesAndMovesFollow()
		{
			using (FieldServer server = new FieldServer())
			{
				RpcClient.Define.MultiplayAuthResult result;
				cMultiplayFieldController field = Login(server, out result);
				Assert.True(field.isLogin);
				Assert.Equal(new[] { "auth 7 " + Json }, server.Requests);
				RpcClient.Define.MultiplayFieldPlayerLogin login = Assert.Single(result.logins);
				Assert.Equal("Ann", login.Name);
				Assert.Equal(11u, login.playerId);
				RpcClient.Define.MultiplayFieldEnemyUnit enemy = Assert.Single(result.enemies);
				Assert.Equal(new byte[] { 4, 5, 2, 1 }, new[] { enemy.Id, enemy.X, enemy.Y, enemy.Encount });

				server.Rpc.MultiplayFieldRutine(new MultiplayField
				{
					Players = new[] { new MultiplayFieldPlayerUnit { Id = "P2", X = 9, Y = 4 } },
					Enemys = new MultiplayFieldEnemyUnit[0],
					logouts = new[] { "P3" },
				});
				StepUntil(() => field.LastField.logouts.Length == 1);
				Assert.Equal("P2", Assert.Single(field.LastField.Players).Id);
				Assert.Equal(9, field.LastField.Players[0].X);

				field.RequestFieldPlayerMove(5, 6, Samurai.App.Field.eDir.Left, false, new bool[1], new bool[1]);
				StepUntil(() => server.Requests.Length == 2);
				Assert.Equal("move 5,6 " + (int)Samurai.App.Field.eDir.Left, server.Requests[1]);
				field.TcpClose();
			}
		}

		[Fact]
		public void DroppedFieldLinkLogsInAgainOnceUnaskedThenAsks()
		{
			using (FieldServer server = new FieldServer())
			{
				RpcClient.Define.MultiplayAuthResult result;
				cMultiplayFieldController field = Login(server, out result);
				bool asked = false;
				field.OnRetry = retry => { asked = true; retry(false); };

				server.Drop();
				StepUntil(() => server.Requests.Length == 2 && field.isLogin);
				Assert.False(asked);

				server.Drop();
				StepUntil(() => asked);
				Settle();
				Assert.False(field.isLogin);
				Assert.Equal(new[] { "auth 7 " + Json, "auth 7 " + Json }, server.Requests);
				field.TcpClose();
			}
		}

		[Fact]
		public void EncounterIsSentAndClosesTheFieldLinkWithoutLoggingInAgain()
		{
			using (FieldServer server = new FieldServer())
			{
				RpcClient.Define.MultiplayAuthResult result;
				cMultiplayFieldController field = Login(server, out result);
				field.RequestFieldEncount(4);
				StepUntil(() => !field.isLogin && server.Requests.Length == 2);
				Settle();
				Assert.Equal(new[] { "auth 7 " + Json, "encount 4" }, server.Requests);
				Assert.True(field.abort);
				field.TcpClose();
			}
		}

		[Fact]
		public void BattleLoginHandsTheEncounteredEnemyBack()
		{
			using (BattleServer server = new BattleServer())
			{
				Boot();
				cMultiplayBattleController battle = cMultiplayBattleController.Generate();
				Battle.BattleRpc.MultiplayFieldEnemyUnit unit = null;
				Run(battle.auth("127.0.0.1", server.Port, 4, 500, Json, x => unit = x));
				Assert.True(battle.isLogin);
				Assert.Equal(new[] { "encount 4 hp 500 battle 0 None " + Json }, server.Requests);
				Assert.Equal(4, unit.Id);
				Assert.Equal(2, unit.Encount);
				battle.Destroy();
			}
		}
	}
}
