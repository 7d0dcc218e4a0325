/*
 * Encodes outgoing battle and chat calls into packets and decodes incoming server packets into
 * deferred handler calls. Each send method hands the injected writer a callback. That callback
 * writes a header packed from a false flag, the call's MethodId and a fresh packet id, then the
 * arguments in parameter order. Parse goes the other way: it unpacks the header, reads that
 * method's payload and wraps the matching On* handler in an RpcAction for the caller to run later.
 * Each On* handler must be assigned before a packet for it arrives, or Parse throws.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;

namespace Battle.BattleRpc
{
    public class BattleClientToBattleServer : Chat.RpcDefine.ChatClient
    {
        public PacketHeader Header;
        /// <summary>
        /// Last packet id used, shared by every send method and advanced with Interlocked.Increment
        /// so concurrent sends get distinct ids. It starts at 0, so the first packet carries id 1,
        /// and after int.MaxValue the next id wraps to int.MinValue.
        /// </summary>
        int packetId = 0;

        /// <summary>
        /// Transport hook that receives a callback serializing one packet into a stream. The writer
        /// owns the stream and decides when and where the bytes go; send methods only invoke it.
        /// </summary>
        System.Action<System.Action<System.IO.Stream>> writer;

        public BattleClientToBattleServer(System.Action<System.Action<System.IO.Stream>> writer)
        {
            this.writer = writer;
        }

        /// <summary>
        /// Later sends use the new writer, while packetId keeps counting from its current value, so
        /// ids don't restart.
        /// </summary>
        public void SetWriter(System.Action<System.Action<System.IO.Stream>> writer)
        {
            this.writer = writer;
        }

        /// <summary>
        /// Decodes one packet from the stream's current position; reading Length and Position
        /// requires a seekable stream. The payload is read before the handler check, so even when
        /// Parse throws for a missing handler, the stream has already moved past that packet.
        /// </summary>
        public RpcAction Parse(System.IO.Stream reader)
        {
            // Only the 4-byte header length is checked here. For example, Length 10 with Position
            // 8 leaves 2 bytes and throws; payload length is not checked at this point.
            if (reader.Length - reader.Position < 4) { throw new InvalidOperationException("stream have not enough length"); }

            var r = new Reader(reader);
            var h = PacketHeader.Unpack(r.ReadInt32());
            // The raw int is cast without validation. Ids with no case, including those this class
            // only sends, such as ChatList, fall through to default.
            var id = (MethodId)h.MethodId;
            switch (id)
            {
                case MethodId.Maintenance:
                    {
                        var message = r.ReadString();
                        if (OnMaintenance == null) { throw new InvalidOperationException("OnMaintenance is null"); }
                        // The lambda captures the payload that was already read, but it reads the
                        // handler field when it runs. A handler replaced between Parse and
                        // invocation is therefore the one that gets called.
                        return new RpcAction(h, id, () => OnMaintenance(message));
                    }
                case MethodId.ChatNotify:
                    {
                        var message = r.ReadChatMessageArray();
                        if (OnChatNotify == null) { throw new InvalidOperationException("OnChatNotify is null"); }
                        return new RpcAction(h, id, () => OnChatNotify(message));
                    }
                case MethodId.MultiplayBattleAssign:
                    {
                        // Read order must match the server's write order: first the login array,
                        // then the int array of logouts.
                        var logins = r.ReadMultiplayBattlePlayerLoginArray();
                        var logouts = r.ReadInt32Array();
                        if (OnMultiplayBattleAssign == null) { throw new InvalidOperationException("OnMultiplayBattleAssign is null"); }
                        return new RpcAction(h, id, () => OnMultiplayBattleAssign(logins, logouts));
                    }
                case MethodId.MultiplayBattleEncountFailuare:
                    {
                        if (OnMultiplayBattleEncountFailuare == null) { throw new InvalidOperationException("OnMultiplayBattleEncountFailuare is null"); }
                        return new RpcAction(h, id, () => OnMultiplayBattleEncountFailuare());
                    }
                case MethodId.MultiplayBattleExitBattle:
                    {
                        var reward = r.ReadMultiplayBattleRewardList();
                        if (OnMultiplayBattleExitBattle == null) { throw new InvalidOperationException("OnMultiplayBattleExitBattle is null"); }
                        return new RpcAction(h, id, () => OnMultiplayBattleExitBattle(reward));
                    }
                case MethodId.MultiplayBattleExitBattleEscape:
                    {
                        var val = r.ReadInt32();
                        if (OnMultiplayBattleExitBattleEscape == null) { throw new InvalidOperationException("OnMultiplayBattleExitBattleEscape is null"); }
                        return new RpcAction(h, id, () => OnMultiplayBattleExitBattleEscape(val));
                    }
                case MethodId.MultiplayBattleExitBattleLose:
                    {
                        var val = r.ReadInt32();
                        if (OnMultiplayBattleExitBattleLose == null) { throw new InvalidOperationException("OnMultiplayBattleExitBattleLose is null"); }
                        return new RpcAction(h, id, () => OnMultiplayBattleExitBattleLose(val));
                    }
                case MethodId.MultiplayBattleQueue:
                    {
                        var Queue = r.ReadMultiplayBattleQueueArray();
                        if (OnMultiplayBattleQueue == null) { throw new InvalidOperationException("OnMultiplayBattleQueue is null"); }
                        return new RpcAction(h, id, () => OnMultiplayBattleQueue(Queue));
                    }
                case MethodId.MultiplayBattleStartResponse:
                    {
                        var startInfo = r.ReadMultiplayBattleStartInfo();
                        if (OnMultiplayBattleStartResponse == null) { throw new InvalidOperationException("OnMultiplayBattleStartResponse is null"); }
                        return new RpcAction(h, id, () => OnMultiplayBattleStartResponse(startInfo));
                    }
                default:
                    // An id that is not a defined enum member prints as its number in this
                    // message.
                    throw new InvalidOperationException("invalid methodId. id=" + id);
            }
        }

        /// <summary>
        /// Every send method has this shape: header first, then the arguments in declaration order,
        /// which the receiving side must read in the same order.
        /// </summary>
        public void ChatList(Int64 id)
        {
            this.writer(m =>
            {
                var w = new Writer(m);
                // The id is taken inside the callback, so one is consumed only if the writer
                // actually runs the callback.
                w.Write(PacketHeader.Pack(false, (int)MethodId.ChatList, Interlocked.Increment(ref this.packetId)));
                w.Write(id);
            });
        }

        public void ChatSend(string message)
        {
            this.writer(m =>
            {
                var w = new Writer(m);
                w.Write(PacketHeader.Pack(false, (int)MethodId.ChatSend, Interlocked.Increment(ref this.packetId)));
                w.Write(message);
            });
        }

        public void MultiplayBattleAssignTarget(byte target)
        {
            this.writer(m =>
            {
                var w = new Writer(m);
                w.Write(PacketHeader.Pack(false, (int)MethodId.MultiplayBattleAssignTarget, Interlocked.Increment(ref this.packetId)));
                w.Write(target);
            });
        }

        /// <summary>
        /// Header-only packet; this call carries no arguments.
        /// </summary>
        public void MultiplayBattleEscape()
        {
            this.writer(m =>
            {
                var w = new Writer(m);
                w.Write(PacketHeader.Pack(false, (int)MethodId.MultiplayBattleEscape, Interlocked.Increment(ref this.packetId)));
            });
        }

        public void MultiplayBattleExecSamuraiCommandOverallForAlly(ushort command, MultiplayBattleActionInfo info)
        {
            this.writer(m =>
            {
                var w = new Writer(m);
                w.Write(PacketHeader.Pack(false, (int)MethodId.MultiplayBattleExecSamuraiCommandOverallForAlly, Interlocked.Increment(ref this.packetId)));
                w.Write(command);
                w.Write(info);
            });
        }

        public void MultiplayBattleExecSamuraiCommandOverallForEnemy(ushort command, MultiplayBattleActionInfo info)
        {
            this.writer(m =>
            {
                var w = new Writer(m);
                w.Write(PacketHeader.Pack(false, (int)MethodId.MultiplayBattleExecSamuraiCommandOverallForEnemy, Interlocked.Increment(ref this.packetId)));
                w.Write(command);
                w.Write(info);
            });
        }

        /// <summary>
        /// Here target is an int, but in the enemy variant it is a byte. A different Writer.Write
        /// overload therefore handles it in each case, and the server must expect the matching
        /// type.
        /// </summary>
        public void MultiplayBattleExecSamuraiCommandSimpleForAlly(ushort command, int target, MultiplayBattleActionInfo info)
        {
            this.writer(m =>
            {
                var w = new Writer(m);
                w.Write(PacketHeader.Pack(false, (int)MethodId.MultiplayBattleExecSamuraiCommandSimpleForAlly, Interlocked.Increment(ref this.packetId)));
                w.Write(command);
                w.Write(target);
                w.Write(info);
            });
        }

        public void MultiplayBattleExecSamuraiCommandSimpleForEnemy(ushort command, byte target, MultiplayBattleActionInfo info)
        {
            this.writer(m =>
            {
                var w = new Writer(m);
                w.Write(PacketHeader.Pack(false, (int)MethodId.MultiplayBattleExecSamuraiCommandSimpleForEnemy, Interlocked.Increment(ref this.packetId)));
                w.Write(command);
                w.Write(target);
                w.Write(info);
            });
        }

        public void MultiplayBattleItemUse(int itemCategory, uint itemId)
        {
            this.writer(m =>
            {
                var w = new Writer(m);
                w.Write(PacketHeader.Pack(false, (int)MethodId.MultiplayBattleItemUse, Interlocked.Increment(ref this.packetId)));
                w.Write(itemCategory);
                w.Write(itemId);
            });
        }

        public void MultiplayContinue(bool isContinue)
        {
            this.writer(m =>
            {
                var w = new Writer(m);
                w.Write(PacketHeader.Pack(false, (int)MethodId.MultiplayContinue, Interlocked.Increment(ref this.packetId)));
                w.Write(isContinue);
            });
        }

        public void MultiplayFieldEncount(MultiplayBattleAuthRequest request)
        {
            this.writer(m =>
            {
                var w = new Writer(m);
                w.Write(PacketHeader.Pack(false, (int)MethodId.MultiplayFieldEncount, Interlocked.Increment(ref this.packetId)));
                // The whole request goes through the Writer.Write overload for
                // MultiplayBattleAuthRequest, as a single value after the header.
                w.Write(request);
            });
        }

        public System.Action OnMultiplayReauthFailure;
        /// <summary>
        /// Handlers for server pushes. Parse checks the one matching the packet's MethodId and
        /// throws if it is null.
        /// </summary>
        public System.Action<string> OnMaintenance;
        public System.Action<Chat.RpcDefine.ChatMessage[]> OnChatNotify;
        public System.Action<MultiplayBattlePlayerLogin[], int[]> OnMultiplayBattleAssign;
        public System.Action OnMultiplayBattleEncountFailuare;
        public System.Action<MultiplayBattleRewardList> OnMultiplayBattleExitBattle;
        public System.Action<int> OnMultiplayBattleExitBattleEscape;
        public System.Action<int> OnMultiplayBattleExitBattleLose;
        public System.Action<MultiplayBattleQueue[]> OnMultiplayBattleQueue;
        public System.Action<MultiplayBattleStartInfo> OnMultiplayBattleStartResponse;
    }
}
