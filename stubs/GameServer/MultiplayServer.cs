// Stand-in for the game's multiplayer servers: the gateway (an LTSV list of field and battle servers, over HTTP), one field
// server and one battle server per room, framed and dispatched by the game's own server-side RPC classes, relaying the
// players' moves and chat between the players of a room.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using Chat.RpcDefine;
using Field.FieldRpc;
using Online.RPC;
using BattleRpc = Battle.BattleRpc;

namespace GameServer
{
	public sealed class MultiplayServer : IDisposable
	{
		/// <summary>Enemies of a field the gateway names battle servers for (the client asks by the enemy's index).</summary>
		const int EnemyMax = 64;
		/// <summary>The time between a battle's turns (ms), and the kunoichi's attack, which she makes when no samurai command is reserved.</summary>
		const int TurnTime = 4000, KunoichiAttack = 666;

		/// <summary>A player logged in to a room's field.</summary>
		sealed class Member
		{
			public FieldServerToFieldClient rpc;
			public MultiplayFieldPlayerLogin login;
			public MultiplayFieldPlayerUnit unit;
			public string token;
		}

		/// <summary>A player in an encounter's battle: his kunoichi's HP, his first samurai's attack and defence, the enemy he aims at and the samurai command he reserved.</summary>
		sealed class Fighter
		{
			public BattleRpc.BattleServerToBattleClient rpc;
			public BattleRpc.MultiplayBattlePlayerLogin login;
			public int atk, def, target;
			public ushort command;
			public BattleRpc.MultiplayBattleActionInfo reserved;
		}

		/// <summary>An encounter's battle in a room: the party's enemies (their HP as the battle goes), its players and its turns.</summary>
		sealed class Fight
		{
			public int id, party, turn;
			public List<GameApi.MultiEnemy> enemies;
			public readonly List<Fighter> fighters = new List<Fighter>();
			public Timer timer;
		}

		/// <summary>A room's field: its players, its chat, and the ports of its field and battle servers.</summary>
		sealed class Room
		{
			public GameApi.MultiQuestRow quest;
			public int index, fieldPort, battlePort;
			public readonly List<Member> members = new List<Member>();
			public readonly List<ChatMessage> chat = new List<ChatMessage>();
			public readonly Dictionary<int, Fight> fights = new Dictionary<int, Fight>();
		}

		readonly GameApi m_api;
		readonly List<TcpListener> m_listeners = new List<TcpListener>();
		readonly List<Room> m_rooms = new List<Room>();
		readonly DateTime m_start = DateTime.UtcNow;
		long m_chatId;
		int m_battleId;
		public readonly int Port;

		public MultiplayServer(GameApi api, int port)
		{
			m_api = api;
			api.multiplayPort = Port = Listen(port, Gateway);
			foreach (GameApi.MultiQuestRow quest in GameApi.MultiQuestRows())
				for (int i = 0; i < quest.rooms; i++)
				{
					Room room = new Room { quest = quest, index = i };
					room.fieldPort = Listen(0, stream => Field(room, stream));
					room.battlePort = Listen(0, stream => Battle(room, stream));
					m_rooms.Add(room);
				}
		}

		int Listen(int port, Action<NetworkStream> serve)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			m_listeners.Add(listener);
			new Thread(() =>
			{
				while (true)
				{
					TcpClient tcp;
					try
					{
						tcp = listener.AcceptTcpClient();
					}
					catch (Exception)
					{
						return;
					}
					new Thread(() =>
					{
						using (tcp)
						{
							try
							{
								serve(tcp.GetStream());
							}
							catch (Exception e)
							{
								Console.Error.WriteLine("multiplay: " + e.Message);
							}
						}
					}) { IsBackground = true }.Start();
				}
			}) { IsBackground = true }.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		/// <summary>GET /app/gateway: a field server per room of each quest, in room order, and a battle server per enemy.</summary>
		void Gateway(NetworkStream stream)
		{
			StreamReader reader = new StreamReader(stream);
			string line;
			while (!string.IsNullOrEmpty(line = reader.ReadLine()))
			{
			}
			List<string> records = new List<string>();
			foreach (Room room in m_rooms)
			{
				records.Add("type:field\tfieldId:" + room.quest.questId + "\thost:127.0.0.1\tport:" + room.fieldPort);
				for (int enemy = 0; enemy < EnemyMax; enemy++)
					records.Add("type:enemy\tfieldId:" + room.quest.questId + "\tenemyId:" + enemy + "\thost:127.0.0.1\tport:" + room.battlePort);
			}
			byte[] reply = Encoding.UTF8.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: application/x-ltsv\r\n\r\n" + string.Join("\n", records));
			stream.Write(reply, 0, reply.Length);
			Console.WriteLine("GET /app/gateway (multiplay) -> 200");
		}

