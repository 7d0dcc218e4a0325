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

		public TwoPlayers()
		{
			m_multiplay = new MultiplayServer(m_game.api, 0);
		}

		static string ToRoom(string name)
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

		/// <summary>Both players into the room's field, then each goes on with its own taps; returns what each start printed.</summary>
		public string[] Play(string first, string firstThen, string second, string secondThen)
		{
			Task<string> opens = Task.Run(() => m_game.Start(LocalGame.NewDataFolder(), ToRoom(first) + firstThen + "quit\n"));
			Thread.Sleep(5000);
			string joins = m_game.Start(LocalGame.NewDataFolder(), ToRoom(second) + secondThen + "quit\n");
			return new[] { opens.Result, joins };
		}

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
			string walk = "screen\nscreen\ntap UIQuestStart\nscreen\nhold UIMain/Touch\nscreen\nhold UIMain/Touch\n";
			string command = "tap UINewCommer/Pos/text\ntap UICommandMenu3/Icon2/Additional/Button\ntap UITargetOne/Button\ntap UICommandMenu3/Icon2/Additional/Button\n";
			string fight = TwoPlayers.Screens(20) + "tap UIFinish/Tap\n" + TwoPlayers.Screens(4);
			// The result's close button shows once its exp has been counted up.
			fight += "tap UIResult/CloseBtnObj\nscreen\ntap UIResult/CloseBtn\ntap UIResultLink/ButtonNext\n" + TwoPlayers.Screens(3);
			using (TwoPlayers players = new TwoPlayers())
				foreach (string log in players.Play("Akane", walk + command + fight, "Botan", walk + fight))
				{
					string[] screens = log.Substring(log.LastIndexOf("tap UIMain/Touch")).Split("screen: ");
					Assert.Contains(screens, x => x.StartsWith("BattleMain") && x.Contains("  label Akane\n") && x.Contains("  label Botan\n"));
					Assert.Contains(screens, x => x.StartsWith("BattleMain") && x.Contains("  label CommonCommandActionName0002\n"));
					Assert.Contains(screens, x => x.StartsWith("FieldResult") && x.Contains("  label 50\n") && x.Contains("  label 60\n"));
					Assert.StartsWith("HomeMain", screens[screens.Length - 1]);
				}
		}
	}
}
