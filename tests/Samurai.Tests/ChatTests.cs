using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The chat of the multiplayer field: a line posted through the field's chat input shows on the
	/// other player's screen, in the chat log, with the poster's name.
	/// </summary>
	public class ChatTests
	{
		[Fact]
		public void PostShowsOnTheOtherPlayersScreen()
		{
			using (TwoPlayers players = new TwoPlayers())
			{
				string[] logs = players.Play("Akane", TwoPlayers.Screens(20) + "tap UIChat3Buttons/InputButton\ntype hello from Akane\nscreen\n",
					"Botan", TwoPlayers.Screens(40));
				Assert.Contains("  label Akane: hello from Akane\n", logs[1]);
			}
		}
	}
}
