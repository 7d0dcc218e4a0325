using System;
using System.Linq;
using Chat.RpcDefine;
using Samurai.App.Common;
using Samurai.Network;
using Xunit;

namespace Samurai.Tests
{
	/// <summary>
	/// The chat of the multiplayer field, as the game joins it: logged in through
	/// cMultiplayFieldController, the field's chat logic handed to cChatManager, history asked for
	/// and posts sent, against a field server on this machine.
	/// </summary>
	public class ChatTests
	{
		static ChatMessage Message(long id, string text)
		{
			return new ChatMessage { Id = id, KunoichiId = 2, Message = text, DisplayName = "Ann", PlayerId = "P1", DateTime = new DateTime(2020, 1, 1, 0, 0, (int)id, DateTimeKind.Utc) };
		}

		[Fact]
		public void HistoryAndOwnPostAreHeldOnceEachInOrder()
		{
			using (FieldServer server = new FieldServer())
			{
				server.OnChatList = (rpc, id) => rpc.ChatNotify(new[] { Message(1, "おはよう"), Message(2, "行こう") });
				server.OnChatSend = (rpc, text) => rpc.ChatNotify(new[] { Message(2, "行こう"), Message(3, text) });
				RpcClient.Define.MultiplayAuthResult result;
				cMultiplayFieldController field = MultiplayTests.Login(server, out result);
				field.RequestChatList(0L);
				new cChatManager().SetupChat(field.ChatLogic());
				MultiplayTests.StepUntil(() => field.ChatLogic().isPrevLogGet);

				field.ChatLogic().Send("こんにちは");
				MultiplayTests.StepUntil(() => field.ChatLogic().Messages().Length >= 3);

				Assert.Equal(new[] { "chat list 0", "chat こんにちは" }, server.Requests.Skip(1));
				ChatMessage[] messages = field.ChatLogic().Messages();
				Assert.Equal(new[] { "おはよう", "行こう", "こんにちは" }, messages.Select(x => x.Message));
				Assert.Equal("Ann", messages[2].DisplayName);
				Assert.Equal(new DateTime(2020, 1, 1, 0, 0, 3, DateTimeKind.Utc), messages[2].DateTime);
				field.TcpClose();
			}
		}
	}
}
