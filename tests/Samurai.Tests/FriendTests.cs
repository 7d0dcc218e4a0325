using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameServer;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// What the home's option menu opens (the profile, the friend list, help), from the start with
	/// taps against the server stand-in.
	/// </summary>
	public class FriendTests
	{
		const string SignInToHome = "tap StartButton\nscreen\ntap ButtonRoot/Button\nscreen\nscreen\n";

		/// <summary>
		/// A second player sees his ID on his profile, finds the first player by his ID in the friend
		/// list and sends him a request; the first player accepts it, and both lists show the other.
		/// </summary>
		[Fact]
		public void APlayerFoundByHisIdAcceptsARequestAndBothListsShowIt()
		{
			using (LocalGame game = new LocalGame())
			{
				string first = LocalGame.NewDataFolder(), second = LocalGame.NewDataFolder();
				game.Start(first, LocalGame.NewPlayerToHome + "quit\n");
				string log = game.Start(second, LocalGame.NewPlayerToHome + "tap Btn_Option\ntap Button01\nscreen\ntap UIPlayerProfileTop/Back\nscreen\n"
					+ "tap Btn_Option\ntap Button03\nscreen\ntap UIFriendList/SearchButton\ntap UIFriendListSearchDlg/InputValue\ntype 100001\n"
					+ "tap UIFriendListSearchDlg/SearchButton\nscreen\ntap UIFriendListConfirmDlg/YesButton\nscreen\nquit\n");
				Assert.Contains("scene: HomePlayerProfile", log);
				Assert.Contains("  label 100002\n", log);
				Assert.Contains("  label FriendListConfirmRequest\n", log);
				Assert.Contains("  label FriendListCompleteRequest\n", log);
				log = game.Start(first, SignInToHome + "tap Btn_Option\ntap Button03\ntap UIFriendList/RequestedButton\ntap Request/AgreeButton\nscreen\n"
					+ "tap UIFriendListConfirmDlg/YesButton\ntap UIFriendListResultDlg/OKButton\ntap UIFriendList/FriendListButton\nscreen\nquit\n");
				Assert.Contains("  label FriendListAgreeFriendMes\n", log);
				Assert.Contains("button UIFriendList/ScrollView/Grid/UIFriendListItem/Friend/RemoveButton", log);
				log = game.Start(second, SignInToHome + "tap Btn_Option\ntap Button03\nscreen\nquit\n");
				Assert.Contains("button UIFriendList/ScrollView/Grid/UIFriendListItem/Friend/RemoveButton", log);
			}
		}

		/// <summary>
		/// The kunoichi list opens her detail on a hold, the detail her intimacy screen and back; a
		/// new player's kunoichi has no fitted slots, so the game's own check shows no grade-up. Her
		/// dress select lists the None dress, and its back hands back to her detail.
		/// </summary>
		[Fact]
		public void TheKunoichiListOpensHerDetailAndHerIntimacy()
		{
			using (LocalGame game = new LocalGame())
			{
				string log = game.Start(LocalGame.NewDataFolder(), LocalGame.NewPlayerToHome + "tap Btn_Kunoichi\nhold Grid/KunoichiThumb\nscreen\n"
					+ "tap UIKunoichiDetail/IntimacyButton\nscreen\ntap UIKunoichiIntimacy/BackButton\nscreen\n"
					+ "tap UIKunoichiDetailCommon/DressButton\nscreen\ntap UIKunoichiDetailDressSelect/BackBtn\nscreen\nquit\n");
				Assert.Contains("scene: CommonKunoichiDetail", log);
				Assert.Contains("scene: CommonUIKunoichiIntimacy", log);
				Assert.Contains("button UIKunoichiIntimacy/BackButton", log);
				Assert.Contains("button UIKunoichiDetail/Accessory/AllEquipButton", log);
				Assert.DoesNotContain("Accessory/GradeUP", log);
				Assert.DoesNotContain("Exception:", log);
				string dress = log.Substring(log.IndexOf("tap UI_Over Root/UIKunoichiDetailCommon/DressButton"));
				Assert.Contains("button UI_Over Root/UIKunoichiDetailDressSelect/ScrollView/Grid/UIKunoichiDetailDressSelectItem(Clone)/Button\n", dress);
				Assert.Contains("  label CommonKunoichiDressDefaultName\n", dress);
				string back = dress.Substring(dress.IndexOf("tap UI_Over Root/UIKunoichiDetailDressSelect/BackBtn"));
				Assert.Contains("button UIKunoichiDetail/IntimacyButton", back);
				Assert.DoesNotContain("UIKunoichiDetailDressSelect/", back.Substring(back.IndexOf("screen:")));
			}
		}

		/// <summary>
		/// The six equip items that the tutorial's foe drops fit every slot of her grade at once;
		/// the game's own check then offers her grade-up, which the server grants; its animation
		/// and a tap on its screen hand back to her detail, which shows the new grade. Her weapon slot
		/// opens her weapon equip, which lists the gift box's weapon of hers and whose return hands back to
		/// her detail; picked there, the weapon's card shows, and its OK equips it on her detail and on the server.
		/// Back home, a hold in the home menu's list opens her detail once, with her weapon; the next sign-in throws nothing.
		/// </summary>
		[Fact]
		public void TheKunoichiGradesUpOnceEverySlotIsFitted()
		{
			using (LocalGame game = new LocalGame())
			{
				string data = LocalGame.NewDataFolder();
				string log = game.Start(data, LocalGame.NewPlayerToHome + "tap UIMain/Present\ntap UIGiftBox/Open\ntap UIGiftCategoryGet/Receive\nscreen\n"
					+ "tap UIGiftBox/Menu\ntap Btn_Kunoichi\nhold Grid/KunoichiThumb\nscreen\n"
					+ "tap Accessory/AllEquipButton\nscreen\ntap UIUnitEquipAllConfirmDialog/OkButton\nscreen\ntap Accessory/GradeUP\nscreen\n"
					+ "tap UIUnitGradeUpConfirmDlg/GradeUpEnable/BtnYes\nscreen\ntap UIKunoichiGradeUp\nscreen\ntap KunoActButton\nscreen\n"
					+ "tap UIKunoichiDetail/WeaponSlot/Button\nscreen\ntap UIKunoichiDetailCommon/ReturnButton\nscreen\n"
					+ "tap UIKunoichiDetail/WeaponSlot/Button\nscreen\ntap UIKunoichiEquip(Clone)/Grid/ItemThumb\nscreen\ntap UIKunoichiEquipDialogParent(Clone)/OKButton\nscreen\n"
					+ "tap UIKunoichiDetailCommon/MenuButton\ntap Btn_Home\nscreen\ntap Btn_Kunoichi\nhold Grid/KunoichiThumb\nscreen\nquit\n");
				Assert.Contains("button UIKunoichiDetail/Accessory/GradeUP", log);
				Assert.DoesNotContain("button UIKunoichiDetail/Accessory/GradeUP", log.Substring(log.LastIndexOf("tap UI_Over Root/UIUnitGradeUpConfirmDlg")));
				Assert.Contains("  label CommonEquipSlot_LvBlank\n  label 0\n", log);
				string back = log.Substring(log.LastIndexOf("tap UIKunoichiDetail/KunoActButton"));
				Assert.Contains("button UI_Over Root/UIKunoichiDetailCommon/ReturnButton", back);
				Assert.Contains("  label CommonEquipSlot_LvBlank\n  label 1\n", back);
				string equip = back.Substring(back.IndexOf("tap UIKunoichiDetail/WeaponSlot/Button"));
				Assert.Contains("button UIKunoichiEquip(Clone)/SortBtn\n", equip);
				Assert.Contains("button UIKunoichiEquip(Clone)/Grid/ItemThumb\n", equip);
				Assert.Contains("button UIKunoichiDetail/WeaponSlot/Button\n", equip.Substring(equip.IndexOf("tap UI_Over Root/UIKunoichiDetailCommon/ReturnButton")));
				string card = equip.Substring(equip.IndexOf("tap UIKunoichiEquip(Clone)/Grid/ItemThumb"));
				Assert.Contains("  button UI_Over Root/UIKunoichiEquipDialogParent(Clone)/OKButton\n", card);
				Assert.Contains("  label CommonWeaponName1001\n", card);
				string equipped = card.Substring(card.IndexOf("tap UI_Over Root/UIKunoichiEquipDialogParent(Clone)/OKButton"));
				Assert.Contains("  label CommonEquipSlot_GuideChange\n  label 1\n  label 1\n", equipped);
				Assert.DoesNotContain("UIKunoichiEquipDialogParent(Clone)/", equipped.Substring(equipped.IndexOf("screen:")));
				string home = equipped.Substring(equipped.IndexOf("MainButtons/Btn_Home"));
				Assert.Single(home.Split('\n'), x => x == "scene: CommonKunoichiDetail");
				Assert.Contains("  label CommonEquipSlot_GuideChange\n  label 1\n", home.Substring(home.IndexOf("screen: CommonKunoichiDetail")));
				Assert.DoesNotContain("Exception:", log);
				Assert.DoesNotContain("Exception:", game.Start(data, SignInToHome + "quit\n"));
				lock (game.paths)
				{
					Assert.Contains("api/v1/kunoichi/itemall", game.paths);
					Assert.Contains("api/v1/kunoichi/gradeup", game.paths);
					Assert.Contains("api/v1/kunoichi/weapon", game.paths);
				}
				foreach (object player in ((IDictionary)typeof(GameApi).GetField("m_players", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.api)).Values)
				{
					Dictionary<string, object> param = (Dictionary<string, object>)player.GetType().GetField("param").GetValue(player);
					Dictionary<string, object> weapon = ((List<object>)param["WeaponList"]).Cast<Dictionary<string, object>>().Single(x => Convert.ToInt64(x["ID"]) == 1001);
					Assert.Equal(Convert.ToInt64(weapon["Serial"]), Convert.ToInt64(((Dictionary<string, object>)((List<object>)param["KunoichiList"])[0])["Weapon"]));
				}
			}
		}

		/// <summary>
		/// The event and character quest menus open and go back; the story quests open on their
		/// parts, the scenario select lists the story and opens it, its first part lists the quests
		/// that the master data holds; the quest's detail opens from the stage select and from the entry
		/// and closes, the entry's party detail shows the deck's samurai and closes, and the entry hands off
		/// to the field. Back with no AP left, the entry shows the shortage dialog, whose Cancel closes it
		/// and starts nothing.
		/// </summary>
		[Fact]
		public void TheScenarioAndQuestSelectListTheMasterDataQuestsAndHandOffToTheField()
		{
			using (LocalGame game = new LocalGame())
			{
				string folder = LocalGame.NewDataFolder();
				string log = game.Start(folder, LocalGame.NewPlayerToHome + "tap Btn_QuestMenu\ntap Btn_Event\nscreen\ntap UIEventQuestMenu/Back\nscreen\n"
					+ "tap Btn_QuestMenu\ntap Btn_Chara\nscreen\ntap UICharaQuestMenu/Back\nscreen\ntap Btn_QuestMenu\ntap Btn_Story\nscreen\n"
					+ "tap UIScenarioPartMenu/Story\nscreen\ntap UIScenarioSelectItem/Button\nscreen\ntap UIScenarioPartSelect/Part1\nscreen\n"
					+ "tap UIQuestStageSelect/Detail\nscreen\ntap UIQuestEntryDetail/CloseButton\nscreen\ntap UIQuestStageItem/Back\ntap UIQuestEntry/QuestDetailButton\nscreen\n"
					+ "tap UIQuestEntryDetail/CloseButton\ntap UIQuestEntry/PartyDetailButton\nscreen\ntap UIQuestDeckDetailDialog/BackButton\nscreen\ntap UIQuestEntry/EntryButton\n"
					+ string.Concat(Enumerable.Repeat("screen\n", 6)) + "quit\n");
				Assert.Contains("tap UI_Over Root/UIEventQuestMenu/Back\n", log);
				Assert.Contains("tap UI_Over Root/UICharaQuestMenu/Back\n", log);
				Assert.DoesNotContain("Exception:", log.Substring(0, log.IndexOf("scene: FieldMain") + 1));
				Assert.Contains("scene: HomeScenarioSelect", log);
				Assert.Contains("  label QuestScenario1\n  label 1\n", log);
				Assert.Contains("  label The Gate\n", log);
				Assert.Contains("  label The Serpent\n", log);
				Assert.Contains("scene: FieldMain", log);
				string party = log.Substring(log.IndexOf("tap UI_Over Root/UIQuestEntry/PartyDetailButton\n"));
				string closing = "tap UI_Over Root/UIQuestDeckDetailDialog/BackButton\n";
				Assert.Contains("  button UI_Over Root/UIQuestDeckDetailDialog/BackButton\n", party.Substring(0, party.IndexOf(closing)));
				Assert.Contains("  label 101\n  label 20\n  label 20\n  label CommonCrtAtkTitle 0\n", party.Substring(0, party.IndexOf(closing)));
				Assert.Contains("  label +1\n  label +1\n  label +1\n  label CommonCrtAtkTitle +1\n", party.Substring(0, party.IndexOf(closing)));
				Assert.DoesNotContain("UIQuestDeckDetailDialog/BackButton\n", party.Substring(party.IndexOf(closing) + closing.Length));
				string detail = "  button UI_Over Root/UIQuestEntryDetail/CloseButton\n", closed = "tap UI_Over Root/UIQuestEntryDetail/CloseButton\n";
				Assert.Equal(2, log.Split(detail).Length - 1);
				Assert.DoesNotContain(detail, log.Substring(log.IndexOf(closed), log.IndexOf("tap UIQuestStageSelect/ScrollView") - log.IndexOf(closed)));
				lock (game.paths)
				{
					Assert.Contains("api/v1/quest/flagpart", game.paths);
					Assert.Single(game.paths, "api/v1/quest/startmap");
				}

				BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
				foreach (object player in ((IDictionary)typeof(GameApi).GetField("m_players", flags).GetValue(game.api)).Values)
				{
					Dictionary<string, object> param = (Dictionary<string, object>)player.GetType().GetField("param").GetValue(player);
					param["Ap"] = 0L;
					param["ApAt"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
				}
				log = game.Start(folder, "tap StartButton\nscreen\ntap ButtonRoot/Button\ntap YesNo/NoButton\nscreen\nscreen\ntap Btn_QuestMenu\ntap Btn_Story\ntap UIScenarioPartMenu/Story\ntap UIScenarioSelectItem/Button\n"
					+ "screen\nscreen\ntap UIScenarioPartSelect/Part1\ntap UIQuestStageItem/Back\ntap UIQuestEntry/EntryButton\nscreen\ntap UIQuestStaminaShortageDlg/CancelButtonObj/CancelButton\nscreen\nquit\n");
				Assert.Contains("  button UI_Over Root/UIQuestStaminaShortageDlg/CancelButtonObj/CancelButton\n", log);
				string cancelled = log.Substring(log.IndexOf("tap UI_Over Root/UIQuestStaminaShortageDlg/CancelButtonObj/CancelButton\n"));
				Assert.DoesNotContain("UIQuestStaminaShortageDlg", cancelled.Substring(cancelled.IndexOf('\n')));
				Assert.Contains("  button UI_Over Root/UIQuestEntry/EntryButton\n", cancelled);
				Assert.DoesNotContain("scene: FieldMain", log);
				lock (game.paths)
					Assert.Single(game.paths, "api/v1/quest/startmap");
			}
		}

		/// <summary>
		/// Help lists its pages from the shipped help text and opens the second one of a list.
		/// </summary>
		[Fact]
		public void HelpOpensAPageOfItsText()
		{
			using (LocalGame game = new LocalGame())
			{
				string log = game.Start(LocalGame.NewDataFolder(), LocalGame.NewPlayerToHome + "tap Btn_Option\ntap Button02\nscreen\n"
					+ "tap UIHelpItem/Button\ntap UIHelpItem/Button\ntap UIHelpItem/Button#2\nscreen\nquit\n");
				Assert.Contains("scene: CommonHelp", log);
				Assert.Contains("button UIHelpDialog/BackBtn", log);
				Assert.Contains("button UIHelpList/Panel_ScrollView/Grid/UIHelpItem/Button#2", log);
				Assert.Contains("  label Choose a ", log.Substring(log.LastIndexOf("screen: CommonHelp")));
			}
		}
	}
}
