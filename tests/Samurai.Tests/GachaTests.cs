using Samurai.App.Common;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The gift box, the gacha and the missions through their shipped views, against the server stand-in's
	/// answers from the player's state.
	/// </summary>
	public class GachaTests
	{
		/// <summary>
		/// The gift box's presents go to the inventory and the gems; they pay for one draw at the
		/// gacha, whose unit joins the player's, and a second draw is refused for want of gems.
		/// </summary>
		[Fact]
		public void GiftBoxPresentsPayForOneGachaDrawAndASecondIsRefused()
		{
			HomePlayer player = HomePlayer.Get();
			int samurai = player.Player.SamuraiList.Count, gems = player.Player.Gem;
			cItem owned = player.Player.ItemList.find(eItemCategory.Boost, 1);
			int boosts = owned == null ? 0 : owned.Count;

			player.Scene("HomeGiftBox");
			player.Tap("UIGiftBox/Open");
			player.Tap("UIGiftCategoryGet/Receive");
			HomePlayer.Until(() => player.Player.PresentCount == 0);
			Assert.Equal(boosts + 3, player.Player.ItemList.find(eItemCategory.Boost, 1).Count);
			Assert.Equal(gems + 60, player.Player.Gem);

			player.Scene("HomeGacha");
			player.Tap("SummonButton01/Button");
			player.Tap("BtnConfirmOKDisp/BtnConfirmOK");
			HomePlayer.Until(() => HomePlayer.Find("ResultDlg/BtnResultOK") != null);
			HomePlayer.Frames(150);
			player.Tap("ResultDlg/BtnResultOK");
			Assert.Equal(gems + 10, player.Player.Gem);
			Assert.Equal(samurai + 1, player.Player.SamuraiList.Count);

			player.Tap("SummonButton01/Button");
			HomePlayer.Until(() => HomePlayer.Find("BtnConfirmBuyDisp/BtnConfirmBuy") != null);
			Assert.Null(HomePlayer.Find("BtnConfirmOKDisp/BtnConfirmOK"));
			player.Tap("ConfirmDlg/BtnConfirmCancel");
		}

		/// <summary>The missions the server lists link to the casino and the pharmacy, which open.</summary>
		[Fact]
		public void MissionLinksOpenTheCasinoAndThePharmacy()
		{
			HomePlayer player = HomePlayer.Get();
			HomePlayer.Run(player.Game.ParamManager.GameServer.GetMissionList());
			cMission mission = player.Game.ParamManager.Mission;

			player.Scene(mission.GetScene(101));
			Assert.NotNull(HomePlayer.Find("UIFacilityCasinoTop/GameButton"));
			player.Scene(mission.GetScene(102));
			Assert.NotNull(HomePlayer.Find("UIFacilityPharmacy/ScrollView/GoodsList/Grid/UIFacilityPharmacyGoods/Button"));
		}
	}
}
