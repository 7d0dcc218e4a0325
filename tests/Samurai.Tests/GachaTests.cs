using Samurai.App.Common;
using UnityEngine.SceneManagement;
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
		/// gacha, whose demo plays (its skip button ends it) and whose unit joins the player's, and
		/// a second draw is refused for want of gems. The ticket gacha's list, with no ticket held,
		/// shows that it has none and closes.
		/// </summary>
		[Fact]
		public void GiftBoxPresentsPayForOneGachaDrawWhoseDemoPlaysAndASecondIsRefused()
		{
			if (!QuestGame.InOwnProcess(nameof(GiftBoxPresentsPayForOneGachaDrawWhoseDemoPlaysAndASecondIsRefused)))
				return;
			HomePlayer player = HomePlayer.Get();
			int gems = player.Player.Gem;
			cItem owned = player.Player.ItemList.find(eItemCategory.Boost, 1);
			int boosts = owned == null ? 0 : owned.Count;

			player.ReceivePresents();
			Assert.Equal(boosts + 3, player.Player.ItemList.find(eItemCategory.Boost, 1).Count);
			Assert.Equal(gems + 60, player.Player.Gem);
			// The gift box's material samurai are a stack of the list.
			int samurai = player.Player.SamuraiList.Count;

			player.Scene("HomeGacha");
			player.TapUntil("SummonButton01/Button", "BtnConfirmOKDisp/BtnConfirmOK");
			player.Tap("BtnConfirmOKDisp/BtnConfirmOK");
			HomePlayer.Until(() => SceneManager.GetActiveScene().name == "CommonDemoMain");
			player.Tap("DemoSceneSamuraiAndFreeGachaCutMain/UI/SkipButton");
			HomePlayer.Until(() => HomePlayer.Find("ResultDlg/BtnResultOK") != null);
			Assert.Equal("HomeGacha", SceneManager.GetActiveScene().name);
			HomePlayer.Frames(150);
			player.Tap("ResultDlg/BtnResultOK");
			Assert.Equal(gems + 10, player.Player.Gem);
			Assert.Equal(samurai + 1, player.Player.SamuraiList.Count);

			player.TapUntil("SummonButton01/Button", "BtnConfirmBuyDisp/BtnConfirmBuy");
			Assert.Null(HomePlayer.Find("BtnConfirmOKDisp/BtnConfirmOK"));
			player.Tap("ConfirmDlg/BtnConfirmCancel");

			player.Tap("UIGacha/TopRoot/TicketGachaObj/TicketGacha");
			HomePlayer.Until(() => HomePlayer.Find("UIGachaTicketListDialog/NoItem") != null);
			player.Tap("UIGachaTicketListDialog/BtnConfirmClose");
			HomePlayer.Until(() => HomePlayer.Find("UIGachaTicketListDialog") == null);
		}

		/// <summary>
		/// The gift box's gems pay for a draw at the weapon gacha: its cut demo plays and the drawn
		/// sword joins the player's weapons.
		/// </summary>
		[Fact]
		public void WeaponGachaDrawPlaysItsCutAndTheSwordJoins()
		{
			if (!QuestGame.InOwnProcess(nameof(WeaponGachaDrawPlaysItsCutAndTheSwordJoins)))
				return;
			HomePlayer player = HomePlayer.Get();
			player.ReceivePresents();
			int weapons = player.Player.WeaponList.Count, gems = player.Player.Gem;

			player.Scene("HomeGacha");
			player.Tap("UIGacha/TopRoot/TabBtn02");
			HomePlayer.Frames(60);
			player.TapUntil("SummonButton01/Button", "BtnConfirmOKDisp/BtnConfirmOK");
			HomePlayer.Frames(10);
			// Tapped here, not through HomePlayer.Tap, whose frames after the tap would pass the whole demo.
			QuestGame.Click(HomePlayer.Find("BtnConfirmOKDisp/BtnConfirmOK"));
			// The cut demo's cuts play through by their animations' events, in turn, to the last
			// (which stays shown while the others are hidden), and hand on to the result.
			HomePlayer.Until(() => HomePlayer.Find("DemoSceneWeaponGachaCutMain/Cuts/Cut3") != null);
			Assert.Null(HomePlayer.Find("DemoSceneWeaponGachaCutMain/Cuts/Cut1"));
			HomePlayer.Until(() => HomePlayer.Find("ResultDlg/BtnResultOK") != null);
			Assert.Equal("HomeGacha", SceneManager.GetActiveScene().name);
			Assert.Equal(weapons + 1, player.Player.WeaponList.Count);
			Assert.Equal(gems - 50, player.Player.Gem);
			HomePlayer.Frames(150);
			player.Tap("ResultDlg/BtnResultOK");
		}

		/// <summary>
		/// The mission the server lists links to the casino, whose play wins a mobile item (the
		/// pharmacy's link: GrowthTests).
		/// </summary>
		[Fact]
		public void MissionLinkOpensTheCasinoWhosePlayWins()
		{
			if (!QuestGame.InOwnProcess(nameof(MissionLinkOpensTheCasinoWhosePlayWins)))
				return;
			HomePlayer player = HomePlayer.Get();
			HomePlayer.Run(player.Game.ParamManager.GameServer.GetMissionList());

			player.Scene(player.Game.ParamManager.Mission.GetScene(101));
			player.Tap("UIFacilityCasinoTop/GameButton");
			player.Tap("UIFacilityCasinoPrizeDlg/CloseButton");
			cItem item = player.Player.ItemList.find(eItemCategory.Mobile, 1);
			Assert.Equal(1, item == null ? 0 : item.Count);
		}
	}
}
