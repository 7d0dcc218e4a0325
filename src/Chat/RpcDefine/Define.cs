/*
 * ChatClient declares sending a message and listing messages by id, and ChatServer declares
 * receiving an array of ChatMessage.
 */
using RpcClient;
using RpcClient.Define;

namespace Chat.RpcDefine
{

  // =========================================================
  public interface ChatClient
  {
    void ChatSend(string message);

    void ChatList(long id);

  }
  // =========================================================
  public interface ChatServer
  {
    void ChatNotify(ChatMessage[] message);

  }

}
