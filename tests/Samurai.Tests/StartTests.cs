using GameServer;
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
		/// Taps from the title through the terms and the name input reach the sign-up.
		/// </summary>
		[Fact]
		public void TapsGoFromTheTitleThroughTheTermsAndTheNameInputToTheSignUp()
		{
			using (LocalGame game = new LocalGame())
			{
				string log = game.Start(LocalGame.NewDataFolder(), "screen\ntap StartButton\ntap YesButton\ntap Random\ntap SignUp\nquit\n");
				Assert.Contains("button UIMain/StartButton", log);
				lock (game.paths)
					Assert.Contains("api/v1/player/signup", game.paths);
			}
		}
	}
}
