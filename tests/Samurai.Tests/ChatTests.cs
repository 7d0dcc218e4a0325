using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The multiplayer field and its chat: the players of a room see each other's name on the field,
	/// and a line posted through the field's chat input shows on the other player's screen, in the
	/// chat log, with the poster's name, and in the chat log panel that the chat button opens, with the poster's name and time.
	/// </summary>
	public class ChatTests
	{
		/// <summary>In the field each looks at the screen for a while, the first one longer, and posts between; the second then opens the chat log.</summary>
		[Fact]
		public void PlayersOfARoomSeeEachOthersNameAndPostsOnTheField()
		{
			using (TwoPlayers players = new TwoPlayers())
			{
				string[] logs = players.Play("Akane", TwoPlayers.Screens(20) + "tap UIChat3Buttons/InputButton\ntype hello from Akane\n" + TwoPlayers.Screens(50),
					"Botan", TwoPlayers.Screens(40) + "tap UIChat3Buttons/ChatButton\nscreen\n");
				Assert.Contains("  label Botan\n", logs[0].Substring(logs[0].IndexOf("scene: FieldMain")));
				Assert.Contains("  label Akane\n", logs[1].Substring(logs[1].IndexOf("scene: FieldMain")));
				Assert.Contains("  label Akane: hello from Akane\n", logs[1]);
				Assert.Matches("  label hello from Akane\n  label Akane\n  label \\d+:\\d\\d\n", logs[1].Substring(logs[1].LastIndexOf("tap UIChat3Buttons/ChatButton")));
			}
		}
	}
}
