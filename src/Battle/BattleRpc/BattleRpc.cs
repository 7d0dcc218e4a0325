/*
 * Provides a matched binary reader and writer for the battle and chat RPC message types, built on
 * BinaryReader and BinaryWriter. Each message is encoded as its fields in a fixed order,
 * little-endian, with no tags or field names, so a Reader method and the matching Writer overload
 * must visit the same fields in the same order and with the same widths. Arrays and byte buffers
 * carry a 7-bit encoded count in front, and a null array is written as count 0, so it comes back
 * as an empty array. Nested messages are written inline by recursing into the element overloads,
 * and nested arrays carry their own count.
 */
using Chat.RpcDefine;
using System;
using System.IO;

namespace Battle.BattleRpc {
	/// <summary>
	/// Decodes values written by Writer from the wrapped stream; every composite read depends on
	/// the fields before it having consumed exactly their encoded width.
	/// </summary>
	public class Reader : BinaryReader {
		public Reader (Stream s) : base (s) {}

		/// <summary>
		/// Reads the 8-byte value produced by DateTime.ToBinary, which keeps the DateTime kind; a
		/// local time is stored adjusted to UTC and FromBinary converts it back to the local zone
		/// of the reading machine.
		/// </summary>
		public DateTime ReadDateTime() {
			return DateTime.FromBinary (ReadInt64 ());
		}

		/// <summary>
		/// Reads 7 bits per byte with the high bit as a continuation flag, low bits first; for
		/// example, the bytes 0xAC 0x02 give 0x2C + (0x02 &lt;&lt; 7) = 44 + 256 = 300.
		/// </summary>
		public int ReadNumber () {
			return Read7BitEncodedInt ();
		}

		/// <summary>
		/// Reads and checks an element count before any array is allocated, so a damaged prefix
		/// fails here instead of producing a huge allocation.
		/// </summary>
		private int ReadLength () {
			var n = ReadNumber ();
			// A negative count can appear because the writer's 7-bit form stores an int as
			// unsigned, so a negative value round-trips as negative and must be rejected here.
			if (n < 0) {
				throw new IOException ("Invalid array length: " + n);
			}
			var s = BaseStream;
			// Every element takes at least one byte, so a count larger than the bytes left cannot
			// be satisfied; this check can only run when the stream knows its length and position.
			if (s.CanSeek && n > s.Length - s.Position) {
				throw new EndOfStreamException ();
			}
			return n;
		}

		/// <summary>
		/// Each primitive array reader follows the same pattern: a checked count, then that many
		/// fixed-width little-endian values; an empty array is returned for a count of 0, including
		/// when the writer was given null.
		/// </summary>
		public short[] ReadInt16Array() {
			var n = ReadLength ();
			var ret = new short[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadInt16 ();
			}
			return ret;
		}

		public int[] ReadInt32Array() {
			var n = ReadLength ();
			var ret = new int[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadInt32 ();
			}
			return ret;
		}

		public long[] ReadInt64Array() {
			var n = ReadLength ();
			var ret = new long[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadInt64 ();
			}
			return ret;
		}

		public ushort[] ReadUInt16Array() {
			var n = ReadLength ();
			var ret = new ushort[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadUInt16 ();
			}
			return ret;
		}

		public uint[] ReadUInt32Array() {
			var n = ReadLength ();
			var ret = new uint[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadUInt32 ();
			}
			return ret;
		}

		public ulong[] ReadUInt64Array() {
			var n = ReadLength ();
			var ret = new ulong[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadUInt64 ();
			}
			return ret;
		}

		public float[] ReadSingleArray() {
			var n = ReadLength ();
			var ret = new float[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadSingle ();
			}
			return ret;
		}

		public double[] ReadDoubleArray() {
			var n = ReadLength ();
			var ret = new double[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadDouble ();
			}
			return ret;
		}

		public bool[] ReadBooleanArray() {
			var n = ReadLength ();
			var ret = new bool[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadBoolean ();
			}
			return ret;
		}

