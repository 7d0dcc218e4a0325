// Stand-in for the game's servers: the market and store, the medal store, the my-page gem and money shops, the gem purchase list, the casino and the pharmacy (its making and investments), answered from the player's state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class GameApi
	{
		/// <summary>Currencies as the client's eItemShopCurrency numbers them.</summary>
		const int CurrencyMoney = 0, CurrencyGemSum = 1, CurrencyMedal = 2, CurrencyGemPaid = 3, CurrencySoulCoin = 4, CurrencySkillCoin = 5;

		/// <summary>The stock of a market (by slot): category, ID, count, currency (0 money, 1 gems) and price.</summary>
		static readonly int[][] g_marketStock = { new[] { 1, 1, 1, 0, 100 }, new[] { 1, 2, 1, 0, 300 }, new[] { 1, 3, 1, 1, 5 } };

		/// <summary>The medal store's goods: category, ID, count, how many may be bought, currency and price.</summary>
		static readonly int[][] g_medalGoods = { new[] { 1, 1, 1, 5, CurrencyMoney, 100 }, new[] { 1, 2, 1, 5, CurrencyMedal, 30 }, new[] { CategoryMoney, 0, 1000, 10, CurrencyMedal, 5 }, new[] { 1, 3, 1, 5, CurrencySoulCoin, 10 } };
		const uint MedalShopId = 1;

		/// <summary>The pharmacy as the client's eFacility numbers it.</summary>
		const int FacilityPharmacy = 4;

		/// <summary>
		/// The my-page shops' goods: ID (the gem shop's as eGemShopItem numbers them: 1 money for free
		/// gems, 3 and 4 samurai and weapon slots), category, item ID, unit and price (gems or money).
		/// </summary>
		static readonly int[][] g_gemGoods = { new[] { 1, CategoryMoney, 0, 10000, 10 }, new[] { 3, CategorySamurai, 0, 5, 10 }, new[] { 4, CategoryWeapon, 0, 5, 10 } };
		static readonly int[][] g_moneyGoods = { new[] { 0, 1, 1, 1, 200 } };

		/// <summary>What a market's restock costs (in money), and a play at the casino and what it wins (a mobile item).</summary>
		const int MarketUpdateCost = 100, CasinoPlayCost = 0, CasinoPrize = 1;

		/// <summary>The gem purchases (ID as the Management table's purchase rows): gems, bonus gems and price in yen.</summary>
		static readonly int[][] g_purchases = { new[] { 0, 10, 0, 120 }, new[] { 1, 50, 10, 480 } };

		partial class Player
		{
			/// <summary>The market slots sold out, by facility; what each medal good has sold.</summary>
			public Dictionary<long, HashSet<long>> soldOut = new Dictionary<long, HashSet<long>>();
			public Dictionary<long, int> medalSold = new Dictionary<long, int>();
			public int mobileItemsMade;
			public int marketUpdates;
		}

		/// <summary>Takes a price in a shop currency, or refuses when the player has less.</summary>
		static bool Pay(Player player, int currency, long price)
		{
			switch (currency)
			{
			case CurrencyMoney:
				return player.Spend("Money", price);
			case CurrencyGemSum:
				return player.SpendGem(price);
			case CurrencyGemPaid:
				return player.SpendGem(price, true);
			case CurrencyMedal:
				return player.Spend("Medal", price);
			case CurrencySoulCoin:
				return player.Spend("SoulCoin", price);
			case CurrencySkillCoin:
				return player.Spend("SkillCoin", price);
			}
			return false;
		}

		HashSet<long> SoldOut(Player player, long facility)
		{
			HashSet<long> slots;
			if (!player.soldOut.TryGetValue(facility, out slots))
				player.soldOut[facility] = slots = new HashSet<long>();
			return slots;
		}

		Dictionary<string, object> MarketStock(Player player, long facility)
		{
			HashSet<long> soldOut = SoldOut(player, facility);
			return Ok(new Dictionary<string, object> {
				{ "item", g_marketStock.Select((x, slot) => new Dictionary<string, object> {
					{ "Category", x[0] }, { "ID", x[1] }, { "Count", x[2] }, { "Currency", x[3] }, { "Price", x[4] },
					{ "Soldout", soldOut.Contains(slot) }, { "Slot", slot } }).ToList() },
				{ "time", DateTime.Today.AddDays(1).ToString("yyyy-MM-ddTHH:mm:ss") },
				{ "param", new Dictionary<string, object> { { "UpdateCount", player.marketUpdates }, { "Cost", MarketUpdateCost }, { "Currency", CurrencyMoney } } } });
		}

		[Api("api/v1/market/display")]
		Reply MarketDisplay(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(MarketStock(player, Number(request, "id")));
		}

		/// <summary>Restocks a market (every slot on sale again) for its update cost.</summary>
		[Api("api/v1/market/update")]
		Reply MarketUpdate(Player player, Dictionary<string, JsonElement> request)
		{
			if (!player.Spend("Money", MarketUpdateCost))
				return Refuse();
			player.marketUpdates++;
			SoldOut(player, Number(request, "id")).Clear();
			Dictionary<string, object> stock = MarketStock(player, Number(request, "id"));
			stock["gem"] = player.Number("GemPaid");
			stock["gem_free"] = player.Number("GemFree");
			return Json(stock);
		}

		[Api("api/v1/market/buy")]
		Reply MarketBuy(Player player, Dictionary<string, JsonElement> request)
		{
			long slot = Number(request, "slot");
			HashSet<long> soldOut = SoldOut(player, Number(request, "id"));
			if (slot < 0 || slot >= g_marketStock.Length || soldOut.Contains(slot))
				return Refuse();
			int[] goods = g_marketStock[slot];
			if (!Pay(player, goods[3] == 0 ? CurrencyMoney : CurrencyGemSum, goods[4]))
				return Refuse();
			soldOut.Add(slot);
			return Json(Ok(new Dictionary<string, object> {
				{ "kunoichi", new List<object>() }, { "money", player.Number("Money") }, { "gem", player.Number("GemPaid") }, { "gem_free", player.Number("GemFree") },
				{ "Items", new List<object> { Give(player, goods[0], (uint)goods[1], (uint)goods[2]) } } }));
		}

		[Api("api/v1/facilityshop/shoplist")]
		Reply FacilityShopList(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "ShopList", new List<object> { new Dictionary<string, object> {
				{ "ShopID", MedalShopId }, { "BannerName", "medal001.png" }, { "EndAt", DateTime.Now.AddDays(30).ToString("yyyy-MM-ddTHH:mm:ss") } } } } }));
		}

		List<object> MedalGoods(Player player)
		{
			return g_medalGoods.Select((x, id) => (object)new Dictionary<string, object> {
				{ "ID", id + 1 }, { "ItemCategory", x[0] }, { "ItemID", x[1] }, { "ItemCount", x[2] },
				{ "Count", x[3] - (player.medalSold.ContainsKey(id + 1) ? player.medalSold[id + 1] : 0) }, { "Price", x[5] },
				{ "EndAt", DateTime.Now.AddDays(30).ToString("yyyy-MM-ddTHH:mm:ss") }, { "DetailItems", new List<object>() },
				{ "Currency", x[4] }, { "HasSprite", false } }).ToList();
		}

		static Dictionary<string, object> MedalUpdateParam()
		{
			return new Dictionary<string, object> { { "UpdateCount", 0 }, { "Cost", 0 }, { "Currency", CurrencyMedal } };
		}

		[Api("api/v1/facilityshop/display")]
		Reply FacilityShopDisplay(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> {
				{ "ItemList", Number(request, "ShopID") == MedalShopId ? MedalGoods(player) : new List<object>() }, { "Time", DateTime.Today.AddDays(1).ToString("yyyy-MM-ddTHH:mm:ss") },
				{ "Param", MedalUpdateParam() } }));
		}

		/// <summary>Restocks the medal store (every good may be bought again in full); its update costs nothing.</summary>
		[Api("api/v1/facilityshop/update")]
		Reply FacilityShopUpdate(Player player, Dictionary<string, JsonElement> request)
		{
			if (Number(request, "ShopID") != MedalShopId)
				return Refuse();
			player.medalSold.Clear();
			return Json(Ok(new Dictionary<string, object> {
				{ "Items", MedalGoods(player) }, { "Time", DateTime.Today.AddDays(1).ToString("yyyy-MM-ddTHH:mm:ss") }, { "Param", MedalUpdateParam() },
				{ "SoulCoin", player.Number("SoulCoin") }, { "SkillCoin", player.Number("SkillCoin") } }));
		}

		/// <summary>Buys count of one medal store good, as far as it is left, paying its price each time.</summary>
		[Api("api/v1/facilityshop/buy")]
		Reply FacilityShopBuy(Player player, Dictionary<string, JsonElement> request)
		{
			JsonElement item;
			long count = Math.Max(1, Number(request, "count"));
			if (!request.TryGetValue("item", out item) || item.ValueKind != JsonValueKind.Object)
				return Refuse();
			long id = Number(item.EnumerateObject().ToDictionary(x => x.Name, x => x.Value), "ID");
			if (id < 1 || id > g_medalGoods.Length)
				return Refuse();
			int[] goods = g_medalGoods[id - 1];
			int sold = player.medalSold.ContainsKey(id) ? player.medalSold[id] : 0;
			if (sold + count > goods[3] || !Pay(player, goods[4], goods[5] * count))
				return Refuse();
			player.medalSold[id] = sold + (int)count;
			List<object> items = new List<object> { Give(player, goods[0], (uint)goods[1], (uint)(goods[2] * count)) };
			return Json(Ok(new Dictionary<string, object> {
				{ "Kunoichi", new List<object>() }, { "Medal", player.Number("Medal") }, { "ItemList", MedalGoods(player) }, { "PresentCount", 0 },
				{ "Items", items }, { "Money", player.Number("Money") }, { "Gem", player.Number("GemPaid") }, { "Gem_free", player.Number("GemFree") },
				{ "SoulCoin", player.Number("SoulCoin") }, { "SkillCoin", player.Number("SkillCoin") } }));
		}

		static List<object> ShopGoods(int[][] goods)
		{
			return goods.Select(x => (object)new Dictionary<string, object> {
				{ "ID", x[0] }, { "ItemCategory", x[1] }, { "ItemID", x[2] }, { "Unit", x[3] }, { "Count", 0 }, { "Price", x[4] } }).ToList();
		}

		[Api("api/v1/shop/gemparam")]
		Reply ShopGemParam(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "ItemList", ShopGoods(g_gemGoods) } }));
		}

		[Api("api/v1/shop/moneyparam")]
		Reply ShopMoneyParam(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "ItemList", ShopGoods(g_moneyGoods) } }));
		}

		[Api("api/v1/shop/gembuy")]
		Reply ShopGemBuy(Player player, Dictionary<string, JsonElement> request)
		{
			int[] goods = g_gemGoods.FirstOrDefault(x => x[0] == Number(request, "ID"));
			if (goods == null || !player.SpendGem(goods[4]))
				return Refuse();
			Give(player, goods[1], (uint)goods[2], (uint)goods[3]);
			return Json(Ok(new Dictionary<string, object> { { "GemFree", player.Number("GemFree") }, { "GemPaid", player.Number("GemPaid") }, { "money", player.Number("Money") } }));
		}

		[Api("api/v1/shop/moneybuy")]
		Reply ShopMoneyBuy(Player player, Dictionary<string, JsonElement> request)
		{
			int[] goods = g_moneyGoods.FirstOrDefault(x => x[0] == Number(request, "ID"));
			if (goods == null || !player.Spend("Money", goods[4]))
				return Refuse();
			Give(player, goods[1], (uint)goods[2], (uint)goods[3]);
			return Json(Ok(new Dictionary<string, object> { { "kunoichi", new List<object>() }, { "money", player.Number("Money") } }));
		}

		/// <summary>The gem shop's money for free gems: its price in free gems alone.</summary>
		[Api("api/v1/shop/exchange")]
		Reply ShopExchange(Player player, Dictionary<string, JsonElement> request)
		{
			int[] goods = g_gemGoods.First(x => x[1] == CategoryMoney);
			if (!player.Spend("GemFree", goods[4]))
				return Refuse();
			Give(player, CategoryMoney, 0, (uint)goods[3]);
			return Json(Ok(new Dictionary<string, object> { { "GemFree", player.Number("GemFree") }, { "GemPaid", player.Number("GemPaid") }, { "money", player.Number("Money") } }));
		}

		/// <summary>More room for samurai or weapons (the request's category) for the gems of the gem shop's slot goods.</summary>
		[Api("api/v1/shop/extend")]
		Reply ShopExtend(Player player, Dictionary<string, JsonElement> request)
		{
			long category = Number(request, "Category");
			int[] goods = g_gemGoods.FirstOrDefault(x => x[1] == category && (category == CategorySamurai || category == CategoryWeapon));
			if (goods == null || !player.SpendGem(goods[4]))
				return Refuse();
			string slots = category == CategorySamurai ? "SamuraiSlots" : "WeaponSlots";
			player.param[slots] = player.Number(slots) + goods[3];
			return Json(Ok(new Dictionary<string, object> { { "GemFree", player.Number("GemFree") }, { "GemPaid", player.Number("GemPaid") }, { "Slots", player.Number(slots) } }));
		}

		/// <summary>What the gem shop offers; buying goes through the store, which answers unpaid.</summary>
		[Api("api/v1/shop/purchaseparam")]
		Reply ShopPurchaseParam(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> {
				{ "BannerName", string.Empty }, { "OfficialInfoURL", string.Empty },
				{ "ItemList", g_purchases.Select(x => (object)new Dictionary<string, object> {
					{ "ID", x[0] }, { "Category", 1 }, { "Price", x[3] }, { "Number", x[1] }, { "Addition", x[2] }, { "ProductId", string.Empty },
					{ "Bonus", 0 }, { "CampaignText", string.Empty }, { "Description", string.Empty }, { "SpriteName", string.Empty }, { "Priority", 0 } }).ToList() } }));
		}

		[Api("api/v1/casino/param")]
		Reply CasinoParam(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "drums", new List<object>() } }));
		}

		/// <summary>A play at the casino's slot: its cost taken, its prize (a mobile item) given.</summary>
		[Api("api/v1/casino/play")]
		Reply CasinoPlay(Player player, Dictionary<string, JsonElement> request)
		{
			if (!player.Spend("Money", CasinoPlayCost))
				return Refuse();
			return Json(Ok(new Dictionary<string, object> {
				{ "item", Give(player, CategoryMobile, CasinoPrize, 1) }, { "kunoichi", new List<object>() }, { "money", player.Number("Money") } }));
		}
	
		/// <summary>The pharmacy's level of the player (FacilityList, else 1) and how many items it makes at that level (Facility table).</summary>
		int PharmacyLevel(Player player)
		{
			Dictionary<string, object> facility = player.List("FacilityList").Cast<Dictionary<string, object>>().FirstOrDefault(x => Convert.ToInt32(x["ID"]) == FacilityPharmacy);
			return facility == null ? 1 : Math.Max(1, Convert.ToInt32(facility["Level"]));
		}

		/// <summary>The Facility table at the pharmacy's block: what its investments must add up to for each level, then how many items it makes at each.</summary>
		static MasterTable PharmacyTable()
		{
			MasterTable table = MasterTable.Open("Facility");
			if (table != null)
			{
				table.Skip(9 + 80 + 20);
				table.Skip(80 + 40);
				table.Skip(8 * table.Int() + 80 + 4);
				table.Skip(80 + 80 + 5 * 12);
			}
			return table;
		}

		static int PharmacyMakeMax(int level)
		{
			using (MasterTable table = PharmacyTable())
			{
				if (table == null)
					return 0;
				table.Skip(80 + level - 1);
				return table.Byte();
			}
		}

		/// <summary>
		/// An investment in the pharmacy: its money taken and the pharmacy raised to each level whose amount
		/// (Facility table) the investments add up to, kept in the player's FacilityList; one that reaches no
		/// next level is refused.
		/// </summary>
		[Api("api/v1/facility/invest")]
		Reply FacilityInvest(Player player, Dictionary<string, JsonElement> request)
		{
			long money = Number(request, "money");
			if (Number(request, "id") != FacilityPharmacy)
				return Refuse();
			Dictionary<string, object> facility = player.List("FacilityList").Cast<Dictionary<string, object>>().FirstOrDefault(x => Convert.ToInt32(x["ID"]) == FacilityPharmacy);
			int level = PharmacyLevel(player);
			long total = (facility == null ? 0 : Convert.ToInt64(facility["Amount"])) + money;
			int[] amounts = new int[20];
			using (MasterTable table = PharmacyTable())
				for (int i = 0; table != null && i < amounts.Length; i++)
					amounts[i] = table.Int();
			int reached = level;
			while (reached < amounts.Length && total >= amounts[reached])
				reached++;
			if (reached == level || !player.Spend("Money", money))
				return Refuse();
			if (facility == null)
				player.List("FacilityList").Add(facility = new Dictionary<string, object> { { "ID", FacilityPharmacy } });
			facility["Level"] = reached;
			facility["Amount"] = total;
			return Json(Ok(new Dictionary<string, object> { { "money", player.Number("Money") } }));
		}

		/// <summary>How many items the pharmacy may still make for the player.</summary>
		[Api("api/v1/pharmacy/createcount")]
		Reply PharmacyCreateCount(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "count", Math.Max(0, PharmacyMakeMax(PharmacyLevel(player)) - player.mobileItemsMade) } }));
		}

		/// <summary>Makes one mobile item of the request's ID for its price (Item table) times 10 over the pharmacy's level.</summary>
		[Api("api/v1/pharmacy/create")]
		Reply PharmacyCreate(Player player, Dictionary<string, JsonElement> request)
		{
			long id = Number(request, "id");
			int level = PharmacyLevel(player);
			if (player.mobileItemsMade >= PharmacyMakeMax(level) || ItemPrice(CategoryMobile, id) <= 0 || !player.Spend("Money", ItemPrice(CategoryMobile, id) * 10 / level))
				return Refuse();
			player.mobileItemsMade++;
			Give(player, CategoryMobile, (uint)id, 1);
			return Json(Ok(new Dictionary<string, object> { { "count", PharmacyMakeMax(level) - player.mobileItemsMade }, { "money", player.Number("Money") } }));
		}
	}
}
