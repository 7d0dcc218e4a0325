using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GameServer;
using Samurai.App;
using Samurai.Network;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The server stand-in's multiplayer servers in the test's process, with players that its
	/// multi/begin placed in a room, reached as the game reaches them: the gateway through
	/// cMultiplayGatewayInfo, a room's field through cMultiplayFieldController (a second player
	/// through the game's FieldRpcClient), an encounter's battle through cMultiplayBattleController.
	/// </summary>
	sealed class LocalMultiplay : IDisposable
	{
		public const int QuestId = 1;
		public readonly GameApi api = new GameApi(LocalGame.Repo("stubs/GameServer/cdn"));
		public readonly MultiplayServer server;
		/// <summary>The access token of the player that Begin signed up last.</summary>
		public string lastToken;

		public LocalMultiplay()
		{
			server = new MultiplayServer(api, 0);
		}

		static Dictionary<string, object> Call(GameApi api, string path, string token, string body)
		{
			GameApi.Reply reply = api.Handle("POST", path, string.Empty, null, token == null ? null : "galnovo " + token, body);
			return (Dictionary<string, object>)MiniJSON.Json.Deserialize(Encoding.UTF8.GetString(reply.body));
		}

		/// <summary>A new player, signed up as name, whom multi/begin placed in the room: the game's own reading of the answer.</summary>
		public cApiMultiBeginResponse Begin(string name, int room)
		{
			string device = (string)Call(api, "auth/register", null, "{\"secret_key\":\"k\",\"udid\":\"u\"}")["device_id"];
			string token = (string)Call(api, "auth/accesstoken", null, "{\"device_id\":\"" + device + "\",\"secret_key\":\"k\"}")["access_token"];
			Call(api, "api/v1/player/signup", token, "{\"name\":\"" + name + "\",\"udid\":\"u\"}");
			lastToken = token;
			cApiMultiBeginResponse begun = new cApiMultiBeginResponse();
			begun.Deserialize(Call(api, "api/v1/multi/begin", token, "{\"id\":1,\"room\":" + room + ",\"deck\":0}"));
			return begun;
		}

		public cApiMultiRoomGetResponse Rooms()
		{
			cApiMultiRoomGetResponse rooms = new cApiMultiRoomGetResponse();
			rooms.Deserialize(Call(api, "api/v1/multi/room", lastToken, null));
			return rooms;
		}

		public GatewayClient Gateway(cApiMultiBeginResponse begun)
		{
			cMultiplayGatewayInfo gateway = new cMultiplayGatewayInfo(begun.host, begun.port);
			MultiplayTests.Run(gateway.Get(cGameManager.GetInstance(), false));
			return gateway.Client;
		}

		public void Dispose()
		{
			server.Dispose();
		}
	}

	public class MultiplayTests
	{
		/// <summary>
		/// Starts the game's managers once, as the boot scene does.
		/// </summary>
		internal static void Boot()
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
		/// the wait is in real time. each runs every frame too (a second player's client).
		/// </summary>
		internal static void StepUntil(Func<bool> done, Action each = null)
		{
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			while (!done() && watch.Elapsed.TotalSeconds < 5)
			{
				UnityEngine.Player.Step();
				if (each != null)
					each();
				Thread.Sleep((int)(UnityEngine.Player.frameTime * 1000));
			}
			Assert.True(done());
		}

		internal static void Run(IEnumerator routine)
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
		/// Logs the begun player in to the room's field as cMultiplayQuestResumptionHandler does. A
		/// frame goes first, so that the monitor the last test deleted is gone and not found again.
		/// </summary>
		internal static cMultiplayFieldController Login(LocalMultiplay multi, cApiMultiBeginResponse begun, int room, out RpcClient.Define.MultiplayAuthResult result,
			Action<Field.FieldRpc.MultiplayFieldPlayerLogin[]> joined = null)
		{
			Boot();
			UnityEngine.Player.Step();
			HostEndpoint end = multi.Gateway(begun).Field(LocalMultiplay.QuestId, room);
			cMultiplayFieldController field = cMultiplayFieldController.Generate();
			if (joined != null)
				field.OnMultiplayFieldPlayerLoginRutine = joined;
			RpcClient.Define.MultiplayAuthResult got = null;
			Run(field.auth(end.Host, end.Port, begun.param.PlayerId, 1, begun.uid, begun.param.Serialize(), null, x => got = x));
			result = got;
			return field;
		}

		/// <summary>A second player in the same room, through the game's field client, stepped by the test.</summary>
		internal static FieldRpcClient Join(LocalMultiplay multi, cApiMultiBeginResponse begun, int room)
		{
			HostEndpoint end = multi.Gateway(begun).Field(LocalMultiplay.QuestId, room);
			FieldRpcClient client = new FieldRpcClient(end.Host, end.Port, begun.param.Serialize(), cRevision.AppVersion, "1", 1);
			client.Begin();
			StepUntil(() => client.Logined, client.Update);
			return client;
		}

		[Fact]
		public void RoomListCountsThePlayersBegunInEachRoom()
		{
			using (LocalMultiplay multi = new LocalMultiplay())
			{
				cApiMultiBeginResponse ann = multi.Begin("Ann", 1);
				Assert.Equal(multi.server.Port, ann.port);
				Assert.Equal("Ann", ann.param.Name);
				multi.Begin("Bob", 1);
				cMultiRoom[] rooms = multi.Rooms().Rooms;
				Assert.Equal(new uint[] { 0, 2 }, rooms.Select(x => x.players));
				Assert.All(rooms, x => Assert.Equal(4u, x.capacity));
			}
		}

		[Fact]
		public void PlayersOfARoomSeeEachOtherLogInAndMove()
		{
			using (LocalMultiplay multi = new LocalMultiplay())
			{
				RpcClient.Define.MultiplayAuthResult result;
				List<string> joined = new List<string>();
				cMultiplayFieldController ann = Login(multi, multi.Begin("Ann", 0), 0, out result, logins => joined.AddRange(logins.Select(x => x.Name)));
				Assert.True(ann.isLogin);
				Assert.Equal("Ann", Assert.Single(result.logins).Name);

				FieldRpcClient bob = Join(multi, multi.Begin("Bob", 0), 0);
				Assert.Equal(new[] { "Ann", "Bob" }, bob.LastLogins.Select(x => x.Name));
				StepUntil(() => joined.Contains("Bob"));

				ann.RequestFieldPlayerMove(5, 6, Samurai.App.Field.eDir.Left, false, new bool[1], new bool[1]);
				StepUntil(() => bob.LastField != null && bob.LastField.Players.Any(x => x.Id == ann.playerId && x.X == 5 && x.Y == 6), bob.Update);
				bob.Dispose();
				ann.TcpClose();
			}
		}

		[Fact]
		public void EncounterLogsInToTheEnemysBattle()
		{
			using (LocalMultiplay multi = new LocalMultiplay())
			{
				Boot();
				cApiMultiBeginResponse ann = multi.Begin("Ann", 0);
				HostEndpoint end = multi.Gateway(ann).Enemy(LocalMultiplay.QuestId, 0, 4);
				cMultiplayBattleController battle = cMultiplayBattleController.Generate();
				Battle.BattleRpc.MultiplayFieldEnemyUnit unit = null;
				Run(battle.auth(end.Host, end.Port, 4, 500, ann.param.Serialize(), x => unit = x));
				Assert.True(battle.isLogin);
				Assert.Equal(4, unit.Id);
				battle.Destroy();
			}
		}
	}
}
