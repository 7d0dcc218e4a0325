/*
 * Decodes binary protocol messages from a wrapped Stream by reading each field in a fixed order
 * and assembling the values into the RpcClient.Define types. Composite readers call the enum and
 * primitive readers, and the array readers first read an Int32 element count, mostly through
 * readLength, before reading that many elements. Multi-byte primitives go through readBytes, which
 * fills one shared, growable buffer from the stream. The only state is the stream position and
 * that buffer, so calls must follow the exact order in which fields sit in the stream, and bytes
 * returned by readBytes stay valid only until the next read.
 */
using System.IO;
using System.Linq;
using RpcClient.Define;

namespace RpcClient
{
    /// <summary>
    /// クライアント側でのバイナリ読みこみを簡略化する拡張メソッド
    /// </summary>
    public class StreamExtention
    {
        /// <summary>
        /// The stream that every reader pulls from. Its position is the only cursor, so each call
        /// consumes exactly the bytes of its value and the next call starts right after them.
        /// </summary>
        private Stream s;

        /// <summary>
        /// The stream is stored as given, with no checks. If it can seek, readLength and readBytes
        /// also reject sizes larger than the bytes left before its end.
        /// </summary>
        public StreamExtention(Stream stream)
        {
            this.s = stream;
        }

        /// <summary>
        /// Scratch buffer handed out by readBytes. It starts at 8 bytes, the size of the widest
        /// primitive, grows to the largest request seen and never shrinks. Because it is reused,
        /// whatever a caller got from it is overwritten by the next multi-byte read.
        /// </summary>
        private byte[] innerBuffer = new byte[8];

        /// <summary> Read EnumSupport from stream.</summary>		
        public EnumSupport ReadEnumSupport()
        {
            // An enum value takes one byte, cast to the enum type. The cast does not check that
            // the byte names a defined member, so an unknown code comes through as its bare
            // numeric value.
            return (EnumSupport)this.ReadByte();
        }

        /// <summary> Read EnumSupportArray from stream.</summary>
        public EnumSupport[] ReadEnumSupportArray()
        {
            // The Int32 count is checked by readLength(1): it must not be negative and, on a
            // seekable stream, not more than the remaining bytes. That check is exact here, since
            // each element is one byte; a count of 3 consumes 4 + 3 = 7 bytes.
            var length = this.readLength(1);
            var array = new EnumSupport[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadEnumSupport();
            }
            return array;
        }

	    /// <summary> Read AuthResult from stream.</summary>		
        public AuthResult ReadAuthResult()
        {
            // AuthResult is one byte, read the same way as the other enums;
            // ReadMultiplayAuthResult reads one as its result field.
            return (AuthResult)this.ReadByte();
        }

        /// <summary> Read AuthResultArray from stream.</summary>
        public AuthResult[] ReadAuthResultArray()
        {
            // Same layout as the other enum arrays: an Int32 count, then one byte per element. A
            // count of zero gives an empty array, and nothing more is read.
            var length = this.readLength(1);
            var array = new AuthResult[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadAuthResult();
            }
            return array;
        }
	    /// <summary> Read DjangoStatusCode from stream.</summary>		
        public DjangoStatusCode ReadDjangoStatusCode()
        {
            // One byte. ReadMultiplayResult reads this first, as its code field.
            return (DjangoStatusCode)this.ReadByte();
        }

        /// <summary> Read DjangoStatusCodeArray from stream.</summary>
        public DjangoStatusCode[] ReadDjangoStatusCodeArray()
        {
            // Count, then one byte per status code, checked exactly as in the other enum array
            // readers.
            var length = this.readLength(1);
            var array = new DjangoStatusCode[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadDjangoStatusCode();
            }
            return array;
        }
	    /// <summary> Read ItemUseStatusCode from stream.</summary>		
        public ItemUseStatusCode ReadItemUseStatusCode()
        {
            // One byte, cast without range checking.
            return (ItemUseStatusCode)this.ReadByte();
        }

        /// <summary> Read ItemUseStatusCodeArray from stream.</summary>
        public ItemUseStatusCode[] ReadItemUseStatusCodeArray()
        {
            // Count-prefixed array of single-byte codes; a zero count reads nothing past the
            // prefix.
            var length = this.readLength(1);
            var array = new ItemUseStatusCode[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadItemUseStatusCode();
            }
            return array;
        }
	    /// <summary> Read ResumeResult from stream.</summary>		
        public ResumeResult ReadResumeResult()
        {
            // ReadMultiplayResumeResult reads this one byte first, before its tick value.
            return (ResumeResult)this.ReadByte();
        }

        /// <summary> Read ResumeResultArray from stream.</summary>
        public ResumeResult[] ReadResumeResultArray()
        {
            // Same count-then-bytes layout as the other enum arrays.
            var length = this.readLength(1);
            var array = new ResumeResult[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadResumeResult();
            }
            return array;
        }
	    /// <summary> Read ChatType from stream.</summary>		
        public ChatType ReadChatType()
        {
            // One byte per chat type.
            return (ChatType)this.ReadByte();
        }

        /// <summary> Read ChatTypeArray from stream.</summary>
        public ChatType[] ReadChatTypeArray()
        {
            // Count-prefixed array of single-byte chat types.
            var length = this.readLength(1);
            var array = new ChatType[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadChatType();
            }
            return array;
        }
	    /// <summary> Read ChatTalkType from stream.</summary>		
        public ChatTalkType ReadChatTalkType()
        {
            // ReadChatTalk reads this byte first, before the text, date and user fields.
            return (ChatTalkType)this.ReadByte();
        }

