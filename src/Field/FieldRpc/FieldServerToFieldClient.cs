/*
 * Decodes packets arriving at the client into deferred handler calls, and encodes client-bound
 * calls into packets. Parse reads a four-byte packed header, picks the payload reader by its
 * method id, and returns an RpcAction whose Dispatch invokes the matching On* delegate later, so
 * decoding and handling can happen at different times. Each sending method hands the writer
 * delegate a callback that writes a header with its own method number and a fresh packet id, then
 * the payload. The writer decides which stream that callback gets.
 */
using System;
using System.IO;
using System.Threading;
using Chat;
using Chat.RpcDefine;

namespace Field.FieldRpc
{
    /// <summary>
    /// Pairs a decoded header with a closure over the arguments already read; nothing runs until
    /// Dispatch is called.
    /// </summary>
    public class RpcAction
    {
        public readonly PacketHeader Header;
        public readonly MethodId MethodId;
        public readonly Action Dispatch;

        public RpcAction(PacketHeader header, MethodId methodId, Action dispatch)
        {
            this.Header = header;
            this.MethodId = methodId;
            this.Dispatch = dispatch;
        }
    }

    /// <summary>
    /// ゲームサーバーからゲームクライアントに対するRPC
    /// </summary>
    public class FieldServerToFieldClient : ChatServer
    { 
        public PacketHeader Header;
        
        /// <summary>
        /// Shared counter for outgoing packet ids; it starts at 0, so the first packet sent carries
        /// 1 and the next carries 2.
        /// </summary>
        private int packetId = 0;
        /// <summary>
        /// Receives one serialisation callback per outgoing packet and supplies the stream it
        /// writes to; SetWriter can replace it.
        /// </summary>
        private Action<Action<Stream>> writer;

        public Action<long> OnChatList;
        public Action<string> OnChatSend;
        public Action<MultiplayAuthRequest> OnMultiplayAuth;
        public Action<int> OnMultiplayFieldEncount;
        public Action<MultiplayFieldPlayerInfo> OnMultiplayFieldPlayerMove;
        public Action OnMultiplayFinish;

        public FieldServerToFieldClient(Action<Action<Stream>> writer)
        {
            this.writer = writer;
        }

        public void SetWriter(Action<Action<Stream>> writer)
        {
            this.writer = writer;
        }

        /// <summary>
        /// ストリームの最初から最後までを種類に分けて直列化された情報をデシリアライズする
        /// </summary>
        /// <param name="reader">ストリーム</param>
        /// <returns></returns>
        public RpcAction Parse(Stream reader)
        {
            // At least four bytes must remain for the header int; a shorter stream throws before
            // anything is read.
            if (reader.Length - reader.Position < 4) { throw new InvalidOperationException("stream have not enough length"); }
            var rdr = new Reader(reader);
            var header = PacketHeader.Unpack(rdr.ReadInt32());
            // Any id outside the listed cases falls to default, which throws and names the id.
            var methodId = (MethodId) header.MethodId;
            switch(methodId)
            {
            case MethodId.ChatList:
                // Arguments are read before the handler null check, so a missing handler still
                // consumes the payload before throwing. Each case captures its own local, so the
                // closure uses the value read now.
                long id = rdr.ReadInt64();
                if (OnChatList == null) { throw new InvalidOperationException("OnChatList is null"); }
                return new RpcAction(header, methodId, () => OnChatList(id));
            case MethodId.ChatSend:
                string message = rdr.ReadString();
                if (OnChatSend == null) { throw new InvalidOperationException("OnChatSend is null"); }
                return new RpcAction(header, methodId, () => OnChatSend(message));
            case MethodId.MultiplayAuth:
                var info = rdr.ReadMultiplayAuthRequest();
                if (OnMultiplayAuth == null) { throw new InvalidOperationException("OnMultiplayAuth is null"); }
                return new RpcAction(header, methodId, () => OnMultiplayAuth(info));
            case MethodId.MultiplayFieldEncount:
                int enemyPartyId = rdr.ReadInt32();
                if (OnMultiplayFieldEncount == null) { throw new InvalidOperationException("OnMultiplayFieldEncount is null"); }
                return new RpcAction(header, methodId, () => OnMultiplayFieldEncount(enemyPartyId));
            case MethodId.MultiplayFieldPlayerMove:
                var info1 = rdr.ReadMultiplayFieldPlayerInfo();
                if (OnMultiplayFieldPlayerMove == null) { throw new InvalidOperationException("OnMultiplayFieldPlayerMove is null"); }
                return new RpcAction(header, methodId, () => OnMultiplayFieldPlayerMove(info1));
            // MultiplayFinish carries no payload; only the header is read.
            case MethodId.MultiplayFinish:
                if (OnMultiplayFinish == null) { throw new InvalidOperationException("OnMultiplayFinish is null"); }
                return new RpcAction(header, methodId, () => OnMultiplayFinish());
            default:
                throw new InvalidOperationException("invalid methodId. id=" + methodId);
            }
        }
        
        public void Maintenance(string message)
        {
            // The id is taken inside the lambda, so it is assigned when the writer actually runs
            // the callback.
            this.writer(m =>
            {
                var wtr = new Writer(m);
                // Interlocked.Increment gives each packet a distinct id even when several threads
                // send at once. The second argument to Pack is this method's number, 7; the other
                // senders use 8 to 12.
                wtr.Write(PacketHeader.Pack(false, 7, Interlocked.Increment(ref this.packetId)));
                wtr.Write(message);
            });
        }
        
        /// <summary>
        /// チャットメッセージを送信する
        /// </summary>
        /// <param name="message"></param>
        public void ChatNotify(ChatMessage[] message)
        {
            this.writer(m =>
            {
                var wtr = new Writer(m);
                wtr.Write(PacketHeader.Pack(false, 8, Interlocked.Increment(ref this.packetId)));
                wtr.Write(message);
            });
        }
        
        public void MultiplayAuthResult(MultiplayAuthResult result)
        {
            this.writer(m =>
            {
                var wtr = new Writer(m);
                wtr.Write(PacketHeader.Pack(false, 9, Interlocked.Increment(ref this.packetId)));
                wtr.Write(result);
            });
        }
        
        public void MultiplayFieldPlayerLoginRutine(MultiplayFieldPlayerLogin[] logins)
        {
            this.writer(m =>
            {
                var wtr = new Writer(m);
                wtr.Write(PacketHeader.Pack(false, 10, Interlocked.Increment(ref this.packetId)));
                wtr.Write(logins);
            });
        }
        
        public void MultiplayFieldRutine(MultiplayField fields)
        {
            this.writer(m =>
            {
                var wtr = new Writer(m);
                wtr.Write(PacketHeader.Pack(false, 11, Interlocked.Increment(ref this.packetId)));
                wtr.Write(fields);
            });
        }

        public void MultiplayTimeout()
        {
            this.writer(m =>
            {
                var wtr = new Writer(m);
                // No payload follows the header for a timeout.
                wtr.Write(PacketHeader.Pack(false, 12, Interlocked.Increment(ref this.packetId)));
            });
        }
    }
}
