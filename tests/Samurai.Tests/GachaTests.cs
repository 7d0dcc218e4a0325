using Samurai.App.Common;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The gift box and the missions through their shipped views, against the server stand-in's
	/// answers from the player's state.
	/// </summary>
	public class GachaTests
	{
		[Fact]
		public void GiftBoxReceivesAPresentIntoTheInventory()
		{
			HomePlayer player = HomePlayer.Get();
			cItem owned = player.Player.ItemList.find(eItemCategory.Boost, 1);
			int boosts = owned == null ? 0 : owned.Count;

			player.Scene("HomeGiftBox");
			player.Tap("UIGiftBox/Open");
			player.Tap("UIGiftCategoryGet/Receive");

			HomePlayer.Until(() => player.Player.PresentCount == 0);
			Assert.Equal(boosts + 3, player.Player.ItemList.find(eItemCategory.Boost, 1).Count);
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
