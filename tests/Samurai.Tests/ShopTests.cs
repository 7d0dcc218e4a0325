using System;
using System.Collections;
using Samurai.App;
using Samurai.App.Common;
using Samurai.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// A player of the game's own boot (QuestGame: signed up against the server stand-in in the test's
	/// process), who goes to a home scene by the name the game loads it by and taps its shipped views.
	/// </summary>
	sealed class HomePlayer
	{
		static HomePlayer g_player;
		readonly QuestGame m_game = new QuestGame();

		/// <summary>The one player of the test process.</summary>
		public static HomePlayer Get()
		{
			if (g_player == null)
				g_player = new HomePlayer();
			return g_player;
		}

		HomePlayer()
		{
			Run(cNetworkManager.GetInstance().RequestSignIn());
			Until(() => Game.ParamManager.IsLoadFinished);
			Run(Game.ParamManager.GameServer.syncPlayer());
			// Past the first tutorial (which the start plays through), so the home screens act as for such a player.
			Game.ParamManager.TutorialTable.FirstProcess = cTutorialTable.eFirstProcess.ForceEnd;
		}

		public cGameManager Game
		{
			get { return cGameManager.GetInstance(); }
		}

		public cPlayer Player
		{
			get { return Game.ParamManager.Player; }
		}

		public static void Frames(int count)
		{
			QuestGame.Frames(count);
		}

		public static void Until(Func<bool> done)
		{
			QuestGame.Until(done, 30);
		}

		public static void Run(IEnumerator routine)
		{
			QuestGame.Run(routine);
		}

		public void Scene(string name)
		{
			Game.SceneManager.NextScene(name);
			Until(() => SceneManager.GetActiveScene().name == name);
			Frames(120);
		}

		public static GameObject Find(string path)
		{
			return QuestGame.Find(path);
		}

		/// <summary>A tap once the object is on the screen.</summary>
		public void Tap(string path)
		{
			Until(() => Find(path) != null);
			Frames(10);
			m_game.Tap(path);
		}

		/// <summary>Quest 1's field walked from its start to its boss: two steps up, the step right and back, four up.</summary>
		public void WalkToQuestOneBoss()
		{
			QuestGame.Touch("UIMain/Touch");
			QuestGame.Touch("UIMain/Touch");
			Tap("UIMain/StepR");
			Tap("UIMain/StepL");
			for (int i = 0; i < 4; i++)
				QuestGame.Touch("UIMain/Touch");
		}

		/// <summary>Taps again while what the tap opens has not come (a tap the screen is not ready for is lost).</summary>
		public void TapUntil(string path, string shown)
		{
			Until(() =>
			{
				if (Find(shown) == null)
					Tap(path);
				return Find(shown) != null;
			});
		}

		/// <summary>Takes every present of the gift box through its Receive button.</summary>
		public void ReceivePresents()
		{
			Scene("HomeGiftBox");
			Tap("UIGiftBox/Open");
			Tap("UIGiftCategoryGet/Receive");
			Until(() => Player.PresentCount == 0);
		}

		public bool Shows(string text)
		{
			foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
				if (label.gameObject.activeInHierarchy && label.text == text)
					return true;
			return false;
		}

		/// <summary>Whether an active label whose path ends with path shows the text.</summary>
		public bool Shows(string path, string text)
		{
			foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
			{
				string at = label.name;
				for (Transform t = label.transform.parent; t != null; t = t.parent)
					at = t.name + "/" + at;
				if (label.gameObject.activeInHierarchy && label.text == text && ("/" + at).EndsWith("/" + path))
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// The shops through their shipped views: the market and the medal store take their price, the
	/// store and the medal store show their goods' names and prices and the player's money, a thumb its
	/// count; the medal store's soul change, shown with its goods (none at its top), opens on the player's
	/// (no) samurai parts and soul coins and closes back to the store; the gem shop refuses a purchase that
	/// the store does not pay.
	/// </summary>
	public class ShopTests
	{
		[Fact]
		public void MarketAndMedalStoreTakeTheirPriceAndTheGemShopIsRefused()
		{
			if (!QuestGame.InOwnProcess(nameof(MarketAndMedalStoreTakeTheirPriceAndTheGemShopIsRefused)))
				return;
			HomePlayer player = HomePlayer.Get();
			int money = player.Player.Money;

			player.Scene("HomeMarket");
			Assert.True(player.Shows("UIFacilityMarketGoods(Clone)/Thumbnail/ItemThumb(Clone)/Count/Num", "x1"));
			player.Tap("Goods/UIFacilityMarketGoods(Clone)/Button");
			player.Tap("UIFacilitySinglePurchaseDialog/BuyButton");
			HomePlayer.Until(() => player.Player.Money == money - 100);

			player.Scene("HomeStore");
			Assert.True(player.Shows("UIFacilityStoreGoods(Clone)/Name", "CommonBoostItemName001"));
			Assert.True(player.Shows("UIFacilityStoreGoods(Clone)/Money/num", "100"));
			Assert.True(player.Shows("UIFacilityStoreCommon/Money/num", (money - 100).ToString()));

			player.Scene("HomeMedalStore");
			Assert.Null(HomePlayer.Find("BtnSoulChange"));
			player.Tap("UIFacilityShopBannerItem/Root");
			player.Tap("Goods/grid/Item(Clone)/Button");
			Assert.True(player.Shows("Item(Clone)/Name", "CommonBoostItemName001"));
			Assert.True(player.Shows("Item(Clone)/Num", "100"));
			Assert.True(player.Shows("UIFacilityMedalStoreCommon/Money/num", (money - 100).ToString()));
			player.Tap("UIFacilityMultiplePurchaseDialog/BuyButton");
			HomePlayer.Until(() => player.Player.Money == money - 200);
			player.Tap("UIFacilityMedalStore/BottomRootAnim/SoulChange/BtnSoulChange");
			HomePlayer.Until(() => player.Shows("UISamuraiPartsList/NoItem/NoItemText", "HomeInventryNoItem3"));
			Assert.True(player.Shows("UISamuraiPartsList/TopSoulCoinValue", player.Player.SoulCoin.ToString()));
			Assert.True(player.Shows("UISamuraiPartsSoulChange/Main/Count", "0"));
			player.Tap("UISamuraiPartsList/Back");
			HomePlayer.Until(() => HomePlayer.Find("UISamuraiPartsList/Back") == null && HomePlayer.Find("UIFacilityMedalStoreCommon/BackButton") != null);

			int gems = player.Player.Gem;
			player.Scene("HomeMyPageStore");
			player.Tap("UIMyPageStore/Slot1");
			HomePlayer.Frames(60);
			player.Tap("UIGemShopItem/Btn");
			HomePlayer.Until(() => player.Shows("GemStoreChargeLimit"));
			Assert.Equal(gems, player.Player.Gem);
			player.Tap("CommonDialog/Window/BottomParts/Agree/AgreeButton");
			player.Tap("UIGemShop/CloseButton");
		}

		/// <summary>A day after the medal store's goods were shown its restock finds the new stock come.</summary>
		[Fact]
		public void MedalStoreRestockAfterTheNextArrivalShowsTheNewStock()
		{
			if (!QuestGame.InOwnProcess(nameof(MedalStoreRestockAfterTheNextArrivalShowsTheNewStock)))
				return;
			HomePlayer player = HomePlayer.Get();
			player.Scene("HomeMedalStore");
			player.Tap("UIFacilityShopBannerItem/Root");
			HomePlayer.Until(() => HomePlayer.Find("Goods/grid/Item(Clone)/Button") != null);
			player.Game.ParamManager.GameServer.Time.add(1, 0, 0, 0);
			player.Tap("UIFacilityMedalStore/BtnItemUpdate");
			player.Tap("UIMarketUpdateDialog/UpdateButton");
			HomePlayer.Until(() => player.Shows("HomeFacilityNewArrival1"));
		}
	}
}
