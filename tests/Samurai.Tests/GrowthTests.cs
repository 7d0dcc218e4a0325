using System.Linq;
using Samurai.App.Common;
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
		/// its exp gives and the money goes down by the cost that the dialog showed.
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
		}

		/// <summary>
		/// The gift box's two material samurai: before the first samurai is at its level cap, the
		/// evolution dialog's own check keeps it from evolving; one material brings it to the cap, and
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
		/// training reopened before its time is over keeps it.
		/// </summary>
		[Fact]
		public void TrainingReachedByItsMissionTakesASamuraiForItsCost()
		{
			if (!QuestGame.InOwnProcess(nameof(TrainingReachedByItsMissionTakesASamuraiForItsCost)))
				return;
			HomePlayer player = HomePlayer.Get();
			HomePlayer.Run(player.Game.ParamManager.GameServer.GetMissionList());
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
		/// A mobile item made at the pharmacy (reached by its mission link) for its price is sold
		/// from the inventory's second tab, after its boost tab listed the gift box's boost items: the
		/// mobile items are gone and the money rises by their sale price.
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
			player.Tap("UIFacilityPharmacy/ScrollView/GoodsList/Grid/UIFacilityPharmacyGoods/Button");
			player.Tap("UIFacilityCompoundingDialog/ExecButton");
			HomePlayer.Until(() => player.Player.ItemList.find(eItemCategory.Mobile, 1) != null);
			Assert.Equal(money - 1000, player.Player.Money);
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
			player.Tap("YesNo/YesButton");
			HomePlayer.Until(() => player.Player.Money == money + price);
			Assert.Null(player.Player.ItemList.find(eItemCategory.Mobile, 1));
		}

		/// <summary>
		/// The catalog's samurai list shows the samurai that the player holds (the new player's
		/// No0001) and keeps the others of the master data unknown.
		/// </summary>
		[Fact]
		public void CatalogShowsTheSamuraiThePlayerHas()
		{
			if (!QuestGame.InOwnProcess(nameof(CatalogShowsTheSamuraiThePlayerHas)))
				return;
			HomePlayer player = HomePlayer.Get();
			player.Scene("HomeCatalog");
			UIButton[] menu = UnityEngine.Object.FindObjectsOfType<UIButton>().Where(x => x.gameObject.activeInHierarchy && x.transform.parent.name == "UICatalogListitemMenu").ToArray();
			// The menu's second entry is the samurai's.
			QuestGame.Click(menu[1].gameObject);
			HomePlayer.Until(() => HomePlayer.Find("ThumbGrid/SamuraiThumb(Clone)") != null);
			HomePlayer.Frames(60);
			string[] known = UnityEngine.Object.FindObjectsOfType<UnityEngine.Transform>()
				.Where(x => x.name == "SamuraiThumb(Clone)" && x.parent.name == "ThumbGrid" && x.gameObject.activeInHierarchy && !x.Find("Unknown").gameObject.activeSelf)
				.Select(x => x.Find("No/Num").GetComponent<UILabel>().text).ToArray();
			Assert.Equal(new[] { "001" }, known);
		}

		/// <summary>
		/// With the money spent at the pharmacy, the upgrade's cost is more than the player has:
		/// the game's own check shows its shortage dialog and the material stays.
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
			player.Tap("UISpaResultDialog/CloseButton");
			Assert.False(player.Player.SpaState.isBathing);
			Assert.Equal(10, kunoichi.GetIntimacy(samurai.UniqueId));
		}

		/// <summary>
		/// The six equip items that the tutorial's foe drops are what No0001's first grade asks: one
		/// fitted from its slot's craft tree, the others with the grade-up at the equip-all button,
		/// which raises the grade shown over its last from 0 to 1.
		/// </summary>
		[Fact]
		public void SamuraiGradesUpWithTheTutorialsEquipItems()
		{
			using (LocalGame game = new LocalGame())
			{
				string log = game.Start(LocalGame.NewDataFolder(), LocalGame.NewPlayerToHome + "tap Btn_SamuraiMenu\ntap Btn_UnitList\nscreen\ntap Item(Clone)\nscreen\nscreen\n"
					+ "tap Slot0/0/Button\nscreen\ntap UIUnitCraftTreeDlg/BtnAdd\nscreen\nscreen\ntap UIUnitGrowthDetailAccessory/EquipAll\nscreen\n"
					+ "tap UIUnitEquipAllConfirmDialog/OkButton\nscreen\nscreen\nscreen\nquit\n");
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
		/// box's rune goes into that slot from the rune set dialog.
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
					+ "tap RuneItem1/Button\nscreen\ntap UIRuneSetDialog/Grid/ItemThumb(Clone)\nscreen\ntap UIRuneDetail/EquipButton\nscreen\nscreen\nquit\n");
				Assert.Contains("  label 11\n  label /11\n", log);
				Assert.Contains("  label PowerUpBonusGrade3Get\n", log);
				lock (game.paths)
					Assert.Contains("api/v1/samurai/rune/equip", game.paths);
			}
		}
	}
}
