// Stand-in for the game's servers: the market and store, the medal store, the my-page gem and money shops, the gem purchase list and the casino, answered from the player's state.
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
		static readonly int[][] g_medalGoods = { new[] { 1, 1, 1, 5, CurrencyMoney, 100 }, new[] { 1, 2, 1, 5, CurrencyMedal, 30 }, new[] { CategoryMoney, 0, 1000, 10, CurrencyMedal, 5 } };
		const uint MedalShopId = 1;

		/// <summary>The my-page shops' goods by slot: category, ID, unit and price (gems or money).</summary>
		static readonly int[][] g_gemGoods = { new[] { CategoryMoney, 0, 10000, 10 } };
		static readonly int[][] g_moneyGoods = { new[] { 1, 1, 1, 200 } };

		/// <summary>The gem purchases (ID as the Management table's purchase rows): gems, bonus gems and price in yen.</summary>
		static readonly int[][] g_purchases = { new[] { 0, 10, 0, 120 }, new[] { 1, 50, 10, 480 } };

		partial class Player
		{
			/// <summary>The market slots sold out, by facility; what each medal good has sold.</summary>
			public Dictionary<long, HashSet<long>> soldOut = new Dictionary<long, HashSet<long>>();
			public Dictionary<long, int> medalSold = new Dictionary<long, int>();
			public int mobileItemsMade;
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

		[Api("api/v1/market/display")]
		Reply MarketDisplay(Player player, Dictionary<string, JsonElement> request)
		{
			HashSet<long> soldOut = SoldOut(player, Number(request, "id"));
			return Json(Ok(new Dictionary<string, object> {
				{ "item", g_marketStock.Select((x, slot) => new Dictionary<string, object> {
					{ "Category", x[0] }, { "ID", x[1] }, { "Count", x[2] }, { "Currency", x[3] }, { "Price", x[4] },
					{ "Soldout", soldOut.Contains(slot) }, { "Slot", slot } }).ToList() },
				{ "time", DateTime.Today.AddDays(1).ToString("yyyy-MM-ddTHH:mm:ss") }, { "param", new Dictionary<string, object> { { "UpdateCount", 0 }, { "Cost", 0 }, { "Currency", CurrencyMoney } } } }));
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

		[Api("api/v1/facilityshop/display")]
		Reply FacilityShopDisplay(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> {
				{ "ItemList", Number(request, "ShopID") == MedalShopId ? MedalGoods(player) : new List<object>() }, { "Time", DateTime.Today.AddDays(1).ToString("yyyy-MM-ddTHH:mm:ss") },
				{ "Param", new Dictionary<string, object> { { "UpdateCount", 0 }, { "Cost", 0 }, { "Currency", CurrencyMedal } } } }));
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
			return goods.Select((x, id) => (object)new Dictionary<string, object> {
				{ "ID", id }, { "ItemCategory", x[0] }, { "ItemID", x[1] }, { "Unit", x[2] }, { "Count", 0 }, { "Price", x[3] } }).ToList();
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
			long id = Number(request, "ID");
			if (id < 0 || id >= g_gemGoods.Length || !player.SpendGem(g_gemGoods[id][3]))
				return Refuse();
			Give(player, g_gemGoods[id][0], (uint)g_gemGoods[id][1], (uint)g_gemGoods[id][2]);
			return Json(Ok(new Dictionary<string, object> { { "GemFree", player.Number("GemFree") }, { "GemPaid", player.Number("GemPaid") }, { "money", player.Number("Money") } }));
		}

		[Api("api/v1/shop/moneybuy")]
		Reply ShopMoneyBuy(Player player, Dictionary<string, JsonElement> request)
		{
			long id = Number(request, "ID");
			if (id < 0 || id >= g_moneyGoods.Length || !player.Spend("Money", g_moneyGoods[id][3]))
				return Refuse();
			Give(player, g_moneyGoods[id][0], (uint)g_moneyGoods[id][1], (uint)g_moneyGoods[id][2]);
			return Json(Ok(new Dictionary<string, object> { { "kunoichi", new List<object>() }, { "money", player.Number("Money") } }));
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
	
		/// <summary>How many items the pharmacy has made for the player.</summary>
		[Api("api/v1/pharmacy/createcount")]
		Reply PharmacyCreateCount(Player player, Dictionary<string, JsonElement> request)
		{
			return Json(Ok(new Dictionary<string, object> { { "count", player.mobileItemsMade } }));
		}
	}
}