        /// <summary> Read ChatTalkTypeArray from stream.</summary>
        public ChatTalkType[] ReadChatTalkTypeArray()
        {
            // Count-prefixed array of single-byte talk types.
            var length = this.readLength(1);
            var array = new ChatTalkType[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadChatTalkType();
            }
            return array;
        }
	    /// <summary> Read ChatAuthResult from stream.</summary>		
        public ChatAuthResult ReadChatAuthResult()
        {
            // ChatAuthResult is one byte; ReadChatAuthResponse consists of exactly this value.
            return (ChatAuthResult)this.ReadByte();
        }

        /// <summary> Read ChatAuthResultArray from stream.</summary>
        public ChatAuthResult[] ReadChatAuthResultArray()
        {
            // Count-prefixed array of single-byte results.
            var length = this.readLength(1);
            var array = new ChatAuthResult[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadChatAuthResult();
            }
            return array;
        }
        
        /// <summary> Read Room from stream.</summary>		
        public RpcClient.Define.Room ReadRoom()
        {
            // A Room is an Int32 Id followed by a length-prefixed UTF-8 Name. For example, Id 7
            // with Name "AB" takes 4 + 4 + 2 = 10 bytes.
            var msg = new RpcClient.Define.Room();
            msg.Id = this.ReadInt32();
	        msg.Name = this.ReadString();
            return msg;
        }

        /// <summary> Read RoomArray from stream.</summary>
        public RpcClient.Define.Room[] ReadRoomArray()
        {
            // For elements larger than one byte, readLength(1) bounds the count only loosely, as
            // if each element took one byte. A count that overruns the data is caught later, when
            // a field read hits the end of the stream or fails the remaining-bytes check.
            var length = this.readLength(1);
            var array = new RpcClient.Define.Room[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadRoom();
            }
            return array;
        }
        
        /// <summary> Read ClientStatistics from stream.</summary>		
        public RpcClient.Define.ClientStatistics ReadClientStatistics()
        {
            // ClientStatistics is a single Int32, so each element in the stream is exactly 4
            // bytes.
            var msg = new RpcClient.Define.ClientStatistics();
            msg.CpuUsage = this.ReadInt32();
            return msg;
        }

        /// <summary> Read ClientStatisticsArray from stream.</summary>
        public RpcClient.Define.ClientStatistics[] ReadClientStatisticsArray()
        {
            // Count-prefixed; each element then reads its own 4 bytes in turn.
            var length = this.readLength(1);
            var array = new RpcClient.Define.ClientStatistics[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadClientStatistics();
            }
            return array;
        }

        /// <summary> Read SupportedType from stream.</summary>		
        public RpcClient.Define.SupportedType ReadSupportedType()
        {
            // The order of these assignments is the byte layout. The fixed part from Byte through
            // Bool is 1+2+2+4+8+4+8+4+8+1 = 42 bytes, and the String's Int32 length prefix comes
            // right after it. Reordering any two lines changes how every later byte is parsed.
            var msg = new RpcClient.Define.SupportedType();
            msg.Byte = this.ReadByte();
            msg.Short = this.ReadInt16();
            msg.UnsignedShort = this.ReadUInt16();
            msg.Integer = this.ReadInt32();
            msg.Long = this.ReadInt64();
            msg.UnsignedInteger = this.ReadUInt32();
            msg.UnsignedLong = this.ReadUInt64();
            msg.Float = this.ReadSingle();
            msg.Double = this.ReadDouble();
            msg.Bool = this.ReadBoolean();
            msg.String = this.ReadString();
            msg.EnumValue = this.ReadEnumSupport();
            // The DateTime takes 8 bytes, decoded by ReadDateTime after the one-byte enum.
            msg.Datetime = this.ReadDateTime();
            // From here on, each array carries its own Int32 count; an empty array appears as a
            // count of 0 with no element bytes.
            msg.ByteArray = this.ReadByteArray();
            msg.ShortArray = this.ReadInt16Array();
            msg.UnsignedShortArray = this.ReadUInt16Array();
            msg.IntegerArray = this.ReadInt32Array();
            msg.UnsignedIntegerArray = this.ReadUInt32Array();
            msg.LongArray = this.ReadInt64Array();
            msg.UnsignedLongArray = this.ReadUInt64Array();
            msg.FloatArray = this.ReadSingleArray();
            msg.DoubleArray = this.ReadDoubleArray();
            msg.BoolArray = this.ReadBooleanArray();
            msg.StringArray = this.ReadStringArray();
            msg.EnumValueArray = this.ReadEnumSupportArray();
            // A nested composite array: each Room reads its Id and Name before the next Room
            // starts.
            msg.RoomArray = this.ReadRoomArray();
            msg.DatetimeArray = this.ReadDateTimeArray();
            return msg;
        }

        /// <summary> Read SupportedTypeArray from stream.</summary>
        public RpcClient.Define.SupportedType[] ReadSupportedTypeArray()
        {
            // Each SupportedType element is read in full, including all its inner arrays, before
            // the next one begins.
            var length = this.readLength(1);
            var array = new RpcClient.Define.SupportedType[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadSupportedType();
            }
            return array;
        }
        
        /// <summary> Read MultiplayQuestResult from stream.</summary>		
        public RpcClient.Define.MultiplayQuestResult ReadMultiplayQuestResult()
        {
            var msg = new RpcClient.Define.MultiplayQuestResult();
            // A UInt16 id, then a one-byte count: 3 bytes per record.
            msg.id = this.ReadUInt16();
            msg.count = this.ReadByte();
            return msg;
        }