		/// <summary>
		/// Each string carries its own 7-bit byte-count prefix followed by UTF-8 bytes, so elements
		/// have variable width.
		/// </summary>
		public string[] ReadStringArray() {
			var n = ReadLength ();
			var ret = new string[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadString ();
			}
			return ret;
		}

		public DateTime[] ReadDateTimeArray() {
			var n = ReadLength ();
			var ret = new DateTime[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadDateTime ();
			}
			return ret;
		}

		/// <summary>
		/// Message arrays read each element with the matching single-message reader, so an
		/// element's width depends on its strings and nested arrays.
		/// </summary>
		public MultiplayBattleAuthRequest[] ReadMultiplayBattleAuthRequestArray() {
			var n = ReadLength ();
			var ret = new MultiplayBattleAuthRequest[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadMultiplayBattleAuthRequest ();
			}
			return ret;
		}

		public MultiplayFieldEnemyUnit[] ReadMultiplayFieldEnemyUnitArray() {
			var n = ReadLength ();
			var ret = new MultiplayFieldEnemyUnit[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadMultiplayFieldEnemyUnit ();
			}
			return ret;
		}

		public MultiplayBattleRewardList[] ReadMultiplayBattleRewardListArray() {
			var n = ReadLength ();
			var ret = new MultiplayBattleRewardList[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadMultiplayBattleRewardList ();
			}
			return ret;
		}

		public MultiplayBattleQueue[] ReadMultiplayBattleQueueArray() {
			var n = ReadLength ();
			var ret = new MultiplayBattleQueue[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadMultiplayBattleQueue ();
			}
			return ret;
		}

		public MultiplayBattleActionCondition[] ReadMultiplayBattleActionConditionArray() {
			var n = ReadLength ();
			var ret = new MultiplayBattleActionCondition[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadMultiplayBattleActionCondition ();
			}
			return ret;
		}

		public MultiplayBattleExecutorCondition[] ReadMultiplayBattleExecutorConditionArray() {
			var n = ReadLength ();
			var ret = new MultiplayBattleExecutorCondition[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadMultiplayBattleExecutorCondition ();
			}
			return ret;
		}

		public MultiplayBattleStartCondition[] ReadMultiplayBattleStartConditionArray() {
			var n = ReadLength ();
			var ret = new MultiplayBattleStartCondition[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadMultiplayBattleStartCondition ();
			}
			return ret;
		}

		public MultiplayBattlePlayerLogin[] ReadMultiplayBattlePlayerLoginArray() {
			var n = ReadLength ();
			var ret = new MultiplayBattlePlayerLogin[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadMultiplayBattlePlayerLogin ();
			}
			return ret;
		}

		public MultiplayBattleStartInfo[] ReadMultiplayBattleStartInfoArray() {
			var n = ReadLength ();
			var ret = new MultiplayBattleStartInfo[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadMultiplayBattleStartInfo ();
			}
			return ret;
		}

		public MultiplayBattleActionInfo[] ReadMultiplayBattleActionInfoArray() {
			var n = ReadLength ();
			var ret = new MultiplayBattleActionInfo[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadMultiplayBattleActionInfo ();
			}
			return ret;
		}

		public MultiplayBattleStatus[] ReadMultiplayBattleStatusArray() {
			var n = ReadLength ();
			var ret = new MultiplayBattleStatus[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadMultiplayBattleStatus ();
			}
			return ret;
		}

		public ChatMessage[] ReadChatMessageArray() {
			var n = ReadLength ();
			var ret = new ChatMessage[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadChatMessage ();
			}
			return ret;
		}

		public ReauthStatus[] ReadReauthStatusArray() {
			var n = ReadLength ();
			var ret = new ReauthStatus[n];
			for (int i = 0; i < n; ++i) {
				ret [i] = ReadReauthStatus ();
			}
			return ret;
		}

		/// <summary>
		/// Unlike the element arrays, the bytes are read in one call after the checked count; this
		/// pairs with the overridden Write(byte[]) in Writer.
		/// </summary>
		public byte[] ReadByteArray() {
			var n = ReadLength ();
			return ReadBytes (n);
		}

