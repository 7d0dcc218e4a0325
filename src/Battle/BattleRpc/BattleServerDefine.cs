/*
 * Decodes incoming battle RPC packets into deferred handler calls and encodes outgoing server
 * messages through a caller-supplied stream writer. Parse reads a packed 32-bit header and
 * switches on its method id. It then reads that method's arguments from the same stream and wraps
 * the matching On* delegate in an RpcAction whose Dispatch runs it later. Each send method passes
 * a lambda to the writer delegate, and that lambda writes a header with a fixed method id and a
 * fresh id from the shared packetId counter, then the arguments. Handlers must be assigned before
 * Parse meets their method, and a writer must be set before any send.
 */
using System.IO;
using System.Threading;
using Chat.RpcDefine;
using System;
using System.Collections.Generic;

namespace Battle.BattleRpc
{
	/// <summary>
	/// Pairs the decoded header and method id with a closure that already holds the parsed
	/// arguments, so decoding and handling can happen at different times.
	/// </summary>
	public class RpcAction
	{
		public readonly PacketHeader Header;
		public readonly MethodId MethodId;
        /// <summary>
        /// Runs the registered handler with the arguments captured at parse time; nothing is
        /// handled until the caller invokes it.
        /// </summary>
        public readonly Action Dispatch;

        public RpcAction(PacketHeader header, MethodId methodId, Action dispatch)
		{
			Header = header;
			MethodId = methodId;
			Dispatch = dispatch;
		}
	}

	public class BattleServerToBattleClient : ChatServer
	{
		public PacketHeader Header;
		/// <summary>
		/// Shared by all send methods; Interlocked.Increment gives concurrent sends distinct ids,
		/// the first send getting 1 and the next 2, and it wraps to int.MinValue after
		/// int.MaxValue.
		/// </summary>
		private int packetId;

		/// <summary>
		/// Receives a callback that writes one message; whoever supplies this delegate chooses the
		/// stream and decides when the callback runs.
		/// </summary>
		private Action<Action<Stream>> writer;

		public void SetWriter(Action<Action<Stream>> writer)
		{
			this.writer = writer;
		}

        /// <summary>
        /// Handlers for incoming calls; Parse throws for a method whose handler is still null, so
        /// assign the ones this connection expects before parsing.
        /// </summary>
        public Action<long> OnChatList;
        public Action<string> OnChatSend;
        public Action<byte> OnMultiplayBattleAssignTarget;
        public Action OnMultiplayBattleEscape;
        public Action<ushort, MultiplayBattleActionInfo> OnMultiplayBattleExecSamuraiCommandOverallForAlly;
        public Action<ushort, MultiplayBattleActionInfo> OnMultiplayBattleExecSamuraiCommandOverallForEnemy;
        public Action<ushort, int, MultiplayBattleActionInfo> OnMultiplayBattleExecSamuraiCommandSimpleForAlly;
        public Action<ushort, byte, MultiplayBattleActionInfo> OnMultiplayBattleExecSamuraiCommandSimpleForEnemy;
        public Action<int, uint> OnMultiplayBattleItemUse;
        public Action<bool> OnMultiplayContinue;
        public Action<MultiplayBattleAuthRequest> OnMultiplayFieldEncount;

