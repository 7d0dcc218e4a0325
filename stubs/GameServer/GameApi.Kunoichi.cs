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

		/// <summary>
		/// Fits one slot with the equip item that her grade asks for it (KunoichiGrade's complist, an
		/// EquipComp row), taken from the items the player holds; refused when he holds none.
		/// </summary>
		[Api("api/v1/kunoichi/item")]
		Reply KunoichiItem(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> kunoichi = FindKunoichi(player, Number(request, "kunoichi"));
			long slot = Number(request, "slot");
			if (kunoichi == null || slot < 0 || slot >= KunoichiEquipSlots)
				return Json(404, new Dictionary<string, object> { { "code", "NOT_FOUND" } });
			KunoichiGrade grade = FindKunoichiGrade(System.Convert.ToInt64(kunoichi["ID"]), System.Convert.ToInt64(kunoichi["Grade"]));
			long asked = grade == null ? 0 : EquipCompItem(grade.complist, (int)slot);
			Dictionary<string, object> held = player.List("ItemList").Cast<Dictionary<string, object>>()
				.FirstOrDefault(x => Field(x, "Category") == EquipCategory && Field(x, "ID") == asked && Field(x, "Count") > 0);
			if (asked == 0 || held == null || (bool)Equip(kunoichi)[(int)slot])
				return Refuse();
			held["Count"] = Field(held, "Count") - 1;
			if (Field(held, "Count") == 0)
				player.List("ItemList").Remove(held);
			Equip(kunoichi)[(int)slot] = true;
			return Json(Ok(new Dictionary<string, object> { { "param", kunoichi } }));
		}

		/// <summary>Fits every empty slot with the item it asks, all taken from the items the player holds.</summary>
		[Api("api/v1/kunoichi/itemall")]
		Reply KunoichiItemAll(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> kunoichi = FindKunoichi(player, Number(request, "kunoichi"));
			if (kunoichi == null)
				return Json(404, new Dictionary<string, object> { { "code", "NOT_FOUND" } });
			List<object> equip = Equip(kunoichi);
			KunoichiGrade grade = FindKunoichiGrade(System.Convert.ToInt64(kunoichi["ID"]), System.Convert.ToInt64(kunoichi["Grade"]));
			List<Dictionary<string, object>> taken = new List<Dictionary<string, object>>();
			for (int i = 0; i < KunoichiEquipSlots; i++)
			{
				if ((bool)equip[i])
					continue;
				long asked = grade == null ? 0 : EquipCompItem(grade.complist, i);
				Dictionary<string, object> held = player.List("ItemList").Cast<Dictionary<string, object>>()
					.FirstOrDefault(x => Field(x, "Category") == EquipCategory && Field(x, "ID") == asked && Field(x, "Count") > taken.Count(t => t == x));
				if (asked == 0 || held == null)
					return Refuse();
				taken.Add(held);
			}
			foreach (Dictionary<string, object> held in taken)
			{
				held["Count"] = Field(held, "Count") - 1;
				if (Field(held, "Count") == 0)
					player.List("ItemList").Remove(held);
			}
			for (int i = 0; i < KunoichiEquipSlots; i++)
				equip[i] = true;
			return Json(Ok(new Dictionary<string, object> { { "result_items", taken.Distinct().Cast<object>().ToList() } }));
		}

		/// <summary>
		/// Raises her grade once every slot is fitted, for the money that her present grade's row
		/// of the KunoichiGrade table asks, while the table holds a next grade; the slots are
		/// emptied for the next grade.
		/// </summary>
		[Api("api/v1/kunoichi/gradeup")]
		Reply KunoichiGradeUp(Player player, Dictionary<string, JsonElement> request)
		{
			Dictionary<string, object> kunoichi = FindKunoichi(player, Number(request, "kunoichi"));
			if (kunoichi == null)
				return Json(404, new Dictionary<string, object> { { "code", "NOT_FOUND" } });
			long id = System.Convert.ToInt64(kunoichi["ID"]), grade = System.Convert.ToInt64(kunoichi["Grade"]);
			List<object> equip = Equip(kunoichi);
			KunoichiGrade row = FindKunoichiGrade(id, grade);
			if (row == null || FindKunoichiGrade(id, grade + 1) == null || equip.Any(e => !(bool)e) || !player.Spend("Money", row.cost))
				return Refuse();
			kunoichi["Grade"] = grade + 1;
			for (int i = 0; i < KunoichiEquipSlots; i++)
				equip[i] = false;
			return Json(Ok(new Dictionary<string, object> { { "money", player.Number("Money") } }));
		}

		/// <summary>Equip items as the client's eItemCategory numbers them.</summary>
		const int EquipCategory = 3;

		/// <summary>What her grade's KunoichiGrade row holds for the server: the items it asks and its cost.</summary>
		sealed class KunoichiGrade
		{
			public short complist, cost;
		}

		/// <summary>
		/// Her KunoichiGrade row (one per kunoichi and grade: the grade and kunoichi as bytes, the
		/// complist, fourteen stats and the cost as shorts), or null where the table has none.
		/// </summary>
		static KunoichiGrade FindKunoichiGrade(long kunoichi, long grade)
		{
			using (MasterTable table = MasterTable.Open("KunoichiGrade"))
			{
				if (table == null)
					return null;
				for (int count = table.Int(), row = 0; row < count; row++)
				{
					byte rowGrade = table.Byte(), rowKunoichi = table.Byte();
					short complist = table.Short();
					table.Skip(14 * 2);
					short cost = table.Short();
					if (rowGrade == grade && rowKunoichi == kunoichi)
						return new KunoichiGrade { complist = complist, cost = cost };
				}
				return null;
			}
		}

		/// <summary>The equip item that a slot of an EquipComp row asks (six ushorts a row), 0 where there is none.</summary>
		static long EquipCompItem(int complist, int slot)
		{
			using (MasterTable table = MasterTable.Open("EquipComp"))
			{
				if (table == null || complist < 0 || complist >= table.Int())
					return 0;
				table.Skip(complist * KunoichiEquipSlots * 2 + slot * 2);
				return table.UShort();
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
			if (kunoichi == null)
				return Json(404, new Dictionary<string, object> { { "code", "NOT_FOUND" } });
			if (serial != 0 && !player.List("WeaponList").Cast<Dictionary<string, object>>().Any(w => System.Convert.ToInt64(w["Serial"]) == serial))
				return Refuse();
			kunoichi["Weapon"] = serial;
			return Json(Ok(new Dictionary<string, object>()));
		}
	}
}