		/// <summary>
		/// Stored as a single byte; any byte value becomes a ReauthStatus, whether or not it names
		/// a defined member.
		/// </summary>
		public ReauthStatus ReadReauthStatus() {
			return (ReauthStatus)ReadByte ();
		}

		/// <summary>
		/// Layout: three 4-byte ints, a length-prefixed string, then one status byte; this order
		/// must match Writer.Write(MultiplayBattleAuthRequest).
		/// </summary>
		public MultiplayBattleAuthRequest ReadMultiplayBattleAuthRequest() {
			var ret = new MultiplayBattleAuthRequest ();
			ret.Id = this.ReadInt32 ();
			ret.hp = this.ReadInt32 ();
			ret.battleId = this.ReadInt32 ();
			ret.json = this.ReadString ();
			ret.reauthStatus = this.ReadReauthStatus (); 
			return ret;
		}

	 	/// <summary>
	 	/// Fixed 7-byte record, one byte per field in this order, so each value is limited to 0
	 	/// through 255.
	 	/// </summary>
	 	public MultiplayFieldEnemyUnit ReadMultiplayFieldEnemyUnit() {
			var ret = new MultiplayFieldEnemyUnit ();
	 		ret.Id = this.ReadByte ();
	 		ret.EnemyPartyId = this.ReadByte ();
	 		ret.Disappear = this.ReadByte ();
	 		ret.Direction = this.ReadByte ();
	 		ret.X = this.ReadByte ();
	 		ret.Y = this.ReadByte ();
	 		ret.Encount = this.ReadByte ();
			return ret;
		}

	 	/// <summary>
	 	/// The reward bytes come first with their own count, so the ints and strings that follow
	 	/// start at a variable offset.
	 	/// </summary>
	 	public MultiplayBattleRewardList ReadMultiplayBattleRewardList() {
			var ret = new MultiplayBattleRewardList ();
	 		ret.reward = this.ReadByteArray ();
	 		ret.addSamuraiExp = this.ReadInt32 ();
	 		ret.hp = this.ReadInt32 ();
	 		ret.json = this.ReadString ();
	 		ret.sign = this.ReadString ();
			return ret;
		}

	 	/// <summary>
	 	/// Layout: two booleans, four 2-byte shorts, a 4-byte int and an 8-byte long (20 bytes),
	 	/// then a counted array of action conditions and finally one executor condition inline, not
	 	/// as an array.
	 	/// </summary>
	 	public MultiplayBattleQueue ReadMultiplayBattleQueue() {
			var ret = new MultiplayBattleQueue ();
	 		ret.isPlayer = this.ReadBoolean ();
	 		ret.isCounter = this.ReadBoolean ();
	 		ret.actionId = this.ReadInt16 ();
	 		ret.samuraiIndex = this.ReadInt16 ();
	 		ret.weaponIndex = this.ReadInt16 ();
	 		ret.skillIndex = this.ReadInt16 ();
	 		ret.actorIndexInt = this.ReadInt32 ();
	 		ret.waitTime = this.ReadInt64 ();
	 		ret.Condition = this.ReadMultiplayBattleActionConditionArray ();
	 		ret.ConditionExecutor = this.ReadMultiplayBattleExecutorCondition ();
			return ret;
		}

	 	/// <summary>
	 	/// Fixed 16-byte head (two ints, two ushorts, four one-byte booleans) followed by a counted
	 	/// status array.
	 	/// </summary>
	 	public MultiplayBattleActionCondition ReadMultiplayBattleActionCondition() {
			var ret = new MultiplayBattleActionCondition ();
	 		ret.targetIndex = this.ReadInt32 ();
	 		ret.AfterHP = this.ReadInt32 ();
	 		ret.SkillSamurai = this.ReadUInt16 ();
	 		ret.SkillID = this.ReadUInt16 ();
	 		ret.Hit = this.ReadBoolean ();
	 		ret.SupportHit = this.ReadBoolean ();
	 		ret.Critical = this.ReadBoolean ();
	 		ret.ElementCritical = this.ReadBoolean ();
	 		ret.BattleStatus = this.ReadMultiplayBattleStatusArray ();
			return ret;
		}

