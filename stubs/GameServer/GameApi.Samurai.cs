// Stand-in for the game's servers: samurai growth (compose, grade up), training, the spa, runes and the party, answered from the player's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class GameApi
	{
		/// <summary>
		/// The samurai of the state, or null. A unit is a Dictionary as player/param answers it.
		/// </summary>
		static Dictionary<string, object> FindSerial(Player player, string list, long serial)
		{
			return player.List(list).Cast<Dictionary<string, object>>().FirstOrDefault(x => Convert.ToInt64(x["Serial"]) == serial);
		}

		static long Field(Dictionary<string, object> unit, string key)
		{
			object value;
			return unit.TryGetValue(key, out value) && value != null ? Convert.ToInt64(value.ToString()) : 0;
		}

		/// <summary>Takes the units out of the list, and out of every deck that holds them.</summary>
		static void RemoveUnits(Player player, string list, IEnumerable<long> serials)
		{
			HashSet<long> gone = new HashSet<long>(serials);
			player.List(list).RemoveAll(x => gone.Contains(Field((Dictionary<string, object>)x, "Serial")));
			if (list != "SamuraiList")
				return;
			foreach (Dictionary<string, object> deck in player.List("Deck").Cast<Dictionary<string, object>>())
				foreach (string key in new[] { "Samurai", "Sub" })
					deck[key] = ((IEnumerable<object>)deck[key]).Select(x => gone.Contains(Convert.ToInt64(x.ToString())) ? 0L : Convert.ToInt64(x.ToString())).Cast<object>().ToList();
		}

		[Api("api/v1/samurai/compo")]
		Reply SamuraiCompose(Player player, Dictionary<string, JsonElement> request)
		{
			long serial = Number(request, "samurai");
			Dictionary<string, object> samurai = FindSerial(player, "SamuraiList", serial);
			long[] materials = Numbers(request, "material");
			List<Dictionary<string, object>> feed = materials.Select(x => FindSerial(player, "SamuraiList", x)).ToList();
			if (samurai == null || materials.Length == 0 || feed.Any(x => x == null) || materials.Contains(serial) || materials.Distinct().Count() != materials.Length)
				return Refuse();
			if (!player.Spend("Money", feed.Count * LevelupTable(CompositeCost1).FirstOrDefault()))
				return Refuse();
			RemoveUnits(player, "SamuraiList", materials);
			samurai["Exp"] = Field(samurai, "Exp") + Number(request, "exp");
			samurai["Level"] = SamuraiLevel(Field(samurai, "Exp"), Field(samurai, "Level"));
			return Json(Ok(new Dictionary<string, object> {
				{ "param", samurai }, { "kunoichi", new object[0] }, { "money", player.Number("Money") },
				{ "soul", new Dictionary<string, object> { { "Category", 0 }, { "ID", 0 }, { "Count", 0 } } }, { "great_success", false } }));
		}

		/// <summary>
		/// A grade up takes the four equipped items of the unit's grade and the grade's cost.
		/// </summary>
		[Api("api/v1/samurai/gradeup")]
		Reply SamuraiGradeUp(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> samurai = FindSerial(player, "SamuraiList", Number(request, "samurai"));
			if (samurai == null || ((IEnumerable<object>)samurai["Equip"]).Any(x => !Convert.ToBoolean(x.ToString())))
				return Refuse();
			if (!player.Spend("Money", LevelupTable(EquipCompCost).ElementAtOrDefault((int)Field(samurai, "EquipComp"))))
				return Refuse();
			samurai["EquipComp"] = Field(samurai, "EquipComp") + 1;
			samurai["Equip"] = ((IEnumerable<object>)samurai["Equip"]).Select(x => (object)false).ToList();
			return Json(Ok(new Dictionary<string, object> { { "money", player.Number("Money") }, { "samurai", samurai } }));
		}

		[Api("api/v1/training/start")]
		Reply TrainingStart(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> samurai = FindSerial(player, "SamuraiList", Number(request, "samurai"));
			int id = (int)Number(request, "id");
			if (samurai == null || id <= 0 || Field(samurai, "Training") != 0)
				return Refuse();
			samurai["Training"] = id;
			samurai["TrainingFinish"] = DateTime.Now.AddHours(1).ToString("yyyy-MM-ddTHH:mm:ss");
			return Json(Ok(new Dictionary<string, object> { { "finish", samurai["TrainingFinish"] }, { "money", player.Number("Money") } }));
		}

		[Api("api/v1/spa/friends")]
		Reply SpaFriends(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "FriendKunoichi", new object[0] } }));
		}

		/// <summary>A kunoichi takes one samurai of her own into the spa; one visit at a time.</summary>
		[Api("api/v1/spa/takein")]
		Reply SpaTakeIn(Player player, Dictionary<string, JsonElement> request)
		{
			long kunoichi = Number(request, "KunoichiId");
			if (player.List("Spa").Count > 0 || !player.List("KunoichiList").Cast<Dictionary<string, object>>().Any(x => Field(x, "ID") == kunoichi)
				|| !player.List("SamuraiList").Cast<Dictionary<string, object>>().Any(x => Field(x, "ID") == Number(request, "UniqueId")))
				return Refuse();
			string at = Now();
			player.List("Spa").Add(new Dictionary<string, object> { { "KunoichiId", kunoichi }, { "UniqueId", Number(request, "UniqueId") }, { "StartAt", at } });
			return Json(Ok(new Dictionary<string, object> { { "SpaAt", at } }));
		}

		[Api("api/v1/spa/takeout")]
		Reply SpaTakeOut(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> visit = player.List("Spa").Cast<Dictionary<string, object>>().FirstOrDefault(x => Field(x, "KunoichiId") == Number(request, "KunoichiId"));
			if (visit == null)
				return Refuse();
			player.List("Spa").Remove(visit);
			return Json(Ok(new Dictionary<string, object> { { "UniqueId", visit["UniqueId"] }, { "IntimateExp", 0 } }));
		}

		/// <summary>
		/// Puts the rune into the unit's slot (rune 0 empties it); a rune in another unit's slot
		/// leaves it.
		/// </summary>
		[Api("api/v1/samurai/rune/equip")]
		Reply RuneEquip(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> samurai = FindSerial(player, "SamuraiList", Number(request, "Samurai"));
			long rune = Number(request, "Rune"), slot = Number(request, "Slot");
			if (samurai == null || (rune != 0 && FindSerial(player, "Runes", rune) == null))
				return Refuse();
			foreach (Dictionary<string, object> unit in player.List("SamuraiList").Cast<Dictionary<string, object>>())
				if (unit.ContainsKey("Runes"))
					((List<object>)unit["Runes"]).RemoveAll(x => (rune != 0 && Field((Dictionary<string, object>)x, "Serial") == rune)
						|| (unit == samurai && Field((Dictionary<string, object>)x, "Slot") == slot));
			if (rune != 0)
			{
				if (!samurai.ContainsKey("Runes"))
					samurai["Runes"] = new List<object>();
				((List<object>)samurai["Runes"]).Add(new Dictionary<string, object> { { "Serial", rune }, { "Slot", slot } });
			}
			return Json(Ok(new Dictionary<string, object>()));
		}

		[Api("api/v1/rune/sell")]
		Reply RuneSell(Player player, Dictionary<string, JsonElement> request)
		{
			long[] serials = Numbers(request, "Serials");
			List<Dictionary<string, object>> runes = serials.Select(x => FindSerial(player, "Runes", x)).ToList();
			if (serials.Length == 0 || runes.Any(x => x == null || Convert.ToBoolean(x["Favorite"].ToString())))
				return Refuse();
			foreach (Dictionary<string, object> unit in player.List("SamuraiList").Cast<Dictionary<string, object>>())
				if (unit.ContainsKey("Runes"))
					((List<object>)unit["Runes"]).RemoveAll(x => serials.Contains(Field((Dictionary<string, object>)x, "Serial")));
			RemoveUnits(player, "Runes", serials);
			player.param["Money"] = player.Number("Money") + runes.Sum(x => 0);
			return Json(Ok(new Dictionary<string, object> { { "Money", player.Number("Money") } }));
		}

		/// <summary>The deck of the index is kept as sent, with units of the player's own.</summary>
		[Api("api/v1/deck/organize")]
		Reply DeckOrganize(Player player, Dictionary<string, JsonElement> request)
		{
			int index = (int)Number(request, "index");
			JsonElement deck;
			if (index < 0 || !request.TryGetValue("deck", out deck) || deck.ValueKind != JsonValueKind.Object)
				return Refuse();
			Dictionary<string, JsonElement> sent = deck.EnumerateObject().ToDictionary(x => x.Name, x => x.Value);
			long[] samurai = Numbers(sent, "Samurai"), sub = Numbers(sent, "Sub");
			if (samurai.Concat(sub).Any(x => x != 0 && FindSerial(player, "SamuraiList", x) == null))
				return Refuse();
			List<object> decks = player.List("Deck");
			while (decks.Count <= index)
				decks.Add(new Dictionary<string, object> { { "Samurai", new List<object>() }, { "Sub", new List<object>() } });
			decks[index] = new Dictionary<string, object> { { "Samurai", samurai.Cast<object>().ToList() }, { "Sub", sub.Cast<object>().ToList() } };
			return Json(Ok(new Dictionary<string, object>()));
		}

		const int EquipCompCost = 0, CompositeCost1 = 3;

		/// <summary>
		/// One of the int tables that end cConstantsSamuraiLevelupData in the Constants table (equip
		/// comp cost, parts bonus, rarity up cost, composite cost 1 to 3).
		/// </summary>
		static int[] LevelupTable(int index)
		{
			using (MasterTable table = MasterTable.Open("Constants"))
			{
				if (table == null)
					return new int[0];
				table.Skip(4 * 4 + 2048 + 4 * 2048 + 5 * 8 + 5 * 8 + 8 * 4 + 15 * 4 + 6);
				for (int i = 0; i < index; i++)
					table.Skip(4 * table.Int());
				int[] values = new int[table.Int()];
				for (int i = 0; i < values.Length; i++)
					values[i] = table.Int();
				return values;
			}
		}

		/// <summary>The level that the Exp table gives to a samurai's exp (cSamuraiExpData rows).</summary>
		static long SamuraiLevel(long exp, long level)
		{
			using (MasterTable table = MasterTable.Open("Exp"))
			{
				if (table == null)
					return level;
				for (int i = table.Int(); i > 0; i--)
				{
					short rowLevel = table.Short();
					table.Skip(2);
					if (table.Int() > exp)
						break;
					level = Math.Max(level, rowLevel);
					table.Skip(50);
				}
				return level;
			}
		}
	}
}
