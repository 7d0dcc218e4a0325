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
		/// new player's kunoichi has no fitted slots, so the game's own check shows no grade-up.
		/// </summary>
		[Fact]
		public void TheKunoichiListOpensHerDetailAndHerIntimacy()
		{
			using (LocalGame game = new LocalGame())
			{
				string log = game.Start(LocalGame.NewDataFolder(), LocalGame.NewPlayerToHome + "tap Btn_Kunoichi\nhold Grid/KunoichiThumb\nscreen\n"
					+ "tap UIKunoichiDetail/IntimacyButton\nscreen\ntap UIKunoichiIntimacy/BackButton\nscreen\nquit\n");
				Assert.Contains("scene: CommonKunoichiDetail", log);
				Assert.Contains("scene: CommonUIKunoichiIntimacy", log);
				Assert.Contains("button UIKunoichiIntimacy/BackButton", log);
				Assert.Contains("button UIKunoichiDetail/Accessory/AllEquipButton", log);
				Assert.DoesNotContain("Accessory/GradeUP", log);
				Assert.DoesNotContain("Exception:", log);
			}
		}

		/// <summary>
		/// The six equip items that the tutorial's foe drops fit every slot of her grade at once;
		/// the game's own check then offers her grade-up, which the server grants; its animation
		/// and a tap on its screen hand back to her detail, which shows the new grade.
		/// </summary>
		[Fact]
		public void TheKunoichiGradesUpOnceEverySlotIsFitted()
		{
			using (LocalGame game = new LocalGame())
			{
				string log = game.Start(LocalGame.NewDataFolder(), LocalGame.NewPlayerToHome + "tap Btn_Kunoichi\nhold Grid/KunoichiThumb\nscreen\n"
					+ "tap Accessory/AllEquipButton\nscreen\ntap UIUnitEquipAllConfirmDialog/OkButton\nscreen\ntap Accessory/GradeUP\nscreen\n"
					+ "tap UIUnitGradeUpConfirmDlg/GradeUpEnable/BtnYes\nscreen\ntap UIKunoichiGradeUp\nscreen\ntap KunoActButton\nscreen\nquit\n");
				Assert.Contains("button UIKunoichiDetail/Accessory/GradeUP", log);
				Assert.DoesNotContain("button UIKunoichiDetail/Accessory/GradeUP", log.Substring(log.LastIndexOf("tap UI_Over Root/UIUnitGradeUpConfirmDlg")));
				Assert.Contains("  label CommonEquipSlot_LvBlank\n  label 0\n", log);
				string back = log.Substring(log.LastIndexOf("tap UIKunoichiDetail/KunoActButton"));
				Assert.Contains("button UI_Over Root/UIKunoichiDetailCommon/ReturnButton", back);
				Assert.Contains("  label CommonEquipSlot_LvBlank\n  label 1\n", back);
				lock (game.paths)
				{
					Assert.Contains("api/v1/kunoichi/itemall", game.paths);
					Assert.Contains("api/v1/kunoichi/gradeup", game.paths);
				}
			}
		}

		/// <summary>
		/// The event and character quest menus open and go back; the story quests open on their
		/// parts, the scenario select lists the story and opens it, its first part lists the quests
		/// that the master data holds, and the chosen one's entry hands off to the field.
		/// </summary>
		[Fact]
		public void TheScenarioAndQuestSelectListTheMasterDataQuestsAndHandOffToTheField()
		{
			using (LocalGame game = new LocalGame())
			{
				string log = game.Start(LocalGame.NewDataFolder(), LocalGame.NewPlayerToHome + "tap Btn_QuestMenu\ntap Btn_Event\nscreen\ntap UIEventQuestMenu/Back\nscreen\n"
					+ "tap Btn_QuestMenu\ntap Btn_Chara\nscreen\ntap UICharaQuestMenu/Back\nscreen\ntap Btn_QuestMenu\ntap Btn_Story\nscreen\n"
					+ "tap UIScenarioPartMenu/Story\nscreen\ntap UIScenarioSelectItem/Button\nscreen\ntap UIScenarioPartSelect/Part1\nscreen\n"
					+ "tap UIQuestStageItem/Back\ntap UIQuestEntry/EntryButton\nscreen\nquit\n");
				Assert.Contains("tap UI_Over Root/UIEventQuestMenu/Back\n", log);
				Assert.Contains("tap UI_Over Root/UICharaQuestMenu/Back\n", log);
				Assert.DoesNotContain("Exception:", log.Substring(0, log.IndexOf("scene: FieldMain") + 1));
				Assert.Contains("scene: HomeScenarioSelect", log);
				Assert.Contains("  label QuestTheStory\n", log);
				Assert.Contains("  label The Gate\n", log);
				Assert.Contains("  label The Serpent\n", log);
				Assert.Contains("scene: FieldMain", log);
				lock (game.paths)
				{
					Assert.Contains("api/v1/quest/flagpart", game.paths);
					Assert.Contains("api/v1/quest/startmap", game.paths);
				}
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