		/// <summary>Reads the client's frames (a length, then the packet) and hands each to dispatch.</summary>
		static void Frames(Stream stream, Action<Stream> dispatch)
		{
			byte[] length = new byte[PacketHeader.HeaderLength];
			while (Fill(stream, length))
			{
				byte[] body = new byte[IPAddress.NetworkToHostOrder(BitConverter.ToInt32(length, 0))];
				if (body.Length == 0 || !Fill(stream, body))
					break;
				dispatch(new MemoryStream(body));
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

		/// <summary>The player that multi/begin gave this token (the PlayerId of the login's JSON).</summary>
		Dictionary<string, object> Begun(string json, out string token)
		{
			token = null;
			try
			{
				using (JsonDocument document = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true }))
					token = document.RootElement.GetProperty("PlayerId").GetString();
			}
			catch (Exception)
			{
				return null;
			}
			Dictionary<string, object> player;
			lock (m_api)
				return token != null && m_api.multiPlayers.TryGetValue(token, out player) ? player : null;
		}

		MultiplayField FieldOf(Room room, string[] logouts)
		{
			return new MultiplayField { Players = room.members.Select(x => x.unit).ToArray(), Enemys = new MultiplayFieldEnemyUnit[0], logouts = logouts };
		}

		void Field(Room room, NetworkStream stream)
		{
			Peer peer = new Peer("field server");
			peer.Open(stream);
			FieldServerToFieldClient rpc = new FieldServerToFieldClient(peer.Write);
			Member self = null;
			rpc.OnMultiplayAuth = request =>
			{
				string token;
				Dictionary<string, object> player = Begun(request.json, out token);
				if (player == null)
				{
					peer.Close("unknown player");
					return;
				}
				lock (room)
				{
					Dictionary<string, object> kunoichi = player["Kunoichi"] as Dictionary<string, object>;
					self = new Member { rpc = rpc, token = token,
						login = new MultiplayFieldPlayerLogin { Id = token, Name = (string)player["Name"], ResourceId = (byte)(kunoichi == null ? 1 : Convert.ToInt32(kunoichi["ID"])), playerId = Convert.ToUInt32(player["Id"]) },
						unit = new MultiplayFieldPlayerUnit { Id = token, X = (byte)room.quest.startX, Y = (byte)room.quest.startY } };
					room.members.RemoveAll(x => x.token == token);
					room.members.Add(self);
					rpc.MultiplayAuthResult(new MultiplayAuthResult { logins = room.members.Select(x => x.login).ToArray(),
						startTime = m_start, nowTime = DateTime.UtcNow, field = FieldOf(room, new string[0]) });
					foreach (Member other in room.members.Where(x => x != self))
						other.rpc.MultiplayFieldPlayerLoginRutine(new[] { self.login });
				}
				Console.WriteLine("multiplay: " + self.login.Name + " in room " + room.index + " of quest " + room.quest.id);
			};
			rpc.OnMultiplayFieldPlayerMove = move =>
			{
				lock (room)
				{
					if (self == null)
						return;
					self.unit.X = move.newX;
					self.unit.Y = move.newY;
					self.unit.Direction = move.newDirection;
					self.unit.warp = move.warp;
					MultiplayField field = FieldOf(room, new string[0]);
					foreach (Member member in room.members)
						member.rpc.MultiplayFieldRutine(field);
				}
			};
			rpc.OnChatList = id =>
			{
				lock (room)
					rpc.ChatNotify(room.chat.Where(x => x.Id > id).ToArray());
			};
			rpc.OnChatSend = text =>
			{
				lock (room)
				{
					if (self == null)
						return;
					ChatMessage message = new ChatMessage { Id = ++m_chatId, KunoichiId = self.login.ResourceId, Message = text,
						DisplayName = self.login.Name, PlayerId = self.token, DateTime = DateTime.UtcNow };
					room.chat.Add(message);
					foreach (Member member in room.members)
						member.rpc.ChatNotify(new[] { message });
				}
			};
			rpc.OnMultiplayFieldEncount = index => { };
			rpc.OnMultiplayFinish = () => Leave(room, self, true);
			Frames(stream, packet => rpc.Parse(packet).Dispatch());
			peer.Close("end of connection");
			Leave(room, self, false);
		}

		/// <summary>A player whose field link ends leaves the others' field; one who finishes leaves the room too.</summary>
		void Leave(Room room, Member self, bool finished)
		{
			if (self == null)
				return;
			lock (room)
			{
				if (!room.members.Remove(self))
					return;
				Console.WriteLine("multiplay: " + self.login.Name + " left room " + room.index + " of quest " + room.quest.id + (finished ? " (finished)" : ""));
				MultiplayField field = FieldOf(room, new[] { self.token });
				foreach (Member member in room.members)
					member.rpc.MultiplayFieldRutine(field);
			}
			if (finished)
				lock (m_api)
					foreach (GameApi.MultiRoom begun in m_api.multiRooms.Values)
						begun.players.Remove(self.token);
		}

