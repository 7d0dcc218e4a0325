// Stand-in for the game's servers: the present box, the choice tickets and the missions, answered from the player's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class GameApi
	{
		/// <summary>Item categories as the client's eItemCategory numbers them.</summary>
		const int CategoryMobile = 2, CategoryWeapon = 10, CategoryMoney = 11, CategorySamurai = 12, CategoryGem = 14, CategoryPoint = 15,
			CategoryMedal = 20, CategorySoulCoin = 29, CategorySkillCoin = 30;

		/// <summary>
		/// The welcome presents (category, ID, count): three of boost item 1, gems for one draw at the gacha, two
		/// material samurai No0003, rune 1, three swords (one to compose at the smith with the others), three of mobile
		/// item 1 to carry into quests and the first kunoichi's weapon (Kunoichi1001).
		/// </summary>
		static readonly int[][] g_welcomePresents = { new[] { 1, 1, 3 }, new[] { CategoryGem, 0, 60 }, new[] { CategorySamurai, 3, 2 }, new[] { CategoryRune, 1, 1 },
			new[] { CategoryWeapon, 1002, 1 }, new[] { CategoryWeapon, 1002, 1 }, new[] { CategoryWeapon, 1002, 1 }, new[] { CategoryMobile, 1, 3 },
			new[] { CategoryWeapon, 1001, 1 } };

		/// <summary>What a choice ticket offers: one of these, by slot.</summary>
		static readonly int[][] g_chooseItems = { new[] { CategorySamurai, 1, 1 }, new[] { CategorySamurai, 2, 1 }, new[] { CategoryMoney, 0, 10000 } };

		/// <summary>The title and description of each mission of the Mission table, as placeholders.</summary>
		static readonly Dictionary<int, string[]> g_missionTexts = new Dictionary<int, string[]> {
			{ 101, new[] { "Visit the casino", "Take this mission's challenge to the casino." } },
			{ 102, new[] { "Visit the pharmacy", "Take this mission's challenge to the pharmacy." } },
			{ 103, new[] { "Visit the training", "Take this mission's challenge to the training." } },
			{ 104, new[] { "Visit the official site", "Take this mission's challenge to the official site." } } };

		partial class Player
		{
			/// <summary>Presents waiting in the box, each as present/list answers it; a new player finds the welcome presents.</summary>
			public List<Dictionary<string, object>> presents = new List<Dictionary<string, object>>();
			public int nextPresent = 1;

			public Player()
			{
				foreach (int[] welcome in g_welcomePresents)
					Present(this, welcome[0], (uint)welcome[1], (uint)welcome[2], "Welcome");
			}
			public uint chooseTicket;
			/// <summary>Missions by ID: the count reached and whether cleared and its reward taken.</summary>
			public Dictionary<uint, Dictionary<string, object>> missions = new Dictionary<uint, Dictionary<string, object>>();
		}

		/// <summary>Puts an item into the player's present box.</summary>
		static void Present(Player player, int category, uint id, uint count, string comment)
		{
			player.presents.Add(new Dictionary<string, object> {
				{ "Item", Item(category, id, count) }, { "Time", Now() }, { "Rid", (player.nextPresent++).ToString() },
				{ "Comment", comment }, { "Received", false }, { "canChoose", false } });
			if (player.param != null)
				player.param["PresentCount"] = player.presents.Count;
		}

		static Dictionary<string, object> Item(int category, uint id, uint count)
		{
			return new Dictionary<string, object> { { "Category", category }, { "ID", id }, { "Count", count } };
		}

		/// <summary>
		/// Adds an item to what the player owns and answers it as the client reads it: a samurai
		/// weapon or rune becomes a new unit, whose serial the answer's Count carries (a material samurai joins its stack).
		/// </summary>
		static Dictionary<string, object> Give(Player player, int category, uint id, uint count)
		{
			switch (category)
			{
			case CategoryMoney:
				return Add(player, "Money", category, id, count);
			case CategoryGem:
				return Add(player, "GemFree", category, id, count);
			case CategoryPoint:
				return Add(player, "GachaPoint", category, id, count);
			case CategoryMedal:
				return Add(player, "Medal", category, id, count);
			case CategorySoulCoin:
				return Add(player, "SoulCoin", category, id, count);
			case CategorySkillCoin:
				return Add(player, "SkillCoin", category, id, count);
			case CategorySamurai:
				if (SamuraiData(id) != null && SamuraiData(id).feedType != 0)
					break;
				return Item(category, id, Convert.ToUInt32(NewSamurai(player, id)["Serial"]));
			case CategoryWeapon:
				return Item(category, id, Convert.ToUInt32(NewWeapon(player, id)["Serial"]));
			case CategoryRune:
				return Item(category, id, Convert.ToUInt32(NewRune(player, id)["Serial"]));
			}
			Dictionary<string, object> owned = player.List("ItemList").Cast<Dictionary<string, object>>()
				.FirstOrDefault(x => Convert.ToInt32(x["Category"]) == category && Convert.ToUInt32(x["ID"]) == id);
			if (owned == null)
				player.List("ItemList").Add(owned = Item(category, id, 0));
			owned["Count"] = Convert.ToUInt32(owned["Count"]) + count;
			return Item(category, id, count);
		}

		static Dictionary<string, object> Add(Player player, string key, int category, uint id, uint count)
		{
			player.param[key] = player.Number(key) + count;
			return Item(category, id, count);
		}

		static uint NextSerial(List<object> units)
		{
			return units.Cast<Dictionary<string, object>>().Select(x => Convert.ToUInt32(x["Serial"])).DefaultIfEmpty(0u).Max() + 1;
		}

		/// <summary>A new samurai of the master data's ID at level 1, as samurai params answer it.</summary>
		static Dictionary<string, object> NewSamurai(Player player, uint id)
		{
			Dictionary<string, object> samurai = Complete(new Dictionary<string, object> { { "Serial", NextSerial(player.List("SamuraiList")) }, { "ID", id } });
			player.List("SamuraiList").Add(samurai);
			return samurai;
		}

		static Dictionary<string, object> NewWeapon(Player player, uint id)
		{
			Dictionary<string, object> weapon = new Dictionary<string, object> {
				{ "Serial", NextSerial(player.List("WeaponList")) }, { "ID", id }, { "Level", 1 }, { "Exp", 0 },
				{ "Effect", 0 }, { "EffectRatio", 0 }, { "Team", 0 }, { "DrillSet", 0 } };
			player.List("WeaponList").Add(weapon);
			return weapon;
		}

		[Api("api/v1/present/list")]
		Reply PresentList(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "present", player.presents } }));
		}

		/// <summary>Receives the presents the request names: each goes to what the player owns and leaves the box.</summary>
		[Api("api/v1/present/get")]
		Reply PresentGet(Player player, Dictionary<string, JsonElement> request)
		{
			HashSet<string> rids = new HashSet<string>();
			JsonElement list;
			if (request.TryGetValue("Rid", out list) && list.ValueKind == JsonValueKind.Array)
				foreach (JsonElement rid in list.EnumerateArray())
					rids.Add(rid.ToString());
			List<object> received = new List<object>();
			foreach (Dictionary<string, object> present in player.presents.Where(x => rids.Contains((string)x["Rid"])).ToList())
			{
				Dictionary<string, object> item = (Dictionary<string, object>)present["Item"];
				received.Add(Give(player, Convert.ToInt32(item["Category"]), Convert.ToUInt32(item["ID"]), Convert.ToUInt32(item["Count"])));
				player.presents.Remove(present);
			}
			player.param["PresentCount"] = player.presents.Count;
			return Json(Ok(new Dictionary<string, object> {
				{ "present", received }, { "GemFree", player.Number("GemFree") }, { "GemPaid", player.Number("GemPaid") },
				{ "money", player.Number("Money") }, { "Ap", player.Number("Ap") }, { "ApAt", player.param["ApAt"] } }));
		}

		[Api("api/v1/choosearticle/listget")]
		Reply ChooseListGet(Player player, Dictionary<string, JsonElement> request)
		{
			player.chooseTicket = (uint)Number(request, "TicketID");
			return Json(Ok(new Dictionary<string, object> {
				{ "ChooseItems", g_chooseItems.Select((x, slot) => new Dictionary<string, object> { { "Item", Item(x[0], (uint)x[1], (uint)x[2]) }, { "slotID", slot } }).ToList() } }));
		}

		/// <summary>Takes one choice ticket (of the last list asked for) and gives the item of the chosen slot.</summary>
		[Api("api/v1/choosearticle/get")]
		Reply ChooseGet(Player player, Dictionary<string, JsonElement> request)
		{
			long slot = Number(request, "slotID");
			Dictionary<string, object> ticket = player.List("ItemList").Cast<Dictionary<string, object>>()
				.FirstOrDefault(x => Convert.ToInt32(x["Category"]) == 6 && Convert.ToUInt32(x["ID"]) == player.chooseTicket && Convert.ToUInt32(x["Count"]) > 0);
			if (ticket == null || slot < 0 || slot >= g_chooseItems.Length)
				return Refuse("NG");
			ticket["Count"] = Convert.ToUInt32(ticket["Count"]) - 1;
			int[] choice = g_chooseItems[slot];
			return Json(Ok(new Dictionary<string, object> {
				{ "getItems", new List<object> { Give(player, choice[0], (uint)choice[1], (uint)choice[2]) } }, { "presentList", player.presents } }));
		}
	
		/// <summary>
		/// The rows of the Mission table (as cMission.Load reads them): ID, category and the
		/// count to reach, the reward's category, ID and count, and the type.
		/// </summary>
		static List<int[]> MissionTable()
		{
			List<int[]> rows = new List<int[]>();
			using (MasterTable table = MasterTable.Open("Mission"))
			{
				if (table == null)
					return rows;
				int count = table.Int();
				for (int i = 0; i < count; i++)
				{
					ushort[] row = Enumerable.Range(0, 12).Select(x => table.UShort()).ToArray();
					table.Text();
					table.Text();
					table.UShort();
					table.Text();
					table.Text();
					table.Text();
					rows.Add(new[] { (int)row[0], row[2], row[8], row[9], row[10], row[11], row[3] });
				}
			}
			return rows;
		}

		Dictionary<string, object> MissionState(Player player, uint id)
		{
			Dictionary<string, object> state;
			if (!player.missions.TryGetValue(id, out state))
				player.missions[id] = state = new Dictionary<string, object> { { "Count", 0 }, { "Clear", false }, { "Acquisition", false } };
			return state;
		}

		/// <summary>The missions of the table and the player's progress, one parent per category.</summary>
		List<object> MissionList(Player player)
		{
			return MissionTable().GroupBy(x => x[1]).Select(group => (object)new Dictionary<string, object> {
				{ "ID", group.Key }, { "Category", group.Key }, { "Clear", false }, { "Acquisition", false }, { "Rewards", new List<object>() },
				{ "No", 0 }, { "Banner", string.Empty }, { "EndAt", DateTime.Now.AddDays(30).ToString("yyyy-MM-ddTHH:mm:ss") }, { "Description", string.Empty }, { "Priority", 0 },
				{ "Missions", group.Select(x => {
					string[] text;
					if (!g_missionTexts.TryGetValue(x[0], out text))
						text = new[] { string.Empty, string.Empty };
					Dictionary<string, object> mission = new Dictionary<string, object>(MissionState(player, (uint)x[0])) {
						{ "ID", x[0] }, { "Category", x[1] }, { "Title", text[0] }, { "Description", text[1] } };
					mission["Rewards"] = new List<object> { Item(x[3], (uint)x[4], (uint)x[5]) };
					return (object)mission;
				}).ToList() } }).ToList();
		}

		[Api("api/v1/mission/list_get")]
		Reply MissionListGet(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "MissionList", MissionList(player) } }));
		}

		void Progress(Player player, uint id, long count, bool clear)
		{
			Dictionary<string, object> state = MissionState(player, id);
			state["Count"] = Math.Max(Convert.ToInt64(state["Count"]), count);
			state["Clear"] = (bool)state["Clear"] || clear;
		}

		[Api("api/v1/mission/daily_send")]
		Reply MissionDailySend(Player player, Dictionary<string, JsonElement> request)
		{
			JsonElement clear;
			Progress(player, (uint)Number(request, "id"), Number(request, "count"), request.TryGetValue("clear", out clear) && clear.ValueKind == JsonValueKind.True);
			return Json(Ok(new Dictionary<string, object>()));
		}

		[Api("api/v1/mission/event_send")]
		Reply MissionEventSend(Player player, Dictionary<string, JsonElement> request)
		{
			JsonElement missions;
			if (request.TryGetValue("Missions", out missions) && missions.ValueKind == JsonValueKind.Array)
				foreach (JsonElement mission in missions.EnumerateArray())
				{
					Dictionary<string, JsonElement> fields = mission.EnumerateObject().ToDictionary(x => x.Name, x => x.Value);
					JsonElement clear;
					Progress(player, (uint)Number(fields, "ID"), Number(fields, "Count"), fields.TryGetValue("Clear", out clear) && clear.ValueKind == JsonValueKind.True);
				}
			return Json(Ok(new Dictionary<string, object>()));
		}

		/// <summary>The external missions (type 1) of the table the client has challenged: each cleared, its count at the table's; any other ID is refused.</summary>
		[Api("api/v1/mission/send")]
		Reply MissionSend(Player player, Dictionary<string, JsonElement> request)
		{
			JsonElement ids;
			if (!request.TryGetValue("id", out ids) || ids.ValueKind != JsonValueKind.Array)
				return Refuse();
			List<int[]> rows = ids.EnumerateArray().Select(id => MissionTable().FirstOrDefault(x => x[0] == id.GetUInt32() && x[6] == 1)).ToList();
			if (rows.Contains(null))
				return Refuse();
			foreach (int[] row in rows)
				Progress(player, (uint)row[0], row[2], true);
			return Json(Ok(new Dictionary<string, object>()));
		}

		/// <summary>Gives a cleared mission's reward once.</summary>
		[Api("api/v1/mission/reward_get")]
		Reply MissionRewardGet(Player player, Dictionary<string, JsonElement> request)
		{
			uint id = (uint)Number(request, "id");
			int[] row = MissionTable().FirstOrDefault(x => x[0] == id);
			Dictionary<string, object> state = MissionState(player, id);
			if (row == null || !(bool)state["Clear"] || (bool)state["Acquisition"])
				return Refuse();
			state["Acquisition"] = true;
			return Json(Ok(new Dictionary<string, object> {
				{ "rewardItems", new List<object> { Give(player, row[3], (uint)row[4], (uint)row[5]) } }, { "rewardCompleteItems", new List<object>() },
				{ "presentItems", new List<object>() }, { "presentCompleteItems", new List<object>() }, { "MissionList", MissionList(player) },
				{ "Ap", player.Number("Ap") }, { "ApAt", player.param["ApAt"] } }));
		}
	}
}
