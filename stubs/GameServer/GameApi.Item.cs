// Stand-in for the game's servers: item sales and the catalog, answered from the player's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class GameApi
	{
		partial class Player
		{
			/// <summary>What the player has held (the catalog's entries): samurai and weapon IDs, item IDs by category.</summary>
			public readonly HashSet<long> seenSamurai = new HashSet<long>(), seenWeapons = new HashSet<long>();
			public readonly Dictionary<long, HashSet<long>> seenItems = new Dictionary<long, HashSet<long>>();

			/// <summary>Adds what the player holds now to what he has held.</summary>
			public void NoteHeld()
			{
				if (param == null)
					return;
				foreach (Dictionary<string, object> unit in List("SamuraiList").Cast<Dictionary<string, object>>())
					seenSamurai.Add(Field(unit, "ID"));
				foreach (Dictionary<string, object> weapon in List("WeaponList").Cast<Dictionary<string, object>>())
					seenWeapons.Add(Field(weapon, "ID"));
				foreach (Dictionary<string, object> item in List("ItemList").Cast<Dictionary<string, object>>())
				{
					if (Field(item, "Category") == CategorySamurai)
						seenSamurai.Add(Field(item, "ID"));
					if (!seenItems.ContainsKey(Field(item, "Category")))
						seenItems[Field(item, "Category")] = new HashSet<long>();
					seenItems[Field(item, "Category")].Add(Field(item, "ID"));
				}
			}
		}

		[Api("api/v1/item/sell")]
		Reply ItemSell(Player player, Dictionary<string, JsonElement> request)
		{
			JsonElement items;
			if (!request.TryGetValue("item", out items) || items.ValueKind != JsonValueKind.Array || items.GetArrayLength() == 0)
				return Refuse();
			List<Tuple<Dictionary<string, object>, long>> sold = new List<Tuple<Dictionary<string, object>, long>>();
			foreach (JsonElement item in items.EnumerateArray())
			{
				Dictionary<string, JsonElement> sent = item.EnumerateObject().ToDictionary(x => x.Name, x => x.Value);
				Dictionary<string, object> held = player.List("ItemList").Cast<Dictionary<string, object>>()
					.FirstOrDefault(x => Field(x, "Category") == Number(sent, "Category") && Field(x, "ID") == Number(sent, "ID"));
				if (held == null || Number(sent, "Count") <= 0 || Field(held, "Count") < Number(sent, "Count"))
					return Refuse();
				sold.Add(Tuple.Create(held, Number(sent, "Count")));
			}
			long rate = ConstantsTable(4).ElementAtOrDefault(1);
			foreach (Tuple<Dictionary<string, object>, long> item in sold)
			{
				player.param["Money"] = player.Number("Money") + (long)Math.Ceiling(rate * ItemPrice(Field(item.Item1, "Category"), Field(item.Item1, "ID")) / 100.0) * item.Item2;
				item.Item1["Count"] = Field(item.Item1, "Count") - item.Item2;
				if (Field(item.Item1, "Count") == 0)
					player.List("ItemList").Remove(item.Item1);
			}
			return Json(Ok(new Dictionary<string, object> { { "kunoichi", new object[0] }, { "money", player.Number("Money") } }));
		}

		/// <summary>
		/// The mobile items carried into quests: the slots sent take their counts from the items
		/// held (ItemList), and what the old slots held goes back there first.
		/// </summary>
		[Api("api/v1/item/mobileset")]
		Reply MobileItemSet(Player player, Dictionary<string, JsonElement> request)
		{
			JsonElement items;
			if (!request.TryGetValue("item", out items) || items.ValueKind != JsonValueKind.Array)
				return Refuse();
			Dictionary<long, long> held = new Dictionary<long, long>();
			foreach (Dictionary<string, object> item in player.List("ItemList").Cast<Dictionary<string, object>>().Where(x => Field(x, "Category") == CategoryMobile))
				held[Field(item, "ID")] = Field(item, "Count");
			foreach (Dictionary<string, object> slot in player.List("MobileItemList").Cast<Dictionary<string, object>>())
				held[Field(slot, "ID")] = held.GetValueOrDefault(Field(slot, "ID")) + Field(slot, "Count");
			List<object> slots = new List<object>();
			foreach (JsonElement item in items.EnumerateArray())
			{
				Dictionary<string, JsonElement> sent = item.EnumerateObject().ToDictionary(x => x.Name, x => x.Value);
				long id = Number(sent, "ID"), count = Number(sent, "Count");
				if (count < 0 || (id != 0 && held.GetValueOrDefault(id) < count))
					return Refuse();
				held[id] = held.GetValueOrDefault(id) - count;
				slots.Add(new Dictionary<string, object> { { "Category", (long)CategoryMobile }, { "ID", id }, { "Count", count } });
			}
			player.param["MobileItemList"] = slots;
			player.List("ItemList").RemoveAll(x => Field((Dictionary<string, object>)x, "Category") == CategoryMobile);
			foreach (KeyValuePair<long, long> item in held.Where(x => x.Key != 0 && x.Value > 0))
				player.List("ItemList").Add(new Dictionary<string, object> { { "Category", (long)CategoryMobile }, { "ID", item.Key }, { "Count", item.Value } });
			return Json(Ok(new Dictionary<string, object>()));
		}

		/// <summary>The mobile items a quest's end reports used (UsedItems) are taken from the carried slots.</summary>
		static void SpendUsedItems(Player player, Dictionary<string, JsonElement> request)
		{
			JsonElement used;
			if (!request.TryGetValue("UsedItems", out used) || used.ValueKind != JsonValueKind.Array)
				return;
			foreach (JsonElement item in used.EnumerateArray())
			{
				Dictionary<string, JsonElement> sent = item.EnumerateObject().ToDictionary(x => x.Name, x => x.Value);
				Dictionary<string, object> slot = player.List("MobileItemList").Cast<Dictionary<string, object>>().FirstOrDefault(x => Field(x, "ID") == Number(sent, "ID"));
				if (slot != null)
					slot["Count"] = Math.Max(0, Field(slot, "Count") - Number(sent, "Count"));
			}
		}

		/// <summary>
		/// The catalog: a bit per ID (cFlag) of each samurai (material samurai among the items
		/// too), weapon and item the player holds or has held; a byte per catalog number (SortNo)
		/// of the enemies he has beaten, a bit per element (cBook.getEnemy).
		/// </summary>
		[Api("api/v1/book/get")]
		Reply BookGet(Player player, Dictionary<string, JsonElement> request)
		{
			player.NoteHeld();
			Dictionary<string, object> book = new Dictionary<string, object> { { "Samurai", Flags(player.seenSamurai) }, { "Weapon", Flags(player.seenWeapons) }, { "Enemy", EnemyFlags(player.beatenEnemies) } };
			foreach (KeyValuePair<string, long> category in ItemCategories)
				book[category.Key] = Flags(player.seenItems.ContainsKey(category.Value) ? player.seenItems[category.Value] : new HashSet<long>());
			return Json(Ok(new Dictionary<string, object> { { "book", book } }));
		}

		/// <summary>
		/// The price of a salable item (mobile or equip) in the Item table, 0 for another; the
		/// weapon rows before them are read as the table's script writes them (no special or
		/// personal block).
		/// </summary>
		static long ItemPrice(long category, long id)
		{
			int section = category == 2 ? 3 : category == 3 ? 4 : -1;
			using (MasterTable table = MasterTable.Open("Item"))
			{
				if (table == null || section < 0)
					return 0;
				for (int i = table.Int(); i > 0; i--)
				{
					table.Skip(93);
					table.Text();
				}
				table.Skip(10 * table.Int());
				table.Skip(12 * table.Int());
				int rows = table.Int();
				if (section == 4)
				{
					table.Skip(38 * rows);
					rows = table.Int();
				}
				if (id < 0 || id >= rows)
					return 0;
				table.Skip((int)id * (section == 3 ? 38 : 83) + (section == 3 ? 20 : 64));
				return table.Int();
			}
		}

		/// <summary>
		/// One of the int tables (cGameParamManager.loadTable) that follow the fixed blocks of the
		/// Constants table: 0 kunoichi, 1 slots by a gem, 2 slot max, 3 deck, 4 item count max and
		/// sale rate, ...
		/// </summary>
		static int[] ConstantsTable(int index)
		{
			using (MasterTable table = ConstantsAtCountTables())
			{
				if (table == null)
					return new int[0];
				table.SkipTables(index);
				return table.Ints();
			}
		}

		/// <summary>The catalog's item lists and the eItemCategory values they stand for.</summary>
		static readonly Dictionary<string, long> ItemCategories = new Dictionary<string, long> {
			{ "BoostItem", 1 }, { "MobileItem", 2 }, { "EquipItem", 3 }, { "MaterialItem", 4 }, { "SamuraiParts", 5 }, { "WeaponProgressItem", 16 } };

		static List<object> EnemyFlags(IEnumerable<int> enemies)
		{
			Dictionary<int, EnemyRow> rows = EnemyRows();
			List<object> flags = new List<object>();
			foreach (EnemyRow row in enemies.Where(rows.ContainsKey).Select(x => rows[x]).Where(x => x.sortNo > 0))
			{
				while (flags.Count <= row.sortNo)
					flags.Add(0L);
				flags[row.sortNo] = (long)flags[row.sortNo] | (1L << row.element);
			}
			return flags;
		}

		static List<object> Flags(IEnumerable<long> ids)
		{
			List<object> words = new List<object>();
			foreach (long id in ids.Where(x => x >= 0))
			{
				while (words.Count <= id / 32)
					words.Add(0u);
				words[(int)(id / 32)] = (uint)words[(int)(id / 32)] | (1u << (int)(id % 32));
			}
			return words;
		}
	}
}
