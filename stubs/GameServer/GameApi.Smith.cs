// Stand-in for the game's servers: the smith (compose, evolve, repair, drill list) and weapon sales, answered from the player's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class GameApi
	{
		[Api("api/v1/smith/composite")]
		Reply SmithComposite(Player player, Dictionary<string, JsonElement> request)
		{
			long serial = Number(request, "weapon");
			Dictionary<string, object> weapon = FindSerial(player, "WeaponList", serial);
			long[] materials = Numbers(request, "material");
			List<Dictionary<string, object>> feed = materials.Select(x => FindSerial(player, "WeaponList", x)).ToList();
			if (weapon == null || materials.Length == 0 || feed.Any(x => x == null) || materials.Contains(serial) || materials.Distinct().Count() != materials.Length)
				return Refuse();
			RemoveUnits(player, "WeaponList", materials);
			weapon["Exp"] = Field(weapon, "Exp") + feed.Sum(x => Field(x, "Exp") + 1);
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

		[Api("api/v1/smith/repair")]
		Reply SmithRepair(Player player, Dictionary<string, JsonElement> request)
		{
			long[] serials = Numbers(request, "weapon");
			if (serials.Length == 0 || serials.Any(x => FindSerial(player, "WeaponList", x) == null))
				return Refuse();
			return Json(Ok(new Dictionary<string, object> { { "money", player.Number("Money") } }));
		}

		[Api("api/v1/smith/drill/weapon/list")]
		Reply SmithDrillList(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "drillWeapons", new object[0] } }));
		}

		[Api("api/v1/weapon/sell")]
		Reply WeaponSell(Player player, Dictionary<string, JsonElement> request)
		{
			long[] serials = Numbers(request, "Serials");
			if (serials.Length == 0 || serials.Any(x => FindSerial(player, "WeaponList", x) == null)
				|| player.List("SamuraiList").Cast<Dictionary<string, object>>().Any(x => serials.Contains(Field(x, "Weapon"))))
				return Refuse();
			RemoveUnits(player, "WeaponList", serials);
			return Json(Ok(new Dictionary<string, object> { { "kunoichi", new object[0] }, { "money", player.Number("Money") } }));
		}
	}
}