        /// <summary> Read MultiplayQuestResultArray from stream.</summary>
        public RpcClient.Define.MultiplayQuestResult[] ReadMultiplayQuestResultArray()
        {
            // Count-prefixed; a count of 2 consumes 4 + 2 × 3 = 10 bytes.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayQuestResult[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayQuestResult();
            }
            return array;
        }
        /// <summary> Read MultiplayAuthRequest from stream.</summary>		
        public RpcClient.Define.MultiplayAuthRequest ReadMultiplayAuthRequest()
        {
            var msg = new RpcClient.Define.MultiplayAuthRequest();
            // Four length-prefixed strings come first, then a UInt32 and an Int32, two more
            // strings and finally one boolean byte.
            msg.accessToken = this.ReadString();
            msg.userAgent = this.ReadString();
            msg.platform = this.ReadString();
            msg.questToken = this.ReadString();
            msg.questUniqueID = this.ReadUInt32();
	        msg.multiplayQuestID = this.ReadInt32();
	        msg.dlc_version = this.ReadString();
	        msg.app_version = this.ReadString();
	        // reauthCancel is true only when the byte is exactly 1.
	        msg.reauthCancel = this.ReadBoolean();
            return msg;
        }

        /// <summary> Read MultiplayAuthRequestArray from stream.</summary>
        public RpcClient.Define.MultiplayAuthRequest[] ReadMultiplayAuthRequestArray()
        {
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayAuthRequest[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayAuthRequest();
            }
            return array;
        }

        /// <summary> Read MultiplayFieldUnit from stream.</summary>		
        public RpcClient.Define.MultiplayFieldUnit ReadMultiplayFieldUnit()
        {
            var msg = new RpcClient.Define.MultiplayFieldUnit();
            // Three arrays in sequence, each with its own count prefix, read in the same order as
            // the tail of ReadMultiplayAuthResult.
            msg.logins = this.ReadMultiplayFieldPlayerLoginArray();
            msg.enemies = this.ReadMultiplayFieldEnemyUnitArray();
            msg.questResult = this.ReadMultiplayQuestResultArray();
            return msg;
        }