	 	/// <summary>
	 	/// One boolean byte and a 4-byte int, then the counted status array.
	 	/// </summary>
	 	public MultiplayBattleExecutorCondition ReadMultiplayBattleExecutorCondition() {
			var ret = new MultiplayBattleExecutorCondition ();
	 		ret.Poison = this.ReadBoolean ();
	 		ret.AfterHP = this.ReadInt32 ();
	 		ret.BattleStatus = this.ReadMultiplayBattleStatusArray ();
			return ret;
		}

	 	/// <summary>
	 	/// One boolean byte, one byte for point, a 4-byte HP, then the counted status array.
	 	/// </summary>
	 	public MultiplayBattleStartCondition ReadMultiplayBattleStartCondition() {
			var ret = new MultiplayBattleStartCondition ();
	 		ret.isDown = this.ReadBoolean ();
	 		ret.point = this.ReadByte ();
	 		ret.HP = this.ReadInt32 ();
	 		ret.BattleStatus = this.ReadMultiplayBattleStatusArray ();
			return ret;
		}

	 	/// <summary>
	 	/// Strings and ints alternate here, so a change of any field's width shifts every field
	 	/// after it; the status array closes the record.
	 	/// </summary>
	 	public MultiplayBattlePlayerLogin ReadMultiplayBattlePlayerLogin() {
			var ret = new MultiplayBattlePlayerLogin ();
	 		ret.questToken = this.ReadString ();
	 		ret.Kunoichi = this.ReadInt16 ();
	 		ret.Id = this.ReadString ();
	 		ret.PlayerIntId = this.ReadInt32 ();
	 		ret.Hp = this.ReadInt32 ();
	 		ret.HpMax = this.ReadInt32 ();
	 		ret.TotalPower = this.ReadInt32 ();
	 		ret.Name = this.ReadString ();
	 		ret.BattleStatus = this.ReadMultiplayBattleStatusArray ();
			return ret;
		}

	 	/// <summary>
	 	/// Holds three nested parts in sequence: a counted login array, two counted start-condition
	 	/// arrays (players, then enemies) and one inline field enemy unit of 7 bytes, followed by
	 	/// the battle id and two flags.
	 	/// </summary>
	 	public MultiplayBattleStartInfo ReadMultiplayBattleStartInfo() {
			var ret = new MultiplayBattleStartInfo ();
	 		ret.Id = this.ReadInt32 ();
	 		ret.PlayerIntId = this.ReadInt32 ();
	 		ret.nowTicks = this.ReadInt64 ();
	 		ret.logins = this.ReadMultiplayBattlePlayerLoginArray ();
	 		ret.PlayerCondition = this.ReadMultiplayBattleStartConditionArray ();
	 		ret.EnemyCondition = this.ReadMultiplayBattleStartConditionArray ();
	 		ret.FieldEnemyUnit = this.ReadMultiplayFieldEnemyUnit ();
	 		ret.BattleID = this.ReadInt32 ();
	 		ret.reserveCommand = this.ReadBoolean ();
	 		ret.encountError = this.ReadBoolean ();
			return ret;
		}

	 	/// <summary>
	 	/// Fixed 6-byte record of three unsigned shorts.
	 	/// </summary>
	 	public MultiplayBattleActionInfo ReadMultiplayBattleActionInfo() {
			var ret = new MultiplayBattleActionInfo ();
	 		ret.samurai = this.ReadUInt16 ();
	 		ret.weapon = this.ReadUInt16 ();
	 		ret.skill = this.ReadUInt16 ();
			return ret;
		}

	 	/// <summary>
	 	/// Fixed 6 bytes: a 2-byte id and a 4-byte param; an array of three of these takes a 1-byte
	 	/// count plus 18 bytes, 19 in all.
	 	/// </summary>
	 	public MultiplayBattleStatus ReadMultiplayBattleStatus() {
			var ret = new MultiplayBattleStatus ();
	 		ret.id = this.ReadUInt16 ();
	 		ret.param = this.ReadInt32 ();
			return ret;
		}

