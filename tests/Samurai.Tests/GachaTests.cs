using System.Linq;
using System.Reflection;
using Galnovo.Demo.SceneWeaponGacha;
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
		/// sword joins the player's weapons. A sword equipped on a samurai from his detail moves to
		/// the other one through the disarm confirm; it stays his, as a sword's favourite stays, at
		/// the next sign-in.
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

			// The first sword of a samurai's equipment select, confirmed, is his and shows on his detail.
			player.Game.SceneManager.NextScene("HomeUnitGrowthDetail?FromGlobalMenu=1");
			HomePlayer.Until(() => SceneManager.GetActiveScene().name == "HomeUnitGrowthDetail");
			player.Tap("UIUnitList/List/Scroll View/Grid/Item(Clone)");
			player.Tap("UIUnitGrowthDetailAccessory/WeaponButton");
			player.Tap("UIUnitEquipmentSelect/Scroll View/Grid/ItemThumb");
			HomePlayer.Until(() => player.Player.SamuraiList.Any(x => player.Shows("UIUnitEquipChangeConfirmDlg/SimpleScale/DlgText", x.Name)));
			player.Tap("UIUnitEquipChangeConfirmDlg/SimpleScale/BtnDecide");
			HomePlayer.Until(() => player.Player.SamuraiList.Any(x => x.getWeapon() != null));
			cSamurai holder = player.Player.SamuraiList.First(x => x.getWeapon() != null);
			cWeapon sword = holder.getWeapon();
			HomePlayer.Until(() => player.Shows("UIUnitGrowthDetailAccessory/WeaponName", sword.Data.Name));
			// The other samurai takes it through the disarm confirm, which names its holder.
			player.Tap("UIUnitGrowthDetailBase/BtReturn");
			HomePlayer.Until(() => GrowthTests.Items().Length == 2);
			QuestGame.Click(GrowthTests.Items()[1]);
			player.Tap("UIUnitGrowthDetailAccessory/WeaponButton");
			player.Tap("UIUnitEquipmentSelect/Scroll View/Grid/ItemThumb");
			player.Tap("UIUnitEquipChangeConfirmDlg/SimpleScale/BtnDecide");
			HomePlayer.Until(() => player.Shows("UIUnitEquipDisarmConfirmDlg/Name1", holder.Name));
			player.Tap("UIUnitEquipDisarmConfirmDlg/BtnYes");
			HomePlayer.Until(() => holder.getWeapon() == null && player.Player.SamuraiList.Any(x => x.getWeapon() == sword));
			uint taker = player.Player.SamuraiList.First(x => x.getWeapon() == sword).Serial;

			// A sword's favourite from its detail in the weapon list; both are kept for the next sign-in.
			player.Scene("HomeWeaponList");
			player.Tap("UIWeaponList/List/Grid/ItemThumb(Clone)");
			player.Tap("UIWeaponDetailStatus/FavoBtn");
			HomePlayer.Until(() => player.Player.WeaponList.Any(x => x.Favo));
			uint favourite = player.Player.WeaponList.First(x => x.Favo).Serial;
			HomePlayer.Run(player.Game.ParamManager.GameServer.syncPlayer());
			Assert.Equal(sword.Serial, player.Player.findSamurai(taker).getWeapon().Serial);
			Assert.Null(player.Player.findSamurai(holder.Serial).getWeapon());
			Assert.True(player.Player.findWeapon(favourite).Favo);
		}

		/// <summary>
		/// The mission the server lists links to the casino, whose top shows its play cost and its boost
		/// time and whose play wins a mobile item, named in the prize dialog (the pharmacy's link:
		/// GrowthTests).
		/// </summary>
		[Fact]
		public void MissionLinkOpensTheCasinoWhosePlayWins()
		{
			if (!QuestGame.InOwnProcess(nameof(MissionLinkOpensTheCasinoWhosePlayWins)))
				return;
			HomePlayer player = HomePlayer.Get();
			HomePlayer.Run(player.Game.ParamManager.GameServer.GetMissionList());

			player.Scene(player.Game.ParamManager.Mission.GetScene(101));
			HomePlayer.Until(() => player.Shows("UIFacilityCasinoTop/Money", "0") && player.Shows("UIFacilityCasinoTop/Time", "0:00"));
			player.Tap("UIFacilityCasinoTop/GameButton");
			HomePlayer.Until(() => player.Shows("UIFacilityCasinoPrizeDlg/Text", "CommonMobileItemName001"));
			player.Tap("UIFacilityCasinoPrizeDlg/CloseButton");
			cItem item = player.Player.ItemList.find(eItemCategory.Mobile, 1);
			Assert.Equal(1, item == null ? 0 : item.Count);
		}

		/// <summary>
		/// The weapon gacha demo's cuts share their rarity's weights: a cut's stone chance-up, drawn
		/// from its stone start on, leaves the shared chance-up weights as they were for the next cuts.
		/// </summary>
		[Fact]
		public void WeaponGachaStoneChanceUpKeepsTheSharedWeights()
		{
			UnityEngine.GameObject root = new UnityEngine.GameObject("Bias");
			cBiasEffects bias = root.AddComponent<cBiasEffects>();
			foreach (var weights in new[] { ("m_StoneStart", new[] { 0, 1 }), ("m_Process", new[] { 1 }), ("m_StoneChanceUp", new[] { 1, 1 }), ("m_Onimusume", new[] { 1 }) })
				typeof(cBiasEffects).GetField(weights.Item1, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(bias, weights.Item2);
			Assert.Equal(1, new cState(null, bias, false).StoneChanceUp);
			Assert.Equal(new[] { 1, 1 }, bias.StoneChanceUP);
			UnityEngine.Object.DestroyImmediate(root);
		}
	}
}
