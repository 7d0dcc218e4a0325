/*
 * Holds one chat message's fields: Id, KunoichiId, Message, DisplayName, PlayerId and DateTime,
 * with no behavior.
 */
using System;
using Online.RPC;

namespace Chat.RpcDefine
{
  /// <summary>
  /// RPC定義
  /// </summary>
  public class ChatMessage
  {
    public long Id;
    public int KunoichiId;
    public string Message;
    public string DisplayName;
    public string PlayerId;
    public DateTime DateTime;
  }
}