	 	/// <summary>
	 	/// The timestamp goes last and uses the 8-byte ToBinary form read by ReadDateTime.
	 	/// </summary>
	 	public ChatMessage ReadChatMessage() {
			var ret = new ChatMessage ();
	 		ret.Id = this.ReadInt64 ();
	 		ret.KunoichiId = this.ReadInt32 ();
	 		ret.Message = this.ReadString ();
	 		ret.DisplayName = this.ReadString ();
	 		ret.PlayerId = this.ReadString ();
	 		ret.DateTime = this.ReadDateTime ();
			return ret;
		}
	} // public class Reader

	/// <summary>
	/// Encodes values in the layout that Reader expects; which overload runs for each field depends
	/// on that field's declared type, so the field types decide the bytes written.
	/// </summary>
	public class Writer : BinaryWriter {
		public Writer (Stream s) : base (s) {}

		/// <summary>
		/// Writes the 8-byte ToBinary form, keeping the DateTime kind, for Reader.ReadDateTime.
		/// </summary>
		public void Write(DateTime x) {
			Write (x.ToBinary ());
		}

		/// <summary>
		/// A value below 128 takes one byte and each further 7 bits adds a byte; a negative int
		/// always takes five bytes.
		/// </summary>
		public void WriteNumber (int x) {
			Write7BitEncodedInt (x);
		}

		/// <summary>
		/// Overrides the base method so that every byte array written through this class, from here
		/// or from other callers, gains a count prefix; base.Write then copies the raw bytes with
		/// no prefix.
		/// </summary>
		override public void Write(byte[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				base.Write (xs);
			}
		}

