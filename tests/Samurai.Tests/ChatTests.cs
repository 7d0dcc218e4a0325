using System;
using System.Linq;
using Chat.RpcDefine;
using Samurai.Network;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The chat of the multiplayer field, as the game joins it: posts sent through the field link
	/// that cMultiplayFieldController opened to the stand-in's field server, and shown to the other
	/// player of the room.
	/// </summary>
	public class ChatTests
	{
		[Fact]
		public void PostReachesTheOtherPlayerOfTheRoomAndTheHistory()
		{
			using (LocalMultiplay multi = new LocalMultiplay())
			{
				RpcClient.Define.MultiplayAuthResult result;
				cMultiplayFieldController ann = MultiplayTests.Login(multi, multi.Begin("Ann", 0), 0, out result);
				FieldRpcClient bob = MultiplayTests.Join(multi, multi.Begin("Bob", 0), 0);

				ann.ChatLogic().Send("こんにちは");
				MultiplayTests.StepUntil(() => bob.Chat.Messages().Length == 1, bob.Update);
				ChatMessage message = bob.Chat.Messages()[0];
				Assert.Equal("こんにちは", message.Message);
				Assert.Equal("Ann", message.DisplayName);
				Assert.Equal(ann.playerId, message.PlayerId);

				bob.Rpc.ChatList(0L);
				ann.RequestChatList(0L);
				MultiplayTests.StepUntil(() => ann.ChatLogic().isPrevLogGet);
				Assert.Equal(new[] { "こんにちは" }, ann.ChatLogic().Messages().Select(x => x.Message));
				bob.Dispose();
				ann.TcpClose();
			}
		}
	}
}
