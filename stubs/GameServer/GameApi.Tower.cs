// Stand-in for the game's servers: the tower's answers (tower/*), from the player's tower state and the shipped tower tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class GameApi
	{
		const long TowerDeadDamage = 1048576;

		partial class Player
		{
			/// <summary>Each tower's challenge, kept as tower/param answers it (a cTowerParam).</summary>
			public readonly Dictionary<long, Dictionary<string, object>> towers = new Dictionary<long, Dictionary<string, object>>();
			public List<object> towerDecks = new List<object>();
			public long towerUid;
			public long towerDeckNo;
		}

		/// <summary>A row of the TowerList table, as cTowerListData.cData reads it.</summary>
		sealed class TowerRow
		{
			public int no, reference, interval, gems;
			public bool enable;
			public DateTime start, end;
		}

		/// <summary>A floor of a tower's table, as cTowerData.cFloor reads it: its rewards and its number of waves.</summary>
		sealed class TowerFloor
		{
			public int rewardCategory, rewardId, rewardNum, playerExp, samuraiExp, waves;
		}

		static List<TowerRow> TowerRows()
		{
			List<TowerRow> rows = new List<TowerRow>();
			using (MasterTable table = MasterTable.Open("TowerList"))
				while (table != null && !table.End)
				{
					TowerRow row = new TowerRow { no = table.UShort() };
					int startYear = table.UShort(), endYear = table.UShort();
					row.reference = table.UShort();
					byte[] d = Enumerable.Range(0, 8).Select(i => table.Byte()).ToArray();
					row.start = new DateTime(startYear, d[0], d[1], d[2], d[3], 0);
					row.end = new DateTime(endYear, d[4], d[5], d[6], d[7], 0);
					row.enable = (table.Byte() & 1) != 0;
					row.interval = table.Int();
					row.gems = table.Int();
					rows.Add(row);
				}
			return rows;
		}

		static TowerRow OpenTower(long id)
		{
			DateTime now = DateTime.Now;
			return TowerRows().FirstOrDefault(row => row.no == id && row.enable && row.start <= now && now < row.end);
		}

		/// <summary>The floors of a tower, from 1: the table the game loads from Resources/Tower (beside this program as Tower/).</summary>
		static List<TowerFloor> TowerFloors(TowerRow tower)
		{
			List<TowerFloor> floors = new List<TowerFloor> { null };
			string file = Path.Combine(AppContext.BaseDirectory, "Tower", string.Format("Tower{0:0000}.bytes", tower.reference));
			if (!System.IO.File.Exists(file))
				return floors;
			using (BinaryReader r = new BinaryReader(System.IO.File.OpenRead(file)))
				while (r.BaseStream.Position < r.BaseStream.Length)
				{
					r.ReadBytes(6);
					TowerFloor floor = new TowerFloor { rewardCategory = r.ReadUInt16(), rewardId = r.ReadInt16(), rewardNum = r.ReadInt32(), playerExp = r.ReadInt32(), samuraiExp = r.ReadInt32() };
					r.ReadBytes(6);
					floor.waves = r.ReadUInt16();
					r.ReadBytes(floor.waves * 22);
					floors.Add(floor);
				}
			return floors;
		}

		/// <summary>The challenge of an open tower; a tower not played yet starts at floor 0, cured.</summary>
		static Dictionary<string, object> TowerState(Player player, long id)
		{
			Dictionary<string, object> state;
			if (!player.towers.TryGetValue(id, out state))
			{
				state = new Dictionary<string, object> {
					{ "TowerId", id }, { "Floor", 0 }, { "Count", 0 }, { "CureAt", Now() }, { "Editable", true }, { "Wave", 0 },
					{ "SamuraiSerialList", new long[0] }, { "SamuraiDamageList", new long[0] }, { "SamuraiCPList", new long[0] },
					{ "EnemyDamageList", new long[0] }, { "EnemyCPList", new long[0] } };
				player.towers[id] = state;
			}
			return state;
		}

		/// <summary>The serials of a deck's slots as the client counts them: the main samurai, then the subs, empty ones left out.</summary>
		static long[] DeckSlots(object deck)
		{
			Dictionary<string, object> d = deck as Dictionary<string, object>;
			if (d == null)
				return new long[0];
			return ((IEnumerable<long>)d["Samurai"]).Concat((IEnumerable<long>)d["Sub"]).Where(s => s != 0).ToArray();
		}

		[Api("api/v1/tower/param")]
		Reply TowerParam(Player player, Dictionary<string, JsonElement> request)
		{
			DateTime now = DateTime.Now;
			List<object> states = TowerRows().Where(row => row.enable && row.start <= now && now < row.end).Select(row => (object)TowerState(player, row.no)).ToList();
			return Json(Ok(new Dictionary<string, object> { { "Params", states } }));
		}

		[Api("api/v1/tower/deckget")]
		Reply TowerDeckGet(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "Deck", player.towerDecks } }));
		}

		[Api("api/v1/tower/deckset")]
		Reply TowerDeckSet(Player player, Dictionary<string, JsonElement> request)
		{
			JsonElement decks;
			if (!request.TryGetValue("Deck", out decks) || decks.ValueKind != JsonValueKind.Array)
				return Refuse();
			player.towerDecks = decks.EnumerateArray().Select(deck => (object)new Dictionary<string, object> {
				{ "Samurai", deck.GetProperty("Samurai").EnumerateArray().Select(s => s.GetInt64()).ToArray() },
				{ "Sub", deck.GetProperty("Sub").EnumerateArray().Select(s => s.GetInt64()).ToArray() } }).ToList();
			return Json(Ok(new Dictionary<string, object>()));
		}

		/// <summary>The tower's members, cured: their run starts now and cannot be edited until a cure.</summary>
		[Api("api/v1/tower/memberset")]
		Reply TowerMemberSet(Player player, Dictionary<string, JsonElement> request)
		{
			long[] members = Numbers(request, "Samurai");
			HashSet<long> owned = new HashSet<long>(player.List("SamuraiList").Select(s => Convert.ToInt64(((Dictionary<string, object>)s)["Serial"])));
			if (members.Any(serial => !owned.Contains(serial)))
				return Refuse();
			player.param["TowerSamuraiList"] = members.Select(serial => (object)serial).ToList();
			string cureAt = Now();
			foreach (Dictionary<string, object> state in player.towers.Values)
			{
				state["SamuraiSerialList"] = members;
				state["SamuraiDamageList"] = new long[members.Length];
				state["SamuraiCPList"] = Numbers(request, "CP");
				state["Editable"] = false;
				state["CureAt"] = cureAt;
			}
			return Json(Ok(new Dictionary<string, object> { { "CureAt", cureAt } }));
		}

		/// <summary>A battle on the next floor of an open tower: the enemies keep the damage of the last try.</summary>
		[Api("api/v1/tower/start")]
		Reply TowerStart(Player player, Dictionary<string, JsonElement> request)
		{
			long id = Number(request, "TowerId");
			if (OpenTower(id) == null)
				return Refuse();
			Dictionary<string, object> state = TowerState(player, id);
			if (Number(request, "Floor") != Convert.ToInt64(state["Floor"]) + 1)
				return Refuse();
			state["Count"] = Convert.ToInt64(state["Count"]) + 1;
			player.towerUid++;
			player.towerDeckNo = Number(request, "DeckNo");
			return Json(Ok(new Dictionary<string, object> {
				{ "Uid", player.towerUid }, { "Ap", player.Number("Ap") }, { "ApAt", player.param["ApAt"] },
				{ "EnemyDamage", state["EnemyDamageList"] }, { "EnemyCP", state["EnemyCPList"] } }));
		}

		/// <summary>
		/// The end of a floor's battle: the deck's damage and CP are kept for its members; a win
		/// clears the floor and gives its rewards, a loss keeps the enemies' damage and wave.
		/// </summary>
		[Api("api/v1/tower/end")]
		Reply TowerEnd(Player player, Dictionary<string, JsonElement> request)
		{
			long id = Number(request, "TowerId");
			TowerRow tower = OpenTower(id);
			if (tower == null || Number(request, "Uid") != player.towerUid || player.towerUid == 0)
				return Refuse();
			player.towerUid = 0;
			Dictionary<string, object> state = TowerState(player, id);
			long[] members = (long[])state["SamuraiSerialList"];
			long[] damage = (long[])((long[])state["SamuraiDamageList"]).Clone();
			long[] cp = (long[])((long[])state["SamuraiCPList"]).Clone();
			long[] slots = player.towerDeckNo < player.towerDecks.Count ? DeckSlots(player.towerDecks[(int)player.towerDeckNo]) : new long[0];
			long[] slotDamage = Numbers(request, "SamuraiDamage"), slotDead = Numbers(request, "SamuraiDead"), slotCP = Numbers(request, "SamuraiCP");
			for (int i = 0; i < slots.Length && i < slotDamage.Length; i++)
			{
				int member = Array.IndexOf(members, slots[i]);
				if (member < 0 || member >= damage.Length)
					continue;
				damage[member] = i < slotDead.Length && slotDead[i] != 0 ? TowerDeadDamage : slotDamage[i];
				if (member < cp.Length && i < slotCP.Length)
					cp[member] = slotCP[i];
			}
			state["SamuraiDamageList"] = damage;
			state["SamuraiCPList"] = cp;

			bool win = request.TryGetValue("Success", out JsonElement success) && success.ValueKind == JsonValueKind.True;
			List<object> rewards = new List<object>();
			long playerExp = 0;
			if (win)
			{
				long floorNo = Convert.ToInt64(state["Floor"]) + 1;
				List<TowerFloor> floors = TowerFloors(tower);
				TowerFloor floor = floorNo < floors.Count ? floors[(int)floorNo] : null;
				state["Floor"] = floorNo;
				state["Wave"] = 0;
				state["EnemyDamageList"] = new long[0];
				state["EnemyCPList"] = new long[0];
				if (floor != null)
				{
					playerExp = floor.playerExp;
					player.param["Exp"] = player.Number("Exp") + playerExp;
					if (floor.rewardNum > 0)
						rewards.Add(new Dictionary<string, object> { { "Category", floor.rewardCategory }, { "ID", floor.rewardId }, { "Count", floor.rewardNum } });
				}
			}
			else
			{
				state["Wave"] = Number(request, "Wave");
				state["EnemyDamageList"] = Numbers(request, "EnemyDamage");
				state["EnemyCPList"] = Numbers(request, "EnemyCP");
			}
			return Json(Ok(new Dictionary<string, object> {
				{ "PlayerExp", playerExp }, { "Rewards", rewards }, { "SamuraiExp", new long[0] }, { "money", player.Number("Money") } }));
		}

		/// <summary>A battle given up: the floor stays as it was, and so do the members' damage and the enemies'.</summary>
		[Api("api/v1/tower/retire")]
		Reply TowerRetire(Player player, Dictionary<string, JsonElement> request)
		{
			if (OpenTower(Number(request, "TowerId")) == null)
				return Refuse();
			player.towerUid = 0;
			return Json(Ok(new Dictionary<string, object>()));
		}

		/// <summary>
		/// Cures the members: free once the tower's interval has passed since the last cure, else
		/// the tower's gems for the time left of it, rounded up; refused when the player has fewer.
		/// </summary>
		[Api("api/v1/tower/cure")]
		Reply TowerCure(Player player, Dictionary<string, JsonElement> request)
		{
			long id = Number(request, "TowerId");
			TowerRow tower = OpenTower(id);
			if (tower == null)
				return Refuse();
			Dictionary<string, object> state = TowerState(player, id);
			double left = tower.interval * 3600.0 - (DateTime.Now - DateTime.Parse((string)state["CureAt"])).TotalSeconds;
			long cost = left > 0 ? (long)Math.Ceiling((float)tower.gems * (int)left / (tower.interval * 3600)) : 0;
			if (!player.SpendGem(cost))
				return Refuse();
			state["SamuraiDamageList"] = new long[((long[])state["SamuraiSerialList"]).Length];
			state["Editable"] = true;
			state["CureAt"] = Now();
			return Json(Ok(new Dictionary<string, object> {
				{ "GemFree", player.Number("GemFree") }, { "GemPaid", player.Number("GemPaid") }, { "GemUsed", cost }, { "CureAt", state["CureAt"] } }));
		}
	}
}