        public BattleServerToBattleClient(Action<Action<Stream>> writer)
		{
			this.writer = writer;
		}
		public RpcAction Parse(Stream reader)
		{
			// Needs a seekable stream because it reads Length and Position; four bytes covers only
			// the header, so Length 10 at Position 8 throws here, while a too-short argument
			// payload fails later inside the reads.
			if (reader.Length - reader.Position < 4)
			{
				throw new InvalidOperationException("stream have not enough length");
			}
			var br = new Reader(reader);
			// The header is one Int32, and the method id unpacked from it selects which argument
			// reads follow, so the sender's payload layout must match this switch exactly.
			var header = PacketHeader.Unpack(br.ReadInt32());
			var methodId = (MethodId)header.MethodId;
			switch (methodId)
			{
				case MethodId.ChatList:
					{
                        // Each case reads its arguments before checking its handler, so when the
                        // check throws the stream has already moved past them.
                        var id = br.ReadInt64();
						if (OnChatList == null)
						{
							throw new InvalidOperationException("OnChatList is null");
						}
						// The lambda reads the OnChatList field when Dispatch runs, not now, so a
						// handler replaced between Parse and Dispatch is the one that gets called.
						return new RpcAction( header, methodId, () =>
						{
							OnChatList(id);
						});
					}
				case MethodId.ChatSend:
					{
                        var message = br.ReadString();
						if (OnChatSend == null)
						{
							throw new InvalidOperationException("OnChatSend is null");
						}
						return new RpcAction( header, methodId, () =>
						{
							OnChatSend(message);
						});
					}
				case MethodId.MultiplayBattleAssignTarget:
					{
                        var target = br.ReadByte();
						if (OnMultiplayBattleAssignTarget == null)
						{
							throw new InvalidOperationException("OnMultiplayBattleAssignTarget is null");
						}
						return new RpcAction( header, methodId, () =>
						{
							OnMultiplayBattleAssignTarget(target);
						});
					}
				// Carries no arguments, so only the header is consumed from the stream.
				case MethodId.MultiplayBattleEscape:
					if (OnMultiplayBattleEscape == null)
					{
						throw new InvalidOperationException("OnMultiplayBattleEscape is null");
					}
					return new RpcAction( header, methodId, () =>
					{
						OnMultiplayBattleEscape();
					});

				case MethodId.MultiplayBattleExecSamuraiCommandOverallForAlly:
					{
                        var command = br.ReadUInt16();
                        var info = br.ReadMultiplayBattleActionInfo();
						if (OnMultiplayBattleExecSamuraiCommandOverallForAlly == null)
						{
							throw new InvalidOperationException("OnMultiplayBattleExecSamuraiCommandOverallForAlly is null");
						}
						return new RpcAction( header, methodId, () =>
						{
							OnMultiplayBattleExecSamuraiCommandOverallForAlly(command,info);
						});
					}
				case MethodId.MultiplayBattleExecSamuraiCommandOverallForEnemy:
					{
                        var command = br.ReadUInt16();
                        var info = br.ReadMultiplayBattleActionInfo();
						if (OnMultiplayBattleExecSamuraiCommandOverallForEnemy == null)
						{
							throw new InvalidOperationException("OnMultiplayBattleExecSamuraiCommandOverallForEnemy is null");
						}
						return new RpcAction( header, methodId, () =>
						{
							OnMultiplayBattleExecSamuraiCommandOverallForEnemy(command,info);
						});
					}
				case MethodId.MultiplayBattleExecSamuraiCommandSimpleForAlly:
					{
                        var command = br.ReadUInt16();
                        // The ally variant reads its target as an Int32 while the enemy variant
                        // below reads a single byte; the two cases differ only in this field's
                        // width.
                        var target = br.ReadInt32();
                        var info = br.ReadMultiplayBattleActionInfo();
						if (OnMultiplayBattleExecSamuraiCommandSimpleForAlly == null)
						{
							throw new InvalidOperationException("OnMultiplayBattleExecSamuraiCommandSimpleForAlly is null");
						}
						return new RpcAction( header, methodId, () =>
						{
							OnMultiplayBattleExecSamuraiCommandSimpleForAlly(command,target,info);
						});
					}
				case MethodId.MultiplayBattleExecSamuraiCommandSimpleForEnemy:
					{
                        var command = br.ReadUInt16();
                        var target = br.ReadByte();
                        var info = br.ReadMultiplayBattleActionInfo();
						if (OnMultiplayBattleExecSamuraiCommandSimpleForEnemy == null)
						{
							throw new InvalidOperationException("OnMultiplayBattleExecSamuraiCommandSimpleForEnemy is null");
						}
						return new RpcAction( header, methodId, () =>
						{
							OnMultiplayBattleExecSamuraiCommandSimpleForEnemy(command,target,info);
						});
					}
				case MethodId.MultiplayBattleItemUse:
					{
                        var itemCategory = br.ReadInt32();
                        var itemId = br.ReadUInt32();
						if (OnMultiplayBattleItemUse == null)
						{
							throw new InvalidOperationException("OnMultiplayBattleItemUse is null");
						}
						return new RpcAction( header, methodId, () =>
						{
							OnMultiplayBattleItemUse(itemCategory,itemId);
						});
					}
				case MethodId.MultiplayContinue:
					{
                        var isContinue = br.ReadBoolean();
						if (OnMultiplayContinue == null)
						{
							throw new InvalidOperationException("OnMultiplayContinue is null");
						}
						return new RpcAction( header, methodId, () =>
						{
							OnMultiplayContinue(isContinue);
						});
					}
				case MethodId.MultiplayFieldEncount:
					{
                        var request = br.ReadMultiplayBattleAuthRequest();
						if (OnMultiplayFieldEncount == null)
						{
							throw new InvalidOperationException("OnMultiplayFieldEncount is null");
						}
						return new RpcAction( header, methodId, () =>
						{
							OnMultiplayFieldEncount(request);
						});
					}
				// An id matching no case, including a value outside the MethodId enum after the
				// cast, ends parsing with an exception that names it.
				default:
					throw new InvalidOperationException("invalid methodId. id=" + methodId);
			}

		}

