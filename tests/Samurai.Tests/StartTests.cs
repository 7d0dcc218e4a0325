using System.Linq;
using GameServer;
using Samurai.Network;
using Samurai.SDebug;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The start program, run on its own against the server stand-in's answers.
	/// </summary>
	public class StartTests
	{
		/// <summary>
		/// Without input the boot logs in and loads the title without an error.
		/// </summary>
		[Fact]
		public void StartLogsInAndLoadsTheTitleWithoutAnError()
		{
			using (LocalGame game = new LocalGame())
			{
				string log = game.Start(LocalGame.NewDataFolder(), string.Empty);
				Assert.DoesNotContain("Exception", log);
				Assert.DoesNotContain("Error", log);
				lock (game.paths)
					Assert.Equal(new[] { "rpc/common/host", "auth/register", "auth/accesstoken", "api/v1/officialinfo/maintenance", "api/v1/common/status" }, game.paths);
			}
		}

		/// <summary>
		/// A loader bound to another bundle's pool keeps its own pool and the assets it holds.
		/// </summary>
		[Fact]
		public void LoaderBoundToABinderPoolKeepsItsOwnAssets()
		{
			QuestGame.Boot();
			cAssetLoaderTypeMultiObjectNoLoadAsset loader = new cAssetLoaderTypeMultiObjectNoLoadAsset(null, "ui/bound", eLoadType.MultiObjectNoLoadAsset, eLoadDataType.Objects);
			loader.RegistAssetPool(new UnityEngine.GameObject("Bound"), "Bound", new cMemoryUsedChecker());
			loader.binderAssetPool = new cAssetPool();
			Assert.Equal(1, loader.assetPool.Count);
		}

		static string[] Scenes(string log)
		{
			return log.Split('\n').Where(x => x.StartsWith("scene: ")).Select(x => x.Substring("scene: ".Length)).ToArray();
		}

		/// <summary>
		/// A new player taps from the title through the terms, the name input, the sign-up, the first
		/// download, the tutorial and the download after it, takes the login bonus of day 1 (its money
		/// shows on the home screen) and reaches the home screen with its menu and its AP gauge (its full
		/// AP of its maximum, no time to wait); a second run on the same data folder skips the bonus
		/// already taken that day and reaches the home screen again.
		/// </summary>
		[Fact]
		public void TapsGoFromTheTitleThroughTheLoginBonusToTheHomeScreenAndTheNextRunSkipsTheBonus()
		{
			using (LocalGame game = new LocalGame())
			{
				string data = LocalGame.NewDataFolder();
				string log = game.Start(data, LocalGame.NewPlayerToHome + "screen\nquit\n");
				Assert.Equal(new[] { "TitleEntryPoint", "TitleMain", "TitleDataDownloadMain", "TitleTutorial", "CommonDemoMain", "CommonDemo2DMain",
					"CommonMovieMain", "FieldWaveMain", "BattleMain", "FieldWaveMain", "FieldResult", "TitleTutorial", "TitleDataDownloadMain", "TitleTutorial",
					"TitleLoginBonus", "HomeMain" }, Scenes(log));
				Assert.Contains("button Generic Root/UIGenericMenu/MainButtons/Btn_Home", log);
				Assert.Contains("  label 1000\n", log);
				Assert.Contains("  label 0:00\n  label 21/21\n", log);
				Assert.DoesNotContain("Exception", log);

				log = game.Start(data, "tap StartButton\nscreen\ntap ButtonRoot/Button\n" + string.Concat(Enumerable.Repeat("screen\n", 8)) + "quit\n");
				Assert.Equal(new[] { "TitleEntryPoint", "TitleMain", "TitleDataDownloadMain", "TitleTutorial", "HomeMain" }, Scenes(log));
				Assert.Contains("button Generic Root/UIGenericMenu/MainButtons/Btn_Home", log);
				// The sign-in's resident preload finds the item and weapon info popups.
				Assert.DoesNotContain("assetname=UIItemInfoPopup,", log);
				Assert.DoesNotContain("assetname=UIItemInfoPopupWeapon,", log);
			}
		}

		/// <summary>
		/// An empty name typed over the random one is refused by the name input's own check (no sign-up);
		/// at home each row of the mission list shows its title and its detail its description. The game
		/// tab's third row, the external mission, tapped as the Nth of the rows' shared path, reports its
		/// mission cleared; its reward is then taken through the reward panel into the player's money. After
		/// that the rows of the training and the pharmacy (game tab) and of the casino (first tab) still
		/// open their facility, by the row's challenge and by the detail's, and report nothing.
		/// </summary>
		[Fact]
		public void EmptyNameIsRefusedAndTheSecondMissionRowOpensTheTraining()
		{
			using (LocalGame game = new LocalGame())
			{
				string walk = LocalGame.NewPlayerToHome.Replace("tap Random\n", "tap Random\ntap UINameInput/Input\ntype\ntap SignUp\nscreen\ntap Random\n");
				string list = "tap Btn_Mission\ntap Tabs/Game/Button\n";
				string log = game.Start(LocalGame.NewDataFolder(), walk + "tap Btn_Mission\nscreen\ntap Tabs/Game/Button\nscreen\ntap ShowDetailButton#2\nscreen\ntap UIMissionDetail/Close\n"
					+ "tap ChallengeButton#3\ntap UIGenericMission/Close\n" + list + "screen\ntap GetRewardButton\nscreen\ntap UIPanelMissionReward/Close\nscreen\n"
					+ "tap ChallengeButton#2\nscreen\ntap UIFacilityTrainingCommon/BackButton\n" + list + "tap ShowDetailButton#2\ntap UIMissionDetail/Challenge\nscreen\n"
					+ "tap UIFacilityTrainingCommon/BackButton\n" + list + "tap ChallengeButton#1\nscreen\ntap UIFacilityPharmacyCommon/ReturnButton\n"
					+ list + "tap ShowDetailButton#1\ntap UIMissionDetail/Challenge\nscreen\ntap UIFacilityPharmacyCommon/ReturnButton\n"
					+ "tap Btn_Mission\ntap ChallengeButton\nscreen\ntap UIFacilityCasinoCommon/ReturnButton\ntap Btn_Mission\ntap ShowDetailButton\ntap UIMissionDetail/Challenge\nscreen\nquit\n");
				string refused = log.Substring(log.IndexOf("tap UI_Over Root/UINameInput/SignUp") + 1);
				Assert.Contains("button UI_Over Root/UINameInput/SignUp", refused.Substring(0, refused.IndexOf("\ntap ")));
				Assert.Contains("Grid/ItemBase(Clone)/Challenge/ChallengeButton#3\n", log);
				Assert.Contains("button UIFacilityTrainingTop/Center/BeginnerButton", log);
				Assert.Contains("  label Visit the casino\n", log);
				Assert.Contains("  label Visit the pharmacy\n  label 0\n  label /1\n", log);
				Assert.Contains("  label Visit the official site\n", log);
				Assert.Contains("  label /1\n  label 0\n  label 100\n  label 1\n", log);
				Assert.Contains("  label Visit the training\n  label Take this mission's challenge to the training.\n", log);
				string reward = log.Substring(log.IndexOf("tap Generic Root/UIGenericMission/ScrollView/Grid/ItemBase(Clone)/GetReward/GetRewardButton\n"));
				Assert.Contains("  button Generic Root/UIPanelMissionReward/Close\n", reward);
				Assert.Contains("  label x1000\n", reward);
				string taken = reward.Substring(reward.IndexOf("tap Generic Root/UIPanelMissionReward/Close\n"));
				Assert.Contains("  label 2000\n", taken);
				Assert.DoesNotContain("Visit the official site", taken);
				Assert.Equal(new[] { "HomeMain", "HomeTraining", "HomeTraining", "HomePharmacy", "HomePharmacy", "HomeCasino", "HomeCasino" }, Scenes(log).Skip(15));
				lock (game.paths)
				{
					Assert.Single(game.paths, "api/v1/mission/send");
					Assert.Single(game.paths, "api/v1/mission/reward_get");
				}
			}
		}
	}
}
