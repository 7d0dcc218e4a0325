// Stand-in for the game's servers: samurai growth (compose, evolve, grade up), training, the spa, runes, the party, the weapon, the lock, sale and disassembly, answered from the player's state.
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

		/// <summary>Serials of material samurai are this base plus their ID (cSamurai.MatrialSirialBase).</summary>
		const long MaterialSerialBase = 10000000;

		/// <summary>
		/// The Samurai rows of the materials, one a serial: a unit of the list, or one of a material
		/// stack of the item list (category samurai) while the stack holds as many; null when one
		/// is not the player's.
		/// </summary>
		static List<SamuraiRow> Feed(Player player, long[] serials)
		{
			if (serials.Where(x => x < MaterialSerialBase).Distinct().Count() != serials.Count(x => x < MaterialSerialBase))
				return null;
			List<SamuraiRow> rows = new List<SamuraiRow>();
			foreach (long serial in serials)
			{
				Dictionary<string, object> unit = serial < MaterialSerialBase ? FindSerial(player, "SamuraiList", serial) : MaterialStack(player, serial - MaterialSerialBase);
				if (unit == null || (serial >= MaterialSerialBase && Field(unit, "Count") < serials.Count(x => x == serial)))
					return null;
				rows.Add(SamuraiData(serial < MaterialSerialBase ? Field(unit, "ID") : serial - MaterialSerialBase));
			}
			return rows.Contains(null) ? null : rows;
		}

		static Dictionary<string, object> MaterialStack(Player player, long id)
		{
			return player.List("ItemList").Cast<Dictionary<string, object>>().FirstOrDefault(x => Field(x, "Category") == CategorySamurai && Field(x, "ID") == id);
		}

		/// <summary>The materials go: units out of the list and decks, one of a stack a serial.</summary>
		static void UseFeed(Player player, long[] serials)
		{
			RemoveUnits(player, "SamuraiList", serials.Where(x => x < MaterialSerialBase));
			foreach (long serial in serials.Where(x => x >= MaterialSerialBase))
			{
				Dictionary<string, object> stack = MaterialStack(player, serial - MaterialSerialBase);
				stack["Count"] = Field(stack, "Count") - 1;
				if (Field(stack, "Count") <= 0)
					player.List("ItemList").Remove(stack);
			}
		}

		/// <summary>
		/// The materials go; the unit takes the exp the client counted from them and the level the
		/// Exp table gives it; each material costs the composite cost of its rarity and feed type.
		/// </summary>
		[Api("api/v1/samurai/compo")]
		Reply SamuraiCompose(Player player, Dictionary<string, JsonElement> request)
		{
			long serial = Number(request, "samurai");
			Dictionary<string, object> samurai = FindSerial(player, "SamuraiList", serial);
			long[] materials = Numbers(request, "material");
			List<SamuraiRow> feed = Feed(player, materials);
			if (samurai == null || SamuraiData(Field(samurai, "ID")) == null || materials.Length == 0 || feed == null || materials.Contains(serial))
				return Refuse();
			long cost = feed.Sum(x => (long)LevelupTable(x.feedType == 1 ? CompositeCost1 : x.feedType == 2 ? CompositeCost1 + 2 : CompositeCost1 + 1).ElementAtOrDefault(x.rare));
			if (!player.Spend("Money", cost))
				return Refuse();
			UseFeed(player, materials);
			GrowSamurai(Complete(samurai), Field(samurai, "Exp") + Number(request, "exp"), SamuraiData(Field(samurai, "ID")).rare);
			return Json(Ok(new Dictionary<string, object> {
				{ "param", samurai }, { "kunoichi", new object[0] }, { "money", player.Number("Money") },
				{ "soul", new Dictionary<string, object> { { "Category", 0 }, { "ID", 0 }, { "Count", 0 } } }, { "great_success", false } }));
		}

		/// <summary>
		/// The unit becomes the next form that its Samurai row names, for the materials that the row
		/// asks and the rarity-up cost of its rarity.
		/// </summary>
		[Api("api/v1/samurai/rarecompo")]
		Reply SamuraiEvolve(Player player, Dictionary<string, JsonElement> request)
		{
			long serial = Number(request, "samurai");
			Dictionary<string, object> samurai = FindSerial(player, "SamuraiList", serial);
			SamuraiRow row = samurai == null ? null : SamuraiData(Field(samurai, "ID"));
			long[] materials = Numbers(request, "material").Where(x => x != 0).ToArray();
			if (row == null || row.nextId == 0 || Feed(player, materials) == null || materials.Contains(serial)
				|| !materials.Select(x => x >= MaterialSerialBase ? x - MaterialSerialBase : Field(FindSerial(player, "SamuraiList", x), "ID")).OrderBy(x => x)
					.SequenceEqual(row.rarityUpFeed.Where(x => x != 0).Select(x => (long)x).OrderBy(x => x)))
				return Refuse();
			if (!player.Spend("Money", LevelupTable(RarityUpCost).ElementAtOrDefault(row.rare)))
				return Refuse();
			UseFeed(player, materials);
			Complete(samurai)["ID"] = row.nextId;
			return Json(Ok(new Dictionary<string, object> { { "param", samurai }, { "money", player.Number("Money") } }));
		}

		/// <summary>
		/// A grade up takes the equipped items of the unit's grade and the grade's cost, while its
		/// Samurai row names a next grade.
		/// </summary>
		[Api("api/v1/samurai/gradeup")]
		Reply SamuraiGradeUp(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> samurai = FindSerial(player, "SamuraiList", Number(request, "samurai"));
			if (samurai == null || !HasNextGrade(samurai) || ((IEnumerable<object>)Complete(samurai)["Equip"]).Any(x => !Convert.ToBoolean(x.ToString())))
				return Refuse();
			if (!player.Spend("Money", LevelupTable(EquipCompCost).ElementAtOrDefault((int)Field(samurai, "EquipComp"))))
				return Refuse();
			GradeUp(samurai);
			return Json(Ok(new Dictionary<string, object> { { "money", player.Number("Money") }, { "samurai", samurai } }));
		}

		static bool HasNextGrade(Dictionary<string, object> samurai)
		{
			SamuraiRow row = SamuraiData(Field(samurai, "ID"));
			long grade = Field(Complete(samurai), "EquipComp");
			return row != null && grade + 1 < row.equipComp.Length && row.equipComp[grade + 1] != 0;
		}

		static void GradeUp(Dictionary<string, object> samurai)
		{
			samurai["EquipComp"] = Field(samurai, "EquipComp") + 1;
			samurai["Equip"] = ((IEnumerable<object>)samurai["Equip"]).Select(x => (object)false).ToList();
		}

		/// <summary>
		/// Fits the unit's empty slots among those given with the equip items that its grade asks
		/// (the EquipComp row that its Samurai row names for the grade), taken from the items the
		/// player holds; one not held is made of its materials for its price (the Constants' create
		/// cost, EI_cost), as the client's equip-all counts it. The money pays that and the extra
		/// cost. The items and materials taken with their counts left, or null (nothing taken) when
		/// the materials or the money are short.
		/// </summary>
		static List<object> FitSamurai(Player player, Dictionary<string, object> samurai, IEnumerable<int> slots, long extraCost)
		{
			SamuraiRow row = SamuraiData(Field(samurai, "ID"));
			long grade = Field(Complete(samurai), "EquipComp"), cost = extraCost;
			List<object> equip = (List<object>)samurai["Equip"];
			Dictionary<Dictionary<string, object>, long> taken = new Dictionary<Dictionary<string, object>, long>();
			Func<Dictionary<string, object>, long> left = x => x == null ? 0 : Field(x, "Count") - (taken.ContainsKey(x) ? taken[x] : 0);
			List<int[]> equips = null;
			List<int> fitted = slots.Where(x => x >= 0 && x < equip.Count && !Convert.ToBoolean(equip[x].ToString())).ToList();
			foreach (int slot in fitted)
			{
				long asked = row == null || grade >= row.equipComp.Length || row.equipComp[grade] == 0 ? 0 : EquipCompItem(row.equipComp[grade], slot);
				Dictionary<string, object> held = OwnedItem(player, EquipCategory, asked);
				equips = equips ?? EquipTable();
				if (asked == 0 || (left(held) <= 0 && asked >= equips.Count))
					return null;
				if (left(held) > 0)
				{
					taken[held] = taken.ContainsKey(held) ? taken[held] + 1 : 1;
					continue;
				}
				int[] made = equips[(int)asked];
				for (int m = 1; m < 5; m++)
				{
					if (made[m] == 0 || made[m + 4] == 0)
						continue;
					Dictionary<string, object> material = OwnedItem(player, CategoryMaterial, made[m]);
					if (left(material) < made[m + 4])
						return null;
					taken[material] = (taken.ContainsKey(material) ? taken[material] : 0) + made[m + 4];
				}
				cost += made[0];
			}
			if (!player.Spend("Money", cost))
				return null;
			foreach (KeyValuePair<Dictionary<string, object>, long> item in taken)
			{
				item.Key["Count"] = Field(item.Key, "Count") - item.Value;
				if (Field(item.Key, "Count") <= 0)
					player.List("ItemList").Remove(item.Key);
			}
			foreach (int slot in fitted)
				equip[slot] = true;
			return taken.Keys.Cast<object>().ToList();
		}

		[Api("api/v1/samurai/item")]
		Reply SamuraiEquip(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> samurai = FindSerial(player, "SamuraiList", Number(request, "samurai"));
			int slot = (int)Number(request, "slot");
			if (samurai == null || slot < 0 || slot >= 6 || Convert.ToBoolean(((List<object>)Complete(samurai)["Equip"])[slot].ToString())
				|| FitSamurai(player, samurai, new[] { slot }, 0) == null)
				return Refuse();
			return Json(Ok(new Dictionary<string, object> { { "param", samurai } }));
		}

		[Api("api/v1/samurai/itemall")]
		Reply SamuraiEquipAll(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> samurai = FindSerial(player, "SamuraiList", Number(request, "samurai"));
			List<object> taken = samurai == null ? null : FitSamurai(player, samurai, Enumerable.Range(0, 6), 0);
			if (taken == null)
				return Refuse();
			return Json(Ok(new Dictionary<string, object> { { "result_items", taken } }));
		}

		/// <summary>Fits every empty slot and grades the unit up for the grade's cost; nothing changes when one step is refused.</summary>
		[Api("api/v1/samurai/equipgradeup")]
		Reply SamuraiEquipAndGradeUp(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> samurai = FindSerial(player, "SamuraiList", Number(request, "samurai"));
			if (samurai == null || !HasNextGrade(samurai))
				return Refuse();
			List<object> taken = FitSamurai(player, samurai, Enumerable.Range(0, 6), LevelupTable(EquipCompCost).ElementAtOrDefault((int)Field(samurai, "EquipComp")));
			if (taken == null)
				return Refuse();
			GradeUp(samurai);
			return Json(Ok(new Dictionary<string, object> { { "money", player.Number("Money") }, { "result_items", taken }, { "samurai", samurai } }));
		}

		/// <summary>The training's cost a level of the unit and its hours, from the Facility table.</summary>
		[Api("api/v1/training/start")]
		Reply TrainingStart(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> samurai = FindSerial(player, "SamuraiList", Number(request, "samurai"));
			int id = (int)Number(request, "id");
			int[] training = Training(id);
			if (samurai == null || training == null || Field(samurai, "Training") != 0)
				return Refuse();
			if (!player.Spend("Money", training[0] * Field(samurai, "Level")))
				return Refuse();
			Complete(samurai)["Training"] = id;
			samurai["TrainingFinish"] = DateTime.Now.AddHours(training[1]).ToString("yyyy-MM-ddTHH:mm:ss");
			return Json(Ok(new Dictionary<string, object> { { "finish", samurai["TrainingFinish"] }, { "money", player.Number("Money") } }));
		}

		/// <summary>A training whose time is over ends: the unit takes the course's exp and the level the Exp table gives it.</summary>
		[Api("api/v1/training/end")]
		Reply TrainingEnd(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> samurai = FindSerial(player, "SamuraiList", Number(request, "samurai"));
			int[] training = samurai == null ? null : Training((int)Field(samurai, "Training"));
			DateTime finish;
			if (training == null || !DateTime.TryParse(samurai["TrainingFinish"].ToString(), out finish) || finish > DateTime.Now)
				return Refuse();
			GrowSamurai(samurai, Field(samurai, "Exp") + training[2], SamuraiData(Field(samurai, "ID")).rare);
			samurai["Training"] = 0;
			samurai["TrainingFinish"] = string.Empty;
			return Json(Ok(new Dictionary<string, object> { { "param", samurai },
				{ "item", new Dictionary<string, object> { { "Category", 0 }, { "ID", 0 }, { "Count", 0 } } } }));
		}

		/// <summary>The kunoichi of the player's friends who are in the spa now.</summary>
		[Api("api/v1/spa/friends")]
		Reply SpaFriends(Player player, Dictionary<string, JsonElement> request)
		{
			List<object> bathing = new List<object>();
			foreach (Player friend in player.friends.Select(FindPlayer).Where(x => x != null))
				foreach (Dictionary<string, object> visit in friend.List("Spa").Cast<Dictionary<string, object>>())
					bathing.Add(new Dictionary<string, object> { { "FriendId", friend.id }, { "FriendName", friend.name }, { "KunoichiId", visit["KunoichiId"] },
						{ "KunoichiLevel", Field(FindKunoichi(friend, Field(visit, "KunoichiId")), "Grade") }, { "KunoichiLife", 0 } });
			return Json(Ok(new Dictionary<string, object> { { "FriendKunoichi", bathing } }));
		}

		/// <summary>A kunoichi takes one samurai of her own into the spa; one visit at a time.</summary>
		[Api("api/v1/spa/takein")]
		Reply SpaTakeIn(Player player, Dictionary<string, JsonElement> request)
		{
			long kunoichi = Number(request, "KunoichiId");
			if (player.List("Spa").Count > 0 || FindKunoichi(player, kunoichi) == null
				|| !player.List("SamuraiList").Cast<Dictionary<string, object>>().Any(x => Field(x, "ID") == Number(request, "UniqueId")))
				return Refuse();
			string at = Now();
			player.List("Spa").Add(new Dictionary<string, object> { { "KunoichiId", kunoichi }, { "UniqueId", Number(request, "UniqueId") }, { "StartAt", at } });
			return Json(Ok(new Dictionary<string, object> { { "SpaAt", at } }));
		}

		/// <summary>
		/// The kunoichi leaves the spa; a visit of the spa's full time raises her intimacy with the
		/// samurai by the spa's (Facility table). Answers the intimacy she has now.
		/// </summary>
		[Api("api/v1/spa/takeout")]
		Reply SpaTakeOut(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> visit = player.List("Spa").Cast<Dictionary<string, object>>().FirstOrDefault(x => Field(x, "KunoichiId") == Number(request, "KunoichiId"));
			if (visit == null)
				return Refuse();
			player.List("Spa").Remove(visit);
			int[] spa = SpaData();
			long kunoichi = Field(visit, "KunoichiId"), samurai = Field(visit, "UniqueId");
			Dictionary<string, object> intimacy = player.List("IntimateList").Cast<Dictionary<string, object>>().FirstOrDefault(x => Field(x, "KunoichiID") == kunoichi);
			if (intimacy == null)
				player.List("IntimateList").Add(intimacy = new Dictionary<string, object> { { "KunoichiID", kunoichi },
					{ "SamuraiUniqueID", new List<object>() }, { "Intimate", new List<object>() }, { "Limit", new List<object>() } });
			List<object> samuraiIds = (List<object>)intimacy["SamuraiUniqueID"], values = (List<object>)intimacy["Intimate"];
			int index = samuraiIds.FindIndex(x => Convert.ToInt64(x) == samurai);
			if (index < 0)
			{
				samuraiIds.Add(samurai);
				values.Add(0L);
				((List<object>)intimacy["Limit"]).Add(false);
				index = values.Count - 1;
			}
			if (DateTime.Parse(visit["StartAt"].ToString()).AddMinutes(spa[0]) <= DateTime.Now)
				values[index] = Convert.ToInt64(values[index]) + spa[1];
			return Json(Ok(new Dictionary<string, object> { { "UniqueId", samurai }, { "IntimateExp", values[index] } }));
		}

		/// <summary>
		/// The player washes a friend's kunoichi in the spa, once a visit, and takes the spa exp of the
		/// friend's level (Exp table), as the client adds it.
		/// </summary>
		[Api("api/v1/spa/wash")]
		Reply SpaWash(Player player, Dictionary<string, JsonElement> request)
		{
			uint id = (uint)Number(request, "Friend");
			Player friend = player.friends.Contains(id) ? FindPlayer(id) : null;
			Dictionary<string, object> visit = friend == null ? null
				: friend.List("Spa").Cast<Dictionary<string, object>>().FirstOrDefault(x => Field(x, "KunoichiId") == Number(request, "Kunoichi"));
			if (visit == null)
				return Refuse();
			if (!visit.ContainsKey("Washed"))
				visit["Washed"] = new List<object>();
			if (((List<object>)visit["Washed"]).Contains(player.id))
				return Refuse("SpaAlreadyWashed");
			((List<object>)visit["Washed"]).Add(player.id);
			int[] friendLevel = PlayerLevels().ElementAtOrDefault((int)friend.Number("Level"));
			AddPlayerExp(player, friendLevel == null ? 0 : friendLevel[3]);
			return Json(Ok(new Dictionary<string, object>()));
		}

		/// <summary>The spa's minutes and intimacy (cFacilitySpa's row of eSpa.No001 in the Facility table).</summary>
		static int[] SpaData()
		{
			using (MasterTable table = MasterTable.Open("Facility"))
			{
				table.Skip(9 + 80 + 10 + 4);
				int minute = table.UShort();
				table.Skip(2);
				return new int[] { minute, table.UShort() };
			}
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
			player.param["Money"] = player.Number("Money") + runes.Sum(RunePrice);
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

		/// <summary>
		/// The weapon goes to the unit and off the unit that held it; weapon 0 takes the unit's
		/// weapon off.
		/// </summary>
		[Api("api/v1/samurai/weapon")]
		Reply SamuraiWeapon(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> samurai = FindSerial(player, "SamuraiList", Number(request, "samurai"));
			long weapon = Number(request, "weapon");
			if (samurai == null || (weapon != 0 && FindSerial(player, "WeaponList", weapon) == null))
				return Refuse();
			if (weapon != 0)
				foreach (Dictionary<string, object> unit in player.List("SamuraiList").Cast<Dictionary<string, object>>().Where(x => Field(x, "Weapon") == weapon))
					unit["Weapon"] = 0L;
			samurai["Weapon"] = weapon;
			return Json(Ok(new Dictionary<string, object>()));
		}

		/// <summary>The unit's lock (its team: 0 none, else locked), kept for player/param.</summary>
		[Api("api/v1/samurai/team")]
		Reply SamuraiTeam(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> samurai = FindSerial(player, "SamuraiList", Number(request, "samurai"));
			if (samurai == null)
				return Refuse();
			samurai["Team"] = Number(request, "team");
			return Json(Ok(new Dictionary<string, object>()));
		}

		/// <summary>
		/// The units that may leave the player, one a serial: his own units in no deck, not locked and
		/// not in training, or one of a material stack's a serial; null when one may not.
		/// </summary>
		static List<Dictionary<string, object>> Leaving(Player player, long[] serials)
		{
			if (serials.Length == 0 || Feed(player, serials) == null)
				return null;
			HashSet<long> decked = new HashSet<long>(player.List("Deck").Cast<Dictionary<string, object>>()
				.SelectMany(x => ((IEnumerable<object>)x["Samurai"]).Concat((IEnumerable<object>)x["Sub"])).Select(x => Convert.ToInt64(x.ToString())));
			List<Dictionary<string, object>> units = serials.Select(x => x < MaterialSerialBase ? FindSerial(player, "SamuraiList", x)
				: Complete(new Dictionary<string, object> { { "ID", x - MaterialSerialBase } })).ToList();
			if (serials.Where((x, i) => x < MaterialSerialBase && (decked.Contains(x) || Field(units[i], "Team") != 0 || Field(units[i], "Training") != 0)).Any())
				return null;
			return units;
		}

		/// <summary>The units go for the price that the game shows (SalePrice).</summary>
		[Api("api/v1/samurai/sell")]
		Reply SamuraiSell(Player player, Dictionary<string, JsonElement> request)
		{
			long[] serials = Numbers(request, "Serials");
			List<Dictionary<string, object>> units = Leaving(player, serials);
			if (units == null)
				return Refuse();
			UseFeed(player, serials);
			player.param["Money"] = player.Number("Money") + units.Sum(SalePrice);
			return Json(Ok(new Dictionary<string, object> { { "kunoichi", new object[0] }, { "money", player.Number("Money") } }));
		}

		/// <summary>
		/// The units go for the skill coins that the game shows (SkillCoinPrice) and the parts of
		/// each, the parts bonus of its lowest rarity (Constants) where it gives any.
		/// </summary>
		[Api("api/v1/samurai/disassembly")]
		Reply SamuraiDisassembly(Player player, Dictionary<string, JsonElement> request)
		{
			long[] serials = Numbers(request, "Serials");
			List<Dictionary<string, object>> units = Leaving(player, serials);
			if (units == null)
				return Refuse();
			UseFeed(player, serials);
			List<object> items = new List<object> { Give(player, CategorySkillCoin, 0, (uint)units.Sum(SkillCoinPrice)) };
			int[] bonus = LevelupTable(PartsBonus);
			foreach (SamuraiRow row in units.Select(x => SamuraiData(Field(x, "ID"))))
			{
				int count = bonus.ElementAtOrDefault(Kin(row).Min(x => x.rare));
				if (count > 0)
					items.Add(Give(player, CategoryParts, (uint)row.parts, (uint)count));
			}
			return Json(Ok(new Dictionary<string, object> { { "Items", items }, { "Presents", new object[0] }, { "SkillCoin", player.Number("SkillCoin") } }));
		}

		/// <summary>The rows of the Samurai table of the row's SortNo (its forms).</summary>
		static List<SamuraiRow> Kin(SamuraiRow row)
		{
			List<SamuraiRow> rows = new List<SamuraiRow>();
			SamuraiRow other;
			for (long id = 1; (other = SamuraiData(id)) != null; id++)
				if (other.sortNo == row.sortNo)
					rows.Add(other);
			return rows;
		}

		/// <summary>
		/// A unit's sale price as cSamurai.SellPrice counts it: the Constants table's level, grow,
		/// equip-comp and luck expressions of the unit, put into the price expression with the
		/// rarity's factor.
		/// </summary>
		static long SalePrice(Dictionary<string, object> samurai)
		{
			int[] rareFactor;
			string[] expressions = SaleExpressions(out rareFactor);
			int level = Samurai.cMath.EvaluateInteger(expressions[1].Replace("Level", Field(samurai, "Level").ToString()));
			int grow = Samurai.cMath.EvaluateInteger(expressions[2].Replace("GrowCount", Field(samurai, "Rank").ToString()));
			int equipComp = Samurai.cMath.EvaluateInteger(expressions[3].Replace("CompCount", Field(samurai, "EquipComp").ToString()));
			int luck = Samurai.cMath.EvaluateInteger(expressions[4].Replace("Luck", Field(samurai, "Luck").ToString()));
			return Samurai.cMath.EvaluateInteger(expressions[0].Replace("LevelParam", level.ToString()).Replace("GrowParam", grow.ToString())
				.Replace("EquipCompParam", equipComp.ToString()).Replace("LuckParam", luck.ToString())
				.Replace("RarityParam", rareFactor[SamuraiData(Field(samurai, "ID")).rare].ToString()));
		}

		/// <summary>
		/// A unit's skill coins as cSamurai.DisassemblySkillCoinPrice counts them: the Constants
		/// table's skill coin expression with its constants (cEvalDefineSkillCoin.EvalConvert), for the
		/// lowest rarity of the unit's forms, the special of its rarest form, and the exp of its
		/// commands 2 to 4 and of its special that its row holds.
		/// </summary>
		static long SkillCoinPrice(Dictionary<string, object> samurai)
		{
			string expression;
			int[] constants = SkillCoinConstants(out expression);
			SamuraiRow row = SamuraiData(Field(samurai, "ID"));
			List<SamuraiRow> kin = Kin(row);
			int rare = kin.Min(x => x.rare);
			bool ougi = kin.First(x => x.rare == kin.Max(y => y.rare)).commandAction[5] != 0;
			List<long> exp = ((IEnumerable<object>)Complete(samurai)["CommandExp"]).Select(x => Convert.ToInt64(x.ToString())).ToList();
			long skills = new[] { 2, 3, 4 }.Where(i => row.commandAction[i] != 0).Sum(i => exp.ElementAtOrDefault(i));
			long special = row.commandAction[5] != 0 ? exp.ElementAtOrDefault(5) : 0;
			expression = expression.Replace("SKILL_COIN_SAMURAI_BASE", constants[0].ToString())
				.Replace("SKILL_COIN_SAMURAI_RARE", (rare < 5 ? constants[1 + rare] : 0).ToString())
				.Replace("SKILL_COIN_OUGI_FLAG", constants[ougi ? 6 : 7].ToString())
				.Replace("SKILL_COIN_SKILL_BASE", constants[8].ToString())
				.Replace("SumExpCommandSkills", skills.ToString())
				.Replace("SKILL_COIN_SKILL_RARE", (rare < 5 ? constants[9 + rare] : 0).ToString())
				.Replace("SKILL_COIN_SKILL_EXP_BASE", constants[14].ToString())
				.Replace("SKILL_COIN_OUGI_BASE", constants[15].ToString())
				.Replace("ExpOugi", special.ToString())
				.Replace("SKILL_COIN_OUGI_EXP_BASE", constants[16].ToString());
			return (int)Samurai.cMath.Evaluate(expression);
		}

		/// <summary>
		/// A samurai as cSamuraiParam reads it: the fields a unit of the state lacks get their
		/// starting values (six equip slots, seven commands).
		/// </summary>
		static Dictionary<string, object> Complete(Dictionary<string, object> samurai)
		{
			foreach (string key in new[] { "Level", "Type", "Rank", "EquipComp", "Team", "Luck", "Weapon", "Exp", "Parts", "QuestCount", "Training", "CustomCommand",
				"aHP", "aMP", "aAtk", "aDef", "aMAtk", "aMDef", "aAgi", "aLuck", "aFaith", "aCare" })
				if (!samurai.ContainsKey(key))
					samurai[key] = key == "Level" ? 1 : 0;
			foreach (string key in new[] { "Star5Action", "CooperateAction", "VigilityAction" })
				if (!samurai.ContainsKey(key))
					samurai[key] = false;
			if (!samurai.ContainsKey("TrainingFinish"))
				samurai["TrainingFinish"] = string.Empty;
			if (!samurai.ContainsKey("Equip"))
				samurai["Equip"] = Enumerable.Repeat((object)false, 6).ToList();
			if (!samurai.ContainsKey("CommandLevel"))
				samurai["CommandLevel"] = Enumerable.Repeat((object)1, 7).ToList();
			if (!samurai.ContainsKey("CommandExp"))
				samurai["CommandExp"] = Enumerable.Repeat((object)0, 7).ToList();
			foreach (string key in new[] { "Runes", "SamuraiSkill" })
				if (!samurai.ContainsKey(key))
					samurai[key] = new List<object>();
			return samurai;
		}

		/// <summary>What the growth rules read of a row of the Samurai table (cSamuraiData.load, 186 bytes a row).</summary>
		sealed class SamuraiRow
		{
			public int parts, nextId, feedType, rare, sortNo;
			public readonly int[] rarityUpFeed = new int[5], equipComp = new int[13], commandAction = new int[7];
		}

		static SamuraiRow SamuraiData(long id)
		{
			using (MasterTable table = MasterTable.Open("Samurai"))
			{
				if (table == null || id <= 0 || id >= table.Int())
					return null;
				table.Skip((int)id * 186 + 9);
				SamuraiRow row = new SamuraiRow { parts = table.UShort(), nextId = table.UShort() };
				for (int i = 0; i < row.rarityUpFeed.Length; i++)
					row.rarityUpFeed[i] = table.UShort();
				for (int i = 0; i < row.equipComp.Length; i++)
					row.equipComp[i] = table.UShort();
				table.Skip(14 * 2);
				for (int i = 0; i < row.commandAction.Length; i++)
					row.commandAction[i] = table.UShort();
				table.Skip(115 - 91);
				row.feedType = table.Byte();
				row.rare = table.Byte();
				table.Skip(5);
				row.sortNo = table.UShort();
				return row;
			}
		}

		const int EquipCompCost = 0, PartsBonus = 1, RarityUpCost = 2, CompositeCost1 = 3;

		/// <summary>
		/// One of the int tables that end cConstantsSamuraiLevelupData in the Constants table (equip
		/// comp cost, parts bonus, rarity up cost, composite cost 1 to 3).
		/// </summary>
		static int[] LevelupTable(int index)
		{
			using (MasterTable table = ConstantsAtLevelupTables())
			{
				if (table == null)
					return new int[0];
				table.SkipTables(index);
				return table.Ints();
			}
		}

		/// <summary>
		/// The samurai skill coin block of the Constants table (cConstantsSamuraiSkillCoinData.load,
		/// after the level-up tables): its 17 constants (samurai base, five samurai rarities, special
		/// on and off, skill base, five skill rarities, skill exp base, special base, special exp base)
		/// and its expression.
		/// </summary>
		static int[] SkillCoinConstants(out string expression)
		{
			using (MasterTable table = ConstantsAtLevelupTables())
			{
				table.SkipTables(6);
				int[] values = new int[17];
				for (int i = 0; i < values.Length; i++)
					values[i] = table.Int();
				expression = table.Text(1024);
				return values;
			}
		}

		/// <summary>
		/// The samurai sale block of the Constants table (cConstantsSamuraiSell.load, after the
		/// battle constants and the seven tables of counts and limits): the price, level, grow,
		/// equip-comp and luck expressions, and a factor for each of eight rarities (those past the
		/// table's count take its last).
		/// </summary>
		static string[] SaleExpressions(out int[] rareFactor)
		{
			using (MasterTable table = ConstantsAtCountTables())
			{
				table.SkipTables(7);
				string[] expressions = new string[5];
				for (int i = 0; i < expressions.Length; i++)
					expressions[i] = table.Text(1024);
				int count = Math.Min(table.Int(), 8);
				rareFactor = new int[8];
				for (int i = 0; i < rareFactor.Length; i++)
					rareFactor[i] = i < count ? table.Int() : rareFactor[count - 1];
				return expressions;
			}
		}

		/// <summary>
		/// Gives the unit the exp and the level that the Exp table gives (cExpTable: row i is level
		/// i; a rarity's cap is the last level whose limit is within the rarity's, where the exp stops).
		/// </summary>
		static void GrowSamurai(Dictionary<string, object> samurai, long exp, int rare)
		{
			List<int[]> rows = new List<int[]>();
			using (MasterTable table = MasterTable.Open("Exp"))
			{
				if (table == null)
					return;
				for (int i = table.Int(); i > 0; i--)
				{
					rows.Add(new int[] { table.Short(), table.Short(), table.Int() });
					table.Skip(50);
				}
			}
			int cap = 0, level = 0;
			foreach (int[] row in rows.Where(x => x[1] != 0))
			{
				if (row[1] > rare + 1)
					break;
				cap = row[0];
			}
			for (int i = 0; i <= cap && i < rows.Count && rows[i][2] <= exp; i++)
				level = rows[i][0];
			samurai["Level"] = level;
			samurai["Exp"] = level >= cap && cap < rows.Count ? rows[cap][2] : exp;
		}

		/// <summary>
		/// A training's cost a samurai level, its hours and its exp (cFacilityTraining's rows in the
		/// Facility table, after the spa's and the casino's blocks), or null for none.
		/// </summary>
		static int[] Training(int id)
		{
			using (MasterTable table = MasterTable.Open("Facility"))
			{
				if (table == null || id <= 0 || id >= 5)
					return null;
				table.Skip(9 + 80 + 2 * 10 + 80 + 40);
				table.Skip(8 * table.Int() + 80 + 4 + 80 + 80 + 12 * id);
				int cost = table.Int(), exp = table.Int();
				return new int[] { cost, table.Short(), exp };
			}
		}
	}
}