		public void Maintenance(string message)
		{
			// Nothing is written here; the lambda runs when the writer invokes it, and the packet
			// id is taken at that moment, so ids follow the order in which the writer runs
			// callbacks.
			writer((Stream m) =>
			{
				var mw = new Writer(m);
				// Header first, then payload; the receiver decodes the header before anything
				// else, so this order holds for every send.
				mw.Write(PacketHeader.Pack(false, 12, Interlocked.Increment(ref packetId)));
                mw.Write(message);
            });
		}

		public void ChatNotify(ChatMessage[] message)
		{
			writer((Stream m) =>
			{
				var mw = new Writer(m);
				mw.Write(PacketHeader.Pack(false, 13, Interlocked.Increment(ref packetId)));
                mw.Write(message);
            });
		}

		/// <summary>
		/// Writes logins, then logouts; the receiving side must read them in the same order.
		/// </summary>
		public void MultiplayBattleAssign(MultiplayBattlePlayerLogin[] logins, int[] logouts)
		{
			writer((Stream m) =>
			{
				var mw = new Writer(m);
				mw.Write(PacketHeader.Pack(false, 14, Interlocked.Increment(ref packetId)));
                mw.Write(logins);
                mw.Write(logouts);
            });
		}

		/// <summary>
		/// Sends a header only, with no payload.
		/// </summary>
		public void MultiplayBattleEncountFailuare()
		{
			writer((Stream m) =>
			{
				var mw = new Writer(m);
				mw.Write(PacketHeader.Pack(false, 15, Interlocked.Increment(ref packetId)));
            });
		}

		public void MultiplayBattleExitBattle(MultiplayBattleRewardList reward)
		{
			writer((Stream m) =>
			{
				var mw = new Writer(m);
				mw.Write(PacketHeader.Pack(false, 16, Interlocked.Increment(ref packetId)));
                mw.Write(reward);
            });
		}

		public void MultiplayBattleExitBattleEscape(int val)
		{
			writer((Stream m) =>
			{
				var mw = new Writer(m);
				mw.Write(PacketHeader.Pack(false, 17, Interlocked.Increment(ref packetId)));
                mw.Write(val);
            });
		}

		public void MultiplayBattleExitBattleLose(int val)
		{
			writer((Stream m) =>
			{
				var mw = new Writer(m);
				mw.Write(PacketHeader.Pack(false, 18, Interlocked.Increment(ref packetId)));
                mw.Write(val);
            });
		}

		public void MultiplayBattleQueue(MultiplayBattleQueue[] Queue)
		{
			writer((Stream m) =>
			{
				var mw = new Writer(m);
				mw.Write(PacketHeader.Pack(false, 19, Interlocked.Increment(ref packetId)));
                mw.Write(Queue);
            });
		}

		public void MultiplayBattleStartResponse(MultiplayBattleStartInfo startInfo)
		{
			writer((Stream m) =>
			{
				var mw = new Writer(m);
				mw.Write(PacketHeader.Pack(false, 20, Interlocked.Increment(ref packetId)));
                mw.Write(startInfo);
            });
		}
	}
}
