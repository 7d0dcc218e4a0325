using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GameServer;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// Two players, each a start with taps on a data folder of its own, against the server stand-in
	/// and its multiplayer servers in the test's process: each signs up under its name and goes from
	/// the home menu's Multi button through the co-op quest's banner, stage and entry to the room
	/// list; the first opens the first room, the second joins it from the list a little later.
	/// </summary>
	sealed class TwoPlayers : IDisposable
	{
		readonly LocalGame m_game = new LocalGame();
		readonly MultiplayServer m_multiplay;
		readonly string[] m_data = { LocalGame.NewDataFolder(), LocalGame.NewDataFolder() };

		public TwoPlayers()
		{
			m_multiplay = new MultiplayServer(m_game.api, 0);
		}

		public static string ToRoom(string name)
		{
			return "tap StartButton\ntap YesButton\ntap UINameInput/Input\ntype " + name + "\ntap SignUp\nscreen\ntap ButtonRoot/Button\nscreen\n" + LocalGame.TutorialQuest
				+ "tap ButtonRoot/Button\nscreen\ntap UILoginBonus/Button\nscreen\ntap UILoginBonus/Button\nscreen\n"
				+ "tap Btn_Multi\ntap UIMultiPlayBannerItem/Button\ntap UIMultiPlayStageItem/Back\ntap UIMultiPlayStageEntry/Entry\n"
				+ "tap UIMultiPlayRoomSelectItem/Button\n";
		}

		/// <summary>Looks at the screen count times, some seconds in all.</summary>
		public static string Screens(int count)
		{
			return string.Concat(Enumerable.Repeat("screen\n", count));
		}

		/// <summary>
		/// Both players into the room's field, then each goes on with its own taps; where a screen is asked for, each then
		/// looks until its screen shows it and gives the taps after. Returns what each start printed.
		/// </summary>
		public string[] Play(string first, string firstThen, string second, string secondThen, Func<string, bool> shown = null, string after = "")
		{
			Func<int, string, string> play = (player, input) =>
			{
				if (shown == null)
					return m_game.Start(m_data[player], input + "quit\n");
				using (LocalGame.Walk walk = m_game.Begin(m_data[player], input))
				{
					walk.Until(shown, null, 80);
					walk.Give(after);
					return walk.End();
				}
			};
			Task<string> opens = Task.Run(() => play(0, ToRoom(first) + firstThen));
			Thread.Sleep(5000);
			string joins = play(1, ToRoom(second) + secondThen);
			return new[] { opens.Result, joins };
		}

		/// <summary>A start of the first player alone, with its taps; returns what it printed.</summary>
		public string First(string input)
		{
			return m_game.Start(m_data[0], input);
		}

		/// <summary>The players that multi/room counts in the rooms.</summary>
		public int InRooms { get { return m_game.api.multiRooms.Values.Sum(room => room.players.Count); } }

		public void Dispose()
		{
			m_multiplay.Dispose();
			m_game.Dispose();
		}
	}

	public class MultiplayTests
	{
		/// <summary>
		/// Both walk the co-op field's corridor to its boss, a few steps apart, and fight it together: each one's battle
		/// shows the two of them; once Botan is in, Akane taps her samurai's command, aims it at the boss and confirms it, and
		/// its name shows on both screens (Botan's when it is carried out); the boss's fall ends it for both. The boss was the
		/// co-op quest's hunt: each sees the quest's result (the quest's and the battle's exp, as multi/result gives them) and goes home.
		/// </summary>
		[Fact]
		public void PlayersOfARoomFightTheBossTogetherToTheEndOfTheBattle()
		{
			string walk = "screen\nscreen\ntap UIQuestStart\nscreen\ntap UIMain/Touch\nscreen\ntap UIMain/Touch\n";
			string command = "tap UINewCommer/Pos/text\ntap UICommandMenu3/Icon2/Additional/Button\ntap UITargetOne/Button\ntap UICommandMenu3/Icon2/Additional/Button\n";
			// Each looks until the battle is over and the quest's result shows, however many turns the boss took.
			// The result's close button shows once its exp has been counted up.
			string result = TwoPlayers.Screens(4) + "tap UIResult/CloseBtnObj\nscreen\ntap UIResult/CloseBtn\ntap UIResultLink/ButtonNext\n" + TwoPlayers.Screens(3);
			using (TwoPlayers players = new TwoPlayers())
				foreach (string log in players.Play("Akane", walk + command, "Botan", walk, s => s.StartsWith("screen: FieldResult"), result))
				{
					string[] screens = log.Substring(log.LastIndexOf("tap UIMain/Touch")).Split("screen: ");
					Assert.Contains(screens, x => x.StartsWith("BattleMain") && x.Contains("  label Akane\n") && x.Contains("  label Botan\n"));
					Assert.Contains(screens, x => x.StartsWith("BattleMain") && x.Contains("  label CommonCommandActionName0002\n"));
					Assert.Contains(screens, x => x.StartsWith("FieldResult") && x.Contains("  label 50\n") && x.Contains("  label 60\n"));
					Assert.StartsWith("HomeMain", screens[screens.Length - 1]);
				}
		}

		/// <summary>
		/// A player who quits in the co-op field is asked at his next start to resume the quest; declining ends it
		/// (quest/endmap), which frees his place in the room.
		/// </summary>
		[Fact]
		public void ACoopQuestDeclinedAtItsResumptionFreesItsRoomPlace()
		{
			using (TwoPlayers players = new TwoPlayers())
			{
				players.First(TwoPlayers.ToRoom("Akane") + "screen\nscreen\ntap UIQuestStart\nscreen\nquit\n");
				Assert.Equal(1, players.InRooms);
				Assert.Contains("  label MultiErrorCode_ReauthTitle\n", players.First("tap StartButton\nscreen\ntap ButtonRoot/Button\nscreen\ntap YesNo/NoButton\nscreen\nquit\n"));
				Assert.Equal(0, players.InRooms);
			}
		}
	}
}