        /// <summary> Read MultiplayFieldUnitArray from stream.</summary>
        public RpcClient.Define.MultiplayFieldUnit[] ReadMultiplayFieldUnitArray()
        {
            // Each unit holds three inner arrays, so the size of an element depends on its inner
            // counts.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayFieldUnit[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayFieldUnit();
            }
            return array;
        }
        /// <summary> Read MultiplayAuthResult from stream.</summary>		
        public RpcClient.Define.MultiplayAuthResult ReadMultiplayAuthResult()
        {
            var msg = new RpcClient.Define.MultiplayAuthResult();
            // The fixed head is clientId 4, nowHp 4, encountId 1, battleLose 1, result 1,
            // authTicks 8 and nowTicks 8, which totals 27 bytes. The same three arrays as in
            // MultiplayFieldUnit follow in the same order.
            msg.clientId = this.ReadInt32();
	        msg.nowHp = this.ReadInt32();
	        msg.encountId = this.ReadByte();
	        msg.battleLose = this.ReadBoolean();
            msg.result = this.ReadAuthResult();
            // Tick values are read as raw Int64, not through ReadDateTime, so FromBinary's Kind
            // decoding is not applied to them.
            msg.authTicks = this.ReadInt64();
            msg.nowTicks = this.ReadInt64();
            msg.logins = this.ReadMultiplayFieldPlayerLoginArray();
            msg.enemies = this.ReadMultiplayFieldEnemyUnitArray();
            msg.questResult = this.ReadMultiplayQuestResultArray();
            return msg;
        }

        /// <summary> Read MultiplayAuthResultArray from stream.</summary>
        public RpcClient.Define.MultiplayAuthResult[] ReadMultiplayAuthResultArray()
        {
            // Count-prefixed; elements vary in length because of their trailing arrays.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayAuthResult[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayAuthResult();
            }
            return array;
        }
        /// <summary> Read MultiplayResumeResult from stream.</summary>		
        public RpcClient.Define.MultiplayResumeResult ReadMultiplayResumeResult()
        {
            var msg = new RpcClient.Define.MultiplayResumeResult();
            // One enum byte plus an Int64: 9 bytes per record.
            msg.result = this.ReadResumeResult();
            msg.nowTicks = this.ReadInt64();
            return msg;
        }

        /// <summary> Read MultiplayResumeResultArray from stream.</summary>
        public RpcClient.Define.MultiplayResumeResult[] ReadMultiplayResumeResultArray()
        {
            // A count of 2 consumes 4 + 2 × 9 = 22 bytes.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayResumeResult[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayResumeResult();
            }
            return array;
        }
        
        /// <summary> Read MultiplayFieldPlayerLogin from stream.</summary>		
        public RpcClient.Define.MultiplayFieldPlayerLogin ReadMultiplayFieldPlayerLogin()
        {
            var msg = new RpcClient.Define.MultiplayFieldPlayerLogin();
            // An Int32 Id, a length-prefixed Name, a one-byte ResourceId and then a UInt32
            // playerId.
            msg.Id = this.ReadInt32();
	        msg.Name = this.ReadString();
	        msg.ResourceId = this.ReadByte();
	        msg.playerId = this.ReadUInt32();
            return msg;
        }

        /// <summary> Read MultiplayFieldPlayerLoginArray from stream.</summary>
        public RpcClient.Define.MultiplayFieldPlayerLogin[] ReadMultiplayFieldPlayerLoginArray()
        {
            // Element length varies with the Name string's byte length.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayFieldPlayerLogin[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayFieldPlayerLogin();
            }
            return array;
        }

        /// <summary> Read MultiplayFieldPlayerUnit from stream.</summary>		
        public RpcClient.Define.MultiplayFieldPlayerUnit ReadMultiplayFieldPlayerUnit()
        {
            var msg = new RpcClient.Define.MultiplayFieldPlayerUnit();
            // An Int32 Id, four single bytes and an Int32 Encount: 12 fixed bytes per player. X
            // and Y are single bytes, so they range from 0 to 255.
            msg.Id = this.ReadInt32();
	        msg.Direction = this.ReadByte();
	        msg.X = this.ReadByte();
	        msg.Y = this.ReadByte();
	        msg.warp = this.ReadByte();
            msg.Encount = this.ReadInt32();
            return msg;
        }

        /// <summary> Read MultiplayFieldPlayerUnitArray from stream.</summary>
        public RpcClient.Define.MultiplayFieldPlayerUnit[] ReadMultiplayFieldPlayerUnitArray()
        {
            // A count of 3 consumes 4 + 3 × 12 = 40 bytes.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayFieldPlayerUnit[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayFieldPlayerUnit();
            }
            return array;
        }

        /// <summary> Read MultiplayFieldEnemyUnit from stream.</summary>		
        public RpcClient.Define.MultiplayFieldEnemyUnit ReadMultiplayFieldEnemyUnit()
        {
            var msg = new RpcClient.Define.MultiplayFieldEnemyUnit();
            // Seven single-byte fields: 7 bytes per enemy, each value from 0 to 255.
            msg.Id = this.ReadByte();
	        msg.EnemyPartyId = this.ReadByte();
	        msg.Disappear = this.ReadByte();
	        msg.Direction = this.ReadByte();
	        msg.X = this.ReadByte();
	        msg.Y = this.ReadByte();
            msg.Encount = this.ReadByte();
            return msg;
        }

        /// <summary> Read MultiplayFieldEnemyUnitArray from stream.</summary>
        public RpcClient.Define.MultiplayFieldEnemyUnit[] ReadMultiplayFieldEnemyUnitArray()
        {
            // Also used inside MultiplayFieldUnit and MultiplayAuthResult, with the same
            // per-element layout.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayFieldEnemyUnit[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayFieldEnemyUnit();
            }
            return array;
        }

        /// <summary> Read MultiplayField from stream.</summary>		
        public RpcClient.Define.MultiplayField ReadMultiplayField()
        {
            var msg = new RpcClient.Define.MultiplayField();
            // Players, then enemies, then logouts as a plain Int32 array decoded by readArray.
            msg.Players = this.ReadMultiplayFieldPlayerUnitArray();
            msg.Enemys = this.ReadMultiplayFieldEnemyUnitArray();
            msg.logouts = this.ReadInt32Array();
            return msg;
        }

        /// <summary> Read MultiplayFieldArray from stream.</summary>
        public RpcClient.Define.MultiplayField[] ReadMultiplayFieldArray()
        {
            // Count-prefixed; each field snapshot carries three arrays of its own.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayField[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayField();
            }
            return array;
        }

        /// <summary> Read MultiplayFieldPlayerInfo from stream.</summary>		
        public RpcClient.Define.MultiplayFieldPlayerInfo ReadMultiplayFieldPlayerInfo()
        {
            var msg = new RpcClient.Define.MultiplayFieldPlayerInfo();
            // Four single bytes, then two boolean arrays, each with its own Int32 count.
            msg.newX = this.ReadByte();
	        msg.newY = this.ReadByte();
	        msg.newDirection = this.ReadByte();
	        msg.warp = this.ReadByte();
	        msg.itembox = this.ReadBooleanArray();
            msg.moneybox = this.ReadBooleanArray();
            return msg;
        }

        /// <summary> Read MultiplayFieldPlayerInfoArray from stream.</summary>
        public RpcClient.Define.MultiplayFieldPlayerInfo[] ReadMultiplayFieldPlayerInfoArray()
        {
            // Element size depends on the two inner boolean array counts.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayFieldPlayerInfo[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayFieldPlayerInfo();
            }
            return array;
        }

        /// <summary> Read MultiplayResult from stream.</summary>		
        public RpcClient.Define.MultiplayResult ReadMultiplayResult()
        {
            var msg = new RpcClient.Define.MultiplayResult();
            // The order is the enum byte, a bool, an Int32, an Int32 array, an Int32, three
            // item-parameter arrays, one item parameter without a count, and a UInt32.
            msg.code = this.ReadDjangoStatusCode();
            msg.success = this.ReadBoolean();
            msg.playerExp = this.ReadInt32();
            msg.samuraiExp = this.ReadInt32Array();
            msg.money = this.ReadInt32();
            msg.item = this.ReadMultiplayItemParamArray();
            msg.battleReward = this.ReadMultiplayItemParamArray();
            msg.missionReward = this.ReadMultiplayItemParamArray();
            // questReward is a single MultiplayItemParam read directly, so the stream carries its
            // 12 bytes with no count before them.
            msg.questReward = this.ReadMultiplayItemParam();
            msg.flag = this.ReadUInt32();
            return msg;
        }

        /// <summary> Read MultiplayResultArray from stream.</summary>
        public RpcClient.Define.MultiplayResult[] ReadMultiplayResultArray()
        {
            // Count-prefixed; each result varies in length with its arrays.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayResult[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayResult();
            }
            return array;
        }
        /// <summary> Read MultiplayItemParam from stream.</summary>		
        public RpcClient.Define.MultiplayItemParam ReadMultiplayItemParam()
        {
            var msg = new RpcClient.Define.MultiplayItemParam();
            // Int32 + UInt32 + UInt32 = 12 bytes per item parameter.
            msg.Category = this.ReadInt32();
	        msg.ID = this.ReadUInt32();
            msg.Count = this.ReadUInt32();
            return msg;
        }

        /// <summary> Read MultiplayItemParamArray from stream.</summary>
        public RpcClient.Define.MultiplayItemParam[] ReadMultiplayItemParamArray()
        {
            // A count of 2 consumes 4 + 2 × 12 = 28 bytes.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayItemParam[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayItemParam();
            }
            return array;
        }

        /// <summary> Read MultiplayBattleRewardList from stream.</summary>		
        public RpcClient.Define.MultiplayBattleRewardList ReadMultiplayBattleRewardList()
        {
            var msg = new RpcClient.Define.MultiplayBattleRewardList();
            // reward is copied by ReadByteArray into its own array, so it survives later reads
            // that reuse the shared buffer.
            msg.reward = this.ReadByteArray();
            return msg;
        }

        /// <summary> Read MultiplayBattleRewardListArray from stream.</summary>
        public RpcClient.Define.MultiplayBattleRewardList[] ReadMultiplayBattleRewardListArray()
        {
            // Count-prefixed; each element is itself a count-prefixed byte array.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayBattleRewardList[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayBattleRewardList();
            }
            return array;
        }

        /// <summary> Read MultiplayBattleQueue from stream.</summary>		
        public RpcClient.Define.MultiplayBattleQueue ReadMultiplayBattleQueue()
        {
            var msg = new RpcClient.Define.MultiplayBattleQueue();
            // Two bools, four Int16 values, an Int32 and an Int64 make 1+1+8+4+8 = 22 fixed bytes.
            // A condition array and one executor condition follow.
            msg.isPlayer = this.ReadBoolean();
	        msg.isCounter = this.ReadBoolean();
	        msg.actionId = this.ReadInt16();
	        msg.samuraiIndex = this.ReadInt16();
	        msg.weaponIndex = this.ReadInt16();
	        msg.skillIndex = this.ReadInt16();
            msg.actorIndexInt = this.ReadInt32();
            msg.waitTime = this.ReadInt64();
            // A count-prefixed array of 16-byte action conditions.
            msg.Condition = this.ReadMultiplayBattleActionConditionArray();
            // A single executor condition of 5 bytes, with no count prefix.
            msg.ConditionExecutor = this.ReadMultiplayBattleExecutorCondition();
            return msg;
        }

        /// <summary> Read MultiplayBattleQueueArray from stream.</summary>
        public RpcClient.Define.MultiplayBattleQueue[] ReadMultiplayBattleQueueArray()
        {
            // Queue entries vary in length because of their condition arrays.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayBattleQueue[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayBattleQueue();
            }
            return array;
        }

        /// <summary> Read MultiplayBattleActionCondition from stream.</summary>		
        public RpcClient.Define.MultiplayBattleActionCondition ReadMultiplayBattleActionCondition()
        {
            var msg = new RpcClient.Define.MultiplayBattleActionCondition();
            // Two Int32 values, two UInt16 values and four boolean bytes: 4+4+2+2+4 = 16 bytes per
            // condition.
            msg.targetIndex = this.ReadInt32();
	        msg.AfterHP = this.ReadInt32();
	        msg.SkillSamurai = this.ReadUInt16();
	        msg.SkillID = this.ReadUInt16();
	        msg.Hit = this.ReadBoolean();
	        msg.SupportHit = this.ReadBoolean();
	        msg.Critical = this.ReadBoolean();
            msg.ElementCritical = this.ReadBoolean();
            return msg;
        }

        /// <summary> Read MultiplayBattleActionConditionArray from stream.</summary>
        public RpcClient.Define.MultiplayBattleActionCondition[] ReadMultiplayBattleActionConditionArray()
        {
            // A count of 3 consumes 4 + 3 × 16 = 52 bytes.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayBattleActionCondition[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayBattleActionCondition();
            }
            return array;
        }

        /// <summary> Read MultiplayBattleExecutorCondition from stream.</summary>		
        public RpcClient.Define.MultiplayBattleExecutorCondition ReadMultiplayBattleExecutorCondition()
        {
            var msg = new RpcClient.Define.MultiplayBattleExecutorCondition();
            // A boolean byte then an Int32: 5 bytes.
            msg.Poison = this.ReadBoolean();
            msg.AfterHP = this.ReadInt32();
            return msg;
        }

        /// <summary> Read MultiplayBattleExecutorConditionArray from stream.</summary>
        public RpcClient.Define.MultiplayBattleExecutorCondition[] ReadMultiplayBattleExecutorConditionArray()
        {
            // Count-prefixed array of 5-byte records.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayBattleExecutorCondition[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayBattleExecutorCondition();
            }
            return array;
        }

        /// <summary> Read MultiplayBattleStartCondition from stream.</summary>		
        public RpcClient.Define.MultiplayBattleStartCondition ReadMultiplayBattleStartCondition()
        {
            var msg = new RpcClient.Define.MultiplayBattleStartCondition();
            // A boolean byte, a single byte and an Int32: 6 bytes per start condition.
            msg.isDown = this.ReadBoolean();
	        msg.point = this.ReadByte();
            msg.HP = this.ReadInt32();
            return msg;
        }

        /// <summary> Read MultiplayBattleStartConditionArray from stream.</summary>
        public RpcClient.Define.MultiplayBattleStartCondition[] ReadMultiplayBattleStartConditionArray()
        {
            // Used twice in a row by ReadMultiplayBattleStartInfo, each time with its own count.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayBattleStartCondition[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayBattleStartCondition();
            }
            return array;
        }

        /// <summary> Read MultiplayBattlePlayerLogin from stream.</summary>		
        public RpcClient.Define.MultiplayBattlePlayerLogin ReadMultiplayBattlePlayerLogin()
        {
            var msg = new RpcClient.Define.MultiplayBattlePlayerLogin();
            // A string, an Int16, four Int32 values and another string, in that order.
            msg.questToken = this.ReadString();
	        msg.Kunoichi = this.ReadInt16();
	        msg.Id = this.ReadInt32();
	        msg.Hp = this.ReadInt32();
	        msg.HpMax = this.ReadInt32();
	        msg.TotalPower = this.ReadInt32();
            msg.Name = this.ReadString();
            return msg;
        }

        /// <summary> Read MultiplayBattlePlayerLoginArray from stream.</summary>
        public RpcClient.Define.MultiplayBattlePlayerLogin[] ReadMultiplayBattlePlayerLoginArray()
        {
            // Element length varies with both strings.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayBattlePlayerLogin[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayBattlePlayerLogin();
            }
            return array;
        }

        /// <summary> Read MultiplayBattleStartInfo from stream.</summary>		
        public RpcClient.Define.MultiplayBattleStartInfo ReadMultiplayBattleStartInfo()
        {
            var msg = new RpcClient.Define.MultiplayBattleStartInfo();
            // Id, nowTicks, the logins array, then two start-condition arrays of the same type
            // read back to back.
            msg.Id = this.ReadInt32();
            msg.nowTicks = this.ReadInt64();
            msg.logins = this.ReadMultiplayBattlePlayerLoginArray();
            msg.PlayerCondition = this.ReadMultiplayBattleStartConditionArray();
            // The player conditions are read before the enemy ones. Swapping the two lines would
            // quietly exchange the sides, since both arrays share one layout.
            msg.EnemyCondition = this.ReadMultiplayBattleStartConditionArray();
            return msg;
        }

        /// <summary> Read MultiplayBattleStartInfoArray from stream.</summary>
        public RpcClient.Define.MultiplayBattleStartInfo[] ReadMultiplayBattleStartInfoArray()
        {
            // Count-prefixed; each element holds three arrays of its own.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayBattleStartInfo[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayBattleStartInfo();
            }
            return array;
        }

        /// <summary> Read MultiplayBattleActionInfo from stream.</summary>		
        public RpcClient.Define.MultiplayBattleActionInfo ReadMultiplayBattleActionInfo()
        {
            var msg = new RpcClient.Define.MultiplayBattleActionInfo();
            // Three UInt16 values: 6 bytes per action.
            msg.samurai = this.ReadUInt16();
	        msg.weapon = this.ReadUInt16();
            msg.skill = this.ReadUInt16();
            return msg;
        }

        /// <summary> Read MultiplayBattleActionInfoArray from stream.</summary>
        public RpcClient.Define.MultiplayBattleActionInfo[] ReadMultiplayBattleActionInfoArray()
        {
            // A count of 2 consumes 4 + 2 × 6 = 16 bytes.
            var length = this.readLength(1);
            var array = new RpcClient.Define.MultiplayBattleActionInfo[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadMultiplayBattleActionInfo();
            }
            return array;
        }

        /// <summary> Read ChatRoom from stream.</summary>		
        public RpcClient.Define.ChatRoom ReadChatRoom()
        {
            var msg = new RpcClient.Define.ChatRoom();
            // Three length-prefixed UTF-8 strings in a row.
            msg.RoomId = this.ReadString();
	        msg.Name = this.ReadString();
            msg.MultiRoomId = this.ReadString();
            return msg;
        }

        /// <summary> Read ChatRoomArray from stream.</summary>
        public RpcClient.Define.ChatRoom[] ReadChatRoomArray()
        {
            // Element length is the sum of three 4-byte prefixes plus the string bytes.
            var length = this.readLength(1);
            var array = new RpcClient.Define.ChatRoom[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadChatRoom();
            }
            return array;
        }
        
        /// <summary> Read ChatTalk from stream.</summary>		
        public RpcClient.Define.ChatTalk ReadChatTalk()
        {
            var msg = new RpcClient.Define.ChatTalk();
            // An enum byte, a string, an 8-byte DateTime decoded with FromBinary, then a second
            // string.
            msg.talkType = this.ReadChatTalkType();
	        msg.value = this.ReadString();
	        msg.talkDate = this.ReadDateTime();
            msg.talkUser = this.ReadString();
            return msg;
        }

        /// <summary> Read ChatTalkArray from stream.</summary>
        public RpcClient.Define.ChatTalk[] ReadChatTalkArray()
        {
            // Count-prefixed; the talk entries are read in stream order.
            var length = this.readLength(1);
            var array = new RpcClient.Define.ChatTalk[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadChatTalk();
            }
            return array;
        }

        /// <summary> Read ChatAuthRequest from stream.</summary>		
        public RpcClient.Define.ChatAuthRequest ReadChatAuthRequest()
        {
            var msg = new RpcClient.Define.ChatAuthRequest();
            // The request consists of one length-prefixed string.
            msg.questToken = this.ReadString();
            return msg;
        }

        /// <summary> Read ChatAuthRequestArray from stream.</summary>
        public RpcClient.Define.ChatAuthRequest[] ReadChatAuthRequestArray()
        {
            // Count-prefixed array of single-string requests.
            var length = this.readLength(1);
            var array = new RpcClient.Define.ChatAuthRequest[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadChatAuthRequest();
            }
            return array;
        }

        /// <summary> Read ChatAuthResponse from stream.</summary>		
        public RpcClient.Define.ChatAuthResponse ReadChatAuthResponse()
        {
            var msg = new RpcClient.Define.ChatAuthResponse();
            // The response consists of one enum byte.
            msg.result = this.ReadChatAuthResult();
            return msg;
        }

        /// <summary> Read ChatAuthResponseArray from stream.</summary>
        public RpcClient.Define.ChatAuthResponse[] ReadChatAuthResponseArray()
        {
            // A count of 3 consumes 4 + 3 = 7 bytes.
            var length = this.readLength(1);
            var array = new RpcClient.Define.ChatAuthResponse[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadChatAuthResponse();
            }
            return array;
        }
        
        /// <summary> Read DebugSendLog from stream.</summary>		
        public RpcClient.Define.DebugSendLog ReadDebugSendLog()
        {
            var msg = new RpcClient.Define.DebugSendLog();
            // logs uses the ReadStringArray layout, which holds a maximum-length field as well as
            // the count.
            msg.logs = this.ReadStringArray();
            return msg;
        }

        /// <summary> Read DebugSendLogArray from stream.</summary>
        public RpcClient.Define.DebugSendLog[] ReadDebugSendLogArray()
        {
            // Count-prefixed; each element holds its own string array.
            var length = this.readLength(1);
            var array = new RpcClient.Define.DebugSendLog[length];
            for (int i = 0; i < length; i++)
            {
                array[i] = this.ReadDebugSendLog();
            }
            return array;
        }
        
        /// <summary> Read Byte from stream.</summary>		
        public byte ReadByte()
        {
            // Reads straight from the stream, bypassing innerBuffer; the int that Stream.ReadByte
            // returns is cast down to its low 8 bits.
            return (byte)this.s.ReadByte();
        }

        /// <summary> Read Int16 from stream.</summary>		
        public short ReadInt16()
        {
            // BitConverter reads the bytes in host byte order (see BitConverter.IsLittleEndian),
            // so the stream must hold them in that order. Only the first 2 bytes of the shared
            // buffer are used.
            return System.BitConverter.ToInt16(this.readBytes(2), 0);
        }

        /// <summary> Read Int32 from stream.</summary>		
        public int ReadInt32()
        {
            // Uses the first 4 bytes of the shared buffer; any bytes left beyond them from earlier
            // reads are ignored.
            return System.BitConverter.ToInt32(this.readBytes(4), 0);
        }

        /// <summary> Read Int64 from stream.</summary>		
        public long ReadInt64()
        {
            return System.BitConverter.ToInt64(this.readBytes(8), 0);
        }

        /// <summary> Read UInt16 from stream.</summary>		
        public ushort ReadUInt16()
        {
            return System.BitConverter.ToUInt16(this.readBytes(2), 0);
        }

        /// <summary> Read UInt32 from stream.</summary>		
        public uint ReadUInt32()
        {
            return System.BitConverter.ToUInt32(this.readBytes(4), 0);
        }

        /// <summary> Read UInt64 from stream.</summary>		
        public ulong ReadUInt64()
        {
            return System.BitConverter.ToUInt64(this.readBytes(8), 0);
        }

        /// <summary> Read Single from stream.</summary>		
        public float ReadSingle()
        {
            // 4 bytes interpreted as an IEEE 754 single in host byte order.
            return System.BitConverter.ToSingle(this.readBytes(4), 0);
        }

        /// <summary> Read Double from stream.</summary>		
        public double ReadDouble()
        {
            return System.BitConverter.ToDouble(this.readBytes(8), 0);
        }

        /// <summary> Read Bool from stream.</summary>		
        public bool ReadBoolean()
        {
            // Reads straight from the stream. Any byte other than 1, including 0 or 2, gives
            // false.
            return s.ReadByte() == 1;
        }

        /// <summary> Read String from stream.</summary>		
        public string ReadString()
        {
            // The prefix counts bytes, not characters. "é" has one character but a prefix of 2,
            // since UTF-8 encodes it in two bytes.
            int length = this.ReadInt32(); 
            // readBytes rejects a negative length with InvalidDataException. A length of 0 reads
            // nothing and yields an empty string.
            byte[] bytes = this.readBytes(length);
            // Decoding only length bytes matters because the shared buffer is often longer than
            // the request and still holds bytes from earlier reads.
            return System.Text.Encoding.UTF8.GetString(bytes, 0, length);
        }

        /// <summary> Read DateTime from stream.</summary>		
        public System.DateTime ReadDateTime()
        {
            // DateTime.FromBinary decodes the 64-bit value into ticks and DateTimeKind, so it must
            // have been encoded in the matching ToBinary form.
            return System.DateTime.FromBinary(this.ReadInt64());
        }

        /// <summary> Read ByteArray from stream.</summary>
        public byte[] ReadByteArray()
        {
            // The count is a byte count here, so the readLength(1) check matches the bytes about
            // to be read exactly.
            int length = this.readLength(1);

            //変換後の配列を設定
            if (length == 0L)
            {
                return new byte[] { };
            }

            // A fresh array is needed because readBytes hands back the shared buffer, which the
            // next read overwrites and which may be longer than length.
            byte[] result = new byte[length];

            // This local shadows the field but refers to the same shared array; BlockCopy takes
            // only the first length bytes from it.
            byte[] innerBuffer = readBytes(length);
            System.Buffer.BlockCopy(innerBuffer, 0, result, 0, length);
            return result;
        }

        /// <summary> Read Int16Array from stream.</summary>
        public short[] ReadInt16Array()
        {
            // 2 bytes per element, so a count of 3 reads 6 bytes in one call.
            return this.readArray<short>(2, System.BitConverter.ToInt16);
        }

        /// <summary> Read Int32Array from stream.</summary>
        public int[] ReadInt32Array()
        {
            // 4 bytes per element, decoded at offsets 0, 4, 8 and so on.
            return this.readArray<int>(4, System.BitConverter.ToInt32);
        }

        /// <summary> Read Int64Array from stream.</summary>
        public long[] ReadInt64Array()
        {
            return this.readArray<long>(8, System.BitConverter.ToInt64);
        }

        /// <summary> Read UInt16Array from stream.</summary>
        public ushort[] ReadUInt16Array()
        {
            return this.readArray<ushort>(2, System.BitConverter.ToUInt16);
        }

        /// <summary> Read UInt32Array from stream.</summary>
        public uint[] ReadUInt32Array()
        {
            return this.readArray<uint>(4, System.BitConverter.ToUInt32);
        }

        /// <summary> Read UInt64Array from stream.</summary>
        public ulong[] ReadUInt64Array()
        {
            return this.readArray<ulong>(8, System.BitConverter.ToUInt64);
        }

        /// <summary> Read SingleArray from stream.</summary>
        public float[] ReadSingleArray()
        {
            return this.readArray<float>(4, System.BitConverter.ToSingle);
        }

        /// <summary> Read DoubleArray from stream.</summary>
        public double[] ReadDoubleArray()
        {
            // 8 bytes per element; readLength checks that count × 8 fits in an int.
            return this.readArray<double>(8, System.BitConverter.ToDouble);
        }

        /// <summary> Read BooleanArray from stream.</summary>
        public bool[] ReadBooleanArray()
        {
            // The count is read with ReadInt32 directly, not with readLength; a negative count is
            // rejected inside readBytes instead.
            int length = this.ReadInt32();
            // Take(length) trims the shared buffer to the requested bytes, and a byte counts as
            // true only when it is exactly 1.
            return readBytes(length).Take(length).Select(x => x == 1).ToArray();
        }

        /// <summary> Read StringArray from stream.</summary>
        public string[] ReadStringArray()
        {
            // Layout: an Int32 count; if it is non-zero, an Int32 maximum byte length follows,
            // then each string as an Int32 byte length and its bytes.
            int length = this.readLength(1);
            //変換後の配列を設定
            string[] result = new string[length];
            // A zero count returns before the maximum is read, so an empty array takes only the
            // 4-byte count.
            if (length == 0L)
            {
                return new string[] { };
            }

            //最大の文字列長を取得し、バッファを設定
            int max = this.readLength(1);
            // A private buffer, not innerBuffer, sized once to the maximum (already checked by
            // readLength(1)), so every string reuses it.
            byte[] bytes = new byte[max];

            //文字数、文字列を読み取る
            for (int i = 0; i < length; i++)
            {
                //文字数取得
                int len = this.ReadInt32();
                // Each string's length must fit the buffer: with max 5, a len of 6 or -1 throws
                // InvalidDataException.
                if (len < 0 || len > max)
                {
                    throw new InvalidDataException();
                }
                // r counts the bytes still missing; Stream.Read may return fewer bytes than asked,
                // so the loop repeats until the string is complete.
                int r = len;
                //取得した文字数を読む
                while (r > 0)
                {
                    //取得
                    int readSize = s.Read(bytes, len - r, r);
                    // A return of 0 from Read means the stream ended before the string was
                    // complete.
                    if (readSize <= 0)
                    {
                        throw new EndOfStreamException();
                    }

                    //制御を調整
                    r -= readSize;
                }

                //変換
                result[i] = System.Text.Encoding.UTF8.GetString(bytes, 0, len);
            }

            // Example: count 2, max 5, then "ab" (len 2) and "hello" (len 5) consume 4+4+4+2+4+5 =
            // 23 bytes.
            return result;
        }

        /// <summary> Read DateTimeArray from stream.</summary>
        public System.DateTime[] ReadDateTimeArray()
        {
            // 8 bytes per element, each decoded with FromBinary as in ReadDateTime.
            return this.readArray<System.DateTime>(8, (byte[] byts, int startIndex) => System.DateTime.FromBinary(System.BitConverter.ToInt64(byts, startIndex)));
        }

        /// <summary>
        /// Closes the wrapped stream itself, not just this wrapper.
        /// </summary>
        public void Close()
        {
            s.Close();
        }

        /// <summary>
        /// Writes go straight to the same stream that the readers consume, with no buffering in
        /// this class.
        /// </summary>
        public void Write(byte[] buffer, int offset, int count)
        {
            s.Write(buffer, offset, count);
        }

        /// <summary>
        /// count is the size of one element in bytes, and conv decodes one element from the byte
        /// array at a given offset.
        /// </summary>
        private T[] readArray<T>(int count, System.Func<byte[], int, T> conv)
        {
            // An element size of 0 returns an empty array without reading a count from the stream.
            if (count == 0)
            {
                return new T[] { };
            }
            // readLength has already ensured count × length fits in an int, so the multiplication
            // below cannot overflow.
            int length = this.readLength(count);
            T[] array = new T[length];
            // Every element comes from a single readBytes call; decoding must finish before any
            // other read reuses the shared buffer.
            byte[] bytes = this.readBytes(count * length);
            for (int i = 0; i < length; i++)
            {
                // Element i starts at i × count. For Int32 with length 3, the 12 bytes are decoded
                // at offsets 0, 4 and 8.
                array[i] = conv(bytes, i * count);
            }
            return array;
        }

        /// <summary>
        /// elementSize is the number of bytes each counted element is assumed to take, used to
        /// bound the total.
        /// </summary>
        private int readLength(int elementSize)
        {
            int length = this.ReadInt32();
            // The long multiplication avoids int overflow: 1073741824 × 4 = 4294967296, which
            // exceeds int.MaxValue and is rejected.
            long total = (long)length * elementSize;
            // The remaining-bytes check runs only on seekable streams; on others, a short stream
            // shows up later as EndOfStreamException from the read loops.
            if (length < 0 || total > int.MaxValue || (s.CanSeek && total > s.Length - s.Position))
            {
                throw new InvalidDataException();
            }
            return length;
        }

        private byte[] readBytes(int size)
        {
            // Applies the same guard as readLength to the actual byte count before allocating or
            // reading.
            if (size < 0 || (s.CanSeek && size > s.Length - s.Position))
            {
                throw new InvalidDataException();
            }
            // The buffer only grows, so callers must use just the first size bytes of what is
            // returned.
            if (size > innerBuffer.Length)
            {
                innerBuffer = new byte[size];
            }

            //取得したバイト数
            int r = size;

            //制御
            while (r > 0)
            {
                //取得
                int readSize = s.Read(innerBuffer, size - r, r);
                // A return of 0 from Read means the stream ended before size bytes arrived.
                if (readSize <= 0)
                {
                    throw new EndOfStreamException();
                }

                //制御を調整
                r -= readSize;
            }

            // Returns the shared buffer itself, whose first size bytes stay valid only until the
            // next readBytes call.
            return innerBuffer;
        }
    }
}
