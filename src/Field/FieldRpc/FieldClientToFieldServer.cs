/*
 * Encodes client requests for a field multiplayer RPC and decodes the packets the server pushes
 * back, all over a binary stream. FieldClientToFieldServer writes each request through a writer
 * delegate supplied by the caller. Each request begins with a packed header that holds a method
 * number and a packet id from an incrementing counter. Parse reads one incoming packet into an
 * RpcAction, which calls one of the On* handler delegates later, when it runs. The plain data
 * classes carry message payloads and only add text formatting. Reader extends BinaryReader with
 * count-prefixed arrays and field-by-field readers, whose read order must match the order the
 * sender writes.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace Field.FieldRpc
{
	/// <summary>
	/// Client end of the field RPC: request methods serialize outgoing calls, and Parse turns one
	/// incoming packet into a deferred handler call.
	/// </summary>
	public class FieldClientToFieldServer : Chat.RpcDefine.ChatClient
	{
		public PacketHeader Header;
		/// <summary>
		/// Per-instance packet counter, advanced with Interlocked so concurrent requests each get a
		/// distinct id. The first request carries 1, and past int.MaxValue the counter wraps to
		/// int.MinValue.
		/// </summary>
		int packetId;

		/// <summary>
		/// Takes a callback that writes one packet body into a stream. The stream, any framing
		/// around the body and the moment of sending all belong to the delegate, not this class.
		/// </summary>
		System.Action<System.Action<System.IO.Stream>> writer;

		/// <summary>
		/// Handlers for the server pushes Parse can decode. Parse throws for a method whose handler
		/// is null, so assign them before packets arrive.
		/// </summary>
		public System.Action<string> OnMaintenance;
		public System.Action<Chat.RpcDefine.ChatMessage[]> OnChatNotify;
		public System.Action<MultiplayAuthResult> OnMultiplayAuthResult;
		public System.Action<MultiplayFieldPlayerLogin[]> OnMultiplayFieldPlayerLoginRutine;
		public System.Action<MultiplayField> OnMultiplayFieldRutine;
		public System.Action OnMultiplayTimeout;
		public FieldClientToFieldServer(System.Action<System.Action<System.IO.Stream>> writer)
		{
			this.writer = writer;
		}

		/// <summary>
		/// Each request method reads this field when it is called, so only requests issued after
		/// the swap go through the new delegate.
		/// </summary>
		public void SetWriter(System.Action<System.Action<System.IO.Stream>> writer)
		{
			this.writer = writer;
		}

		/// <summary>
		/// Reads the 4-byte header, maps its method id, reads that method's payload and returns an
		/// RpcAction that invokes the handler when run. The payload is read before the handler null
		/// check, so a throw for a missing handler still leaves the stream past the payload.
		/// Stream.Length is read here, so the stream must be seekable or the call throws
		/// NotSupportedException.
		/// </summary>
		public RpcAction Parse(System.IO.Stream reader)
		{
			// Checks only the header's 4 bytes: a stream with 3 bytes left throws here, while a
			// short payload surfaces later as EndOfStreamException from the reads.
			if (reader.Length - reader.Position < 4) throw new System.InvalidOperationException("stream have not enough length");

			// The Reader is not disposed, because disposing a BinaryReader closes its base stream,
			// which the caller still owns.
			var r = new Reader(reader);
			var header = PacketHeader.Unpack(r.ReadInt32());
			// The cast accepts any number; values with no case below reach the default branch and
			// throw.
			var methodId = (MethodId)header.MethodId;
			switch (methodId)
			{
			case MethodId.Maintenance:
			{
				string message = r.ReadString();
				if (OnMaintenance == null) throw new System.InvalidOperationException("OnMaintenance is null");
				// The lambda reads the OnMaintenance field when it runs, not when Parse runs. A
				// handler cleared between Parse and execution therefore fails at run time with
				// NullReferenceException, not with the check above.
				return new RpcAction( header , methodId , () => OnMaintenance(message));
			}
			case MethodId.ChatNotify:
			{
				Chat.RpcDefine.ChatMessage[] message = r.ReadChatMessageArray();
				if (OnChatNotify == null) throw new System.InvalidOperationException("OnChatNotify is null");
				return new RpcAction( header , methodId , () => OnChatNotify(message));
			}
			case MethodId.MultiplayAuthResult:
			{
				MultiplayAuthResult result = r.ReadMultiplayAuthResult();
				if (OnMultiplayAuthResult == null) throw new System.InvalidOperationException("OnMultiplayAuthResult is null");
				return new RpcAction( header , methodId , () => OnMultiplayAuthResult(result));
			}
			case MethodId.MultiplayFieldPlayerLoginRutine:
			{
				MultiplayFieldPlayerLogin[] logins = r.ReadMultiplayFieldPlayerLoginArray();
				if (OnMultiplayFieldPlayerLoginRutine == null) throw new System.InvalidOperationException("OnMultiplayFieldPlayerLoginRutine is null");
				return new RpcAction( header , methodId , () => OnMultiplayFieldPlayerLoginRutine(logins));
			}
			case MethodId.MultiplayFieldRutine:
			{
				MultiplayField fields = r.ReadMultiplayField();
				if (OnMultiplayFieldRutine == null) throw new System.InvalidOperationException("OnMultiplayFieldRutine is null");
				return new RpcAction( header , methodId , () => OnMultiplayFieldRutine(fields));
			}
			// This push has no payload, so nothing after the header is read.
			case MethodId.MultiplayTimeout:
			{
				if (OnMultiplayTimeout == null) throw new System.InvalidOperationException("OnMultiplayTimeout is null");
				return new RpcAction( header , methodId , () => OnMultiplayTimeout());
			}
			// An unknown id leaves the stream just past the header, with any payload bytes still
			// unread.
			default: throw new System.InvalidOperationException("invalid methodId. id=" + methodId);
			}
		}

		/// <summary>
		/// Request number 1. The body is the header followed by the 64-bit id; the body itself
		/// carries no length field.
		/// </summary>
		public void ChatList(long id)
		{
			writer(m =>
			{
				var w = new Writer(m);
				// Outgoing method numbers run 1 to 6 in the order of the request methods in this
				// class, and each call takes the next packet id.
				w.Write(PacketHeader.Pack(false, 1, Interlocked.Increment(ref packetId)));
				w.Write(id);
			});
		}

		/// <summary>
		/// Request number 2: the header, then the chat text.
		/// </summary>
		public void ChatSend(string message)
		{
			writer(m =>
			{
				var w = new Writer(m);
				w.Write(PacketHeader.Pack(false, 2, Interlocked.Increment(ref packetId)));
				w.Write(message);
			});
		}

		/// <summary>
		/// Request number 3: the header, then the request object, whose encoding is left to Writer.
		/// </summary>
		public void MultiplayAuth(MultiplayAuthRequest info)
		{
			writer(m =>
			{
				var w = new Writer(m);
				w.Write(PacketHeader.Pack(false, 3, Interlocked.Increment(ref packetId)));
				w.Write(info);
			});
		}

		/// <summary>
		/// Request number 4: the header, then the enemy party id as an int.
		/// </summary>
		public void MultiplayFieldEncount(int enemyPartyId)
		{
			writer(m =>
			{
				var w = new Writer(m);
				w.Write(PacketHeader.Pack(false, 4, Interlocked.Increment(ref packetId)));
				w.Write(enemyPartyId);
			});
		}

		/// <summary>
		/// Request number 5: the header, then the movement info object.
		/// </summary>
		public void MultiplayFieldPlayerMove(MultiplayFieldPlayerInfo info)
		{
			writer(m =>
			{
				var w = new Writer(m);
				w.Write(PacketHeader.Pack(false, 5, Interlocked.Increment(ref packetId)));
				w.Write(info);
			});
		}

		/// <summary>
		/// Request number 6: the body is the header alone.
		/// </summary>
		public void MultiplayFinish()
		{
			writer(m =>
			{
				var w = new Writer(m);
				w.Write(PacketHeader.Pack(false, 6, Interlocked.Increment(ref packetId)));
			});
		}
	}

	/// <summary>
	/// One quest entry, decoded as a 2-byte id followed by a 1-byte count.
	/// </summary>
	public class MultiplayQuestResult
	{
		public ushort id;
		public byte count;
		public MultiplayQuestResult()
		{
		}
		public override string ToString()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			builder.Append("MultiplayQuestResult: ");
			builder.Append(" id(");
			builder.Append(id);
			builder.Append(")");
			builder.Append(" count(");
			builder.Append(count);
			builder.Append(")");
			return builder.ToString();
		}
	}
	/// <summary>
	/// Payload of MultiplayAuth. ToString writes null strings as empty text, so it never throws on
	/// unset fields.
	/// </summary>
	public class MultiplayAuthRequest
	{
		public int multiplayQuestID;
		public int FieldID;
		public string dlc_version;
		public string app_version;
		public string json;
		public MultiplayAuthRequest()
		{
		}
		public override string ToString()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			builder.Append("MultiplayAuthRequest: ");
			builder.Append(" multiplayQuestID(");
			builder.Append(multiplayQuestID);
			builder.Append(")");
			builder.Append(" FieldID(");
			builder.Append(FieldID);
			builder.Append(")");
			builder.Append(" dlc_version(");
			builder.Append(dlc_version ?? string.Empty);
			builder.Append(")");
			builder.Append(" app_version(");
			builder.Append(app_version ?? string.Empty);
			builder.Append(")");
			builder.Append(" json(");
			builder.Append(json ?? string.Empty);
			builder.Append(")");
			return builder.ToString();
		}
	}
	/// <summary>
	/// Its ToString prints a null array as "[0]" and an empty array as "[]". Elements go one per
	/// line, and a null element throws NullReferenceException. The other array-holding classes
	/// below use the same layout.
	/// </summary>
	public class MultiplayFieldUnit
	{
		public MultiplayFieldPlayerLogin[] logins;
		public MultiplayFieldEnemyUnit[] enemies;
		public MultiplayQuestResult[] questResult;
		public MultiplayFieldUnit()
		{
		}
		public override string ToString()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			builder.Append("MultiplayFieldUnit: ");
			builder.Append(" logins(");
			if (logins != null)
			{
				builder.Append("[");
				foreach (var item in logins)
				{
					builder.AppendLine(item.ToString());
				}
				builder.Append("]");
			}
			else
			{
				builder.Append("[0]");
			}
			builder.Append(")");
			builder.Append(" enemies(");
			if (enemies != null)
			{
				builder.Append("[");
				foreach (var item in enemies)
				{
					builder.AppendLine(item.ToString());
				}
				builder.Append("]");
			}
			else
			{
				builder.Append("[0]");
			}
			builder.Append(")");
			builder.Append(" questResult(");
			if (questResult != null)
			{
				builder.Append("[");
				foreach (var item in questResult)
				{
					builder.AppendLine(item.ToString());
				}
				builder.Append("]");
			}
			else
			{
				builder.Append("[0]");
			}
			builder.Append(")");
			return builder.ToString();
		}
	}
	/// <summary>
	/// Payload delivered to OnMultiplayAuthResult. In ToString a null field appends nothing, since
	/// StringBuilder.Append(object) skips null.
	/// </summary>
	public class MultiplayAuthResult
	{
		public MultiplayFieldPlayerLogin[] logins;
		/// <summary>
		/// Decoded from DateTime.ToBinary form, so the DateTimeKind sent by the server is kept.
		/// </summary>
		public DateTime startTime;
		public DateTime nowTime;
		public MultiplayField field;
		public MultiplayAuthResult()
		{
		}
		public override string ToString()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			builder.Append("MultiplayAuthResult: ");
			builder.Append(" logins(");
			if (logins != null)
			{
				builder.Append("[");
				foreach (var item in logins)
				{
					builder.AppendLine(item.ToString());
				}
				builder.Append("]");
			}
			else
			{
				builder.Append("[0]");
			}
			builder.Append(")");
			builder.Append(" startTime(");
			builder.Append(startTime);
			builder.Append(")");
			builder.Append(" nowTime(");
			builder.Append(nowTime);
			builder.Append(")");
			builder.Append(" field(");
			builder.Append(field);
			builder.Append(")");
			return builder.ToString();
		}
	}
	/// <summary>
	/// One player entry, decoded as two strings, one byte and a 32-bit unsigned id, in that order.
	/// </summary>
	public class MultiplayFieldPlayerLogin
	{
		public string Id;
		public string Name;
		public byte ResourceId;
		public uint playerId;
		public MultiplayFieldPlayerLogin()
		{
		}
		public override string ToString()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			builder.Append("MultiplayFieldPlayerLogin: ");
			builder.Append(" Id(");
			builder.Append(Id ?? string.Empty);
			builder.Append(")");
			builder.Append(" Name(");
			builder.Append(Name ?? string.Empty);
			builder.Append(")");
			builder.Append(" ResourceId(");
			builder.Append(ResourceId);
			builder.Append(")");
			builder.Append(" playerId(");
			builder.Append(playerId);
			builder.Append(")");
			return builder.ToString();
		}
	}
	/// <summary>
	/// Position and facing are single bytes, so X and Y range from 0 to 255. Encount is a full
	/// 32-bit int.
	/// </summary>
	public class MultiplayFieldPlayerUnit
	{
		public string Id;
		public byte Direction;
		public byte X;
		public byte Y;
		public byte warp;
		public int Encount;
		public MultiplayFieldPlayerUnit()
		{
		}
		public override string ToString()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			builder.Append("MultiplayFieldPlayerUnit: ");
			builder.Append(" Id(");
			builder.Append(Id ?? string.Empty);
			builder.Append(")");
			builder.Append(" Direction(");
			builder.Append(Direction);
			builder.Append(")");
			builder.Append(" X(");
			builder.Append(X);
			builder.Append(")");
			builder.Append(" Y(");
			builder.Append(Y);
			builder.Append(")");
			builder.Append(" warp(");
			builder.Append(warp);
			builder.Append(")");
			builder.Append(" Encount(");
			builder.Append(Encount);
			builder.Append(")");
			return builder.ToString();
		}
	}
	/// <summary>
	/// All seven fields are bytes, so each enemy takes exactly 7 bytes on the wire.
	/// </summary>
	public class MultiplayFieldEnemyUnit
	{
		public byte Id;
		public byte EnemyPartyId;
		public byte Disappear;
		public byte Direction;
		public byte X;
		public byte Y;
		public byte Encount;
		public MultiplayFieldEnemyUnit()
		{
		}
		public override string ToString()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			builder.Append("MultiplayFieldEnemyUnit: ");
			builder.Append(" Id(");
			builder.Append(Id);
			builder.Append(")");
			builder.Append(" EnemyPartyId(");
			builder.Append(EnemyPartyId);
			builder.Append(")");
			builder.Append(" Disappear(");
			builder.Append(Disappear);
			builder.Append(")");
			builder.Append(" Direction(");
			builder.Append(Direction);
			builder.Append(")");
			builder.Append(" X(");
			builder.Append(X);
			builder.Append(")");
			builder.Append(" Y(");
			builder.Append(Y);
			builder.Append(")");
			builder.Append(" Encount(");
			builder.Append(Encount);
			builder.Append(")");
			return builder.ToString();
		}
	}
	/// <summary>
	/// Field snapshot: player units, enemy units and a list of logout strings, decoded in that
	/// order.
	/// </summary>
	public class MultiplayField
	{
		public MultiplayFieldPlayerUnit[] Players;
		public MultiplayFieldEnemyUnit[] Enemys;
		public string[] logouts;
		public MultiplayField()
		{
		}
		public override string ToString()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			builder.Append("MultiplayField: ");
			builder.Append(" Players(");
			if (Players != null)
			{
				builder.Append("[");
				foreach (var item in Players)
				{
					builder.AppendLine(item.ToString());
				}
				builder.Append("]");
			}
			else
			{
				builder.Append("[0]");
			}
			builder.Append(")");
			builder.Append(" Enemys(");
			if (Enemys != null)
			{
				builder.Append("[");
				foreach (var item in Enemys)
				{
					builder.AppendLine(item.ToString());
				}
				builder.Append("]");
			}
			else
			{
				builder.Append("[0]");
			}
			builder.Append(")");
			builder.Append(" logouts(");
			if (logouts != null)
			{
				builder.Append("[");
				foreach (var item in logouts)
				{
					builder.AppendLine(item.ToString());
				}
				builder.Append("]");
			}
			else
			{
				builder.Append("[0]");
			}
			builder.Append(")");
			return builder.ToString();
		}
	}
	/// <summary>
	/// Payload of MultiplayFieldPlayerMove. The two bool arrays print in ToString as True or False,
	/// one per line.
	/// </summary>
	public class MultiplayFieldPlayerInfo
	{
		public byte newX;
		public byte newY;
		public byte newDirection;
		public byte warp;
		public bool[] itembox;
		public bool[] moneybox;
		public MultiplayFieldPlayerInfo()
		{
		}
		public override string ToString()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			builder.Append("MultiplayFieldPlayerInfo: ");
			builder.Append(" newX(");
			builder.Append(newX);
			builder.Append(")");
			builder.Append(" newY(");
			builder.Append(newY);
			builder.Append(")");
			builder.Append(" newDirection(");
			builder.Append(newDirection);
			builder.Append(")");
			builder.Append(" warp(");
			builder.Append(warp);
			builder.Append(")");
			builder.Append(" itembox(");
			if (itembox != null)
			{
				builder.Append("[");
				foreach (var item in itembox)
				{
					builder.AppendLine(item.ToString());
				}
				builder.Append("]");
			}
			else
			{
				builder.Append("[0]");
			}
			builder.Append(")");
			builder.Append(" moneybox(");
			if (moneybox != null)
			{
				builder.Append("[");
				foreach (var item in moneybox)
				{
					builder.AppendLine(item.ToString());
				}
				builder.Append("]");
			}
			else
			{
				builder.Append("[0]");
			}
			builder.Append(")");
			return builder.ToString();
		}
	}

	/// <summary>
	/// BinaryReader extension. Every array is a 7-bit encoded count followed by that many elements,
	/// and every record is its fields read in declaration order.
	/// </summary>
	public class Reader : System.IO.BinaryReader
	{
		/// <summary>
		/// Uses BinaryReader's default UTF-8 encoding for strings; the stream is left open only if
		/// the reader is never disposed.
		/// </summary>
		public Reader(System.IO.Stream s) : base(s) { }

		/// <summary>
		/// Reads 8 bytes and rebuilds ticks and Kind with DateTime.FromBinary, the inverse of
		/// DateTime.ToBinary.
		/// </summary>
		public DateTime ReadDateTime()
		{
			return DateTime.FromBinary(base.ReadInt64());
		}

		/// <summary>
		/// Variable-length int: 7 bits per byte, low bits first, with the high bit set while more
		/// bytes follow. For example, bytes 0xAC 0x02 give 0x2C + (2 &lt;&lt; 7) = 300.
		/// </summary>
		public int ReadNumber()
		{
			return base.Read7BitEncodedInt();
		}

		/// <summary>
		/// Rejects negative counts and, on seekable streams, counts larger than the bytes left.
		/// Every element type read here takes at least one byte, so valid data never exceeds that
		/// bound. A count of 1000 with 10 bytes remaining throws before any array is allocated.
		/// </summary>
		private int ReadLength()
		{
			int n = ReadNumber();
			if (n < 0 || (BaseStream.CanSeek && n > BaseStream.Length - BaseStream.Position))
				throw new System.InvalidOperationException("invalid array length. length=" + n);
			return n;
		}

		/// <summary>
		/// A zero count gives an empty array, never null, so every array this Reader decodes is
		/// non-null.
		/// </summary>
		public short[] ReadInt16Array()
		{
			int n = ReadLength();
			var array = new System.Int16[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadInt16();
			}
			return array;
		}

		public int[] ReadInt32Array()
		{
			int n = ReadLength();
			var array = new System.Int32[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadInt32();
			}
			return array;
		}

		public long[] ReadInt64Array()
		{
			int n = ReadLength();
			var array = new System.Int64[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadInt64();
			}
			return array;
		}

		public System.UInt16[] ReadUInt16Array()
		{
			int n = ReadLength();
			var array = new System.UInt16[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadUInt16();
			}
			return array;
		}

		public System.UInt32[] ReadUInt32Array()
		{
			int n = ReadLength();
			var array = new System.UInt32[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadUInt32();
			}
			return array;
		}

		public System.UInt64[] ReadUInt64Array()
		{
			int n = ReadLength();
			var array = new System.UInt64[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadUInt64();
			}
			return array;
		}

		public System.Single[] ReadSingleArray()
		{
			int n = ReadLength();
			var array = new System.Single[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadSingle();
			}
			return array;
		}

		public System.Double[] ReadDoubleArray()
		{
			int n = ReadLength();
			var array = new System.Double[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadDouble();
			}
			return array;
		}

		public System.Boolean[] ReadBooleanArray()
		{
			int n = ReadLength();
			var array = new System.Boolean[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadBoolean();
			}
			return array;
		}

		public string[] ReadStringArray()
		{
			int n = ReadLength();
			var array = new string[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadString();
			}
			return array;
		}

		/// <summary>
		/// Each element takes 8 bytes, so a count of 3 consumes 24 bytes after the count.
		/// </summary>
		public DateTime[] ReadDateTimeArray()
		{
			int n = ReadLength();
			var array = new DateTime[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadDateTime();
			}
			return array;
		}

		// UserDefinedType Methods

		public MultiplayQuestResult[] ReadMultiplayQuestResultArray()
		{
			// Each element takes 3 bytes; a count of 2 reads 6 bytes.
			int n = ReadLength();
			var array = new MultiplayQuestResult[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadMultiplayQuestResult();
			}
			return array;
		}

		public MultiplayAuthRequest[] ReadMultiplayAuthRequestArray()
		{
			int n = ReadLength();
			var array = new MultiplayAuthRequest[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadMultiplayAuthRequest();
			}
			return array;
		}

		/// <summary>
		/// Each element nests three count-prefixed arrays, so even an empty unit costs three count
		/// bytes.
		/// </summary>
		public MultiplayFieldUnit[] ReadMultiplayFieldUnitArray()
		{
			int n = ReadLength();
			var array = new MultiplayFieldUnit[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadMultiplayFieldUnit();
			}
			return array;
		}

		public MultiplayAuthResult[] ReadMultiplayAuthResultArray()
		{
			int n = ReadLength();
			var array = new MultiplayAuthResult[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadMultiplayAuthResult();
			}
			return array;
		}

		public MultiplayFieldPlayerLogin[] ReadMultiplayFieldPlayerLoginArray()
		{
			int n = ReadLength();
			var array = new MultiplayFieldPlayerLogin[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadMultiplayFieldPlayerLogin();
			}
			return array;
		}

		public MultiplayFieldPlayerUnit[] ReadMultiplayFieldPlayerUnitArray()
		{
			int n = ReadLength();
			var array = new MultiplayFieldPlayerUnit[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadMultiplayFieldPlayerUnit();
			}
			return array;
		}

		public MultiplayFieldEnemyUnit[] ReadMultiplayFieldEnemyUnitArray()
		{
			int n = ReadLength();
			var array = new MultiplayFieldEnemyUnit[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadMultiplayFieldEnemyUnit();
			}
			return array;
		}

		public MultiplayField[] ReadMultiplayFieldArray()
		{
			int n = ReadLength();
			var array = new MultiplayField[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadMultiplayField();
			}
			return array;
		}

		public MultiplayFieldPlayerInfo[] ReadMultiplayFieldPlayerInfoArray()
		{
			int n = ReadLength();
			var array = new MultiplayFieldPlayerInfo[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadMultiplayFieldPlayerInfo();
			}
			return array;
		}

		/// <summary>
		/// Elements are read with ReadChatMessage below, so their layout follows that method's
		/// order.
		/// </summary>
		public Chat.RpcDefine.ChatMessage[] ReadChatMessageArray()
		{
			int n = ReadLength();
			var array = new Chat.RpcDefine.ChatMessage[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadChatMessage();
			}
			return array;
		}

		public AuthResult[] ReadAuthResultArray()
		{
			int n = ReadLength();
			var array = new AuthResult[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadAuthResult();
			}
			return array;
		}

		public ResumeResult[] ReadResumeResultArray()
		{
			int n = ReadLength();
			var array = new ResumeResult[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadResumeResult();
			}
			return array;
		}

		public MultiplayBattleResumeResult[] ReadMultiplayBattleResumeResultArray()
		{
			int n = ReadLength();
			var array = new MultiplayBattleResumeResult[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = ReadMultiplayBattleResumeResult();
			}
			return array;
		}

		/// <summary>
		/// ReadBytes returns fewer bytes, rather than throwing, if the stream ends early. On a
		/// seekable stream ReadLength has already ruled that out.
		/// </summary>
		public byte[] ReadByteArray()
		{
			return ReadBytes(ReadLength());
		}

		/// <summary>
		/// A single byte cast without a range check, so values outside the defined members come
		/// through as unnamed enum values. The two readers below work the same way.
		/// </summary>
		public AuthResult ReadAuthResult()
		{
			var value = ReadByte();
			return (AuthResult)value;
		}

		public ResumeResult ReadResumeResult()
		{
			var value = ReadByte();
			return (ResumeResult)value;
		}

		public MultiplayBattleResumeResult ReadMultiplayBattleResumeResult()
		{
			var value = ReadByte();
			return (MultiplayBattleResumeResult)value;
		}

		public MultiplayQuestResult ReadMultiplayQuestResult()
		{
			var r = new MultiplayQuestResult();
			r.id = ReadUInt16();
			r.count = ReadByte();
			return r;
		}

		/// <summary>
		/// Two 32-bit ints, then three length-prefixed strings, in field order.
		/// </summary>
		public MultiplayAuthRequest ReadMultiplayAuthRequest()
		{
			var r = new MultiplayAuthRequest();
			r.multiplayQuestID = ReadInt32();
			r.FieldID = ReadInt32();
			r.dlc_version = ReadString();
			r.app_version = ReadString();
			r.json = ReadString();
			return r;
		}

		/// <summary>
		/// The three arrays are read back to back, so a bad count in logins shifts every later
		/// read.
		/// </summary>
		public MultiplayFieldUnit ReadMultiplayFieldUnit()
		{
			var r = new MultiplayFieldUnit();
			r.logins = ReadMultiplayFieldPlayerLoginArray();
			r.enemies = ReadMultiplayFieldEnemyUnitArray();
			r.questResult = ReadMultiplayQuestResultArray();
			return r;
		}

		/// <summary>
		/// Matches the MultiplayAuthResult push in Parse: logins, two 8-byte times, then a nested
		/// MultiplayField.
		/// </summary>
		public MultiplayAuthResult ReadMultiplayAuthResult()
		{
			var r = new MultiplayAuthResult();
			r.logins = ReadMultiplayFieldPlayerLoginArray();
			r.startTime = ReadDateTime();
			r.nowTime = ReadDateTime();
			r.field = ReadMultiplayField();
			return r;
		}

		/// <summary>
		/// Reads Id, Name, the 1-byte ResourceId, then the 4-byte playerId.
		/// </summary>
		public MultiplayFieldPlayerLogin ReadMultiplayFieldPlayerLogin()
		{
			var r = new MultiplayFieldPlayerLogin();
			r.Id = ReadString();
			r.Name = ReadString();
			r.ResourceId = ReadByte();
			r.playerId = ReadUInt32();
			return r;
		}

		/// <summary>
		/// A string, four bytes, then a 4-byte Encount, so everything after Id takes 8 bytes.
		/// </summary>
		public MultiplayFieldPlayerUnit ReadMultiplayFieldPlayerUnit()
		{
			var r = new MultiplayFieldPlayerUnit();
			r.Id = ReadString();
			r.Direction = ReadByte();
			r.X = ReadByte();
			r.Y = ReadByte();
			r.warp = ReadByte();
			r.Encount = ReadInt32();
			return r;
		}

		/// <summary>
		/// Fixed 7 bytes, one per field, in declaration order.
		/// </summary>
		public MultiplayFieldEnemyUnit ReadMultiplayFieldEnemyUnit()
		{
			var r = new MultiplayFieldEnemyUnit();
			r.Id = ReadByte();
			r.EnemyPartyId = ReadByte();
			r.Disappear = ReadByte();
			r.Direction = ReadByte();
			r.X = ReadByte();
			r.Y = ReadByte();
			r.Encount = ReadByte();
			return r;
		}

		/// <summary>
		/// Also used inside ReadMultiplayAuthResult, so both pushes share this layout.
		/// </summary>
		public MultiplayField ReadMultiplayField()
		{
			var r = new MultiplayField();
			r.Players = ReadMultiplayFieldPlayerUnitArray();
			r.Enemys = ReadMultiplayFieldEnemyUnitArray();
			r.logouts = ReadStringArray();
			return r;
		}

		/// <summary>
		/// Four bytes, then two count-prefixed bool arrays of one byte per element.
		/// </summary>
		public MultiplayFieldPlayerInfo ReadMultiplayFieldPlayerInfo()
		{
			var r = new MultiplayFieldPlayerInfo();
			r.newX = ReadByte();
			r.newY = ReadByte();
			r.newDirection = ReadByte();
			r.warp = ReadByte();
			r.itembox = ReadBooleanArray();
			r.moneybox = ReadBooleanArray();
			return r;
		}

		/// <summary>
		/// Reads an 8-byte id, a 4-byte int, three strings and an 8-byte DateTime, in that order.
		/// </summary>
		public Chat.RpcDefine.ChatMessage ReadChatMessage()
		{
			var r = new Chat.RpcDefine.ChatMessage();
			r.Id = ReadInt64();
			r.KunoichiId = ReadInt32();
			r.Message = ReadString();
			r.DisplayName = ReadString();
			r.PlayerId = ReadString();
			r.DateTime = ReadDateTime();
			return r;
		}
	}
}
