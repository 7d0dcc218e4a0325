// Stand-in for the game's servers: quests (start, next map, end, continue), the quest flags, AP, keys, event quests and item use, from the player's state and the shipped master data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class GameApi
	{
		/// <summary>The client's eQuestClearFlag bits: ClearLv1 (+4 per difficulty), its missions, Played.</summary>
		const int ClearFlagStep = 4, PlayedFlag = 27;

		/// <summary>The client's eResultStatus of quest/end: Win, Lose, Clear, LoseAndClear.</summary>
		const long ResultWin = 0, ResultClear = 2;

		/// <summary>A quest being played: what its battles gave so far.</summary>
		sealed class QuestRun
		{
			public uint uid;
			public int quest;
			public int difficulty;
			public int deck;
			public long samuraiExp;
			public readonly List<Dictionary<string, object>> drops = new List<Dictionary<string, object>>();
		}

		partial class Player
		{
			/// <summary>The quest flags (eQuestClearFlag bits) of each quest the player has played.</summary>
			public readonly Dictionary<int, uint> questFlags = new Dictionary<int, uint>();
			public QuestRun quest;
			public uint nextQuestUid = 1;

			public uint QuestFlag(int quest)
			{
				uint flag;
				return questFlags.TryGetValue(quest, out flag) ? flag : 0u;
			}
		}

		//-----------------------------------------------------------------------------------------
		// Master data
		//-----------------------------------------------------------------------------------------

		/// <summary>Size of a cQuestInfomation row of the QuestTable, and where its AP stands.</summary>
		const int QuestRowSize = 53, QuestRowAp = 43;

		/// <summary>The AP a quest costs at a difficulty, or -1 when the table has no such quest.</summary>
		static int QuestAp(int quest, int difficulty)
		{
			using (MasterTable table = MasterTable.Open("QuestTable"))
			{
				if (table == null || quest < 0 || quest >= table.Int() || difficulty < 0 || difficulty >= DifficultyCount)
					return -1;
				table.Skip(quest * QuestRowSize + QuestRowAp + 2 * difficulty);
				return table.UShort();
			}
		}

		/// <summary>
		/// A quest's field file (src/Resources/Quest/QuestNNNN, cFieldData.loadProc), as the server
		/// gets it beside it (Quest/).
		/// </summary>
		static byte[] QuestField(int quest)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Quest", string.Format("Quest{0:0000}.bytes", quest));
			return System.IO.File.Exists(file) ? System.IO.File.ReadAllBytes(file) : null;
		}

		/// <summary>Where the enemy parties of a field file begin, and the size of one (13 for each difficulty).</summary>
		const int FieldPartiesAt = 664, FieldPartySize = 82, FieldParties = 13;

		/// <summary>The exp a quest's clear gives at a difficulty (cQuestData).</summary>
		static int QuestExp(byte[] field, int difficulty)
		{
			return field == null ? 0 : BitConverter.ToInt32(field, 8 + 48 * difficulty + 10);
		}

		/// <summary>The enemies of a party of the field and its rewards (category, ID, count).</summary>
		static void Party(byte[] field, int difficulty, int party, List<int> enemies, List<Dictionary<string, object>> rewards)
		{
			if (field == null || party < 0 || party >= FieldParties)
				return;
			int at = FieldPartiesAt + (difficulty * FieldParties + party) * FieldPartySize + 2;
			for (int i = 0; i < 5; i++, at += 4)
				if (BitConverter.ToInt16(field, at) != 0)
					enemies.Add(BitConverter.ToInt16(field, at));
			for (int i = 0; i < 10; i++, at += 6)
				if (field[at + 1] != 0 && BitConverter.ToUInt16(field, at + 2) != 0)
					rewards.Add(Item(field[at + 1], BitConverter.ToUInt16(field, at + 2), BitConverter.ToUInt16(field, at + 4)));
		}

		/// <summary>The exp an enemy of the Enemy table gives (cEnemyData.load).</summary>
		static int EnemyExp(int enemy)
		{
			EnemyRow row;
			return EnemyRows().TryGetValue(enemy, out row) ? row.exp : 0;
		}

		/// <summary>The player level rows of the Exp table (cPlayerExpData: level, exp, AP max, spa exp).</summary>
		static List<int[]> PlayerLevels()
		{
			List<int[]> levels = new List<int[]>();
			using (MasterTable table = MasterTable.Open("Exp"))
			{
				if (table == null)
					return levels;
				table.Skip(58 * table.Int());
				table.Skip(8 * table.Int());
				table.Skip(20 * table.Int());
				table.Skip(8 * table.Int());
				for (int i = table.Int(); i > 0; i--)
				{
					int level = table.Int(), exp = table.Int();
					table.Skip(4);
					int spaExp = table.Short();
					levels.Add(new[] { level, exp, table.Short(), spaExp });
				}
			}
			return levels;
		}

		/// <summary>The player takes exp and the levels of the Exp table that it reaches.</summary>
		static void AddPlayerExp(Player player, long exp)
		{
			player.param["Exp"] = player.Number("Exp") + exp;
			foreach (int[] level in PlayerLevels())
				if (level[0] > player.Number("Level") && level[1] <= player.Number("Exp"))
					player.param["Level"] = level[0];
		}

		static int ApMax(long level)
		{
			int[] row = PlayerLevels().FirstOrDefault(x => x[0] == level);
			return row != null && level > 0 ? row[2] : 0;
		}

		/// <summary>
		/// The seconds one AP takes to come back: the last but one int table of the Constants table
		/// (cGameParamManager.loadConstantsData), walked as the game reads it.
		/// </summary>
		static int ApRecoverSeconds()
		{
			using (MasterTable table = ConstantsAtCountTables())
			{
				if (table == null)
					return 0;
				table.SkipTables(7);
				table.Skip(5 * 2048);
				table.SkipTables(1);
				table.Skip(9 * 4 + 2048 + 7 * 2048 + 13 * 4);
				table.SkipTables(2);
				return table.Int() >= 2 ? new[] { table.Int(), table.Int() }[1] : 0;
			}
		}

		//-----------------------------------------------------------------------------------------
		// AP and rewards in the state
		//-----------------------------------------------------------------------------------------

		/// <summary>
		/// The AP the player has now: what was set at ApAt, plus one for each recovery time since,
		/// up to the level's AP max (AP above it, as a charge gives, stays).
		/// </summary>
		static long ApNow(Player player)
		{
			long ap = player.Number("Ap");
			long max = ApMax(player.Number("Level"));
			int seconds = ApRecoverSeconds();
			DateTime at;
			if (ap >= max || seconds <= 0 || !DateTime.TryParse(player.param["ApAt"].ToString(), out at))
				return ap;
			return Math.Min(max, ap + (long)(DateTime.Now - at).TotalSeconds / seconds);
		}

		static void SetAp(Player player, long ap)
		{
			player.param["Ap"] = ap;
			player.param["ApAt"] = Now();
		}

		static Dictionary<string, object> Item(long category, long id, long count)
		{
			return new Dictionary<string, object> { { "Category", category }, { "ID", id }, { "Count", count } };
		}

		/// <summary>The client's eItemCategory of money, gems and mobile items.</summary>
		const long MobileCategory = 2, MoneyCategory = 11, GemCategory = 14;

		/// <summary>Puts a reward into the state: money and gems into the player's, items into their list.</summary>
		static void AddReward(Player player, Dictionary<string, object> item)
		{
			long category = Convert.ToInt64(item["Category"]), id = Convert.ToInt64(item["ID"]), count = Convert.ToInt64(item["Count"]);
			if (category == MoneyCategory || category == GemCategory)
			{
				string key = category == MoneyCategory ? "Money" : "GemFree";
				player.param[key] = player.Number(key) + count;
				return;
			}
			List<object> list = player.List(category == MobileCategory ? "MobileItemList" : "ItemList");
			Dictionary<string, object> held = list.Cast<Dictionary<string, object>>().FirstOrDefault(x => Convert.ToInt64(x["Category"]) == category && Convert.ToInt64(x["ID"]) == id);
			if (held == null)
				list.Add(Item(category, id, count));
			else
				held["Count"] = Convert.ToInt64(held["Count"]) + count;
		}

		/// <summary>The serials of the samurai in a deck of the state, by slot (0 where a slot is empty).</summary>
		static List<long> DeckSamurai(Player player, int deck)
		{
			List<object> decks = player.List("Deck");
			if (deck < 0 || deck >= decks.Count)
				return new List<long>();
			return ((IEnumerable<object>)((Dictionary<string, object>)decks[deck])["Samurai"]).Select(x => Convert.ToInt64(x.ToString())).ToList();
		}

		//-----------------------------------------------------------------------------------------
		// Quest start, next map, continue and end
		//-----------------------------------------------------------------------------------------

		[Api("api/v1/quest/start")]
		Reply QuestStart(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> reply;
			if (!StartQuest(player, request, out reply))
				return Refuse();
			return Json(Ok(reply));
		}

		[Api("api/v1/quest/startmap")]
		Reply QuestStartMap(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> reply;
			if (!StartQuest(player, request, out reply))
				return Refuse();
			reply["itemlist2"] = new List<object>();
			reply["map"] = new List<object>();
			reply["gateflag"] = 0;
			reply["chestflag"] = 0;
			return Json(Ok(reply));
		}

		/// <summary>
		/// Starts the quest of the request: spends its AP (false when the player has less), counts
		/// the play and marks the quest played. Fields hold no chest, so no chest contents are drawn.
		/// </summary>
		bool StartQuest(Player player, Dictionary<string, JsonElement> request, out Dictionary<string, object> reply)
		{
			reply = null;
			int quest = (int)Number(request, "id"), difficulty = (int)Number(request, "difficulty");
			int cost = QuestAp(quest, difficulty);
			long ap = ApNow(player);
			if (cost < 0 || ap < cost)
				return false;
			SetAp(player, ap - cost);
			player.quest = new QuestRun { uid = player.nextQuestUid++, quest = quest, difficulty = difficulty, deck = (int)Number(request, "deck") };
			int[] counts = player.PlayCount(quest);
			counts[difficulty]++;
			player.playCounts[quest] = counts;
			player.questFlags[quest] = player.QuestFlag(quest) | (1u << PlayedFlag);
			reply = new Dictionary<string, object> {
				{ "uid", player.quest.uid }, { "itemlist", new List<object>() }, { "moneylist", new List<object>() },
				{ "Ap", player.Number("Ap") }, { "ApAt", player.param["ApAt"] } };
			return true;
		}

		/// <summary>The next map of a quest of several: the play goes on in the quest of the request.</summary>
		[Api("api/v1/quest/jumpmap")]
		Reply QuestJumpMap(Player player, Dictionary<string, JsonElement> request)
		{
			if (player.quest == null || player.quest.uid != Number(request, "uid"))
				return Refuse();
			player.quest.quest = (int)Number(request, "id");
			return Json(Ok(new Dictionary<string, object> {
				{ "missionReward", new List<object>() }, { "flag", player.QuestFlag(player.quest.quest) }, { "dlc_update", false },
				{ "itemlist", new List<object>() }, { "itemlist2", new List<object>() }, { "moneylist", new List<object>() },
				{ "map", new List<object>() }, { "gateflag", Number(request, "gateflag") }, { "chestflag", 0 } }));
		}

		/// <summary>Continuing a lost battle costs the Management table's gems for it (ContinueQuest).</summary>
		[Api("api/v1/quest/retry")]
		Reply QuestRetry(Player player, Dictionary<string, JsonElement> request)
		{
			if (player.quest == null || player.quest.uid != Number(request, "uid"))
				return Refuse();
			if (!player.SpendGem(GemCost("ContinueQuest")))
				return Refuse();
			return Json(Ok(new Dictionary<string, object> { { "GemFree", player.Number("GemFree") }, { "GemPaid", player.Number("GemPaid") } }));
		}

		/// <summary>The gems that the Management table's gem cost of that label asks (cGemCost).</summary>
		static long GemCost(string label)
		{
			using (MasterTable table = MasterTable.Open("Management"))
			{
				if (table == null)
					return 0;
				for (int i = 0; i < 19; i++)
				{
					table.Skip(12);
					table.Text();
					table.Text();
				}
				table.Skip(17 * 16 + 17 * 14 + 8 * 2 + 64 * 18);
				for (int i = 0; i < 64; i++)
				{
					string name = table.Text();
					ushort cost = table.UShort();
					if (name == label)
						return cost;
				}
				return 0;
			}
		}

		[Api("api/v1/quest/end")]
		Reply QuestEnd(Player player, Dictionary<string, JsonElement> request)
		{
			return EndQuest(player, request);
		}

		[Api("api/v1/quest/endmap")]
		Reply QuestEndMap(Player player, Dictionary<string, JsonElement> request)
		{
			return EndQuest(player, request);
		}

		/// <summary>
		/// Ends the quest of the request. A clear gives the quest's exp to the player, the exp of the
		/// enemies beaten to each samurai of the deck, the drops of its battles into the state, and
		/// sets the quest's clear flag; a loss gives nothing. A co-op quest ended so (its resumption
		/// declined) leaves its room, as multi/result does.
		/// </summary>
		Reply EndQuest(Player player, Dictionary<string, JsonElement> request)
		{
			QuestRun run = player.quest;
			if (run == null || run.uid != Number(request, "uid"))
				return Refuse();
			player.quest = null;
			if (player.multiToken != null)
				foreach (MultiRoom room in multiRooms.Values)
					room.players.Remove(player.multiToken);
			SpendUsedItems(player, request);
			long result = Number(request, "result");
			bool clear = result == ResultWin || result == ResultClear;
			long playerExp = 0;
			List<object> samuraiExp = new List<object>();
			if (clear)
			{
				playerExp = QuestExp(QuestField(run.quest), run.difficulty);
				AddPlayerExp(player, playerExp);
				foreach (long serial in DeckSamurai(player, run.deck))
				{
					Dictionary<string, object> samurai = serial == 0 ? null : FindSerial(player, "SamuraiList", serial);
					samuraiExp.Add(samurai == null ? 0 : run.samuraiExp);
					if (samurai != null)
					{
						GrowSamurai(samurai, Field(samurai, "Exp") + run.samuraiExp, SamuraiData(Field(samurai, "ID")).rare);
					}
				}
				foreach (Dictionary<string, object> drop in run.drops)
					AddReward(player, drop);
				player.questFlags[run.quest] = player.QuestFlag(run.quest) | (1u << (ClearFlagStep * run.difficulty));
			}
			Dictionary<string, object> questResult = new Dictionary<string, object> {
				{ "PlayerExp", playerExp }, { "SamuraiExp", samuraiExp }, { "QuestReward", new List<object>() }, { "MissionReward", new List<object>() },
				{ "BattleReward", clear ? run.drops.Cast<object>().ToList() : new List<object>() }, { "ItemBox", new List<object>() }, { "Money", 0 },
				{ "BattleBonus", new List<object>() }, { "LuckBonus", new List<object>() } };
			Dictionary<string, object> reply = new Dictionary<string, object> {
				{ "result", questResult }, { "flag", player.QuestFlag(run.quest) }, { "money", player.Number("Money") }, { "dlc_update", false },
				{ "friends", player.Number("Friends") }, { "TotalPoint", 0 }, { "SubtotalPoint", 0 } };
			foreach (string list in new[] { "PointBase", "PointBonus", "PointLimitedBonus", "PointPenalty", "PointContinue", "PointQuestRewards", "PointQuestPresentRewards", "PointQuestNextRewards" })
				reply[list] = new List<object>();
			return Json(Ok(reply));
		}

		//-----------------------------------------------------------------------------------------
		// Quest flags, keys, event quests, items
		//-----------------------------------------------------------------------------------------

		/// <summary>The flags of quests first to last (index 0 is quest first).</summary>
		static List<object> QuestFlags(Player player, int first, int last)
		{
			List<object> flags = new List<object>();
			for (int quest = first; quest <= last; quest++)
				flags.Add(player.QuestFlag(quest));
			return flags;
		}

		[Api("api/v1/quest/flag")]
		Reply QuestFlag(Player player, Dictionary<string, JsonElement> request)
		{
			int last = player.questFlags.Count == 0 ? -1 : player.questFlags.Keys.Max();
			return Json(Ok(new Dictionary<string, object> { { "flag", QuestFlags(player, 0, last) } }));
		}

		[Api("api/v1/quest/flaglist")]
		Reply QuestFlagList(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "flag", QuestIds(request).Select(id => (object)player.QuestFlag(id)).ToList() } }));
		}

		/// <summary>The player holds no key of a key quest.</summary>
		[Api("api/v1/quest/keyget")]
		Reply QuestKeyGet(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "story", new List<object>() }, { "endtime", new List<object>() } }));
		}

		/// <summary>No event quest is held.</summary>
		[Api("api/v1/common/eventquest")]
		Reply EventQuest(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "Param", new List<object>() } }));
		}

		/// <summary>One of an item the player holds is used up.</summary>
		[Api("api/v1/item/use")]
		Reply ItemUse(Player player, Dictionary<string, JsonElement> request)
		{
			JsonElement item;
			if (!request.TryGetValue("item", out item) || item.ValueKind != JsonValueKind.Object)
				return Refuse();
			long category = item.TryGetProperty("Category", out JsonElement c) ? c.GetInt64() : 0;
			long id = item.TryGetProperty("ID", out JsonElement i) ? i.GetInt64() : 0;
			Dictionary<string, object> held = player.List(category == MobileCategory ? "MobileItemList" : "ItemList").Cast<Dictionary<string, object>>()
				.FirstOrDefault(x => Convert.ToInt64(x["Category"]) == category && Convert.ToInt64(x["ID"]) == id && Convert.ToInt64(x["Count"]) > 0);
			if (held == null)
				return Refuse();
			held["Count"] = Convert.ToInt64(held["Count"]) - 1;
			return Json(Ok(new Dictionary<string, object>()));
		}
	}
}