		/// <summary>
		/// Every array overload writes null and an empty array in the same way, as a single count
		/// of 0, so the reader cannot tell them apart.
		/// </summary>
		public void Write(short[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		public void Write(int[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		public void Write(long[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		public void Write(ushort[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		public void Write(uint[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		public void Write(ulong[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		/// <summary>
		/// The per-element cast keeps each value on the 4-byte float overload, matching ReadSingle
		/// in the reader.
		/// </summary>
		public void Write(float[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var d in xs) {
					var x = (float)d;
					Write (x);
				}
			}
		}

		public void Write(double[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var d in xs) {
					var x = (double)d;
					Write (x);
				}
			}
		}

		public void Write(bool[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		/// <summary>
		/// Each element goes through BinaryWriter's string overload, which throws on a null string,
		/// so unlike the arrays themselves, null elements are not encoded.
		/// </summary>
		public void Write(string[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		public void Write(DateTime[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		/// <summary>
		/// Message arrays write the count and then each element inline through its single-message
		/// overload, the same path used when the message appears as a field.
		/// </summary>
		public void Write(MultiplayBattleAuthRequest[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		public void Write(MultiplayFieldEnemyUnit[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		public void Write(MultiplayBattleRewardList[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		public void Write(MultiplayBattleQueue[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		public void Write(MultiplayBattleActionCondition[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		public void Write(MultiplayBattleExecutorCondition[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		public void Write(MultiplayBattleStartCondition[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		public void Write(MultiplayBattlePlayerLogin[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		public void Write(MultiplayBattleStartInfo[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		public void Write(MultiplayBattleActionInfo[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		public void Write(MultiplayBattleStatus[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		public void Write(ChatMessage[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		/// <summary>
		/// Each status takes one byte after the count, matching Reader.ReadReauthStatus.
		/// </summary>
		public void Write(ReauthStatus[] xs) {
			if (xs == null) {
				WriteNumber (0);
			} else {
				WriteNumber (xs.Length);
				foreach (var x in xs) {
					Write (x);
				}
			}
		}

		/// <summary>
		/// The byte cast keeps this to one byte; an underlying value above 255 would be truncated
		/// to its low byte.
		/// </summary>
		public void Write(ReauthStatus item) {
			Write ((byte)item);
		}
		/// <summary>
		/// The order Id, hp, battleId, json, reauthStatus mirrors
		/// Reader.ReadMultiplayBattleAuthRequest; the json string must not be null because the
		/// string overload throws on null.
		/// </summary>
		public void Write(MultiplayBattleAuthRequest item) {
			Write (item.Id);
			Write (item.hp);
			Write (item.battleId);
			Write (item.json);
            Write (item.reauthStatus);
		}

		/// <summary>
		/// The reader takes one byte per field here, so each field must resolve to the byte
		/// overload; a wider type would write more bytes and misalign every later read.
		/// </summary>
		public void Write(MultiplayFieldEnemyUnit item) {
			Write (item.Id);
			Write (item.EnemyPartyId);
			Write (item.Disappear);
			Write (item.Direction);
			Write (item.X);
			Write (item.Y);
			Write (item.Encount);
		}

		/// <summary>
		/// The reward bytes go through the overridden byte-array method, so they get a count prefix
		/// that ReadByteArray expects.
		/// </summary>
		public void Write(MultiplayBattleRewardList item) {
			Write (item.reward);
			Write (item.addSamuraiExp);
			Write (item.hp);
			Write (item.json);
			Write (item.sign);
		}

		/// <summary>
		/// Condition resolves to the array overload (count first) and ConditionExecutor to the
		/// single-message overload, matching the reader's array then inline read.
		/// </summary>
		public void Write(MultiplayBattleQueue item) {
			Write (item.isPlayer);
			Write (item.isCounter);
			Write (item.actionId);
			Write (item.samuraiIndex);
			Write (item.weaponIndex);
			Write (item.skillIndex);
			Write (item.actorIndexInt);
			Write (item.waitTime);
			Write (item.Condition);
			Write (item.ConditionExecutor);
		}

		/// <summary>
		/// The four flags each take one byte, and the status array is written last with its own
		/// count.
		/// </summary>
		public void Write(MultiplayBattleActionCondition item) {
			Write (item.targetIndex);
			Write (item.AfterHP);
			Write (item.SkillSamurai);
			Write (item.SkillID);
			Write (item.Hit);
			Write (item.SupportHit);
			Write (item.Critical);
			Write (item.ElementCritical);
			Write (item.BattleStatus);
		}

		public void Write(MultiplayBattleExecutorCondition item) {
			Write (item.Poison);
			Write (item.AfterHP);
			Write (item.BattleStatus);
		}

		public void Write(MultiplayBattleStartCondition item) {
			Write (item.isDown);
			Write (item.point);
			Write (item.HP);
			Write (item.BattleStatus);
		}

		public void Write(MultiplayBattlePlayerLogin item) {
			Write (item.questToken);
			Write (item.Kunoichi);
			Write (item.Id);
			Write (item.PlayerIntId);
			Write (item.Hp);
			Write (item.HpMax);
			Write (item.TotalPower);
			Write (item.Name);
			Write (item.BattleStatus);
		}

		/// <summary>
		/// Written in the same order as ReadMultiplayBattleStartInfo: the three nested collections
		/// and the inline field unit sit between the ids and the final flags.
		/// </summary>
		public void Write(MultiplayBattleStartInfo item) {
			Write (item.Id);
			Write (item.PlayerIntId);
			Write (item.nowTicks);
			Write (item.logins);
			Write (item.PlayerCondition);
			Write (item.EnemyCondition);
			Write (item.FieldEnemyUnit);
			Write (item.BattleID);
			Write (item.reserveCommand);
			Write (item.encountError);
		}

		public void Write(MultiplayBattleActionInfo item) {
			Write (item.samurai);
			Write (item.weapon);
			Write (item.skill);
		}

		/// <summary>
		/// Together these write 6 bytes, which is what ReadMultiplayBattleStatus consumes.
		/// </summary>
		public void Write(MultiplayBattleStatus item) {
			Write (item.id);
			Write (item.param);
		}

		/// <summary>
		/// The timestamp goes last through the DateTime overload of this class, not as raw ticks.
		/// </summary>
		public void Write(ChatMessage item) {
			Write (item.Id);
			Write (item.KunoichiId);
			Write (item.Message);
			Write (item.DisplayName);
			Write (item.PlayerId);
			Write (item.DateTime);
		}
	} // public class Writer
} // namespace Battle.BattleRpc