		/// <summary>
		/// An encounter's battle: a player who meets an enemy party joins its battle (the others are told), and its turns go
		/// on until one side has fallen.
		/// </summary>
		void Battle(Room room, NetworkStream stream)
		{
			Peer peer = new Peer("battle server");
			peer.Open(stream);
			BattleRpc.BattleServerToBattleClient rpc = new BattleRpc.BattleServerToBattleClient(peer.Write);
			Fighter self = null;
			Fight fight = null;
			rpc.OnMultiplayFieldEncount = request =>
			{
				string token;
				Dictionary<string, object> player = Begun(request.json, out token);
				if (player == null)
				{
					rpc.MultiplayBattleEncountFailuare();
					return;
				}
				Console.WriteLine("multiplay: " + player["Name"] + " meets enemy " + request.Id + " in room " + room.index + " of quest " + room.quest.id);
				Dictionary<string, object> kunoichi = player["Kunoichi"] as Dictionary<string, object>;
				Dictionary<string, object> samurai = ((List<object>)player["Samurai"]).Cast<Dictionary<string, object>>().FirstOrDefault();
				int[] stats = GameApi.SamuraiStats(samurai == null ? 0 : Convert.ToInt32(samurai["ID"]));
				lock (room)
				{
					if (!room.fights.TryGetValue(request.Id, out fight))
					{
						room.fights[request.Id] = fight = new Fight { id = ++m_battleId, party = request.Id, enemies = GameApi.MultiParty(room.quest.questId, request.Id) };
						Fight started = fight;
						fight.timer = new Timer(_ => Turn(room, started), null, TurnTime, TurnTime);
					}
					self = new Fighter { rpc = rpc, atk = stats[0], def = stats[1], login = new BattleRpc.MultiplayBattlePlayerLogin { questToken = token, Id = token,
						Kunoichi = (short)(kunoichi == null ? 1 : Convert.ToInt32(kunoichi["ID"])), PlayerIntId = Convert.ToInt32(player["Id"]),
						Hp = request.hp, HpMax = request.hp, Name = (string)player["Name"], BattleStatus = new BattleRpc.MultiplayBattleStatus[0] } };
					List<Fighter> others = fight.fighters.ToList();
					fight.fighters.Add(self);
					rpc.MultiplayBattleStartResponse(new BattleRpc.MultiplayBattleStartInfo { Id = request.Id, PlayerIntId = self.login.PlayerIntId,
						nowTicks = DateTime.UtcNow.Ticks, BattleID = fight.id,
						logins = new[] { self }.Concat(others).Select(x => x.login).ToArray(),
						PlayerCondition = new[] { self }.Concat(others).Select((x, i) => new BattleRpc.MultiplayBattleStartCondition { point = (byte)i, HP = x.login.Hp, BattleStatus = new BattleRpc.MultiplayBattleStatus[0] }).ToArray(),
						EnemyCondition = fight.enemies.Select((x, i) => new BattleRpc.MultiplayBattleStartCondition { point = (byte)i, HP = x.hp, isDown = x.hp == 0, BattleStatus = new BattleRpc.MultiplayBattleStatus[0] }).ToArray(),
						FieldEnemyUnit = new BattleRpc.MultiplayFieldEnemyUnit { Id = (byte)request.Id, Encount = (byte)fight.fighters.Count } });
					foreach (Fighter other in others)
						other.rpc.MultiplayBattleAssign(new[] { self.login }, new int[0]);
				}
			};
			rpc.OnMultiplayBattleAssignTarget = target =>
			{
				lock (room)
					if (self != null)
						self.target = target;
			};
			rpc.OnMultiplayBattleExecSamuraiCommandSimpleForEnemy = (command, target, info) =>
			{
				lock (room)
					if (self != null)
					{
						self.target = target;
						self.command = command;
						self.reserved = info;
					}
			};
			rpc.OnMultiplayBattleEscape = () => rpc.MultiplayBattleExitBattleEscape(0);
			Frames(stream, packet => rpc.Parse(packet).Dispatch());
			peer.Close("end of connection");
			lock (room)
				if (fight != null)
					Drop(fight, self);
		}

		/// <summary>A player leaves a battle: the others are told.</summary>
		static void Drop(Fight fight, Fighter self)
		{
			if (fight.fighters.Remove(self))
				foreach (Fighter other in fight.fighters)
					other.rpc.MultiplayBattleAssign(new BattleRpc.MultiplayBattlePlayerLogin[0], new[] { self.login.PlayerIntId });
		}

