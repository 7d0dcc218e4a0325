// Stand-in for the game's servers: the multiplayer rooms (multi/*), from the shipped MultiplayQuest table and who is in which room.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class GameApi
	{
		/// <summary>A row of the MultiplayQuest table, as cMultiplayQuestData reads it.</summary>
		public sealed class MultiQuestRow
		{
			public int id, questId, members, rooms, startX, startY;
			public bool open;
		}

		/// <summary>A room of a multiplayer quest: the players who began in it and have not left.</summary>
		public sealed class MultiRoom
		{
			public int questId, room;
			public readonly Dictionary<string, uint> players = new Dictionary<string, uint>();
		}

		partial class Player
		{
			public string multiToken;
		}

		/// <summary>The multiplayer servers' address, as the client's settings give it (SAMURAI_MULTIPLAY_PORT).</summary>
		public int multiplayPort = 8402;
		public readonly Dictionary<string, MultiRoom> multiRooms = new Dictionary<string, MultiRoom>();
		/// <summary>What multi/begin gave each player's field login (its token): the player's param as cMultiPlayerParam.</summary>
		public readonly Dictionary<string, Dictionary<string, object>> multiPlayers = new Dictionary<string, Dictionary<string, object>>();

		public static List<MultiQuestRow> MultiQuestRows()
		{
			List<MultiQuestRow> rows = new List<MultiQuestRow>();
			using (MasterTable table = MasterTable.Open("MultiplayQuest"))
			{
				int count = table == null ? 0 : table.Int();
				for (int i = 0; i < count; i++)
				{
					MultiQuestRow row = new MultiQuestRow { id = (int)table.UInt(), open = table.Byte() == 1 };
					table.Skip(2);
					row.members = table.Byte();
					row.rooms = table.Byte();
					row.startX = table.Byte();
					row.startY = table.Byte();
					row.questId = (int)table.UInt();
					table.Skip(3 * 4 + 2 + 3 * 4 + 4);
					rows.Add(row);
				}
			}
			return rows.Where(x => x.open).ToList();
		}

		/// <summary>An enemy of an encounter's party: its ID, its HP as the battle goes, and its row of the Enemy table.</summary>
		public sealed class MultiEnemy
		{
			public int id, hp;
			public EnemyRow row;
		}

		/// <summary>Where the floor of a field file begins (32 x 32 cells of 4 bytes, the object second), and its boss and enemy marks.</summary>
		const int FieldFloorAt = FieldPartiesAt + 3 * FieldParties * FieldPartySize + 10, FieldSize = 32, FieldEnemy01 = 22, FieldEnemy09 = 30;

		/// <summary>
		/// The enemies of the party that an enemy of a quest's field leads (the field's enemies counted in the floor's order,
		/// as cFieldData.loadProc counts them), as the field file and the Enemy table give them.
		/// </summary>
		public static List<MultiEnemy> MultiParty(int quest, int symbol)
		{
			byte[] field = QuestField(quest);
			List<int> ids = new List<int>();
			Party(field, 0, MultiPartyOf(field, symbol), ids, new List<Dictionary<string, object>>());
			Dictionary<int, EnemyRow> rows = EnemyRows();
			return ids.Where(rows.ContainsKey).Select(x => new MultiEnemy { id = x, hp = rows[x].hp, row = rows[x] }).ToList();
		}

		/// <summary>The party that an enemy of a field leads (the field's enemies counted in the floor's order).</summary>
		static int MultiPartyOf(byte[] field, int symbol)
		{
			int party = -1;
			for (int cell = 0; field != null && cell < FieldSize * FieldSize && symbol >= 0; cell++)
			{
				byte obj = field[FieldFloorAt + 4 * cell + 1];
				if (obj >= FieldEnemy01 && obj <= FieldEnemy09 && symbol-- == 0)
					party = obj - FieldEnemy01;
			}
			return party;
		}

		/// <summary>
		/// A co-op battle won by the player of a token: as battle/end of a win does, its party's drops and its enemies' exp go to
		/// the quest he plays, which multi/result hands over.
		/// </summary>
		public void MultiBattleWon(string token, int questId, int symbol)
		{
			QuestRun run = m_players.Values.Where(x => x.multiToken == token).Select(x => x.quest).FirstOrDefault();
			if (run == null)
				return;
			List<int> enemies = new List<int>();
			List<Dictionary<string, object>> drops = new List<Dictionary<string, object>>();
			byte[] field = QuestField(questId);
			Party(field, run.difficulty, MultiPartyOf(field, symbol), enemies, drops);
			run.samuraiExp += enemies.Sum(EnemyExp);
			run.drops.AddRange(drops);
		}

		/// <summary>A samurai's attack and defence in the Samurai table (cSamuraiData.load, 186 bytes a row).</summary>
		public static int[] SamuraiStats(int id)
		{
			using (MasterTable table = MasterTable.Open("Samurai"))
			{
				if (table == null || id <= 0 || id >= table.Int())
					return new int[2];
				table.Skip(id * 186 + 53);
				return new[] { (int)table.Short(), (int)table.Short() };
			}
		}

		public MultiRoom Room(int questId, int room)
		{
			string key = questId + "/" + room;
			MultiRoom found;
			if (!multiRooms.TryGetValue(key, out found))
				multiRooms[key] = found = new MultiRoom { questId = questId, room = room };
			return found;
		}

		[Api("api/v1/multi/room")]
		Reply MultiRoomList(Player player, Dictionary<string, JsonElement> request)
		{
			List<object> rooms = new List<object>();
			foreach (MultiQuestRow row in MultiQuestRows())
				for (int i = 0; i < row.rooms; i++)
				{
					MultiRoom room = Room(row.id, i);
					rooms.Add(new Dictionary<string, object> { { "quest_id", row.id }, { "room_id", i }, { "players", room.players.Count },
						{ "capacity", row.members }, { "friend", false } });
				}
			return Json(Ok(new Dictionary<string, object> { { "Rooms", rooms } }));
		}

		/// <summary>
		/// A place in a room that is not full: the player's token for the field login, and the field servers' gateway.
		/// </summary>
		[Api("api/v1/multi/begin")]
		Reply MultiBegin(Player player, Dictionary<string, JsonElement> request)
		{
			int id = (int)Number(request, "id");
			int roomId = (int)Number(request, "room");
			MultiQuestRow row = MultiQuestRows().FirstOrDefault(x => x.id == id);
			if (row == null || roomId < 0 || roomId >= row.rooms)
				return Refuse();
			MultiRoom room = Room(id, roomId);
			if (player.multiToken != null)
			{
				foreach (MultiRoom other in multiRooms.Values)
					other.players.Remove(player.multiToken);
				multiPlayers.Remove(player.multiToken);
			}
			if (room.players.Count >= row.members)
				return Refuse();
			string token = Guid.NewGuid().ToString("N");
			player.multiToken = token;
			room.players[token] = player.id;

			Dictionary<string, object> param = player.param;
			long kunoichiId = param.ContainsKey("Kunoichi") ? Convert.ToInt64(param["Kunoichi"]) : 0;
			object kunoichi = player.List("KunoichiList").Cast<Dictionary<string, object>>().FirstOrDefault(k => Convert.ToInt64(k["ID"]) == kunoichiId);
			List<object> decks = player.List("Deck");
			int deckNo = (int)Number(request, "deck");
			List<object> serials = deckNo >= 0 && deckNo < decks.Count ? (List<object>)((Dictionary<string, object>)decks[deckNo])["Samurai"] : new List<object>();
			List<object> samurai = player.List("SamuraiList").Cast<Dictionary<string, object>>()
				.Where(s => serials.Any(x => Convert.ToInt64(x) == Convert.ToInt64(s["Serial"]))).Cast<object>().ToList();
			Dictionary<string, object> multiPlayer = new Dictionary<string, object> {
				{ "Id", player.id }, { "Name", player.name ?? string.Empty }, { "Level", player.Number("Level") }, { "Kunoichi", kunoichi },
				{ "Samurai", samurai }, { "Weapon", new List<object>() }, { "ContinueItem", player.Number("MultiContinueItem") },
				{ "MobileItem", player.List("MobileItemList") }, { "PlayerId", token } };
			multiPlayers[token] = multiPlayer;
			return Json(Ok(new Dictionary<string, object> {
				{ "uid", player.id }, { "itemlist", new int[0] }, { "moneylist", new int[0] }, { "host", "127.0.0.1" }, { "port", multiplayPort },
				{ "token", token }, { "param", multiPlayer }, { "start_at", Now() }, { "hmac", string.Empty } }));
		}

		/// <summary>
		/// The end of a co-op quest, which leaves its room: a success gives, as a quest's end does, the quest's exp to the player,
		/// the exp of the enemies its battles beat to each samurai of the deck and their drops; Money is what the player holds.
		/// </summary>
		[Api("api/v1/multi/result")]
		Reply MultiResult(Player player, Dictionary<string, JsonElement> request)
		{
			QuestRun run = player.quest;
			if (run == null || run.uid != Number(request, "Uid") || player.multiToken == null || player.multiToken != Text(request, "QuestToken"))
				return Refuse();
			player.quest = null;
			foreach (MultiRoom room in multiRooms.Values)
				room.players.Remove(player.multiToken);
			JsonElement success;
			bool clear = request.TryGetValue("Success", out success) && success.ValueKind == JsonValueKind.True;
			long playerExp = clear ? QuestExp(QuestField(run.quest), run.difficulty) : 0;
			AddPlayerExp(player, playerExp);
			List<object> samuraiExp = new List<object>();
			foreach (long serial in DeckSamurai(player, run.deck))
			{
				Dictionary<string, object> samurai = serial == 0 || !clear ? null : FindSerial(player, "SamuraiList", serial);
				samuraiExp.Add(samurai == null ? 0 : run.samuraiExp);
				if (samurai != null)
					GrowSamurai(samurai, Field(samurai, "Exp") + run.samuraiExp, SamuraiData(Field(samurai, "ID")).rare);
			}
			List<object> drops = clear ? run.drops.Cast<object>().ToList() : new List<object>();
			foreach (Dictionary<string, object> drop in drops)
				AddReward(player, drop);
			return Json(Ok(new Dictionary<string, object> { { "PlayerExp", playerExp }, { "SamuraiExp", samuraiExp }, { "Money", player.Number("Money") },
				{ "Item", new List<object>() }, { "BattleReward", drops }, { "QuestReward", Item(0, 0, 0) }, { "Flag", 0 } }));
		}
	}
}
