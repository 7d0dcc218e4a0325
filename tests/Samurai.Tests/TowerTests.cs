using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Samurai.App;
using Samurai.App.Common;
using Samurai.Network;
using UnityEngine;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The tower challenge kept by cTower: the tower list and the floors written as the game's data
	/// files and read by its loaders, the server's tower parameters handed to Init as getTowerParam
	/// does, and the local save that a battle writes and the title reads back to resume.
	/// </summary>
	public class TowerTests
	{
		/// <summary>
		/// Every data file gets a name of its own: the reader keeps a loaded file for good.
		/// </summary>
		static int s_File = 9000;

		/// <summary>A tower of the list, open from start to end, cured over intervalHours for gems.</summary>
		static byte[] Tower(int no, int reference, DateTime start, DateTime end, bool enable = true, int intervalHours = 24, int gems = 10)
		{
			return new Record()
				.U16(no).U16(start.Year).U16(end.Year).U16(reference)
				.U8(start.Month).U8(start.Day).U8(start.Hour).U8(start.Minute)
				.U8(end.Month).U8(end.Day).U8(end.Hour).U8(end.Minute)
				.U8(enable ? 1 : 0).S32(intervalHours).S32(gems)
				.Bytes;
		}

		/// <summary>A floor of the given number of waves, one enemy each.</summary>
		static byte[] Floor(int no, int waves)
		{
			Record r = new Record().U16(no).U16(0).S16(100).U16(0).S16(0).S32(0).S32(0).S32(0).S16(0).S32(0).U16(waves);
			for (int w = 0; w < waves; w++)
			{
				r.U16(0);
				for (int e = 0; e < cTowerData.ENEMY_MAX; e++)
					r.U16(e == 0 ? 1 : 0).U16(1);
			}
			return r.Bytes;
		}

		static string WriteFile(string path, params byte[][] records)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".bytes");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			using (FileStream s = File.Create(file))
				foreach (byte[] r in records) s.Write(r, 0, r.Length);
			return path;
		}

		/// <summary>
		/// The started game with a tower list of its own, a fresh tower state, no local save and a
		/// heroine (whose MP the save keeps); the parameter manager's state is put back when disposed.
		/// </summary>
		sealed class Game : IDisposable
		{
			static readonly string[] s_Fields = { "m_TowerListData", "m_TowerData", "m_Tower" };
			readonly object[] m_Saved = new object[s_Fields.Length];
			static readonly string[] s_DeviceKeys = { "PLAYERPREFS_DEVICE_ID", "PLAYERPREFS_SECRET_KEY" };
			readonly string[] m_OldDeviceKeys = new string[s_DeviceKeys.Length];
			readonly cKunoichi m_OldKunoichi;
			public readonly cGameParamManager Params;

			public Game(params byte[][] towers)
			{
				QuestGame.Boot();
				UnityEngine.Time.timeScale = 1f;
				Params = cGameManager.GetInstance().ParamManager;
				for (int i = 0; i < s_Fields.Length; i++) m_Saved[i] = Field(s_Fields[i]).GetValue(Params);

				cBinaryReader reader = new cBinaryReader();
				reader.loadAndOpen(WriteFile("TowerTests/TowerList" + (++s_File), towers));
				QuestGame.Until(() => !reader.IsLoading);
				cTowerListData list = new cTowerListData();
				list.load(reader);
				reader.unload();
				Field("m_TowerListData").SetValue(Params, list);
				Field("m_TowerData").SetValue(Params, null);
				Field("m_Tower").SetValue(Params, new cTower());
				// The local save is sealed with the keys that registering the device stores.
				for (int i = 0; i < s_DeviceKeys.Length; i++)
				{
					m_OldDeviceKeys[i] = PlayerPrefs.HasKey(s_DeviceKeys[i]) ? PlayerPrefs.GetString(s_DeviceKeys[i]) : null;
					PlayerPrefs.SetString(s_DeviceKeys[i], s_DeviceKeys[i] + "-of-this-device");
				}
				cTower.DeleteLocalStrageStatic();

				m_OldKunoichi = Params.Player.Kunoichi;
				Params.Player.Kunoichi = new cKunoichi(new cKunoichiData());
			}

			public cTower Tower { get { return Params.Tower; } }

			/// <summary>The floors of the tower of that reference, as loadOpenedTowerData reads them.</summary>
			public static void WriteFloors(int reference, params byte[][] floors)
			{
				WriteFile(string.Format("Tower/Tower{0:0000}", reference), floors);
			}

			/// <summary>Saves as a battle does and waits until the save is stored.</summary>
			public void Save(cTower tower)
			{
				string before = PlayerPrefs.GetString(cTower.PlayerPrefsKey_TowerData, string.Empty);
				tower.SaveLocalStrage(true, true);
				QuestGame.Until(() => PlayerPrefs.GetString(cTower.PlayerPrefsKey_TowerData, string.Empty) != before);
			}

			static FieldInfo Field(string name)
			{
				return typeof(cGameParamManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
			}

			public void Dispose()
			{
				cTower.DeleteLocalStrageStatic();
				for (int i = 0; i < s_DeviceKeys.Length; i++)
				{
					if (m_OldDeviceKeys[i] == null) PlayerPrefs.DeleteKey(s_DeviceKeys[i]);
					else PlayerPrefs.SetString(s_DeviceKeys[i], m_OldDeviceKeys[i]);
				}
				Params.Player.Kunoichi = m_OldKunoichi;
				for (int i = 0; i < s_Fields.Length; i++) Field(s_Fields[i]).SetValue(Params, m_Saved[i]);
			}
		}

		/// <summary>The PvP top's screen once its deck is first organized.</summary>
		static string DeckScreen(string log)
		{
			int ok = log.IndexOf("tap UI_Over Root/UIPartyOrganizationDialog/Btn_Ok");
			return log.Substring(ok, log.IndexOf("\ntap ", ok) - ok);
		}

		/// <summary>
		/// A player's taps to the PvP top with his attack deck set, then his fight with the list's first opponent, fast forwarded:
		/// the walk looks until its result's samurai dialog shows (the turns' count and pace vary), closes it and gives the taps after.
		/// Returns all that the start printed.
		/// </summary>
		static string PvPBattle(LocalGame game, string data, string taps, string after)
		{
			using (LocalGame.Walk walk = game.Begin(data, taps + "tap UIPvPTop/Right/VS\nscreen\ntap UIPvPVS/Center/BattleStart\nscreen\nscreen\nscreen\ntap UIMain/UIPvpMain/FFButton\n"))
			{
				walk.Until(s => s.Contains("UIPvPResultSamuraiDialog(Clone)/Close\n"), null, 80);
				walk.Give("tap UIPvPResultSamuraiDialog(Clone)/Close\n" + after);
				return walk.End();
			}
		}

		/// <summary>
		/// A new player opens PvP from the home menu, puts his samurai in the attack deck and, after
		/// switching decks, in the defence deck, picks the first opponent of the list and fights him:
		/// the versus battle plays turn by turn, fast forwarded, to its result, and the record lists
		/// the opponent and the ranking the player. The deck shows its samurai's combat power (No0001 at level 1: 280). A
		/// second player, both his samurai in his attack deck (560), beats the first, whose record then shows his rank drop,
		/// and whose ranking's first row (the second player's) shows that player's decks in its detail, which closes. Each
		/// row shows the powers that its detail counts, also that of a third player, who has set a deck and not fought.
		/// </summary>
		[Fact]
		public void PvPFromTheHomeMenuSetsItsDecksFightsAnOpponentAndKeepsTheRecord()
		{
			using (LocalGame game = new LocalGame())
			{
				string defender = LocalGame.NewDataFolder();
				string log = PvPBattle(game, defender, LocalGame.NewPlayerToHome + "tap Btn_BattleMenu\ntap Btn_PVP\nscreen\n"
					+ "tap UIPvPTop/Left/Organization\ntap VGrid/SamuraiThumb(Clone)\ntap UIPartyOrganizationDialog/Btn_Ok\nscreen\n"
					+ "tap UIPvPTop/Left/AttackDeck\ntap UIPvPTop/Left/Organization\ntap VGrid/SamuraiThumb(Clone)\ntap UIPartyOrganizationDialog/Btn_Ok\n",
					string.Concat(Enumerable.Repeat("screen\n", 10)) + "tap UIPvPResult/Skip\nscreen\n"
					+ "tap UIPvPTop/Right/Record\nscreen\nscreen\ntap UIPvPRecord(Clone)/Close\ntap UIPvPTop/Right/Ranking\n"
					+ string.Concat(Enumerable.Repeat("screen\n", 4)));
				Assert.Contains("  label 280\n", DeckScreen(log));
				Assert.Contains("button UIPvPVS/Right/ScrollView/Grid/OpponentBase(Clone)", log);
				string battle = log.Substring(log.IndexOf("scene: BattleMain", log.IndexOf("scene: PVPMain")));
				Assert.Contains("  label /30\n", battle);
				Assert.Contains("scene: PVPMain", battle);
				Assert.Contains("button UIPvPResult/Skip", battle);
				// The result's rank (1) and its change: none against the master data's opponent.
				Assert.Contains("  label 1\n  label +0\n", battle);
				Assert.Contains("button UIPvPResult/Samurais/Samurai1/UIResultSamurai/Icon/SamuraiThumb(Clone)", battle);
				string record = log.Substring(System.Text.RegularExpressions.Regex.Match(log, @"tap [^\n]*UIPvPTop/Right/Record\n").Index);
				Assert.Contains("button UI_Over Root/UIPvPRecord(Clone)/Close", record);
				Assert.Contains("  label Dojo\n", record);
				Assert.Contains("button UIPvPRanking/MyRank/", record);
				lock (game.paths)
				{
					Assert.Equal(2, game.paths.FindAll(p => p == "api/v1/deck/pvpdeck").Count);
					Assert.Contains("api/v1/pvp/battle", game.paths);
				}

				log = PvPBattle(game, LocalGame.NewDataFolder(), LocalGame.NewPlayerToHome + "tap Btn_BattleMenu\ntap Btn_PVP\nscreen\n"
					+ "tap UIPvPTop/Left/Organization\ntap VGrid/SamuraiThumb(Clone)\ntap VGrid/SamuraiThumb(Clone)#2\ntap UIPartyOrganizationDialog/Btn_Ok\nscreen\n", "screen\n");
				Assert.Contains("  label 560\n", DeckScreen(log));
				// The second player (rank 2) beats the first and takes his rank: a rise of one.
				Assert.Contains("  label 2\n  label +1\n", log.Substring(log.LastIndexOf("scene: PVPMain")));
				game.Start(LocalGame.NewDataFolder(), LocalGame.NewPlayerToHome + "tap Btn_BattleMenu\ntap Btn_PVP\nscreen\n"
					+ "tap UIPvPTop/Left/Organization\ntap VGrid/SamuraiThumb(Clone)\ntap UIPartyOrganizationDialog/Btn_Ok\nscreen\nquit\n");
				log = game.Start(defender, "tap StartButton\nscreen\ntap ButtonRoot/Button\nscreen\nscreen\ntap Btn_BattleMenu\ntap Btn_PVP\nscreen\ntap UIPvPTop/Right/Record\nscreen\n"
					+ "tap UIPvPRecord(Clone)/Close\ntap UIPvPTop/Right/Ranking\nscreen\ntap UIPvPRankingItem(Clone)/Detail\nscreen\ntap UIPvPRankingDetailDialog(Clone)/Close\nscreen\n"
					+ "tap UIPvPRankingItem(Clone)/Detail#3\nscreen\ntap UIPvPRankingDetailDialog(Clone)/Close\nscreen\nquit\n");
				// The defender's record: his loss to the second player shows the rank he lost, before the winner's name.
				string lost = log.Substring(log.IndexOf("tap UIPvPTop/Right/Record\n"));
				Assert.Matches(@"  label -1\n  label [A-Z][a-z]+[A-Z][a-z]+\n  label 1\n", lost.Substring(0, lost.IndexOf("\ntap ", 1) + 1));
				// The first row's detail: the winner's decks, his attack deck's two samurai (560) and no defence deck.
				string detail = log.Substring(log.IndexOf("tap UIPvPRanking/ScrollView/Grid/UIPvPRankingItem(Clone)/Detail\n"));
				string detailShown = detail.Substring(0, detail.IndexOf("\ntap ", 1) + 1);
				Assert.Contains("  label 1\n  label 560\n  label 0\n", detailShown);
				Assert.Contains("  button UI_Over Root/UIPvPRankingDetailDialog(Clone)/OffenceGrid/SamuraiThumb(Clone)#2\n", detailShown);
				string closed = detail.Substring(detail.IndexOf("tap UI_Over Root/UIPvPRankingDetailDialog(Clone)/Close\n"));
				Assert.DoesNotContain("button UI_Over Root/UIPvPRankingDetailDialog(Clone)/", closed.Substring(0, closed.IndexOf("\ntap ", 1) + 1));
				// A row shows the powers that its detail shows (name, rank, attack and defence), also the third player's, who has not fought.
				foreach (string row in new[] { "Detail\n", "Detail#3\n" })
				{
					string shown = log.Substring(log.IndexOf("tap UIPvPRanking/ScrollView/Grid/UIPvPRankingItem(Clone)/" + row));
					shown = shown.Substring(0, shown.IndexOf("\ntap ", 1) + 1);
					System.Text.RegularExpressions.Match powers = System.Text.RegularExpressions.Regex.Match(shown, @"  label ([A-Z][a-z]+[A-Z][a-z]+)\n  label \d+\n  label (\d+)\n  label (\d+)\n");
					Assert.True(powers.Success, shown);
					Assert.Contains("  label " + powers.Groups[1].Value + "\n  label PvPRankingUserLevelYellow1\n  label " + powers.Groups[2].Value + "\n  label " + powers.Groups[3].Value + "\n", shown);
				}
				lock (game.paths)
					Assert.Contains("api/v1/pvp/rankingdetail", game.paths);
			}
		}

		/// <summary>
		/// A new player's taps from home to the tower's first floor: his samurai listed as the tower's member,
		/// put in the entry's deck, and the floor entered.
		/// </summary>
		const string ToTheFirstFloor = LocalGame.NewPlayerToHome + "tap Btn_BattleMenu\ntap Btn_Yomotu\nscreen\n"
			+ "tap UITowerTop/ListUpRoot/ListUp\ntap VGrid/SamuraiThumb(Clone)\ntap UITowerSamuraiList/OkRoot/Ok\ntap UITowerSamuraiListCheckDialog/YesRoot/Yes\nscreen\n"
			+ "tap UITowerTop/ChallengeButtonRoot/ChallengeButton\ntap UITowerEntry/Edit\ntap VGrid/SamuraiThumb(Clone)\ntap UIPartyOrganizationDialog/Btn_Ok\n"
			+ "tap UITowerEntry/Entry\n";

		/// <summary>
		/// A new player opens the tower from the home menu, lists his samurai as its members, puts
		/// him in the entry's deck, whose party detail shows him and closes, and starts the first floor, whose battle opens. Left in battle,
		/// the run is offered again at the next start; declining retires it.
		/// </summary>
		[Fact]
		public void TowerFromTheHomeMenuStartsAFloorsBattleAndARunLeftInBattleIsRetired()
		{
			using (LocalGame game = new LocalGame())
			{
				string data = LocalGame.NewDataFolder();
				string log = game.Start(data, ToTheFirstFloor.Replace("tap UITowerEntry/Entry\n", "tap UITowerEntry/Detail\nscreen\ntap UIQuestDeckDetailDialog/BackButton\nscreen\ntap UITowerEntry/Entry\n")
					.Replace("tap Btn_Yomotu\nscreen\n", "tap Btn_Yomotu\nscreen\ntap UITowerTop/EnemyDetail\ntap UIEnemyDetailOne/Root/ResistButton\nscreen\n"
						+ "tap UIResistance/BackFilterButton\nscreen\ntap UIEnemyDetail/Close\nscreen\n")
					+ string.Concat(Enumerable.Repeat("screen\n", 10)) + "quit\n");
				// The floor's enemy detail: its Resist shows the enemy's name and rows, closes, and the detail then closes.
				string[] shown = log.Substring(log.IndexOf("/UIEnemyDetailOne/Root/ResistButton\n")).Split("\ntap ");
				Assert.Contains("  button UI_Over Root/UIResistance/BackFilterButton\n", shown[0]);
				Assert.Matches(@"  label CommonEnemyName004(\n  label 0){14}", shown[0]);
				Assert.DoesNotContain("UIResistance/", shown[1].Substring(shown[1].IndexOf('\n')));
				Assert.Contains("UIEnemyDetail/Close\n", shown[1]);
				Assert.DoesNotContain("UIEnemyDetail/", shown[2].Substring(shown[2].IndexOf('\n')));
				string party = log.Substring(log.IndexOf("tap UI_Over Root/UITowerEntry/Detail\n"));
				string closing = "tap UI_Over Root/UIQuestDeckDetailDialog/BackButton\n";
				Assert.Contains("  label 101\n  label 20\n  label 20\n  label CommonCrtAtkTitle 0\n", party.Substring(0, party.IndexOf(closing)));
				Assert.DoesNotContain("UIQuestDeckDetailDialog/BackButton\n", party.Substring(party.IndexOf(closing) + closing.Length));
				Assert.Contains("scene: TowerMain", log);
				Assert.Contains("button UI_Over Root/UITowerTop/ChallengeButtonRoot/ChallengeButton", log);
				Assert.Contains("scene: BattleMain", log);
				lock (game.paths)
				{
					Assert.Contains("api/v1/tower/memberset", game.paths);
					Assert.Contains("api/v1/tower/deckset", game.paths);
					Assert.Contains("api/v1/tower/start", game.paths);
				}

				log = game.Start(data, "tap StartButton\nscreen\ntap ButtonRoot/Button\nscreen\ntap YesNo/NoButton\nscreen\nquit\n");
				Assert.Contains("  label TowerResumptionDlgTitle\n", log);
				Assert.Contains("scene: HomeMain", log);
				lock (game.paths)
					Assert.Contains("api/v1/tower/retire", game.paths);
			}
		}

		/// <summary>
		/// A new player's samurai wins the first floor's battle; back at the tower his cure is
		/// refused for want of gems. At the next start the tower shows the second floor to climb,
		/// its help shows its text and closes, and the gift box's gems pay for the cure.
		/// </summary>
		[Fact]
		public void TowerFloorWonIsKeptAtTheNextStartAndItsCureIsPaidInGems()
		{
			using (LocalGame game = new LocalGame())
			{
				string data = LocalGame.NewDataFolder();
				string log;
				using (LocalGame.Walk walk = game.Begin(data, ToTheFirstFloor))
				{
					// Auto once the battle takes a command, again should the tap come before the battle reads it.
					walk.FightToTheResult("tap UIMain/UIControlPanel/AutoButton\n");
					walk.Give("tap UIResult/CloseBtn\nscreen\ntap UITowerTop/RecoveryRoot/Recovery\nscreen\n");
					log = walk.End();
				}
				Assert.Contains("scene: FieldResult", log.Substring(log.IndexOf("UITowerEntry/Entry")));
				string refused = log.Substring(log.LastIndexOf("UITowerTop/RecoveryRoot/Recovery"));
				Assert.Contains("button UI_Over Root/UITowerRecoveryDialog/BuyRoot/Buy", refused);
				Assert.DoesNotContain("UITowerRecoveryDialog/OkRoot/Ok", refused);

				log = game.Start(data, "tap StartButton\nscreen\ntap ButtonRoot/Button\n" + string.Concat(Enumerable.Repeat("screen\n", 6))
					+ "tap UIMain/Present\nscreen\ntap UIGiftBox/Open\ntap UIGiftCategoryGet/Receive\ntap UIGiftBox/Back\nscreen\n"
					+ "tap Btn_BattleMenu\ntap Btn_Yomotu\nscreen\ntap UITowerTop/Help\nscreen\ntap WebDetailDialog/BackButton\nscreen\n"
					+ "tap UITowerTop/RecoveryRoot/Recovery\ntap UITowerRecoveryDialog/OkRoot/Ok\ntap YesNo/NoButton\nscreen\nquit\n");
				Assert.Contains("  label 2\n  label TowerHierarchy_001_002\n", log);
				string help = log.Substring(log.IndexOf("tap UI_Over Root/UITowerTop/Help\n"));
				Assert.Contains("  label Tower help text.\n", help.Substring(0, help.IndexOf("\ntap ", 1) + 1));
				help = help.Substring(help.IndexOf("tap UI_Over Root/WebDetailDialog/BackButton\n"));
				Assert.DoesNotContain("button UI_Over Root/WebDetailDialog/", help.Substring(0, help.IndexOf("\ntap ", 1) + 1));
				// The cure's yes/no comes once the server has taken the gems; a refusal's cancel dialog stands in its place.
				Assert.Matches(@"tap [^\n:]*YesNo/NoButton\n", log);
				lock (game.paths)
				{
					Assert.Contains("api/v1/tower/end", game.paths);
					Assert.Contains("api/v1/tower/cure", game.paths);
				}
			}
		}

		static DateTime Now { get { return DateTime.Now; } }

		/// <summary>The server's parameters of a tower challenge, as getTowerParam receives them.</summary>
		static cTowerParam Param(int towerId, int floor, int count = 0, int[] enemyDamage = null)
		{
			return new cTowerParam {
				TowerId = (uint)towerId, Floor = (uint)floor, Count = (uint)count,
				CureAt = Now.AddHours(-1).ToString("yyyy-MM-dd'T'HH:mm:ss"),
				EnemyDamageList = enemyDamage ?? new int[0], Editable = true,
			};
		}

		/// <summary>
		/// Tower 3 is open with floor 2 cleared; its floor 3 has two waves. The first wave is won
		/// and the game saved, as the battle does; the title of the next run reads the save back
		/// and resumes on wave 2, whose win ends the floor.
		/// </summary>
		[Fact]
		public void ChallengeIsSavedAfterEachWaveAndResumedFromTheSave()
		{
			if (!QuestGame.InOwnProcess(nameof(ChallengeIsSavedAfterEachWaveAndResumedFromTheSave)))
				return;
			int floors = ++s_File;
			Game.WriteFloors(floors, Floor(1, 1), Floor(2, 1), Floor(3, 2));
			using (Game game = new Game(Tower(3, floors, Now.AddDays(-1), Now.AddDays(1))))
			{
				cTower tower = game.Tower;
				tower.Init(new[] { Param(3, 2, 5, new[] { 40, 0, 0, 0, 0 }) });
				QuestGame.Run(game.Params.loadOpenedTowerData());

				Assert.True(tower.IsOpened);
				Assert.Equal(3, tower.EnterableFloor);
				Assert.False(tower.IsAllClear);
				Assert.Equal(40, tower.EnemyDamage[0]);
				Assert.InRange(tower.RemainingTime.TotalHours, 22.9, 23.01);

				tower.StartBattle(77);
				game.Save(tower);
				tower.ClearEnemyDamage();
				Assert.True(tower.NextWave());
				game.Save(tower);

				cTower resumed = new cTower();
				cTowerLocalSaveData save = resumed.LoadLocalStrage();
				Assert.True(save.m_Enable);
				Assert.True(resumed.IsOpened);
				Assert.Equal(3, resumed.ID);
				Assert.Equal(2, resumed.CleardFloor);
				Assert.Equal(6, resumed.Count);
				Assert.Equal(1, resumed.Wave);
				Assert.Equal(77u, resumed.UID);
				Assert.True(cTower.CheckAndClearStatus(save.m_ID));

				tower.Init(new[] { Param(3, 2, 6) });
				save.writePlayerParam();
				Assert.Equal(1, tower.Wave);
				Assert.False(tower.NextWave());
				Assert.Equal(0, tower.Wave);
			}
		}

		/// <summary>
		/// A challenge ends when its tower is no longer the open one: tower 3 closed a minute ago,
		/// tower 4 is switched off, tower 5 is open. Ending clears the tower state.
		/// </summary>
		[Fact]
		public void ChallengeEndsWhenItsTowerIsNoLongerTheOpenOne()
		{
			if (!QuestGame.InOwnProcess(nameof(ChallengeEndsWhenItsTowerIsNoLongerTheOpenOne)))
				return;
			int reference = ++s_File;
			using (Game game = new Game(
				Tower(3, reference, Now.AddDays(-2), Now.AddMinutes(-1)),
				Tower(4, reference, Now.AddDays(-1), Now.AddDays(1), enable: false),
				Tower(5, reference, Now.AddDays(-1), Now.AddDays(1))))
			{
				game.Tower.Init(new[] { Param(3, 2) });
				Assert.True(game.Tower.IsOpened);

				Assert.False(cTower.CheckAndClearStatus(3));
				Assert.False(game.Tower.IsOpened);
				Assert.Equal(0, game.Tower.ID);
				Assert.True(cTower.CheckAndClearStatus(5));
			}
		}

		/// <summary>
		/// Of the challenges the server reports, the one of the open tower that started first is
		/// taken; one of a tower that is not in the list is not.
		/// </summary>
		[Fact]
		public void ChallengeOfTheTowerThatStartedFirstIsTaken()
		{
			if (!QuestGame.InOwnProcess(nameof(ChallengeOfTheTowerThatStartedFirstIsTaken)))
				return;
			int reference = ++s_File;
			using (Game game = new Game(
				Tower(5, reference, Now.AddDays(-1), Now.AddDays(1)),
				Tower(6, reference, Now.AddDays(-3), Now.AddDays(1)),
				Tower(8, reference, Now.AddHours(-12), Now.AddDays(1))))
			{
				game.Tower.Init(new[] { Param(5, 1), Param(6, 4), Param(7, 9), Param(8, 2) });

				Assert.Equal(6, game.Tower.ID);
				Assert.Equal(4, game.Tower.CleardFloor);
			}
		}

		/// <summary>
		/// Curing costs the tower's gems in proportion to the time left of its interval, rounded
		/// up: 10 gems for 2 hours, so a quarter hour left costs 2 (1.25) and the whole interval 10.
		/// </summary>
		[Fact]
		public void CureCostsGemsForTheTimeLeftRoundedUp()
		{
			if (!QuestGame.InOwnProcess(nameof(CureCostsGemsForTheTimeLeftRoundedUp)))
				return;
			using (Game game = new Game(Tower(3, ++s_File, Now.AddDays(-1), Now.AddDays(1), intervalHours: 2, gems: 10)))
			{
				cTowerListData.cData tower = game.Params.TowerListData.data[0];

				Assert.Equal(2, tower.getCureGemCount(900));
				Assert.Equal(10, tower.getCureGemCount(7200));
			}
		}

		/// <summary>
		/// A save that can no longer be opened (its key was lost) gives no challenge to resume and
		/// is deleted, so it is not offered again.
		/// </summary>
		[Fact]
		public void SaveThatCannotBeOpenedIsDeleted()
		{
			if (!QuestGame.InOwnProcess(nameof(SaveThatCannotBeOpenedIsDeleted)))
				return;
			using (Game game = new Game(Tower(3, ++s_File, Now.AddDays(-1), Now.AddDays(1))))
			{
				game.Tower.Init(new[] { Param(3, 2) });
				game.Save(game.Tower);
				new cDataCache(cTower.UniqueSecretKeyName, string.Empty).Delete();

				cTower resumed = new cTower();
				Assert.Null(resumed.LoadLocalStrage());
				Assert.False(resumed.IsOpened);
				Assert.False(PlayerPrefs.HasKey(cTower.PlayerPrefsKey_TowerData));
			}
		}
	}
}
