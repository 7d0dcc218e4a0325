/*
 * Turns typed calls into RPC messages and decodes messages pushed by the server. Outgoing calls
 * pass a MethodId and a writer lambda to the base sendRequest; calls that expect a reply also pass
 * a reader lambda and a timeout, and get back a RequestResult. For incoming messages,
 * parseInBackground switches on the header's MethodId, decodes the payload, and returns an Action
 * that calls the matching public delegate, or null when there is nothing to run. CheckStat and
 * TypeTestServer need a reply: their Action calls a Func handler and sends its result with
 * sendResponse, reusing the incoming header. Connection resets reported by the base class are
 * passed on to OnResetByPeerException.
 */
using System;
using RpcClient.Define;
using RpcClient;

namespace RpcClient {
/// <summary>
/// Handlers are public delegate fields, not events, so assigning one replaces any earlier handler
/// and a handler can be cleared by setting it to null.
/// </summary>
public class Client : ClientBase {

    /// <summary>
    /// Gets the client itself as well as the exception, so one handler shared by several Client
    /// instances can tell which connection was reset.
    /// </summary>
    public Action<Exception, Client> OnResetByPeerException;
    public Action OnChatMaintenanceNotify;
    public Action<ChatType, string, string, ChatTalk> OnChatNotifyMessage;
    /// <summary>
    /// Unlike the Action handlers, this one's return value is written back to the server; if it is
    /// null, a CheckStat message produces no Action, so no response is sent.
    /// </summary>
    public Func<string, ClientStatistics> OnCheckStat;
    public Action<MultiplayBattlePlayerLogin[], int[]> OnMultiplayBattleAssign;
    public Action<MultiplayBattleRewardList> OnMultiplayBattleExitBattle;
    public Action<int> OnMultiplayBattleExitBattleEscape;
    public Action<DjangoStatusCode> OnMultiplayBattleExitBattleLose;
    public Action<MultiplayBattleQueue[]> OnMultiplayBattleQueue;
    public Action<int> OnMultiplayBattleShowContinue;
    public Action<MultiplayFieldPlayerLogin[]> OnMultiplayFieldPlayerLoginRutine;
    public Action<MultiplayResult> OnMultiplayFieldResult;
    public Action<MultiplayField> OnMultiplayFieldRutine;
    public Action<string> OnNotifyMessage;
    /// <summary>
    /// Like OnCheckStat, the returned SupportedType is sent back as the reply; with no handler set,
    /// the server's TypeTestServer request is not answered.
    /// </summary>
    public Func<SupportedType, SupportedType> OnTypeTestServer;
    /// <summary>
    /// Static, so it is shared by every Client instance, and changing it affects all later calls
    /// that pass a timeout of 0.
    /// </summary>
    public static int DefaultRequestTimeout = 3000;
    public RequestResult<ChatAuthResponse> ChatAuth(ChatAuthRequest request, int millsecondsTimeout = 0)
    {
        // 0 means use the default: a call with the default argument waits DefaultRequestTimeout,
        // 3000 ms unless it has been changed. Any non-zero value, including a negative one, is
        // passed through unchanged.
        millsecondsTimeout = millsecondsTimeout != 0 ? millsecondsTimeout : DefaultRequestTimeout;
        // The writer lambda serializes the request into the outgoing buffer, and the reader lambda
        // decodes the reply stream into the result type.
        return sendRequest<ChatAuthResponse>(MethodId.ChatAuth, (buf) => { buf.WriteChatAuthRequest(request); }, (s) => { return s.ReadChatAuthResponse(); }, millsecondsTimeout);
    }
    #region --- Client to Server ---
    /// <summary>
    /// Fire-and-forget: the overload without a reader returns nothing and takes no timeout. Fields
    /// must be written in the order the server reads them.
    /// </summary>
    public void ChatDirectMessage(ChatType type, string mulitRoomId, string clientId, string targetId, ChatTalk message)
    {
        sendRequest(MethodId.ChatDirectMessage, (buf) => {
            buf.WriteChatType(type);
            buf.WriteString(mulitRoomId);
            buf.WriteString(clientId);
            buf.WriteString(targetId);
            buf.WriteChatTalk(message);
        });
    }
    /// <summary>
    /// Writes the same three fields as ChatJoinRoom, in the same order; only the MethodId tells the
    /// two apart.
    /// </summary>
    public void ChatExitRoom(ChatType type, string roomId, string clientId)
    {
        sendRequest(MethodId.ChatExitRoom, (buf) => {
            buf.WriteChatType(type);
            buf.WriteString(roomId);
            buf.WriteString(clientId);
        });
    }
    /// <summary>
    /// Four fields are written in the order type, multiRoomId, roomId, clientId, and the reply is
    /// decoded as a ChatRoom.
    /// </summary>
    public RequestResult<ChatRoom> ChatGetOrCreateRoom(ChatType type, string multiRoomId, string roomId, string clientId, int millsecondsTimeout = 0)
    {
        millsecondsTimeout = millsecondsTimeout != 0 ? millsecondsTimeout : DefaultRequestTimeout;
        return sendRequest<ChatRoom>(MethodId.ChatGetOrCreateRoom, (buf) => { buf.WriteChatType(type); buf.WriteString(multiRoomId); buf.WriteString(roomId); buf.WriteString(clientId); }, (s) => { return s.ReadChatRoom(); }, millsecondsTimeout);
    }
    public void ChatJoinRoom(ChatType type, string roomId, string clientId)
    {
        sendRequest(MethodId.ChatJoinRoom, (buf) => {
            buf.WriteChatType(type);
            buf.WriteString(roomId);
            buf.WriteString(clientId);
        });
    }
    public void ChatSendMessage(ChatType type, string roomId, string clientId, ChatTalk message)
    {
        sendRequest(MethodId.ChatSendMessage, (buf) => {
            buf.WriteChatType(type);
            buf.WriteString(roomId);
            buf.WriteString(clientId);
            buf.WriteChatTalk(message);
        });
    }
    /// <summary>
    /// The whole log array goes out in one message through a single array writer, not one message
    /// per entry.
    /// </summary>
    public void DebugSendLog(DebugSendLog[] logs)
    {
        sendRequest(MethodId.DebugSendLog, (buf) => { buf.WriteDebugSendLogArray(logs); });
    }
    public RequestResult<MultiplayAuthResult> MultiplayAuth(MultiplayAuthRequest info, int millsecondsTimeout = 0)
    {
        millsecondsTimeout = millsecondsTimeout != 0 ? millsecondsTimeout : DefaultRequestTimeout;
        return sendRequest<MultiplayAuthResult>(MethodId.MultiplayAuth, (buf) => { buf.WriteMultiplayAuthRequest(info); }, (s) => { return s.ReadMultiplayAuthResult(); }, millsecondsTimeout);
    }
    /// <summary>
    /// The target goes on the wire as one byte, so only values 0 to 255 can be sent.
    /// </summary>
    public void MultiplayBattleAssignTarget(byte target)
    {
        sendRequest(MethodId.MultiplayBattleAssignTarget, (buf) => { buf.WriteByte(target); });
    }
    /// <summary>
    /// The request carries one boolean, and the reply is decoded as an ItemUseStatusCode, the same
    /// type the item-use calls return.
    /// </summary>
    public RequestResult<ItemUseStatusCode> MultiplayBattleContinue(bool is_continue, int millsecondsTimeout = 0)
    {
        millsecondsTimeout = millsecondsTimeout != 0 ? millsecondsTimeout : DefaultRequestTimeout;
        return sendRequest<ItemUseStatusCode>(MethodId.MultiplayBattleContinue, (buf) => { buf.WriteBoolean(is_continue); }, (s) => { return s.ReadItemUseStatusCode(); }, millsecondsTimeout);
    }
    /// <summary>
    /// The empty writer lambda sends a message with no payload; the MethodId alone identifies the
    /// request.
    /// </summary>
    public void MultiplayBattleEscape()
    {
        sendRequest(MethodId.MultiplayBattleEscape, (buf) => {  });
    }
    public void MultiplayBattleExecSamuraiCommandOverallForAlly(ushort command, MultiplayBattleActionInfo info)
    {
        sendRequest(MethodId.MultiplayBattleExecSamuraiCommandOverallForAlly, (buf) => {
            buf.WriteUInt16(command);
            buf.WriteMultiplayBattleActionInfo(info);
        });
    }
    public void MultiplayBattleExecSamuraiCommandOverallForEnemy(ushort command, MultiplayBattleActionInfo info)
    {
        sendRequest(MethodId.MultiplayBattleExecSamuraiCommandOverallForEnemy, (buf) => {
            buf.WriteUInt16(command);
            buf.WriteMultiplayBattleActionInfo(info);
        });
    }
    /// <summary>
    /// The ally variant writes the target as an Int32, while the enemy variant below writes a byte.
    /// The payloads differ in size, so the parameter types must match what the server reads for
    /// each MethodId.
    /// </summary>
    public void MultiplayBattleExecSamuraiCommandSimpleForAlly(ushort command, int target, MultiplayBattleActionInfo info)
    {
        sendRequest(MethodId.MultiplayBattleExecSamuraiCommandSimpleForAlly, (buf) => {
            buf.WriteUInt16(command);
            buf.WriteInt32(target);
            buf.WriteMultiplayBattleActionInfo(info);
        });
    }
    public void MultiplayBattleExecSamuraiCommandSimpleForEnemy(ushort command, byte target, MultiplayBattleActionInfo info)
    {
        sendRequest(MethodId.MultiplayBattleExecSamuraiCommandSimpleForEnemy, (buf) => {
            buf.WriteUInt16(command);
            buf.WriteByte(target);
            buf.WriteMultiplayBattleActionInfo(info);
        });
    }
    /// <summary>
    /// The category is written as a signed Int32 and the item id as an unsigned UInt32, in that
    /// order; MultiplayFieldItemUse uses the same layout with a different MethodId.
    /// </summary>
    public RequestResult<ItemUseStatusCode> MultiplayBattleItemUse(int itemCategory, uint itemId, int millsecondsTimeout = 0)
    {
        millsecondsTimeout = millsecondsTimeout != 0 ? millsecondsTimeout : DefaultRequestTimeout;
        return sendRequest<ItemUseStatusCode>(MethodId.MultiplayBattleItemUse, (buf) => { buf.WriteInt32(itemCategory); buf.WriteUInt32(itemId); }, (s) => { return s.ReadItemUseStatusCode(); }, millsecondsTimeout);
    }
    /// <summary>
    /// The request has no payload but still waits for a reply, so the call takes a timeout even
    /// though nothing is sent.
    /// </summary>
    public RequestResult<MultiplayBattleStartInfo> MultiplayBattleStart(int millsecondsTimeout = 0)
    {
        millsecondsTimeout = millsecondsTimeout != 0 ? millsecondsTimeout : DefaultRequestTimeout;
        return sendRequest<MultiplayBattleStartInfo>(MethodId.MultiplayBattleStart, (buf) => {  }, (s) => { return s.ReadMultiplayBattleStartInfo(); }, millsecondsTimeout);
    }
    public RequestResult<MultiplayFieldEnemyUnit> MultiplayFieldEncount(int Id, int millsecondsTimeout = 0)
    {
        millsecondsTimeout = millsecondsTimeout != 0 ? millsecondsTimeout : DefaultRequestTimeout;
        return sendRequest<MultiplayFieldEnemyUnit>(MethodId.MultiplayFieldEncount, (buf) => { buf.WriteInt32(Id); }, (s) => { return s.ReadMultiplayFieldEnemyUnit(); }, millsecondsTimeout);
    }
    public RequestResult<ItemUseStatusCode> MultiplayFieldItemUse(int itemCategory, uint itemId, int millsecondsTimeout = 0)
    {
        millsecondsTimeout = millsecondsTimeout != 0 ? millsecondsTimeout : DefaultRequestTimeout;
        return sendRequest<ItemUseStatusCode>(MethodId.MultiplayFieldItemUse, (buf) => { buf.WriteInt32(itemCategory); buf.WriteUInt32(itemId); }, (s) => { return s.ReadItemUseStatusCode(); }, millsecondsTimeout);
    }
    public void MultiplayFieldPlayerMove(MultiplayFieldPlayerInfo info)
    {
        sendRequest(MethodId.MultiplayFieldPlayerMove, (buf) => { buf.WriteMultiplayFieldPlayerInfo(info); });
    }
    /// <summary>
    /// The mode is sent as a single byte, and the reply is decoded as a DjangoStatusCode.
    /// </summary>
    public RequestResult<DjangoStatusCode> MultiplayFieldRetire(byte mode, int millsecondsTimeout = 0)
    {
        millsecondsTimeout = millsecondsTimeout != 0 ? millsecondsTimeout : DefaultRequestTimeout;
        return sendRequest<DjangoStatusCode>(MethodId.MultiplayFieldRetire, (buf) => { buf.WriteByte(mode); }, (s) => { return s.ReadDjangoStatusCode(); }, millsecondsTimeout);
    }
    public RequestResult<MultiplayFieldUnit> MultiplayFieldReturnFromBattle(int millsecondsTimeout = 0)
    {
        millsecondsTimeout = millsecondsTimeout != 0 ? millsecondsTimeout : DefaultRequestTimeout;
        return sendRequest<MultiplayFieldUnit>(MethodId.MultiplayFieldReturnFromBattle, (buf) => {  }, (s) => { return s.ReadMultiplayFieldUnit(); }, millsecondsTimeout);
    }
    /// <summary>
    /// Sends an empty request and waits for a MultiplayResumeResult. MultiplaySuspended below is
    /// the fire-and-forget counterpart with no reply.
    /// </summary>
    public RequestResult<MultiplayResumeResult> MultiplayResume(int millsecondsTimeout = 0)
    {
        millsecondsTimeout = millsecondsTimeout != 0 ? millsecondsTimeout : DefaultRequestTimeout;
        return sendRequest<MultiplayResumeResult>(MethodId.MultiplayResume, (buf) => {  }, (s) => { return s.ReadMultiplayResumeResult(); }, millsecondsTimeout);
    }
    public void MultiplaySuspended()
    {
        sendRequest(MethodId.MultiplaySuspended, (buf) => {  });
    }
    public RequestResult<SupportedType> TypeTestClient(SupportedType type, int millsecondsTimeout = 0)
    {
        millsecondsTimeout = millsecondsTimeout != 0 ? millsecondsTimeout : DefaultRequestTimeout;
        return sendRequest<SupportedType>(MethodId.TypeTestClient, (buf) => { buf.WriteSupportedType(type); }, (s) => { return s.ReadSupportedType(); }, millsecondsTimeout);
    }
    #endregion Client to Server
    /// <summary>
    /// In every case that has a payload, the fields are decoded into locals before the handler is
    /// checked, so the returned closure captures those values and does not read the stream later. A
    /// null return means there is nothing to run for this message.
    /// </summary>
    protected override Action parseInBackground(PacketHeader header, StreamExtention s) {
        switch (header.MethodId) {
			// This notification has no payload, so nothing is read from the stream.
			case MethodId.ChatMaintenanceNotify:
                if(OnChatMaintenanceNotify == null)
                    return null;
                return () => OnChatMaintenanceNotify();
			// Fields are read in the order type, room id, sender id, talk; reading them in any
			// other order would misparse the message.
			case MethodId.ChatNotifyMessage: {
                var type = s.ReadChatType();
                var roomId = s.ReadString();
                var sendClientId = s.ReadString();
                var message = s.ReadChatTalk();
                if(OnChatNotifyMessage == null)
                    return null;
                return () => OnChatNotifyMessage(type, roomId, sendClientId, message);
			}
			// The handler is called only when the returned Action runs, not while parsing, so the
			// statistics reflect the moment the Action executes.
			case MethodId.CheckStat: {
                var reason = s.ReadString();
                if(OnCheckStat == null)
                    return null;
                return () => {
                    // The incoming header is passed to sendResponse so the reply is tied to this
                    // request, and the payload is whatever OnCheckStat returns for the given
                    // reason.
                    sendResponse(header, (buf) => { buf.WriteClientStatistics(OnCheckStat(reason)); }); 
                };
			}
			// The logins array is read before the Int32 array, which the handler receives as its
			// second argument.
			case MethodId.MultiplayBattleAssign: {
                var logins = s.ReadMultiplayBattlePlayerLoginArray();
                var logouts = s.ReadInt32Array();
                if(OnMultiplayBattleAssign == null)
                    return null;
                return () => OnMultiplayBattleAssign(logins, logouts);
			}
			case MethodId.MultiplayBattleExitBattle: {
                var reward = s.ReadMultiplayBattleRewardList();
                if(OnMultiplayBattleExitBattle == null)
                    return null;
                return () => OnMultiplayBattleExitBattle(reward);
			}
			// The single Int32 read here is passed to the handler as it is, and
			// MultiplayBattleShowContinue below uses the same shape.
			case MethodId.MultiplayBattleExitBattleEscape: {
                var val = s.ReadInt32();
                if(OnMultiplayBattleExitBattleEscape == null)
                    return null;
                return () => OnMultiplayBattleExitBattleEscape(val);
			}
			case MethodId.MultiplayBattleExitBattleLose: {
                var code = s.ReadDjangoStatusCode();
                if(OnMultiplayBattleExitBattleLose == null)
                    return null;
                return () => OnMultiplayBattleExitBattleLose(code);
			}
			case MethodId.MultiplayBattleQueue: {
                var Queue = s.ReadMultiplayBattleQueueArray();
                if(OnMultiplayBattleQueue == null)
                    return null;
                return () => OnMultiplayBattleQueue(Queue);
			}
			case MethodId.MultiplayBattleShowContinue: {
                var val = s.ReadInt32();
                if(OnMultiplayBattleShowContinue == null)
                    return null;
                return () => OnMultiplayBattleShowContinue(val);
			}
			case MethodId.MultiplayFieldPlayerLoginRutine: {
                var logins = s.ReadMultiplayFieldPlayerLoginArray();
                if(OnMultiplayFieldPlayerLoginRutine == null)
                    return null;
                return () => OnMultiplayFieldPlayerLoginRutine(logins);
			}
			case MethodId.MultiplayFieldResult: {
                var result = s.ReadMultiplayResult();
                if(OnMultiplayFieldResult == null)
                    return null;
                return () => OnMultiplayFieldResult(result);
			}
			// Each routine update is decoded into one MultiplayField value and handed to the
			// handler when the Action runs.
			case MethodId.MultiplayFieldRutine: {
                var fields = s.ReadMultiplayField();
                if(OnMultiplayFieldRutine == null)
                    return null;
                return () => OnMultiplayFieldRutine(fields);
			}
			case MethodId.NotifyMessage: {
                var message = s.ReadString();
                if(OnNotifyMessage == null)
                    return null;
                return () => OnNotifyMessage(message);
			}
			// The decoded value goes to OnTypeTestServer, and the handler's return value is
			// written back as the reply under the same header.
			case MethodId.TypeTestServer: {
                var type = s.ReadSupportedType();
                if(OnTypeTestServer == null)
                    return null;
                return () => {
                    sendResponse(header, (buf) => { buf.WriteSupportedType(OnTypeTestServer(type)); }); 
                };
			}
		}
        // An unrecognized MethodId falls through to here without reading its payload, and no
        // Action is produced.
        return null;
    }

    /// <summary>
    /// If no handler is assigned, the reset exception is dropped here without any further effect.
    /// </summary>
    protected override void ResetByPeerException(Exception e)
    {
        if (OnResetByPeerException != null)
        {
            OnResetByPeerException(e, this);
        }
    }
}
}
