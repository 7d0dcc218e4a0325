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
		/// The first walks the co-op field's path to its boss (FieldTests: the switch opens the gate) and meets it:
		/// the battle server's start sets the battle up with the party and the player's kunoichi under her name.
		/// </summary>
		[Fact]
		public void PlayerWhoMeetsTheBossEntersTheBattleTheBattleServerSetsUp()
		{
			const string walk = "screen\nscreen\ntap UIQuestStart\nscreen\nhold UIMain/Touch\nscreen\nhold UIMain/Touch\nscreen\ntap UIMain/StepR\nscreen\n"
				+ "tap UIMain/StepL\nscreen\nhold UIMain/Touch\nscreen\nhold UIMain/Touch\nscreen\nhold UIMain/Touch\nscreen\nhold UIMain/Touch\n";
			using (TwoPlayers players = new TwoPlayers())
			{
				string[] logs = players.Play("Akane", walk + TwoPlayers.Screens(12), "Botan", TwoPlayers.Screens(10));
				string battle = logs[0].Substring(logs[0].LastIndexOf("tap UIMain/StepL"));
				Assert.Contains("  label Akane\n", battle.Substring(battle.IndexOf("screen: BattleMain")));
			}
		}
	}
}
