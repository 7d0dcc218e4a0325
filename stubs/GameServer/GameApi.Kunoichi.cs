// Stand-in for the game's servers: the player's kunoichi (partner, equipment slots, grade, skin, weapon), kept in the player's param.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class GameApi
	{
		/// <summary>Equipment slots of a kunoichi: three required items and three accessories.</summary>
		const int KunoichiEquipSlots = 6;

		static Dictionary<string, object> FindKunoichi(Player player, long id)
		{
			return player.List("KunoichiList").Cast<Dictionary<string, object>>().FirstOrDefault(k => System.Convert.ToInt64(k["ID"]) == id);
		}

		static List<object> Equip(Dictionary<string, object> kunoichi)
		{
			object equip;
			if (!kunoichi.TryGetValue("Equip", out equip) || !(equip is List<object>) || ((List<object>)equip).Count < KunoichiEquipSlots)
				kunoichi["Equip"] = equip = Enumerable.Repeat((object)false, KunoichiEquipSlots).ToList();
			return (List<object>)equip;
		}

		[Api("api/v1/kunoichi/select")]
		Reply KunoichiSelect(Player player, Dictionary<string, JsonElement> request)
		{
			long id = Number(request, "kunoichi");
			if (FindKunoichi(player, id) == null)
				return Json(404, new Dictionary<string, object> { { "code", "NOT_FOUND" } });
			player.param["Kunoichi"] = id;
			return Json(Ok(new Dictionary<string, object>()));
		}

		[Api("api/v1/kunoichi/param")]
		Reply KunoichiParam(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> kunoichi = FindKunoichi(player, Number(request, "id"));
			if (kunoichi == null)
				return Json(404, new Dictionary<string, object> { { "code", "NOT_FOUND" } });
			return Json(Ok(new Dictionary<string, object> { { "param", kunoichi } }));
		}

		[Api("api/v1/kunoichi/params")]
		Reply KunoichiParams(Player player, Dictionary<string, JsonElement> request)
		{
			List<object> list = QuestIds(request).Select(id => FindKunoichi(player, id)).Where(k => k != null).Cast<object>().ToList();
			return Json(Ok(new Dictionary<string, object> { { "param", list } }));
		}

		/// <summary>Fits the item of one slot; the client takes the item from its own list.</summary>
		[Api("api/v1/kunoichi/item")]
		Reply KunoichiItem(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> kunoichi = FindKunoichi(player, Number(request, "kunoichi"));
			long slot = Number(request, "slot");
			if (kunoichi == null || slot < 0 || slot >= KunoichiEquipSlots)
				return Json(404, new Dictionary<string, object> { { "code", "NOT_FOUND" } });
			Equip(kunoichi)[(int)slot] = true;
			return Json(Ok(new Dictionary<string, object> { { "param", kunoichi } }));
		}

		[Api("api/v1/kunoichi/itemall")]
		Reply KunoichiItemAll(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> kunoichi = FindKunoichi(player, Number(request, "kunoichi"));
			if (kunoichi == null)
				return Json(404, new Dictionary<string, object> { { "code", "NOT_FOUND" } });
			List<object> equip = Equip(kunoichi);
			for (int i = 0; i < KunoichiEquipSlots; i++)
				equip[i] = true;
			return Json(Ok(new Dictionary<string, object> { { "result_items", new List<object>() } }));
		}

		/// <summary>
		/// Raises her grade once every slot is fitted, for the money that her present grade's row
		/// of the KunoichiGrade table asks; the slots are emptied for the next grade.
		/// </summary>
		[Api("api/v1/kunoichi/gradeup")]
		Reply KunoichiGradeUp(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> kunoichi = FindKunoichi(player, Number(request, "kunoichi"));
			if (kunoichi == null)
				return Json(404, new Dictionary<string, object> { { "code", "NOT_FOUND" } });
			long grade = System.Convert.ToInt64(kunoichi["Grade"]);
			List<object> equip = Equip(kunoichi);
			long? cost = KunoichiGradeCost(System.Convert.ToInt64(kunoichi["ID"]), grade);
			if (cost == null || equip.Any(e => !(bool)e) || !player.Spend("Money", cost.Value))
				return Json(400, new Dictionary<string, object> { { "code", "BAD_REQUEST" } });
			kunoichi["Grade"] = grade + 1;
			for (int i = 0; i < KunoichiEquipSlots; i++)
				equip[i] = false;
			return Json(Ok(new Dictionary<string, object> { { "money", player.Number("Money") } }));
		}

		/// <summary>
		/// The money of her KunoichiGrade row (one per kunoichi and grade: the grade and kunoichi
		/// as bytes, then fifteen shorts and the cost), or null where the table has none.
		/// </summary>
		static long? KunoichiGradeCost(long kunoichi, long grade)
		{
			using (MasterTable table = MasterTable.Open("KunoichiGrade"))
			{
				if (table == null)
					return null;
				for (int count = table.Int(), row = 0; row < count; row++)
				{
					byte rowGrade = table.Byte(), rowKunoichi = table.Byte();
					table.Skip(15 * 2);
					short cost = table.Short();
					if (rowGrade == grade && rowKunoichi == kunoichi)
						return cost;
				}
				return null;
			}
		}

		[Api("api/v1/kunoichi/skin")]
		Reply KunoichiSkin(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> kunoichi = FindKunoichi(player, Number(request, "kunoichi"));
			if (kunoichi == null)
				return Json(404, new Dictionary<string, object> { { "code", "NOT_FOUND" } });
			kunoichi["Skin"] = Number(request, "skin");
			return Json(Ok(new Dictionary<string, object>()));
		}

		[Api("api/v1/kunoichi/skincatalog")]
		Reply KunoichiSkinCatalog(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "catalog", new List<object>() } }));
		}

		/// <summary>Hands her one of the player's weapons by its serial; 0 takes hers off.</summary>
		[Api("api/v1/kunoichi/weapon")]
		Reply KunoichiWeapon(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> kunoichi = FindKunoichi(player, Number(request, "kunoichi"));
			long serial = Number(request, "weapon");
			if (kunoichi == null || serial != 0 && !player.List("WeaponList").Cast<Dictionary<string, object>>().Any(w => System.Convert.ToInt64(w["Serial"]) == serial))
				return Json(404, new Dictionary<string, object> { { "code", "NOT_FOUND" } });
			kunoichi["Weapon"] = serial;
			return Json(Ok(new Dictionary<string, object>()));
		}
	}
}
