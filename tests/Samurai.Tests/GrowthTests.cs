using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Samurai.App;
using Samurai.App.Common;
using Samurai.Network;
using UnityEngine.SceneManagement;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The samurai's growth through the unit list's shipped views, against the server stand-in's
	/// answers from the player's state.
	/// </summary>
	public class GrowthTests
	{
		/// <summary>No0001's evolved form and the material samurai of the master data.</summary>
		static readonly eSamurai Evolved = (eSamurai)2, Material = (eSamurai)3;

		static string Label(string path)
		{
			return HomePlayer.Find(path).GetComponent<UILabel>().text;
		}

		/// <summary>The unit list's cells that show a samurai, in the order of the list.</summary>
		internal static UnityEngine.GameObject[] Items()
		{
			return UnityEngine.Object.FindObjectsOfType<UnityEngine.Transform>().Where(x => x.name == "Item(Clone)" && x.parent.name == "Grid" && x.gameObject.activeInHierarchy)
				.Select(x => x.gameObject).ToArray();
		}

		/// <summary>The gift box's gems pay for a draw at the gacha; the count of samurai before it.</summary>
		static int DrawASamurai(HomePlayer player)
		{
			player.ReceivePresents();
			int count = player.Player.SamuraiList.Count;
			player.Scene("HomeGacha");
			player.TapUntil("SummonButton01/Button", "BtnConfirmOKDisp/BtnConfirmOK");
			player.Tap("BtnConfirmOKDisp/BtnConfirmOK");
			// The draw's story demo waits for its skip.
			player.Tap("DemoSceneSamuraiAndFreeGachaCutMain/UI/SkipButton");
			HomePlayer.Until(() => HomePlayer.Find("ResultDlg/BtnResultOK") != null);
			HomePlayer.Frames(150);
			player.Tap("ResultDlg/BtnResultOK");
			Assert.Equal(count + 1, player.Player.SamuraiList.Count);
			return count;
		}

		/// <summary>From the unit list, the first samurai's upgrade with the other one as its material.</summary>
		static void UpgradeWithTheDrawnSamurai(HomePlayer player)
		{
			player.Game.SceneManager.NextScene("HomeUnitGrowthDetail?FromGlobalMenu=1");
			HomePlayer.Until(() => SceneManager.GetActiveScene().name == "HomeUnitGrowthDetail");
			player.Tap("UIUnitList/List/Scroll View/Grid/Item(Clone)");
			player.Tap("UIUnitGrowthDetailAccessory/BtnPowerUp");
			// The material tab's stack of the gift box's two material samurai first.
			HomePlayer.Until(() => player.Shows("x2"));
			// The samurai tab (with its count) in place of the material tab's stacks.
			player.TapUntil("UIStrengtheningConfirmDlg/ButtonSamurai", "UIStrengtheningConfirmDlg/SamuraiCountRoot");
			HomePlayer.Frames(60);
			// Its cells hold the samurai, no longer the stack.
			Assert.False(player.Shows("x2"));
			// The drawn one among the samurai that may be a material (the others of the list add no cost).
			foreach (UnityEngine.Transform thumb in HomePlayer.Find("UIStrengtheningConfirmDlg/List/Scroll View/Grid").transform.Cast<UnityEngine.Transform>().Where(x => x.gameObject.activeInHierarchy).ToList())
				if (Label("UIStrengtheningConfirmDlg/LabelUseMoney") == "0")
				{
					QuestGame.Click(thumb.gameObject);
					HomePlayer.Frames(60);
				}
		}

		/// <summary>
		/// A samurai drawn at the gacha, picked in the samurai tab after the material tab, is the material
		/// of the first one's upgrade: it is gone (the material samurai stay), the first one gains the level
		/// its exp gives and the money goes down by the cost that the dialog showed. The other samurai
		/// sells from the unit list for the price that its dialog shows, and the server refuses to buy him
		/// once more; the gift box rune's favourite is kept for the next sign-in.
		/// </summary>
		[Fact]
		public void UpgradeFromTheUnitListUsesUpTheMaterialAndItsCost()
		{
			if (!QuestGame.InOwnProcess(nameof(UpgradeFromTheUnitListUsesUpTheMaterialAndItsCost)))
				return;
			HomePlayer player = HomePlayer.Get();
			int count = DrawASamurai(player);
			int money = player.Player.Money;
			UpgradeWithTheDrawnSamurai(player);
			int cost = int.Parse(Label("UIStrengtheningConfirmDlg/LabelUseMoney"));
			Assert.True(cost > 0);
			player.Tap("UIStrengtheningConfirmDlg/ButtonOk");
			HomePlayer.Until(() => player.Player.SamuraiList.Count == count);
			Assert.Equal(money - cost, player.Player.Money);
			Assert.Equal(2, player.Player.getSamuraiCount(Material));
			// The drawn No0001's 100 exp are the Exp table's level 2.
			Assert.Contains(2, player.Player.SamuraiList.Cast<cSamurai>().Select(samurai => samurai.Level));

			// The other samurai, in no deck, sells from the unit list: the money rises by the price that
			// its dialog shows.
			player.Tap("UIStrengtheningConfirmDlg/ButtonClose");
			player.Tap("UIUnitGrowthDetailBase/BtReturn");
			player.Tap("UIUnitSamuraiSell/BtnSell");
			QuestGame.Click(Items()[1]);
			HomePlayer.Frames(30);
			player.Tap("UIUnitSamuraiSell/BtnExec");
			HomePlayer.Until(() => HomePlayer.Find("UIUnitSamuraiSellDialog/GetMoney") != null);
			int price = int.Parse(Label("UIUnitSamuraiSellDialog/GetMoney"));
			Assert.True(price > 0);
			money = player.Player.Money;
			uint[] serials = player.Player.SamuraiList.Select(x => x.Serial).ToArray();
			player.Tap("UIUnitSamuraiSellDialog/YesButton");
			HomePlayer.Until(() => player.Player.SamuraiList.Count == count - 1);
			Assert.Equal(money + price, player.Player.Money);
			player.Tap("CommonDialog/Window/BottomParts/Agree/AgreeButton");
			// The server refuses a sale of the samurai that the player no longer owns.
			uint sold = serials.First(x => player.Player.findSamurai(x) == null);
			bool done = false;
			cGameManager.StartCoroutine(QuestGame.Finish(player.Game.ParamManager.GameServer.sellSamurai(new[] { sold }, price), () => done = true));
			player.Tap("CommonDialog/Window/BottomParts/Agree/AgreeButton");
			HomePlayer.Until(() => done);
			Assert.NotEqual(eApiResponseCode.OK, player.Game.ParamManager.GameServer.ResponseCode);
			Assert.Equal(money + price, player.Player.Money);

			// The gift box rune's favourite, from its detail in the rune list, is kept for the next sign-in.
			player.Scene("HomeRuneList");
			player.Tap("UIRuneList/List/ScrollView/Grid/ItemThumb(Clone)");
			player.Tap("UIRuneDetail/FavButton");
			HomePlayer.Until(() => player.Player.getRuneList()[0].Favorite);
			HomePlayer.Run(player.Game.ParamManager.GameServer.syncPlayer());
			Assert.True(player.Player.getRuneList()[0].Favorite);
		}

		/// <summary>
		/// The gift box's two material samurai: before the first samurai is at its level cap, the
		/// evolution dialog's own check keeps it from evolving (its material's thumb lists the quests that
		/// drop it, none); one material brings it to the cap, and
		/// the other is the material of its evolution into the next form, for the rarity-up cost.
		/// </summary>
		[Fact]
		public void SamuraiAtItsLevelCapEvolvesWithTheGiftBoxMaterial()
		{
			if (!QuestGame.InOwnProcess(nameof(SamuraiAtItsLevelCapEvolvesWithTheGiftBoxMaterial)))
				return;
			HomePlayer player = HomePlayer.Get();
			player.ReceivePresents();
			Assert.Equal(2, player.Player.getSamuraiCount(Material));
			player.Game.SceneManager.NextScene("HomeUnitGrowthDetail?FromGlobalMenu=1");
			player.Tap("UIUnitList/List/Scroll View/Grid/Item(Clone)");
			player.Tap("UIUnitGrowthDetailStatus/Evo/EvoButton");
			// The material's thumb lists the quests that drop it, none in the master data, and its cancel hands back.
			player.Tap("UIEvolutionConfirmDlg/Grid/Material0/ThumbRoot0/SamuraiThumb(Clone)");
			HomePlayer.Until(() => player.Shows("UIPartsQuestListDialog/Title", "CommonSamuraiName0003"));
			Assert.NotNull(HomePlayer.Find("UIPartsQuestListDialog/NoGetParts"));
			player.Tap("UIPartsQuestListDialog/Cancel");
			HomePlayer.Until(() => HomePlayer.Find("UIPartsQuestListDialog") == null);
			player.Tap("UIEvolutionConfirmDlg/YesButton");
			HomePlayer.Frames(60);
			player.Tap("UIEvolutionConfirmDlg/CancelButton");
			HomePlayer.Until(() => HomePlayer.Find("UIEvolutionConfirmDlg/CancelButton") == null);
			Assert.Equal(2, player.Player.getSamuraiCount(Material));
			player.Tap("UIUnitGrowthDetailAccessory/BtnPowerUp");
			player.Tap("UIStrengtheningConfirmDlg/ButtonMaterial");
			player.Tap("UIStrengtheningConfirmDlg/List/Scroll View/Grid/SamuraiThumb(Clone)");
			// The count slider opens at the one that reaches the level cap.
			player.Tap("SliderSelect/OkButton");
			player.Tap("UIStrengtheningConfirmDlg/ButtonOk");
			HomePlayer.Until(() => player.Player.getSamuraiCount(Material) == 1);
			// The upgrade dialog stays for more upgrades until it is closed.
			player.Tap("UIStrengtheningConfirmDlg/ButtonClose");
			int money = player.Player.Money;
			player.Tap("UIUnitGrowthDetailStatus/Evo/EvoButton");
			HomePlayer.Until(() => HomePlayer.Find("UIEvolutionConfirmDlg/UseMoney") != null);
			HomePlayer.Frames(30);
			int cost = int.Parse(Label("UIEvolutionConfirmDlg/UseMoney"));
			player.Tap("UIEvolutionConfirmDlg/YesButton");
			HomePlayer.Until(() => player.Player.getSamuraiCount(Evolved) == 1);
			Assert.Equal(0, player.Player.getSamuraiCount(Material));
			Assert.Equal(money - cost, player.Player.Money);
		}

		/// <summary>
		/// From the training reached by its mission link, a samurai goes into the first course's empty
		/// place: it is in training and the money goes down by the course's cost for its level; the
		/// training reopened before its time is over keeps it. The server refuses to clear the training's
		/// mission or an unknown one.
		/// </summary>
		[Fact]
		public void TrainingReachedByItsMissionTakesASamuraiForItsCost()
		{
			if (!QuestGame.InOwnProcess(nameof(TrainingReachedByItsMissionTakesASamuraiForItsCost)))
				return;
			HomePlayer player = HomePlayer.Get();
			foreach (uint id in new uint[] { 103, 999 })
			{
				bool done = false;
				cGameManager.StartCoroutine(QuestGame.Finish(player.Game.ParamManager.GameServer.SendClearMission(new[] { id }), () => done = true));
				player.Tap("CommonDialog/Window/BottomParts/Agree/AgreeButton");
				HomePlayer.Until(() => done);
				Assert.NotEqual(eApiResponseCode.OK, player.Game.ParamManager.GameServer.ResponseCode);
			}
			HomePlayer.Run(player.Game.ParamManager.GameServer.GetMissionList());
			Assert.False(player.Game.ParamManager.Mission.GetComplete(103));
			player.Scene(player.Game.ParamManager.Mission.GetScene(103));
			int money = player.Player.Money;
			player.Tap("UIFacilityTrainingTop/Center/BeginnerButton");
			player.Tap("UIFacilityTrainingStatusItem/Base");
			player.Tap("UIFacilityTrainingCharaSelectItem/Base");
			player.Tap("UIFacilityTrainingCharaSelect/Center/DecideButton");
			player.Tap("UIFacilityTrainingConfirmDlg/Center/YesButton");
			HomePlayer.Until(() => player.Player.SamuraiList.Any(x => x.Training == eTraining.Beginner));
			cSamurai samurai = player.Player.SamuraiList.First(x => x.Training == eTraining.Beginner);
			Assert.Equal(money - player.Game.ParamManager.Training.getCost(eTraining.Beginner, samurai), player.Player.Money);
			// Reopened before the course's hour is over, the training keeps the samurai, with no error.
			player.Scene("HomeMain");
			player.Scene(player.Game.ParamManager.Mission.GetScene(103));
			HomePlayer.Frames(60);
			Assert.False(player.Game.GenericUI.IsShowDialog);
			Assert.Equal(eTraining.Beginner, player.Player.SamuraiList.First(x => x.Serial == samurai.Serial).Training);
		}

		/// <summary>
		/// The gift box's rune sells from the rune list: it is gone and the money rises by its price
		/// and its effect's from the Rune tables.
		/// </summary>
		[Fact]
		public void GiftBoxRuneSellsFromTheRuneListForItsPrice()
		{
			if (!QuestGame.InOwnProcess(nameof(GiftBoxRuneSellsFromTheRuneListForItsPrice)))
				return;
			HomePlayer player = HomePlayer.Get();
			player.ReceivePresents();
			Assert.Single(player.Player.getRuneList());
			int money = player.Player.Money, price = player.Player.getRuneList()[0].Prise();
			Assert.Equal(500, price);
			player.Scene("HomeRuneList");
			player.Tap("UIRuneList/SellButton");
			player.Tap("UIRuneList/List/ScrollView/Grid/ItemThumb(Clone)");
			player.Tap("UIRuneList/SellOKButton");
			player.Tap("UIRuneListSellDialog/YesButton");
			HomePlayer.Until(() => player.Player.getRuneList().Count == 0);
			Assert.Equal(money + price, player.Player.Money);
		}

		/// <summary>
		/// The long press on the first party's samurai opens his status (name, level, HP, attack, and
		/// his commands, whose first shows its name when tapped), which closes; so does the long press
		/// on a samurai of the picker. The samurai put into the second party from the party organization
		/// is in that party again when the game reads the player's param anew, as it does after a restart.
		/// </summary>
		[Fact]
		public void PartyOrganizationIsKeptForTheNextSignIn()
		{
			if (!QuestGame.InOwnProcess(nameof(PartyOrganizationIsKeptForTheNextSignIn)))
				return;
			HomePlayer player = HomePlayer.Get();
			cSamurai samurai = player.Player.SamuraiList.First();
			Assert.Null(player.Player.getDeck(1).Samurai[0]);
			player.Scene("HomePartyOrganization");
			System.Action<string> hold = path =>
			{
				HomePlayer.Until(() => HomePlayer.Find(path) != null);
				UnityEngine.GameObject target = HomePlayer.Find(path);
				UICamera.Notify(target, "OnPress", true);
				HomePlayer.Frames(30);
				UICamera.Notify(target, "OnPress", false);
				UICamera.Notify(target, "OnClick", null);
				HomePlayer.Until(() => HomePlayer.Find("UIItemInfoPopupSamurai/Front") != null);
				HomePlayer.Frames(30);
			};
			hold("MemberBacks/mbMemberBack01/Button");
			Assert.Equal("CommonSamuraiName0001", Label("mbSamuraiStatus/SamuraiName"));
			Assert.Equal("1", Label("mbSamuraiStatus/Level/Current"));
			Assert.Equal("100", Label("mbSamuraiStatus/HP/Current"));
			Assert.Equal("20", Label("mbSamuraiStatus/Atk/Current"));
			player.Tap("UIItemInfoPopupSamurai/ResistButton");
			HomePlayer.Until(() => HomePlayer.Find("UIResistance/mbResistance/BadStatus9/None") != null);
			Assert.Equal("CommonSamuraiName0001", Label("UIResistance/Name"));
			Assert.Equal("0", Label("mbResistance/Element1/DownValue"));
			Assert.Equal("0", Label("mbResistance/WeaponType6/DownValue"));
			player.Tap("UIResistance/BackFilterButton");
			HomePlayer.Until(() => HomePlayer.Find("UIResistance") == null);
			player.Tap("mbCommandList/ListItems0/IconParent/UICommandSkillButton/Button");
			HomePlayer.Until(() => player.Shows("UICommandSkillPopUp/Offset/Name", "CommonCommandActionName0002"));
			player.Tap("UIItemInfoPopupSamurai/Front");
			player.Tap("UIItemInfoPopupSamurai/Front");
			HomePlayer.Until(() => HomePlayer.Find("UIItemInfoPopupSamurai") == null);
			player.Tap("UIPartyOrganization/Btn_PartyNext");
			player.Tap("mbMemberBack01/Button");
			hold("VGrid/SamuraiThumb(Clone)");
			Assert.Equal("CommonSamuraiName0001", Label("mbSamuraiStatus/SamuraiName"));
			player.Tap("UIItemInfoPopupSamurai/Front");
			HomePlayer.Until(() => HomePlayer.Find("UIItemInfoPopupSamurai") == null);
			player.Tap("VGrid/SamuraiThumb(Clone)");
			player.Tap("UIPartyOrganization/Btn_return");
			HomePlayer.Until(() => SceneManager.GetActiveScene().name == "HomeMain");
			HomePlayer.Run(player.Game.ParamManager.GameServer.syncPlayer());
			Assert.Equal(samurai.Serial, player.Player.getDeck(1).Samurai[0].Serial);
		}

		/// <summary>
		/// The pharmacy (reached by its mission link) takes the invest of its level 2's cost, and the next
		/// visit shows it at level 2, where a mobile item is made for half its price. The item is sold
		/// from the inventory's second tab, after its boost tab listed the gift box's boost items: the
		/// mobile items are gone and the money rises by their sale price. Then an invest of the next
		/// level's cost, more than the player has, is refused and changes nothing.
		/// </summary>
		[Fact]
		public void ItemMadeAtThePharmacySellsFromTheInventory()
		{
			if (!QuestGame.InOwnProcess(nameof(ItemMadeAtThePharmacySellsFromTheInventory)))
				return;
			HomePlayer player = HomePlayer.Get();
			HomePlayer.Run(player.Game.ParamManager.GameServer.GetMissionList());
			player.Scene(player.Game.ParamManager.Mission.GetScene(102));
			int money = player.Player.Money;
			player.Tap("UIFacilityPharmacyCommon/InvestButton");
			HomePlayer.Until(() => player.Shows("UITownInvestDlg/Need", "500"));
			player.Tap("UITownInvestDlg/YesButton");
			HomePlayer.Until(() => player.Player.Money == money - 500);
			player.Scene("HomeMain");
			player.Scene(player.Game.ParamManager.Mission.GetScene(102));
			Assert.True(player.Shows("UIFacilityPharmacyCommon/FacilityLv", "2"));
			money = player.Player.Money;
			player.Tap("UIFacilityPharmacy/ScrollView/GoodsList/Grid/UIFacilityPharmacyGoods/Button");
			player.Tap("UIFacilityCompoundingDialog/ExecButton");
			HomePlayer.Until(() => player.Player.ItemList.find(eItemCategory.Mobile, 1) != null);
			Assert.Equal(money - 500, player.Player.Money);
			player.ReceivePresents();
			cItem mobile = player.Player.ItemList.find(eItemCategory.Mobile, 1);
			int price = mobile.SellPrice * mobile.Count;
			money = player.Player.Money;
			Assert.True(price > 0);
			player.Scene("HomeInventry");
			player.Tap("UIInventry/Filter5");
			HomePlayer.Until(() => HomePlayer.Find("UIInventry/Grid/ItemThumb(Clone)") != null);
			HomePlayer.Frames(60);
			player.Tap("UIInventry/Filter2");
			player.Tap("UIInventry/Grid/ItemThumb(Clone)");
			player.Tap("SliderSelect/OkButton");
			// The confirm names the item and the count sold.
			HomePlayer.Until(() => player.Shows("YesNoDialog/Window/Text", "CommonMobileItemName001 " + mobile.Count));
			player.Tap("YesNo/YesButton");
			HomePlayer.Until(() => player.Player.Money == money + price);
			Assert.Null(player.Player.ItemList.find(eItemCategory.Mobile, 1));

			// The sale's result dialog closed.
			player.Tap("CommonDialog/Window/BottomParts/Agree/AgreeButton");
			HomePlayer.Until(() => HomePlayer.Find("CommonDialog/Window/BottomParts/Agree/AgreeButton") == null);
			money = player.Player.Money;
			int cost = player.Game.ParamManager.Pharmacy.getNextLevelAmount();
			Assert.True(cost > money);
			bool done = false;
			cGameManager.StartCoroutine(QuestGame.Finish(player.Game.ParamManager.GameServer.investFacility(player.Game.ParamManager.Pharmacy, cost), () => done = true));
			player.Tap("CommonDialog/Window/BottomParts/Agree/AgreeButton");
			HomePlayer.Until(() => done);
			Assert.NotEqual(eApiResponseCode.OK, player.Game.ParamManager.GameServer.ResponseCode);
			HomePlayer.Run(player.Game.ParamManager.GameServer.syncPlayer());
			Assert.Equal(money, player.Player.Money);
			Assert.Equal(2, player.Game.ParamManager.Pharmacy.Level);
		}

		/// <summary>
		/// The unit list's material tab opens the gift box's material samurai in its detail, with
		/// its name. The catalog's samurai list shows the samurai that the player holds (the new
		/// player's No0001, and the gift box's material No0003 among his items) and keeps the
		/// others of the master data unknown; the material samurai opens in the same detail. Its
		/// items are those he holds or has held (an equip item sold before the first visit), each tab
		/// listing its rows. Its enemies are those that the player's won battles beat: quest 1's boss,
		/// which opens.
		/// </summary>
		[Fact]
		public void CatalogShowsTheSamuraiThePlayerHas()
		{
			if (!QuestGame.InOwnProcess(nameof(CatalogShowsTheSamuraiThePlayerHas)))
				return;
			HomePlayer player = HomePlayer.Get();
			player.ReceivePresents();
			// An equip item made at the smith and sold before the catalog's first visit.
			HomePlayer.Run(player.Game.ParamManager.GameServer.createEquipItem((eEquipItem)1));
			HomePlayer.Run(player.Game.ParamManager.GameServer.sellItem(player.Player.ItemList.find(eItemCategory.Equip, 1), 1));
			Assert.Null(player.Player.ItemList.find(eItemCategory.Equip, 1));
			player.Game.SceneManager.NextScene("HomeUnitGrowthDetail?FromGlobalMenu=1");
			HomePlayer.Until(() => SceneManager.GetActiveScene().name == "HomeUnitGrowthDetail");
			player.Tap("UIUnitList/Tabs/BtnMaterial");
			HomePlayer.Until(() => player.Shows("x2"));
			player.Tap("UIUnitList/List/Scroll View/Grid/Item(Clone)");
			HomePlayer.Until(() => player.Shows("UIUnitDetail2D/Name", "CommonSamuraiName0003"));
			player.Tap("UIUnitStatusDetail/Return");
			HomePlayer.Until(() => HomePlayer.Find("UIUnitStatusDetail/Return") == null);
			// Quest 1 entered as the quest select enters it, and its boss beaten.
			HomePlayer.Run(Samurai.App.Home.cQuestEntryUtil.GotoField(1, eQuestDifficulty.Normal, null, false));
			QuestGame.Until(() => SceneManager.GetActiveScene().name == "FieldMain" && QuestGame.Input != null && QuestGame.Input.Enable, 60);
			QuestGame.Frames(150);
			player.WalkToQuestOneBoss();
			QuestGame.FightToTheResult();
			player.Scene("HomeCatalog");
			// The menu's rows count what is known: no story, the two samurai, a weapon, a kunoichi
			// weapon, three items, quest 1's boss and the first download.
			HomePlayer.Until(() => HomePlayer.Find("MenuGrid/UICatalogListitemMenu/Button") != null);
			HomePlayer.Frames(30);
			Assert.Equal(new[] { "0", "2", "1", "1", "3", "1", "1" }, MenuCounts());
			// The menu's second entry is the samurai's.
			CatalogMenu(1);
			HomePlayer.Until(() => HomePlayer.Find("ThumbGrid/SamuraiThumb(Clone)") != null);
			HomePlayer.Frames(60);
			UnityEngine.Transform[] known = KnownThumbs("SamuraiThumb(Clone)", "");
			Assert.Equal(new[] { "001", "003" }, known.Select(x => x.Find("No/Num").GetComponent<UILabel>().text));
			QuestGame.Click(known[1].gameObject);
			HomePlayer.Until(() => player.Shows("UIUnitDetail2D/Name", "CommonSamuraiName0003"));
			player.Tap("UIUnitStatusDetail/Return");
			HomePlayer.Until(() => HomePlayer.Find("ThumbGrid/SamuraiThumb(Clone)") != null);

			// The items page opens on its materials tab, whose one row is unknown; the boost tab
			// knows the gift box's boost item 1 of its three, which opens with the count held.
			player.Tap("UICatalog/BtnBack");
			CatalogMenu(4);
			HomePlayer.Until(() => HomePlayer.Find("ThumbGrid/ItemThumb(Clone)") != null);
			HomePlayer.Frames(60);
			Assert.Empty(KnownThumbs("ItemThumb(Clone)", ""));
			// The equip tab knows the sold equip item, which opens; the parts tab lists its seven rows.
			player.Tap("UICatalogItemTab/Tab3");
			HomePlayer.Until(() => Thumbs("ItemThumb(Clone)").Length == 1 && KnownThumbs("ItemThumb(Clone)", "").Length == 1);
			HomePlayer.Frames(60);
			QuestGame.Click(KnownThumbs("ItemThumb(Clone)", "").Single().gameObject);
			HomePlayer.Until(() => player.Shows("CommonEquipItemName001"));
			player.Tap("UIItemDetail/Return");
			HomePlayer.Until(() => HomePlayer.Find("UIItemDetail/Return") == null);
			player.Tap("UICatalogItemTab/Tab4");
			HomePlayer.Until(() => Thumbs("ItemThumb(Clone)").Length == 7);
			player.Tap("UICatalogItemTab/Tab5");
			HomePlayer.Until(() => Thumbs("ItemThumb(Clone)").Length == 3);
			HomePlayer.Frames(60);
			UnityEngine.Transform[] items = KnownThumbs("ItemThumb(Clone)", "");
			Assert.Single(items);
			QuestGame.Click(items[0].gameObject);
			HomePlayer.Until(() => player.Shows("CommonBoostItemName001") && player.Shows("3/999"));
			player.Tap("UIItemDetail/Return");
			HomePlayer.Until(() => HomePlayer.Find("UIItemDetail/Return") == null);

			// The enemies page knows quest 1's boss (No.002) only, and it opens in its detail.
			player.Tap("UICatalog/BtnBack");
			CatalogMenu(5);
			HomePlayer.Until(() => HomePlayer.Find("ThumbGrid/EnemyThumb") != null);
			HomePlayer.Frames(60);
			UnityEngine.Transform[] enemies = KnownThumbs("EnemyThumb", "Container/");
			Assert.Equal(new[] { "002" }, enemies.Select(x => x.Find("Container/No/Num").GetComponent<UILabel>().text));
			QuestGame.Click(enemies[0].gameObject);
			HomePlayer.Until(() => player.Shows("UICatalogDetailEnemyProfile/Name", "CommonEnemyName002"));
			player.Tap("UIUnitStatusDetail/Return");
			HomePlayer.Until(() => HomePlayer.Find("ThumbGrid/EnemyThumb") != null);

			// The story page's (three rows) main story lists its one story with a demo, quest 5's
			// story 0 (not yet seen), by its number.
			player.Tap("UICatalog/BtnBack");
			CatalogMenu(0);
			HomePlayer.Until(() => MenuCounts().Length == 3);
			CatalogMenu(0);
			HomePlayer.Until(() => player.Shows("UICatalogListitemChapter/Button/Chapter", "0"));
		}

		/// <summary>The counts of the catalog menu's rows, in the menu's order.</summary>
		static string[] MenuCounts()
		{
			return UnityEngine.Object.FindObjectsOfType<UnityEngine.Transform>()
				.Where(x => x.name == "UICatalogListitemMenu" && x.parent != null && x.parent.name == "MenuGrid" && x.gameObject.activeInHierarchy).OrderBy(x => x.GetSiblingIndex())
				.Select(x => x.Find("Button/Count").GetComponent<UILabel>().text).ToArray();
		}

		/// <summary>Picks an entry of the catalog's menu once it shows.</summary>
		static void CatalogMenu(int entry)
		{
			HomePlayer.Until(() => HomePlayer.Find("MenuGrid/UICatalogListitemMenu/Button") != null);
			HomePlayer.Frames(30);
			UIButton[] menu = UnityEngine.Object.FindObjectsOfType<UIButton>().Where(x => x.gameObject.activeInHierarchy && x.transform.parent.name == "UICatalogListitemMenu").ToArray();
			QuestGame.Click(menu[entry].gameObject);
		}

		/// <summary>The catalog's thumbs of that name, in the list's order.</summary>
		static UnityEngine.Transform[] Thumbs(string name)
		{
			return UnityEngine.Object.FindObjectsOfType<UnityEngine.Transform>()
				.Where(x => x.name == name && x.parent.name == "ThumbGrid" && x.gameObject.activeInHierarchy).OrderBy(x => x.GetSiblingIndex()).ToArray();
		}

		/// <summary>Those whose Unknown (under at) is hidden.</summary>
		static UnityEngine.Transform[] KnownThumbs(string name, string at)
		{
			return Thumbs(name).Where(x => !x.Find(at + "Unknown").gameObject.activeSelf).ToArray();
		}

		/// <summary>
		/// With the money spent at the pharmacy, the upgrade's cost is more than the player has:
		/// the game's own check shows its shortage dialog and the material stays. The drawn samurai is
		/// then disassembled for the skill coins that its dialog and its result show, and the first
		/// one's lock is kept for the next sign-in.
		/// </summary>
		[Fact]
		public void UpgradeThePlayerCannotPayIsRefused()
		{
			if (!QuestGame.InOwnProcess(nameof(UpgradeThePlayerCannotPayIsRefused)))
				return;
			HomePlayer player = HomePlayer.Get();
			int count = DrawASamurai(player);
			HomePlayer.Run(player.Game.ParamManager.GameServer.GetMissionList());
			player.Scene(player.Game.ParamManager.Mission.GetScene(102));
			player.Tap("UIFacilityPharmacy/ScrollView/GoodsList/Grid/UIFacilityPharmacyGoods/Button");
			player.Tap("UIFacilityCompoundingDialog/ExecButton");
			HomePlayer.Until(() => player.Player.ItemList.find(eItemCategory.Mobile, 1) != null);
			int money = player.Player.Money;
			UpgradeWithTheDrawnSamurai(player);
			Assert.True(int.Parse(Label("UIStrengtheningConfirmDlg/LabelUseMoney")) > money);
			player.Tap("UIStrengtheningConfirmDlg/ButtonOk");
			HomePlayer.Until(() => player.Shows("HomeFusionShortageMoney"));
			HomePlayer.Frames(60);
			Assert.Equal(count + 1, player.Player.SamuraiList.Count);
			Assert.Equal(money, player.Player.Money);

			// The first samurai's lock from his detail.
			player.Tap("CommonDialog/Window/BottomParts/Agree/AgreeButton");
			player.Tap("UIStrengtheningConfirmDlg/ButtonClose");
			player.Tap("UIUnitGrowthDetailStatus/LockBtn");
			HomePlayer.Until(() => player.Player.SamuraiList.Any(x => x.Favo));
			uint locked = player.Player.SamuraiList.First(x => x.Favo).Serial;
			// The drawn samurai, in no deck, is disassembled for the skill coins that its dialog shows,
			// and its result shows what it gave.
			player.Tap("UIUnitGrowthDetailBase/BtReturn");
			player.Tap("UIUnitSamuraiSell/BtnDisassembly");
			QuestGame.Click(Items()[2]);
			HomePlayer.Frames(30);
			player.Tap("UIUnitSamuraiSell/BtnExec");
			HomePlayer.Until(() => HomePlayer.Find("UIUnitSamuraiDisassemblyDialog/Value") != null);
			Assert.Equal("100", Label("UIUnitSamuraiDisassemblyDialog/Value"));
			int coins = player.Player.SkillCoin;
			player.Tap("UIUnitSamuraiDisassemblyDialog/Yes");
			HomePlayer.Until(() => HomePlayer.Find("UIUnitSamuraiDisassemblyResult/Value") != null);
			Assert.Equal("100", Label("UIUnitSamuraiDisassemblyResult/Value"));
			Assert.Equal(coins + 100, player.Player.SkillCoin);
			Assert.Equal(count, player.Player.SamuraiList.Count);
			player.Tap("UIUnitSamuraiDisassemblyResult/Yes");
			// The lock is kept at the next sign-in.
			HomePlayer.Run(player.Game.ParamManager.GameServer.syncPlayer());
			Assert.True(player.Player.findSamurai(locked).Favo);
		}

		/// <summary>
		/// At the spa, the kunoichi takes a samurai into the bath: her visit's demo plays and, back at
		/// the spa, she is in the bath until the spa's time (a minute) is over; then its result shows
		/// her intimacy with the samurai raised by the spa's.
		/// </summary>
		[Fact]
		public void SpaVisitTakesASamuraiIntoTheBathForItsTime()
		{
			if (!QuestGame.InOwnProcess(nameof(SpaVisitTakesASamuraiIntoTheBathForItsTime)))
				return;
			HomePlayer player = HomePlayer.Get();
			cSamurai samurai = player.Player.SamuraiList[0];
			player.Scene("HomeSpa");
			player.Tap("UISpaItemKunoichi/Button");
			player.Tap("VGrid/SamuraiThumb(Clone)");
			player.Tap("UISpaDialog/BathButton");
			HomePlayer.Until(() => player.Game.SceneManager.PreviousSceneName == "CommonDemoMain" && SceneManager.GetActiveScene().name == "HomeSpa");
			cKunoichi kunoichi = player.Player.SpaState.Kunoichi;
			Assert.Equal(samurai.UniqueId, player.Player.SpaState.Samurai);
			QuestGame.Until(() => HomePlayer.Find("UISpaResultDialog/CloseButton") != null, 90);
			// Its level, over its maximum.
			HomePlayer.Until(() => player.Shows("UISpaResultDialog/Level", "1"));
			Assert.StartsWith("/", Label("UISpaResultDialog/LevelMax"));
			player.Tap("UISpaResultDialog/CloseButton");
			Assert.False(player.Player.SpaState.isBathing);
			Assert.Equal(10, kunoichi.GetIntimacy(samurai.UniqueId));
		}

		/// <summary>
		/// The six equip items that the tutorial's foe drops are what No0001's first grade asks: one
		/// fitted from its slot's craft tree, the others with the grade-up at the equip-all button,
		/// which raises the grade shown over its last from 0 to 1. Before, the grade's and the rune's
		/// help buttons each show their help text, which closes.
		/// </summary>
		[Fact]
		public void SamuraiGradesUpWithTheTutorialsEquipItems()
		{
			using (LocalGame game = new LocalGame())
			{
				string log = game.Start(LocalGame.NewDataFolder(), LocalGame.NewPlayerToHome + "tap Btn_SamuraiMenu\ntap Btn_UnitList\nscreen\ntap Item(Clone)\nscreen\nscreen\n"
					+ "tap UIUnitGrowthDetailAccessory/GradeHelpButton\nscreen\ntap WebDetailDialog/BackButton\nscreen\n"
					+ "tap UIUnitGrowthDetailAccessory/RuneHelpButton\nscreen\ntap WebDetailDialog/BackFilter\nscreen\n"
					+ "tap Slot0/0/Button\nscreen\ntap UIUnitCraftTreeDlg/BtnAdd\nscreen\nscreen\ntap UIUnitGrowthDetailAccessory/EquipAll\nscreen\n"
					+ "tap UIUnitEquipAllConfirmDialog/OkButton\nscreen\nscreen\nscreen\nquit\n");
				Func<string, string> shown = tap =>
				{
					int at = Regex.Match(log, @"tap [^\n]*" + tap + "\n").Index;
					return log.Substring(at, log.IndexOf("\ntap ", at) + 1 - at);
				};
				Assert.Contains("  label Grade-up help text.\n", shown("GradeHelpButton"));
				Assert.DoesNotContain("button UI_Over Root/WebDetailDialog/", shown("WebDetailDialog/BackButton"));
				Assert.Contains("  label Rune help text.\n", shown("RuneHelpButton"));
				Assert.DoesNotContain("button UI_Over Root/WebDetailDialog/", shown("WebDetailDialog/BackFilter"));
				string after = log.Substring(log.IndexOf("tap UI_Over Root/UIUnitEquipAllConfirmDialog/OkButton"));
				Assert.Contains("  label 0\n  label /11\n", log.Substring(0, log.Length - after.Length));
				Assert.Contains("  label 1\n  label /11\n", after);
				lock (game.paths)
				{
					Assert.Contains("api/v1/samurai/item", game.paths);
					Assert.Contains("api/v1/samurai/equipgradeup", game.paths);
				}
			}
		}

		/// <summary>
		/// No0001's eleven grade-ups at the equip-all button (the tutorial's items, then items made
		/// there) reach its last grade, whose full equipment opens its first rune slot; the gift
		/// box's rune goes into that slot from the rune set dialog. Its rune set bonus popup opens and
		/// closes.
		/// </summary>
		[Fact]
		public void SamuraiAtItsLastGradeEquipsTheGiftBoxRune()
		{
			using (LocalGame game = new LocalGame())
			{
				string equipAll = "tap UIUnitGrowthDetailAccessory/EquipAll\nscreen\ntap UIUnitEquipAllConfirmDialog/OkButton\nscreen\n";
				// The bonus dialogs of grades 3, 5, 7, 9 and 11, and the rune slot's.
				string info = "tap CommonDialog/Window/BottomParts/Agree/AgreeButton\nscreen\n";
				string grades = equipAll + string.Concat(Enumerable.Repeat(equipAll + equipAll + info, 5)) + equipAll + info;
				string log = game.Start(LocalGame.NewDataFolder(), LocalGame.NewPlayerToHome + "tap UIMain/Present\ntap UIGiftBox/Open\ntap UIGiftCategoryGet/Receive\nscreen\n"
					+ "tap UIGiftBox/Menu\ntap Btn_SamuraiMenu\ntap Btn_UnitList\nscreen\ntap Item(Clone)\nscreen\nscreen\n" + grades
					+ "tap RuneItem1/Button\nscreen\ntap UIRuneSetDialog/Grid/ItemThumb(Clone)\nscreen\ntap UIRuneDetail/EquipButton\nscreen\nscreen\n"
					+ "tap UIRuneSetDialog/CloseBtn\nscreen\ntap RuneSetButton\nscreen\ntap UIRuneSetBonus\nscreen\nquit\n");
				Assert.Contains("  label 11\n  label /11\n", log);
				// Its rune set bonuses (one rune makes no set) open and close at a tap, back to the detail.
				string bonus = log.Substring(log.IndexOf("tap UI_Over Root/UIUnitGrowthDetailAccessory/RuneSetButton\n"));
				Assert.Contains("tap UI_Over Root/UIRuneSetBonus\n", bonus);
				Assert.Contains("button UI_Over Root/UIUnitGrowthDetailAccessory/RuneSetButton\n", bonus.Substring(bonus.IndexOf("tap UI_Over Root/UIRuneSetBonus\n")));
				Assert.DoesNotContain("Exception:", bonus);
				Assert.Contains("  label PowerUpBonusGrade3Get\n", log);
				lock (game.paths)
					Assert.Contains("api/v1/samurai/rune/equip", game.paths);
			}
		}

		/// <summary>
		/// A kunoichi command that the battle takes on works on a copy of its loaded data, which keeps
		/// the row's extra icon and effect level.
		/// </summary>
		[Fact]
		public void KunoichiCommandKeepsItsExtraIconAndEffectLevel()
		{
			FileReader reader = new FileReader(new Dictionary<string, byte[]> {
				{ "KunoichiCommand", new Record().Repeat(9, i => 1, (r, v) => r.U16(v)).U16(7).U16(3).Bytes },
			});
			reader.open("KunoichiCommand");
			cKunoichiCommandData data = new cKunoichiCommandData();
			data.load((eKunoichiCommand)1, reader);
			cKunoichiCommandData copy = new cKunoichiCommand(data).Data;
			Assert.Equal(7, copy.ExtraIcon);
			Assert.Equal(3, copy.EffectLevel);
		}
	}
}
