// Stand-in for the game's servers: the smith (compose, evolve, repair, drill list), weapon favourites and weapon sales, answered from the player's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class GameApi
	{
		/// <summary>Money a point of composite exp costs (the Constants' composite price, AddExp*10).</summary>
		const long CompositePricePerExp = 10;

		/// <summary>
		/// The weapon rows of the Item table (cWeaponData.load): the mix value and the price of each
		/// weapon ID, which its rows give in ID order.
		/// </summary>
		static List<int[]> WeaponTable()
		{
			using (MasterTable table = MasterTable.Open("Item"))
				return table == null ? new List<int[]>() : WeaponRows(table);
		}

		static List<int[]> WeaponRows(MasterTable table)
		{
			List<int[]> rows = new List<int[]>();
			int count = table.Int();
			for (int i = 0; i < count; i++)
			{
				table.Skip(7);
				byte flags = table.Byte();
				table.UShort();
				int mix = table.Int();
				table.Skip(14 * 4);
				int price = table.Int();
				table.Skip(2 + 6 * 2 + 2 + 1);
				if (flags != 0)
					break;
				table.UShort();
				table.Text();
				rows.Add(new[] { mix, price });
			}
			return rows;
		}

		/// <summary>
		/// The equip rows of the Item table (cEquipItemData.load), after the weapon, weapon progress,
		/// boost and mobile rows: the price, then the four material IDs and their four counts.
		/// </summary>
		static List<int[]> EquipTable()
		{
			List<int[]> rows = new List<int[]>();
			using (MasterTable table = MasterTable.Open("Item"))
			{
				if (table == null)
					return rows;
				WeaponRows(table);
				table.Skip(table.Int() * 10);
				table.Skip(table.Int() * 12);
				table.Skip(table.Int() * 38);
				int count = table.Int();
				for (int i = 0; i < count; i++)
				{
					table.Skip(1 + 1 + 2 + 4 + 14 * 4);
					int[] row = new int[9];
					row[0] = table.Int();
					for (int m = 1; m < 5; m++)
						row[m] = table.UShort();
					for (int m = 5; m < 9; m++)
						row[m] = table.Byte();
					table.Skip(2 + 1);
					rows.Add(row);
				}
			}
			return rows;
		}

		const int CategoryEquip = 3, CategoryMaterial = 4, CategoryParts = 5;

		static Dictionary<string, object> OwnedItem(Player player, int category, long id)
		{
			return player.List("ItemList").Cast<Dictionary<string, object>>()
				.FirstOrDefault(x => Convert.ToInt32(x["Category"]) == category && Convert.ToInt64(x["ID"]) == id);
		}

		/// <summary>
		/// Makes an equip item of its materials for its price (the Constants' create cost, EI_cost),
		/// refused when the player is short of either.
		/// </summary>
		[Api("api/v1/smith/create")]
		Reply SmithCreate(Player player, Dictionary<string, JsonElement> request)
		{
			long id = Number(request, "id");
			List<int[]> equips = EquipTable();
			if (id <= 0 || id >= equips.Count)
				return Refuse();
			int[] equip = equips[(int)id];
			for (int m = 1; m < 5; m++)
			{
				Dictionary<string, object> owned = equip[m] == 0 ? null : OwnedItem(player, CategoryMaterial, equip[m]);
				if (equip[m] != 0 && (owned == null || Convert.ToInt64(owned["Count"]) < equip[m + 4]))
					return Refuse();
			}
			if (!player.Spend("Money", equip[0]))
				return Refuse();
			for (int m = 1; m < 5; m++)
				if (equip[m] != 0)
				{
					Dictionary<string, object> owned = OwnedItem(player, CategoryMaterial, equip[m]);
					owned["Count"] = Convert.ToInt64(owned["Count"]) - equip[m + 4];
				}
			Give(player, CategoryEquip, (uint)id, 1);
			return Json(Ok(new Dictionary<string, object> { { "money", player.Number("Money") } }));
		}

		/// <summary>The level a weapon's exp reaches in the Exp table's weapon rows (short level, short limit, int exp).</summary>
		static int WeaponLevel(long exp)
		{
			int level = 1;
			using (MasterTable table = MasterTable.Open("Exp"))
			{
				if (table == null)
					return level;
				table.Skip(table.Int() * (8 + 25 * 2));
				table.Skip(table.Int() * 8);
				table.Skip(table.Int() * 20);
				table.Skip(table.Int() * 8);
				table.Skip(table.Int() * 16);
				table.Skip(table.Int() * 8);
				int count = table.Int();
				for (int i = 0; i < count; i++)
				{
					short row = table.Short();
					table.Short();
					if (row > 0 && table.Int() <= exp)
						level = row;
				}
			}
			return level;
		}

		/// <summary>
		/// Feeds the material weapons to the base: each adds its mix value to the base's exp for that
		/// exp times CompositePricePerExp, refused when the player is short.
		/// </summary>
		[Api("api/v1/smith/composite")]
		Reply SmithComposite(Player player, Dictionary<string, JsonElement> request)
		{
			long serial = Number(request, "weapon");
			Dictionary<string, object> weapon = FindSerial(player, "WeaponList", serial);
			long[] materials = Numbers(request, "material");
			List<Dictionary<string, object>> feed = materials.Select(x => FindSerial(player, "WeaponList", x)).ToList();
			if (weapon == null || materials.Length == 0 || feed.Any(x => x == null) || materials.Contains(serial) || materials.Distinct().Count() != materials.Length)
				return Refuse();
			List<int[]> weapons = WeaponTable();
			long exp = feed.Sum(x => Field(x, "ID") < weapons.Count ? weapons[(int)Field(x, "ID")][0] : 0);
			if (!player.Spend("Money", exp * CompositePricePerExp))
				return Refuse();
			RemoveUnits(player, "WeaponList", materials);
			weapon["Exp"] = Field(weapon, "Exp") + exp;
			weapon["Level"] = WeaponLevel(Field(weapon, "Exp"));
			return Json(Ok(new Dictionary<string, object> { { "param", weapon }, { "kunoichi", new object[0] }, { "money", player.Number("Money") } }));
		}

		[Api("api/v1/smith/progress")]
		Reply SmithProgress(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> weapon = FindSerial(player, "WeaponList", Number(request, "weapon"));
			if (weapon == null)
				return Refuse();
			return Json(Ok(new Dictionary<string, object> { { "param", weapon }, { "money", player.Number("Money") } }));
		}

		/// <summary>Repairs the weapons for their prices (the Constants' repair price), refused when the player is short.</summary>
		[Api("api/v1/smith/repair")]
		Reply SmithRepair(Player player, Dictionary<string, JsonElement> request)
		{
			long[] serials = Numbers(request, "weapon");
			List<Dictionary<string, object>> repaired = serials.Select(x => FindSerial(player, "WeaponList", x)).ToList();
			if (serials.Length == 0 || repaired.Any(x => x == null))
				return Refuse();
			List<int[]> weapons = WeaponTable();
			if (!player.Spend("Money", repaired.Sum(x => Field(x, "ID") < weapons.Count ? weapons[(int)Field(x, "ID")][1] : 0)))
				return Refuse();
			return Json(Ok(new Dictionary<string, object> { { "money", player.Number("Money") } }));
		}

		[Api("api/v1/smith/drill/weapon/list")]
		Reply SmithDrillList(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "drillWeapons", new object[0] } }));
		}

		/// <summary>The player's weapons of the serials asked (a comma-separated list).</summary>
		[Api("api/v1/weapon/params")]
		Reply WeaponParams(Player player, Dictionary<string, JsonElement> request)
		{
			List<object> weapons = (Text(request, "serial") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries)
				.Select(x => (object)FindSerial(player, "WeaponList", long.Parse(x))).Where(x => x != null).ToList();
			return Json(Ok(new Dictionary<string, object> { { "param", weapons } }));
		}

		/// <summary>The weapon's favourite (its team: 0 none, else a favourite), kept for player/param and weapon/params.</summary>
		[Api("api/v1/weapon/team")]
		Reply WeaponTeam(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> weapon = FindSerial(player, "WeaponList", Number(request, "weapon"));
			if (weapon == null)
				return Refuse();
			weapon["Team"] = Number(request, "team");
			return Json(Ok(new Dictionary<string, object>()));
		}

		/// <summary>Sells weapons that no samurai holds for their prices (the Constants' sell price).</summary>
		[Api("api/v1/weapon/sell")]
		Reply WeaponSell(Player player, Dictionary<string, JsonElement> request)
		{
			long[] serials = Numbers(request, "Serials");
			if (serials.Length == 0 || serials.Any(x => FindSerial(player, "WeaponList", x) == null)
				|| player.List("SamuraiList").Cast<Dictionary<string, object>>().Any(x => serials.Contains(Field(x, "Weapon"))))
				return Refuse();
			List<int[]> weapons = WeaponTable();
			player.param["Money"] = player.Number("Money") + serials.Select(x => Field(FindSerial(player, "WeaponList", x), "ID"))
				.Sum(id => id < weapons.Count ? weapons[(int)id][1] : 0);
			RemoveUnits(player, "WeaponList", serials);
			return Json(Ok(new Dictionary<string, object> { { "kunoichi", new object[0] }, { "money", player.Number("Money") } }));
		}
	}
}