		static BattleRpc.MultiplayBattleQueue Blow(bool player, int action, int actor, int target, int afterHp, int actorHp, BattleRpc.MultiplayBattleActionInfo info)
		{
			return new BattleRpc.MultiplayBattleQueue { isPlayer = player, actionId = (short)action, actorIndexInt = actor,
				samuraiIndex = (short)(info == null ? 0 : info.samurai), weaponIndex = (short)(info == null ? 0 : info.weapon), skillIndex = (short)(info == null ? 0 : info.skill),
				Condition = new[] { new BattleRpc.MultiplayBattleActionCondition { targetIndex = target, AfterHP = afterHp, Hit = true, BattleStatus = new BattleRpc.MultiplayBattleStatus[0] } },
				ConditionExecutor = new BattleRpc.MultiplayBattleExecutorCondition { AfterHP = actorHp, BattleStatus = new BattleRpc.MultiplayBattleStatus[0] } };
		}

		/// <summary>
		/// A battle's turn: each player's kunoichi strikes the enemy he aims at (with the samurai command he reserved, by that
		/// samurai's attack, else by his first samurai's), attack less defence; then each enemy left strikes a player in turn
		/// (its attack less his first samurai's defence). A player who falls has lost; when the party falls, all win its exp.
		/// </summary>
		void Turn(Room room, Fight fight)
		{
			lock (room)
			{
				Fight current;
				if (!room.fights.TryGetValue(fight.party, out current) || current != fight)
					return;
				List<BattleRpc.MultiplayBattleQueue> queue = new List<BattleRpc.MultiplayBattleQueue>();
				foreach (Fighter fighter in fight.fighters)
				{
					int target = fighter.target < fight.enemies.Count && fight.enemies[fighter.target].hp > 0 ? fighter.target : fight.enemies.FindIndex(x => x.hp > 0);
					if (target < 0)
						break;
					GameApi.MultiEnemy enemy = fight.enemies[target];
					int atk = fighter.reserved == null ? fighter.atk : GameApi.SamuraiStats(fighter.reserved.samurai)[0];
					enemy.hp = Math.Max(0, enemy.hp - Math.Max(1, atk - enemy.row.def));
					queue.Add(Blow(true, fighter.reserved == null ? KunoichiAttack : fighter.command, fighter.login.PlayerIntId, target, enemy.hp, fighter.login.Hp, fighter.reserved));
					Console.WriteLine("multiplay: " + fighter.login.Name + (fighter.reserved == null ? " strikes" : " commands " + fighter.command + " at") + " enemy " + target + " of battle " + fight.id + ", " + enemy.hp + " HP left");
					fighter.reserved = null;
				}
				for (int i = 0; i < fight.enemies.Count && fight.fighters.Count > 0; i++)
				{
					GameApi.MultiEnemy enemy = fight.enemies[i];
					if (enemy.hp == 0)
						continue;
					Fighter fighter = fight.fighters[(fight.turn + i) % fight.fighters.Count];
					fighter.login.Hp = Math.Max(0, fighter.login.Hp - Math.Max(1, enemy.row.atk - fighter.def));
					queue.Add(Blow(false, enemy.row.action, i, fighter.login.PlayerIntId, fighter.login.Hp, enemy.hp, null));
					Console.WriteLine("multiplay: enemy " + i + " of battle " + fight.id + " strikes " + fighter.login.Name + ", " + fighter.login.Hp + " HP left");
				}
				fight.turn++;
				foreach (Fighter fighter in fight.fighters)
					fighter.rpc.MultiplayBattleQueue(queue.ToArray());
				foreach (Fighter fallen in fight.fighters.Where(x => x.login.Hp == 0).ToList())
				{
					Console.WriteLine("multiplay: " + fallen.login.Name + " lost battle " + fight.id);
					fallen.rpc.MultiplayBattleExitBattleLose(0);
					Drop(fight, fallen);
				}
				if (fight.enemies.Any(x => x.hp > 0) && fight.fighters.Count > 0)
					return;
				if (fight.fighters.Count > 0)
					Console.WriteLine("multiplay: battle " + fight.id + " won by " + string.Join(", ", fight.fighters.Select(x => x.login.Name)));
				lock (m_api)
					foreach (Fighter fighter in fight.fighters)
						m_api.MultiBattleWon(fighter.login.questToken, room.quest.questId, fight.party);
				foreach (Fighter fighter in fight.fighters)
					fighter.rpc.MultiplayBattleExitBattle(new BattleRpc.MultiplayBattleRewardList { reward = new byte[0],
						addSamuraiExp = fight.enemies.Sum(x => x.row.exp), hp = fighter.login.Hp, json = string.Empty, sign = string.Empty });
				room.fights.Remove(fight.party);
				fight.fighters.Clear();
				fight.timer.Dispose();
			}
		}

		public void Dispose()
		{
			foreach (TcpListener listener in m_listeners)
				listener.Stop();
		}
	}
}
