using System.Linq;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The title's terms and name input for a new player, through the start against the server stand-in.
	/// </summary>
	public class TitleTests
	{
		/// <summary>The terms dialog's button shows the terms that the CDN serves.</summary>
		[Fact]
		public void TheTermsShowTheirText()
		{
			using (LocalGame game = new LocalGame())
				Assert.Contains("  label Terms of service text.\n", game.Start(LocalGame.NewDataFolder(), "tap StartButton\ntap TermButton\nscreen\nquit\n"));
		}

		/// <summary>Two new players each tap the name input's Random twice: their names differ.</summary>
		[Fact]
		public void NewPlayersGetDifferentRandomNames()
		{
			using (LocalGame game = new LocalGame())
			{
				string taps = "tap StartButton\ntap YesButton\ntap Random\nscreen\ntap Random\nscreen\nquit\n";
				string[] names = new[] { game.Start(LocalGame.NewDataFolder(), taps), game.Start(LocalGame.NewDataFolder(), taps) }
					.SelectMany(log => log.Split("screen: ").Where(x => x.Contains("UINameInput/SignUp")))
					.Select(x => x.Split('\n').Last(line => line.StartsWith("  label "))).ToArray();
				Assert.Equal(4, names.Length);
				Assert.True(names.Distinct().Count() > 1, string.Join(", ", names));
			}
		}
	}
}
