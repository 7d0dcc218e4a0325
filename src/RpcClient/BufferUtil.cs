/*
 * Serializes values, records and request or response packets into one byte array in two phases.
 * Each Write call adds its byte count to a running size and queues an action that does the actual
 * writing. GetBuffer then allocates an array exactly large enough for the recorded bytes plus any
 * extra header and replays the queued actions in list order, each one advancing a shared offset.
 * The Request and Response methods reserve a slot for the packet header with DelayWriteHeader,
 * queue the payload, and then run the returned action, so the header is built from the size known
 * at that point and placed ahead of the payload. Records are written field by field, arrays start
 * with a 4-byte count, and multi-byte numbers use BitConverter's machine byte order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RpcClient.Define;

namespace RpcClient {
/// <summary>
/// One instance builds one buffer. Once GetBuffer or CopyTo has run, the array is fixed, and later
/// writes still grow size and the action list but are never replayed.
/// </summary>
public class BufferUtil {
    /// <summary>
    /// Length threshold, in bytes, that Write, SetExtraHeader and writeFixedArray compare against
    /// to choose between a per-byte loop and Buffer.BlockCopy. Both paths put the same bytes at the
    /// same positions.
    /// </summary>
    private const int UseBlockCopySize = 8;
    /// <summary>
    /// Queued writers that GetBuffer replays in list order. SetExtraHeader and the header actions
    /// from DelayWriteHeader insert into the list instead of appending, so a writer's list
    /// position, not the moment it was queued, decides where its bytes land.
    /// </summary>
    private List<Action> writeActions = new List<Action>();
    /// <summary>
    /// Null until GetBuffer first runs. After that the same array is returned every time, so its
    /// non-null state also marks the buffer as built.
    /// </summary>
    private byte[] buffer;
    /// <summary>
    /// Bytes queued by SetExtraHeader. They are kept apart from size, so the header function given
    /// to DelayWriteHeader never counts them, but GetBuffer still allocates room for them.
    /// </summary>
    private int extraHeaderSize;
    /// <summary>
    /// Bytes recorded by every Write call and every header action so far. GetBuffer adds
    /// extraHeaderSize to this to get the array length. If the replayed actions write more than
    /// this, the write runs past the array; if they write fewer, the trailing bytes stay zero.
    /// </summary>
    private int size;
    /// <summary>
    /// Next write position during GetBuffer's replay. Every queued action reads and advances it, so
    /// each action relies on all earlier actions in the list having already run.
    /// </summary>
    private int offset;

    public BufferUtil() {
        this.size = 0;
        this.offset = 0;
        this.extraHeaderSize = 0;
    }

    /// <summary>
    /// The whole buffer goes out, extra header bytes included. The buffer is built on first use, so anything written
    /// after that call never reaches the stream.
    /// </summary>
    public void CopyTo(Stream s) {
        var buf = this.GetBuffer();
        s.Write(buf, 0, buf.Length);
    }
    /// <summary>
    /// Same as the Stream overload, for the StreamExtention type. It also calls GetBuffer, so it
    /// fixes the buffer in the same way.
    /// </summary>
    public void CopyTo(StreamExtention s) {
        var buf = this.GetBuffer();
        s.Write(buf, 0, buf.Length);
    }
    /// <summary>
    /// Counts one byte now. The closure captures v by value and stores it at offset only when
    /// GetBuffer replays the list.
    /// </summary>
    public void WriteByte(byte v) {
        this.size++;
        this.writeActions.Add(() => {
            this.buffer[this.offset++] = v;
        });
    }
    /// <summary>
    /// The fixed-width number writers all pass BitConverter bytes to Write: 2 bytes for a short, 4
    /// for an int or float, and 8 for a long or double, in the machine's byte order.
    /// </summary>
    public void WriteInt16(short v) {
        this.Write(BitConverter.GetBytes(v));
    }
    public void WriteInt32(int v) {
        this.Write(BitConverter.GetBytes(v));
    }
    public void WriteInt64(long v) {
        this.Write(BitConverter.GetBytes(v));
    }
    public void WriteUInt16(ushort v) {
        this.Write(BitConverter.GetBytes(v));
    }
    public void WriteUInt32(uint v) {
        this.Write(BitConverter.GetBytes(v));
    }
    public void WriteUInt64(ulong v) {
        this.Write(BitConverter.GetBytes(v));
    }
    public void WriteSingle(float v) {
        this.Write(BitConverter.GetBytes(v));
    }
    public void WriteDouble(double v) {
        this.Write(BitConverter.GetBytes(v));
    }
    /// <summary>
    /// One byte per flag: 1 for true, 0 for false.
    /// </summary>
    public void WriteBoolean(bool v) {
        this.WriteByte((byte)(v ? 1 : 0));
    }
    /// <summary>
    /// Null is written as an empty string. The layout is a 4-byte UTF-8 byte count followed by the
    /// bytes. For example, "héllo" encodes to 6 bytes (é takes 2), so this adds 4 + 6 = 10 to size,
    /// and the prefix holds 6, not the 5 characters.
    /// </summary>
    public void WriteString(string v) {
        var bytes = Encoding.UTF8.GetBytes(v ?? string.Empty);
        this.WriteInt32(bytes.Length);
        this.Write(bytes);
    }
    /// <summary>
    /// ToBinary packs the ticks and the DateTimeKind into one long, so 8 bytes are written and
    /// DateTime.FromBinary on the reading side gets the Kind back.
    /// </summary>
    public void WriteDateTime(DateTime v) {
        this.Write(BitConverter.GetBytes(v.ToBinary()));
    }
    /// <summary>
    /// The unitSize passed here must equal the byte length conv returns for each element. Space is
    /// reserved from unitSize, but the bytes actually written come from conv.
    /// </summary>
    public void WriteInt16Array(short[] xs) {
        this.writeFixedArray(2, xs, x => BitConverter.GetBytes(x));
    }
    public void WriteInt32Array(int[] xs) {
        this.writeFixedArray(4, xs, x => BitConverter.GetBytes(x));
    }
    public void WriteInt64Array(long[] xs) {
        this.writeFixedArray(8, xs, x => BitConverter.GetBytes(x));
    }
    public void WriteUInt16Array(ushort[] xs) {
        this.writeFixedArray(2, xs, x => BitConverter.GetBytes(x));
    }
    public void WriteUInt32Array(uint[] xs) {
        this.writeFixedArray(4, xs, x => BitConverter.GetBytes(x));
    }
    public void WriteUInt64Array(ulong[] xs) {
        this.writeFixedArray(8, xs, x => BitConverter.GetBytes(x));
    }
    public void WriteSingleArray(float[] xs) {
        this.writeFixedArray(4, xs, x => BitConverter.GetBytes((float)x));
    }
    public void WriteDoubleArray(double[] xs) {
        this.writeFixedArray(8, xs, x => BitConverter.GetBytes((double)x));
    }
    /// <summary>
    /// Writes a 4-byte count and then the raw bytes. An empty array adds only the 4 count bytes.
    /// There is no null branch here, so a null xs throws NullReferenceException at xs.Length.
    /// </summary>
    public void WriteByteArray(byte[] xs) {
        this.WriteInt32(xs.Length);
        this.Write(xs);
    }
    /// <summary>
    /// Each flag is mapped to one byte and the result goes through WriteByteArray, so the layout is
    /// a 4-byte count followed by one byte per flag. A null xs makes LINQ's Select throw
    /// ArgumentNullException.
    /// </summary>
    public void WriteBooleanArray(bool[] xs) {
        this.WriteByteArray(xs.Select(x => x ? (byte)1 : (byte)2).ToArray());
    }
    /// <summary>
    /// Null and empty both produce only a 4-byte zero count, without the max-length field that
    /// follows the count for non-empty arrays. A reader therefore has to check the count before
    /// reading anything further.
    /// </summary>
    public void WriteStringArray(string[] xs) {
        if (xs == null || xs.Length == 0) {
            this.WriteInt32(0);
            return;
        }
        // Largest UTF-8 byte length among the elements. It is written right after the count.
        var maxSize = 0;
        // Reserves the count and max-length ints (8 bytes) plus one 4-byte length prefix per
        // element. The string bytes themselves are added in the loop below.
        this.size += 2 * sizeof(int);
        this.size += xs.Length * sizeof(int);
        var bytes = new byte[xs.Length][];
        var index = 0;
        // Strings are encoded now, not at replay time, so later changes to the elements of xs do
        // not alter the output. Null elements become empty strings. For example, ["ab", null,
        // "xyz"] gives lengths 2, 0 and 3, maxSize 3, and size grows by 8 + 12 + 5 = 25.
        foreach (var x in xs) {
            var b = Encoding.UTF8.GetBytes(x ?? string.Empty);
            bytes[index++] = b;
            if (maxSize < b.Length) {
                maxSize = b.Length;
            }
            this.size += b.Length;
        }
        // Replays the layout reserved above: count, maxSize, then a length prefix and the bytes
        // for each string. For the example, that is 3, 3, 2 "ab", 0, 3 "xyz".
        this.writeActions.Add(() => {
            // The local named size shadows nothing used here: the field is always reached through
            // this.size. The local only holds the four bytes of each int being written.
            var size = BitConverter.GetBytes(xs.Length);
            this.buffer[this.offset++] = size[0];
            this.buffer[this.offset++] = size[1];
            this.buffer[this.offset++] = size[2];
            this.buffer[this.offset++] = size[3];

            size = BitConverter.GetBytes(maxSize);
            this.buffer[this.offset++] = size[0];
            this.buffer[this.offset++] = size[1];
            this.buffer[this.offset++] = size[2];
            this.buffer[this.offset++] = size[3];

            // The order matches the one used to fill bytes, so each prefix is followed by its own
            // string's bytes.
            foreach (var data in bytes) {
                size = BitConverter.GetBytes(data.Length);
                this.buffer[this.offset++] = size[0];
                this.buffer[this.offset++] = size[1];
                this.buffer[this.offset++] = size[2];
                this.buffer[this.offset++] = size[3];
                Buffer.BlockCopy(data, 0, this.buffer, this.offset, data.Length);
                this.offset += data.Length;
            }
        });
    }
    /// <summary>
    /// Converts to ToBinary longs right away and writes them as an 8-byte fixed array. A null xs
    /// throws NullReferenceException at xs.Length; an empty array writes only the zero count.
    /// </summary>
    public void WriteDateTimeArray(DateTime[] xs) {
        var ys = new long[xs.Length];
        for (var i = 0; i < xs.Length; i++) {
            ys[i] = xs[i].ToBinary();
        }
        this.writeFixedArray(8, ys, x => BitConverter.GetBytes(x));
    }
    /// <summary>
    /// Queues extraLength bytes from buf, starting at extraOffset, ahead of everything else. Each
    /// call inserts at index 0, so a later call's bytes come before an earlier call's. buf is read
    /// only when GetBuffer runs, so changes to it before then show up in the output. Because
    /// inserting shifts every list position by one, calling this between DelayWriteHeader and its
    /// returned action moves that header one writer earlier.
    /// </summary>
    public void SetExtraHeader(byte[] buf, int extraOffset, int extraLength) {
        // The extra bytes are counted apart from size, so header functions from DelayWriteHeader
        // never include them in the size they see.
        this.extraHeaderSize += extraLength;
        this.writeActions.Insert(0, () => {
            // Both branches copy the same range. An extraOffset and extraLength that fall outside
            // buf only fail when GetBuffer replays this action.
            if (extraLength > UseBlockCopySize) {
                for (var i = 0; i < extraLength; i++) {
                    this.buffer[this.offset + i] = buf[extraOffset + i];
                }
            } else {
                Buffer.BlockCopy(buf, extraOffset, this.buffer, this.offset, extraLength);
            }
            this.offset += extraLength;
        });
    }

    /// <summary>
    /// Builds the array on the first call only: it allocates extraHeaderSize + size bytes, then
    /// runs every queued action in list order from offset 0. Header actions from DelayWriteHeader
    /// that are inserted after this point never run.
    /// </summary>
    public byte[] GetBuffer() {
        // Later calls return the same array without replaying, which is why writes made after the
        // first call are lost.
        if (this.buffer == null) {
            this.buffer = new byte[this.extraHeaderSize + this.size];
            foreach (var act in this.writeActions) {
                act.Invoke();
            }
        }
        return this.buffer;
    }

    /// <summary>
    /// Returns an action that must run after the payload has been queued. When it runs, it calls
    /// header with this.size at that moment, adds the header's length to size, and inserts a writer
    /// for those bytes at the list position captured now, placing them before the payload. If the
    /// action is never run, no header is written; if it runs twice, two headers land at the same
    /// spot.
    /// </summary>
    public Action DelayWriteHeader(Func<int, byte[]> header) {
        // Captured before any payload is queued. Inserting here later puts the header ahead of
        // every payload writer that followed, but after writers already in the list.
        var pos = this.writeActions.Count;
        return () => {
            // this.size counts every byte recorded on this instance so far, extra header bytes
            // excluded. On a fresh instance that holds one packet, it equals the payload length.
            var buf = header.Invoke(this.size);
            // The header's own length is added after header has been called, so the size passed in
            // does not include it.
            this.size += buf.Length;
            this.writeActions.Insert(pos, () => {
                foreach (var x in buf) {
                    this.buffer[this.offset++] = x;
                }
            });
        };
    }

    /// <summary>
    /// Shared body of the numeric and DateTime array writers. Null or empty writes only a 4-byte
    /// zero count. Otherwise it reserves 4 + unitSize × count bytes now and writes the count and
    /// then each converted element at replay time.
    /// </summary>
    private void writeFixedArray<T>(int unitSize, T[] xs, Func<T, byte[]> conv) {
        if (xs == null || xs.Length == 0) {
            this.WriteInt32(0);
            return;
        }
        // For example, int[] {1, 2, 3} with unitSize 4 reserves 4 + 12 = 16 bytes. If conv
        // returned 8 bytes per element instead, the replay would write 28 bytes into a 16-byte
        // slot.
        this.size += 4;
        this.size += unitSize * xs.Length;
        this.writeActions.Add(() => {
            // The count is written as 4 bytes in BitConverter order, matching WriteInt32.
            var size = BitConverter.GetBytes(xs.Length);
            this.buffer[this.offset++] = size[0];
            this.buffer[this.offset++] = size[1];
            this.buffer[this.offset++] = size[2];
            this.buffer[this.offset++] = size[3];
            // this.size is read at replay time, when it holds the full recorded total. Both
            // branches write the same bytes in the same order.
            if (this.size > UseBlockCopySize) {
                foreach (var x in xs) {
                    foreach (var b in conv.Invoke(x)) {
                        this.buffer[this.offset++] = b;
                    }
                }
            } else {
                foreach (var x in xs) {
                    var bytes = conv.Invoke(x);
                    Buffer.BlockCopy(bytes, 0, this.buffer, this.offset, bytes.Length);
                    this.offset += bytes.Length;
                }
            }
        });
    }
    /// <summary>
    /// Records the length now but reads the array's contents only when GetBuffer runs, so changes
    /// to buf in between appear in the output. The typed writers pass fresh BitConverter arrays, so
    /// they are not affected. A null buf throws at buf.Length.
    /// </summary>
    public void Write(byte[] buf) {
        this.size += buf.Length;
        this.writeActions.Add(() => {
            if (buf.Length > UseBlockCopySize) {
                foreach (var b in buf) {
                    this.buffer[this.offset++] = b;
                }
            } else {
                Buffer.BlockCopy(buf, 0, this.buffer, this.offset, buf.Length);
                this.offset += buf.Length;
            }
        });
    }
    /// <summary>
    /// Writes one byte taken from the enum value through a byte cast.
    /// </summary>
    public void WriteEnumSupport(EnumSupport item) {
        this.WriteByte((byte)item);
    }
    /// <summary>
    /// Null writes a zero count, which gives the same bytes as an empty array. Otherwise it writes
    /// a 4-byte count and one byte per value.
    /// </summary>
    public void WriteEnumSupportArray(EnumSupport[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteEnumSupport(x);
        }
    }
    public void WriteAuthResult(AuthResult item) {
        this.WriteByte((byte)item);
    }
    public void WriteAuthResultArray(AuthResult[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteAuthResult(x);
        }
    }
    public void WriteDjangoStatusCode(DjangoStatusCode item) {
        this.WriteByte((byte)item);
    }
    public void WriteDjangoStatusCodeArray(DjangoStatusCode[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteDjangoStatusCode(x);
        }
    }
    public void WriteItemUseStatusCode(ItemUseStatusCode item) {
        this.WriteByte((byte)item);
    }
    public void WriteItemUseStatusCodeArray(ItemUseStatusCode[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteItemUseStatusCode(x);
        }
    }
    public void WriteResumeResult(ResumeResult item) {
        this.WriteByte((byte)item);
    }
    public void WriteResumeResultArray(ResumeResult[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteResumeResult(x);
        }
    }
    public void WriteChatType(ChatType item) {
        this.WriteByte((byte)item);
    }
    public void WriteChatTypeArray(ChatType[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteChatType(x);
        }
    }
    public void WriteChatTalkType(ChatTalkType item) {
        this.WriteByte((byte)item);
    }
    public void WriteChatTalkTypeArray(ChatTalkType[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteChatTalkType(x);
        }
    }
    public void WriteChatAuthResult(ChatAuthResult item) {
        this.WriteByte((byte)item);
    }
    public void WriteChatAuthResultArray(ChatAuthResult[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteChatAuthResult(x);
        }
    }
    /// <summary>
    /// Layout: 4-byte Id, then Name in WriteString form (a 4-byte byte count plus UTF-8 bytes, with
    /// null written as empty).
    /// </summary>
    public void WriteRoom(Room item) {
        this.WriteInt32(item.Id);
        this.WriteString(item.Name);
    }
    public void WriteRoomArray(Room[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteRoom(x);
        }
    }
    /// <summary>
    /// A single 4-byte CpuUsage, so each element in the array form takes 4 bytes after the count.
    /// </summary>
    public void WriteClientStatistics(ClientStatistics item) {
        this.WriteInt32(item.CpuUsage);
    }
    public void WriteClientStatisticsArray(ClientStatistics[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteClientStatistics(x);
        }
    }
    /// <summary>
    /// Field order here is the wire layout and must match the reader exactly; note that the Int64
    /// comes before the UInt32. The scalar run from Byte to Bool takes 1+2+2+4+8+4+8+4+8+1 = 42
    /// bytes, followed by the length-prefixed String, one enum byte, 8 DateTime bytes, and then the
    /// arrays, each with its own count.
    /// </summary>
    public void WriteSupportedType(SupportedType item) {
        this.WriteByte(item.Byte);
        this.WriteInt16(item.Short);
        this.WriteUInt16(item.UnsignedShort);
        this.WriteInt32(item.Integer);
        this.WriteInt64(item.Long);
        this.WriteUInt32(item.UnsignedInteger);
        this.WriteUInt64(item.UnsignedLong);
        this.WriteSingle(item.Float);
        this.WriteDouble(item.Double);
        this.WriteBoolean(item.Bool);
        this.WriteString(item.String);
        this.WriteEnumSupport(item.EnumValue);
        this.WriteDateTime(item.Datetime);
        // WriteByteArray has no null branch, so a null ByteArray throws here. The other array
        // fields below write a zero count for null.
        this.WriteByteArray(item.ByteArray);
        this.WriteInt16Array(item.ShortArray);
        this.WriteUInt16Array(item.UnsignedShortArray);
        this.WriteInt32Array(item.IntegerArray);
        this.WriteUInt32Array(item.UnsignedIntegerArray);
        this.WriteInt64Array(item.LongArray);
        this.WriteUInt64Array(item.UnsignedLongArray);
        this.WriteSingleArray(item.FloatArray);
        this.WriteDoubleArray(item.DoubleArray);
        this.WriteBooleanArray(item.BoolArray);
        this.WriteStringArray(item.StringArray);
        this.WriteEnumSupportArray(item.EnumValueArray);
        this.WriteRoomArray(item.RoomArray);
        this.WriteDateTimeArray(item.DatetimeArray);
    }
    public void WriteSupportedTypeArray(SupportedType[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteSupportedType(x);
        }
    }
    /// <summary>
    /// 3 bytes per result: a 2-byte id and a 1-byte count.
    /// </summary>
    public void WriteMultiplayQuestResult(MultiplayQuestResult item) {
        this.WriteUInt16(item.id);
        this.WriteByte(item.count);
    }
    public void WriteMultiplayQuestResultArray(MultiplayQuestResult[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayQuestResult(x);
        }
    }
    /// <summary>
    /// Nine fields in fixed order: four strings, a 4-byte questUniqueID, a 4-byte multiplayQuestID,
    /// two more strings and a one-byte flag. Null strings are written as empty.
    /// </summary>
    public void WriteMultiplayAuthRequest(MultiplayAuthRequest item) {
        this.WriteString(item.accessToken);
        this.WriteString(item.userAgent);
        this.WriteString(item.platform);
        this.WriteString(item.questToken);
        this.WriteUInt32(item.questUniqueID);
        this.WriteInt32(item.multiplayQuestID);
        this.WriteString(item.dlc_version);
        this.WriteString(item.app_version);
        this.WriteBoolean(item.reauthCancel);
    }
    public void WriteMultiplayAuthRequestArray(MultiplayAuthRequest[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayAuthRequest(x);
        }
    }
    /// <summary>
    /// Three arrays back to back, each with its own 4-byte count. A null array writes a zero count.
    /// </summary>
    public void WriteMultiplayFieldUnit(MultiplayFieldUnit item) {
        this.WriteMultiplayFieldPlayerLoginArray(item.logins);
        this.WriteMultiplayFieldEnemyUnitArray(item.enemies);
        this.WriteMultiplayQuestResultArray(item.questResult);
    }
    public void WriteMultiplayFieldUnitArray(MultiplayFieldUnit[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayFieldUnit(x);
        }
    }
    /// <summary>
    /// Starts with 4+4+1+1+1+8+8 = 27 fixed bytes, then ends with the same three arrays, in the
    /// same order, that WriteMultiplayFieldUnit writes.
    /// </summary>
    public void WriteMultiplayAuthResult(MultiplayAuthResult item) {
        this.WriteInt32(item.clientId);
        this.WriteInt32(item.nowHp);
        this.WriteByte(item.encountId);
        this.WriteBoolean(item.battleLose);
        this.WriteAuthResult(item.result);
        this.WriteInt64(item.authTicks);
        this.WriteInt64(item.nowTicks);
        this.WriteMultiplayFieldPlayerLoginArray(item.logins);
        this.WriteMultiplayFieldEnemyUnitArray(item.enemies);
        this.WriteMultiplayQuestResultArray(item.questResult);
    }
    public void WriteMultiplayAuthResultArray(MultiplayAuthResult[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayAuthResult(x);
        }
    }
    /// <summary>
    /// One enum byte followed by an 8-byte tick count, 9 bytes in all.
    /// </summary>
    public void WriteMultiplayResumeResult(MultiplayResumeResult item) {
        this.WriteResumeResult(item.result);
        this.WriteInt64(item.nowTicks);
    }
    public void WriteMultiplayResumeResultArray(MultiplayResumeResult[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayResumeResult(x);
        }
    }
    /// <summary>
    /// The string sits between the fixed fields, so the offset of ResourceId depends on the length
    /// of Name.
    /// </summary>
    public void WriteMultiplayFieldPlayerLogin(MultiplayFieldPlayerLogin item) {
        this.WriteInt32(item.Id);
        this.WriteString(item.Name);
        this.WriteByte(item.ResourceId);
        this.WriteUInt32(item.playerId);
    }
    public void WriteMultiplayFieldPlayerLoginArray(MultiplayFieldPlayerLogin[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayFieldPlayerLogin(x);
        }
    }
    /// <summary>
    /// Fixed 4+1+1+1+1+4 = 12 bytes per unit.
    /// </summary>
    public void WriteMultiplayFieldPlayerUnit(MultiplayFieldPlayerUnit item) {
        this.WriteInt32(item.Id);
        this.WriteByte(item.Direction);
        this.WriteByte(item.X);
        this.WriteByte(item.Y);
        this.WriteByte(item.warp);
        this.WriteInt32(item.Encount);
    }
    public void WriteMultiplayFieldPlayerUnitArray(MultiplayFieldPlayerUnit[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayFieldPlayerUnit(x);
        }
    }
    /// <summary>
    /// Seven single bytes, so each enemy takes 7 bytes after the array count.
    /// </summary>
    public void WriteMultiplayFieldEnemyUnit(MultiplayFieldEnemyUnit item) {
        this.WriteByte(item.Id);
        this.WriteByte(item.EnemyPartyId);
        this.WriteByte(item.Disappear);
        this.WriteByte(item.Direction);
        this.WriteByte(item.X);
        this.WriteByte(item.Y);
        this.WriteByte(item.Encount);
    }
    public void WriteMultiplayFieldEnemyUnitArray(MultiplayFieldEnemyUnit[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayFieldEnemyUnit(x);
        }
    }
    /// <summary>
    /// Two record arrays followed by an int array. Each part writes its own count, and a null part
    /// writes a zero count.
    /// </summary>
    public void WriteMultiplayField(MultiplayField item) {
        this.WriteMultiplayFieldPlayerUnitArray(item.Players);
        this.WriteMultiplayFieldEnemyUnitArray(item.Enemys);
        this.WriteInt32Array(item.logouts);
    }
    public void WriteMultiplayFieldArray(MultiplayField[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayField(x);
        }
    }
    /// <summary>
    /// Four single bytes, then two boolean arrays, each with a 4-byte count.
    /// </summary>
    public void WriteMultiplayFieldPlayerInfo(MultiplayFieldPlayerInfo item) {
        this.WriteByte(item.newX);
        this.WriteByte(item.newY);
        this.WriteByte(item.newDirection);
        this.WriteByte(item.warp);
        this.WriteBooleanArray(item.itembox);
        this.WriteBooleanArray(item.moneybox);
    }
    public void WriteMultiplayFieldPlayerInfoArray(MultiplayFieldPlayerInfo[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayFieldPlayerInfo(x);
        }
    }
    /// <summary>
    /// questReward is a single record with no count, unlike the three item arrays before it, and it
    /// is followed by a 4-byte flag.
    /// </summary>
    public void WriteMultiplayResult(MultiplayResult item) {
        this.WriteDjangoStatusCode(item.code);
        this.WriteBoolean(item.success);
        this.WriteInt32(item.playerExp);
        this.WriteInt32Array(item.samuraiExp);
        this.WriteInt32(item.money);
        this.WriteMultiplayItemParamArray(item.item);
        this.WriteMultiplayItemParamArray(item.battleReward);
        this.WriteMultiplayItemParamArray(item.missionReward);
        this.WriteMultiplayItemParam(item.questReward);
        this.WriteUInt32(item.flag);
    }
    public void WriteMultiplayResultArray(MultiplayResult[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayResult(x);
        }
    }
    /// <summary>
    /// 12 bytes per item: a 4-byte Category, a 4-byte ID and a 4-byte Count.
    /// </summary>
    public void WriteMultiplayItemParam(MultiplayItemParam item) {
        this.WriteInt32(item.Category);
        this.WriteUInt32(item.ID);
        this.WriteUInt32(item.Count);
    }
    public void WriteMultiplayItemParamArray(MultiplayItemParam[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayItemParam(x);
        }
    }
    /// <summary>
    /// Only the reward bytes, written through WriteByteArray, so a null reward throws.
    /// </summary>
    public void WriteMultiplayBattleRewardList(MultiplayBattleRewardList item) {
        this.WriteByteArray(item.reward);
    }
    public void WriteMultiplayBattleRewardListArray(MultiplayBattleRewardList[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayBattleRewardList(x);
        }
    }
    /// <summary>
    /// A fixed prefix of 1+1+2+2+2+2+4+8 = 22 bytes, then the condition array with its count, then
    /// one executor condition (5 bytes) with no count.
    /// </summary>
    public void WriteMultiplayBattleQueue(MultiplayBattleQueue item) {
        this.WriteBoolean(item.isPlayer);
        this.WriteBoolean(item.isCounter);
        this.WriteInt16(item.actionId);
        this.WriteInt16(item.samuraiIndex);
        this.WriteInt16(item.weaponIndex);
        this.WriteInt16(item.skillIndex);
        this.WriteInt32(item.actorIndexInt);
        this.WriteInt64(item.waitTime);
        this.WriteMultiplayBattleActionConditionArray(item.Condition);
        this.WriteMultiplayBattleExecutorCondition(item.ConditionExecutor);
    }
    public void WriteMultiplayBattleQueueArray(MultiplayBattleQueue[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayBattleQueue(x);
        }
    }
    /// <summary>
    /// 16 bytes each: two 4-byte ints, two 2-byte values and four one-byte flags.
    /// </summary>
    public void WriteMultiplayBattleActionCondition(MultiplayBattleActionCondition item) {
        this.WriteInt32(item.targetIndex);
        this.WriteInt32(item.AfterHP);
        this.WriteUInt16(item.SkillSamurai);
        this.WriteUInt16(item.SkillID);
        this.WriteBoolean(item.Hit);
        this.WriteBoolean(item.SupportHit);
        this.WriteBoolean(item.Critical);
        this.WriteBoolean(item.ElementCritical);
    }
    public void WriteMultiplayBattleActionConditionArray(MultiplayBattleActionCondition[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayBattleActionCondition(x);
        }
    }
    /// <summary>
    /// 5 bytes: a one-byte Poison flag and a 4-byte AfterHP.
    /// </summary>
    public void WriteMultiplayBattleExecutorCondition(MultiplayBattleExecutorCondition item) {
        this.WriteBoolean(item.Poison);
        this.WriteInt32(item.AfterHP);
    }
    public void WriteMultiplayBattleExecutorConditionArray(MultiplayBattleExecutorCondition[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayBattleExecutorCondition(x);
        }
    }
    /// <summary>
    /// 6 bytes: a one-byte flag, a one-byte point and a 4-byte HP.
    /// </summary>
    public void WriteMultiplayBattleStartCondition(MultiplayBattleStartCondition item) {
        this.WriteBoolean(item.isDown);
        this.WriteByte(item.point);
        this.WriteInt32(item.HP);
    }
    public void WriteMultiplayBattleStartConditionArray(MultiplayBattleStartCondition[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayBattleStartCondition(x);
        }
    }
    /// <summary>
    /// Two strings surround the fixed fields, so this record has no fixed length.
    /// </summary>
    public void WriteMultiplayBattlePlayerLogin(MultiplayBattlePlayerLogin item) {
        this.WriteString(item.questToken);
        this.WriteInt16(item.Kunoichi);
        this.WriteInt32(item.Id);
        this.WriteInt32(item.Hp);
        this.WriteInt32(item.HpMax);
        this.WriteInt32(item.TotalPower);
        this.WriteString(item.Name);
    }
    public void WriteMultiplayBattlePlayerLoginArray(MultiplayBattlePlayerLogin[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayBattlePlayerLogin(x);
        }
    }
    /// <summary>
    /// The Id and tick count come first, then the logins array and two condition arrays, each with
    /// its own count.
    /// </summary>
    public void WriteMultiplayBattleStartInfo(MultiplayBattleStartInfo item) {
        this.WriteInt32(item.Id);
        this.WriteInt64(item.nowTicks);
        this.WriteMultiplayBattlePlayerLoginArray(item.logins);
        this.WriteMultiplayBattleStartConditionArray(item.PlayerCondition);
        this.WriteMultiplayBattleStartConditionArray(item.EnemyCondition);
    }
    public void WriteMultiplayBattleStartInfoArray(MultiplayBattleStartInfo[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayBattleStartInfo(x);
        }
    }
    /// <summary>
    /// 6 bytes: three 2-byte values.
    /// </summary>
    public void WriteMultiplayBattleActionInfo(MultiplayBattleActionInfo item) {
        this.WriteUInt16(item.samurai);
        this.WriteUInt16(item.weapon);
        this.WriteUInt16(item.skill);
    }
    public void WriteMultiplayBattleActionInfoArray(MultiplayBattleActionInfo[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteMultiplayBattleActionInfo(x);
        }
    }
    public void WriteChatRoom(ChatRoom item) {
        this.WriteString(item.RoomId);
        this.WriteString(item.Name);
        this.WriteString(item.MultiRoomId);
    }
    public void WriteChatRoomArray(ChatRoom[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteChatRoom(x);
        }
    }
    /// <summary>
    /// A one-byte talk type, the text, the 8-byte ToBinary date, then the user string.
    /// </summary>
    public void WriteChatTalk(ChatTalk item) {
        this.WriteChatTalkType(item.talkType);
        this.WriteString(item.value);
        this.WriteDateTime(item.talkDate);
        this.WriteString(item.talkUser);
    }
    public void WriteChatTalkArray(ChatTalk[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteChatTalk(x);
        }
    }
    public void WriteChatAuthRequest(ChatAuthRequest item) {
        this.WriteString(item.questToken);
    }
    public void WriteChatAuthRequestArray(ChatAuthRequest[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteChatAuthRequest(x);
        }
    }
    public void WriteChatAuthResponse(ChatAuthResponse item) {
        this.WriteChatAuthResult(item.result);
    }
    public void WriteChatAuthResponseArray(ChatAuthResponse[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteChatAuthResponse(x);
        }
    }
    /// <summary>
    /// Uses the string array layout, which puts the max length after the count.
    /// </summary>
    public void WriteDebugSendLog(DebugSendLog item) {
        this.WriteStringArray(item.logs);
    }
    public void WriteDebugSendLogArray(DebugSendLog[] xs) {
        if (xs == null) {
            this.WriteInt32(0);
            return;
        }
        this.WriteInt32(xs.Length);
        foreach (var x in xs) {
            this.WriteDebugSendLog(x);
        }
    }
    /// <summary>
    /// Every Request and Response method follows the same order: call DelayWriteHeader before the
    /// payload so the insert position comes first, queue the payload, then run the action so the
    /// header sees the payload size. For example, a fresh instance with questToken "abc" queues 4 +
    /// 3 = 7 payload bytes, so PacketHeader.Request receives 7.
    /// </summary>
    public void RequestChatAuth(int packetId, ChatAuthRequest request) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.ChatAuth, packetId));
        this.WriteChatAuthRequest(request);
        delay.Invoke();
    }
    /// <summary>
    /// Same pattern as the requests, but the header is built with PacketHeader.Response for the
    /// same method id.
    /// </summary>
    public void ResponseChatAuth(int packetId, ChatAuthResponse ret) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Response(size, MethodId.ChatAuth, packetId));
        this.WriteChatAuthResponse(ret);
        delay.Invoke();
    }
    /// <summary>
    /// The payload follows the parameter order: a type byte, three strings, then the talk record.
    /// </summary>
    public void RequestChatDirectMessage(int packetId, ChatType type, string mulitRoomId, string clientId, string targetId, ChatTalk message) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.ChatDirectMessage, packetId));
        this.WriteChatType(type);
        this.WriteString(mulitRoomId);
        this.WriteString(clientId);
        this.WriteString(targetId);
        this.WriteChatTalk(message);
        delay.Invoke();
    }
    public void RequestChatExitRoom(int packetId, ChatType type, string roomId, string clientId) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.ChatExitRoom, packetId));
        this.WriteChatType(type);
        this.WriteString(roomId);
        this.WriteString(clientId);
        delay.Invoke();
    }
    public void RequestChatGetOrCreateRoom(int packetId, ChatType type, string multiRoomId, string roomId, string clientId) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.ChatGetOrCreateRoom, packetId));
        this.WriteChatType(type);
        this.WriteString(multiRoomId);
        this.WriteString(roomId);
        this.WriteString(clientId);
        delay.Invoke();
    }
    public void ResponseChatGetOrCreateRoom(int packetId, ChatRoom ret) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Response(size, MethodId.ChatGetOrCreateRoom, packetId));
        this.WriteChatRoom(ret);
        delay.Invoke();
    }
    public void RequestChatJoinRoom(int packetId, ChatType type, string roomId, string clientId) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.ChatJoinRoom, packetId));
        this.WriteChatType(type);
        this.WriteString(roomId);
        this.WriteString(clientId);
        delay.Invoke();
    }
    public void RequestChatSendMessage(int packetId, ChatType type, string roomId, string clientId, ChatTalk message) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.ChatSendMessage, packetId));
        this.WriteChatType(type);
        this.WriteString(roomId);
        this.WriteString(clientId);
        this.WriteChatTalk(message);
        delay.Invoke();
    }
    /// <summary>
    /// The array writer's count comes first, then each log's string array.
    /// </summary>
    public void RequestDebugSendLog(int packetId, DebugSendLog[] logs) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.DebugSendLog, packetId));
        this.WriteDebugSendLogArray(logs);
        delay.Invoke();
    }
    public void RequestMultiplayAuth(int packetId, MultiplayAuthRequest info) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayAuth, packetId));
        this.WriteMultiplayAuthRequest(info);
        delay.Invoke();
    }
    public void ResponseMultiplayAuth(int packetId, MultiplayAuthResult ret) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Response(size, MethodId.MultiplayAuth, packetId));
        this.WriteMultiplayAuthResult(ret);
        delay.Invoke();
    }
    /// <summary>
    /// The payload is a single byte, so the header function receives one byte more than the bytes
    /// recorded before this call.
    /// </summary>
    public void RequestMultiplayBattleAssignTarget(int packetId, byte target) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayBattleAssignTarget, packetId));
        this.WriteByte(target);
        delay.Invoke();
    }
    public void RequestMultiplayBattleContinue(int packetId, bool is_continue) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayBattleContinue, packetId));
        this.WriteBoolean(is_continue);
        delay.Invoke();
    }
    public void ResponseMultiplayBattleContinue(int packetId, ItemUseStatusCode ret) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Response(size, MethodId.MultiplayBattleContinue, packetId));
        this.WriteItemUseStatusCode(ret);
        delay.Invoke();
    }
    /// <summary>
    /// No payload. The header function receives the bytes already recorded on this instance, which
    /// is 0 on a fresh one.
    /// </summary>
    public void RequestMultiplayBattleEscape(int packetId) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayBattleEscape, packetId));
        delay.Invoke();
    }
    public void RequestMultiplayBattleExecSamuraiCommandOverallForAlly(int packetId, ushort command, MultiplayBattleActionInfo info) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayBattleExecSamuraiCommandOverallForAlly, packetId));
        this.WriteUInt16(command);
        this.WriteMultiplayBattleActionInfo(info);
        delay.Invoke();
    }
    public void RequestMultiplayBattleExecSamuraiCommandOverallForEnemy(int packetId, ushort command, MultiplayBattleActionInfo info) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayBattleExecSamuraiCommandOverallForEnemy, packetId));
        this.WriteUInt16(command);
        this.WriteMultiplayBattleActionInfo(info);
        delay.Invoke();
    }
    /// <summary>
    /// target is a 4-byte int here, while the ForEnemy variant writes a 1-byte target, so the two
    /// payloads differ in length by 3 bytes.
    /// </summary>
    public void RequestMultiplayBattleExecSamuraiCommandSimpleForAlly(int packetId, ushort command, int target, MultiplayBattleActionInfo info) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayBattleExecSamuraiCommandSimpleForAlly, packetId));
        this.WriteUInt16(command);
        this.WriteInt32(target);
        this.WriteMultiplayBattleActionInfo(info);
        delay.Invoke();
    }
    /// <summary>
    /// The payload is 2 + 1 + 6 = 9 bytes: the command, a one-byte target and the 6-byte action
    /// info.
    /// </summary>
    public void RequestMultiplayBattleExecSamuraiCommandSimpleForEnemy(int packetId, ushort command, byte target, MultiplayBattleActionInfo info) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayBattleExecSamuraiCommandSimpleForEnemy, packetId));
        this.WriteUInt16(command);
        this.WriteByte(target);
        this.WriteMultiplayBattleActionInfo(info);
        delay.Invoke();
    }
    /// <summary>
    /// An 8-byte payload: a 4-byte category followed by a 4-byte item id.
    /// </summary>
    public void RequestMultiplayBattleItemUse(int packetId, int itemCategory, uint itemId) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayBattleItemUse, packetId));
        this.WriteInt32(itemCategory);
        this.WriteUInt32(itemId);
        delay.Invoke();
    }
    public void ResponseMultiplayBattleItemUse(int packetId, ItemUseStatusCode ret) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Response(size, MethodId.MultiplayBattleItemUse, packetId));
        this.WriteItemUseStatusCode(ret);
        delay.Invoke();
    }
    /// <summary>
    /// Empty payload, so only the header from PacketHeader.Request is queued.
    /// </summary>
    public void RequestMultiplayBattleStart(int packetId) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayBattleStart, packetId));
        delay.Invoke();
    }
    /// <summary>
    /// The start info contains nested arrays, so the size passed to the header depends on how many
    /// logins and conditions are present.
    /// </summary>
    public void ResponseMultiplayBattleStart(int packetId, MultiplayBattleStartInfo ret) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Response(size, MethodId.MultiplayBattleStart, packetId));
        this.WriteMultiplayBattleStartInfo(ret);
        delay.Invoke();
    }
    public void RequestMultiplayFieldEncount(int packetId, int Id) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayFieldEncount, packetId));
        this.WriteInt32(Id);
        delay.Invoke();
    }
    public void ResponseMultiplayFieldEncount(int packetId, MultiplayFieldEnemyUnit ret) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Response(size, MethodId.MultiplayFieldEncount, packetId));
        this.WriteMultiplayFieldEnemyUnit(ret);
        delay.Invoke();
    }
    /// <summary>
    /// The same 8-byte layout as the battle item-use request, under a different method id.
    /// </summary>
    public void RequestMultiplayFieldItemUse(int packetId, int itemCategory, uint itemId) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayFieldItemUse, packetId));
        this.WriteInt32(itemCategory);
        this.WriteUInt32(itemId);
        delay.Invoke();
    }
    public void ResponseMultiplayFieldItemUse(int packetId, ItemUseStatusCode ret) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Response(size, MethodId.MultiplayFieldItemUse, packetId));
        this.WriteItemUseStatusCode(ret);
        delay.Invoke();
    }
    public void RequestMultiplayFieldPlayerMove(int packetId, MultiplayFieldPlayerInfo info) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayFieldPlayerMove, packetId));
        this.WriteMultiplayFieldPlayerInfo(info);
        delay.Invoke();
    }
    public void RequestMultiplayFieldRetire(int packetId, byte mode) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayFieldRetire, packetId));
        this.WriteByte(mode);
        delay.Invoke();
    }
    public void ResponseMultiplayFieldRetire(int packetId, DjangoStatusCode ret) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Response(size, MethodId.MultiplayFieldRetire, packetId));
        this.WriteDjangoStatusCode(ret);
        delay.Invoke();
    }
    /// <summary>
    /// Empty payload request. Its header is the only writer this call adds.
    /// </summary>
    public void RequestMultiplayFieldReturnFromBattle(int packetId) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayFieldReturnFromBattle, packetId));
        delay.Invoke();
    }
    /// <summary>
    /// The payload is the field unit's three counted arrays.
    /// </summary>
    public void ResponseMultiplayFieldReturnFromBattle(int packetId, MultiplayFieldUnit ret) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Response(size, MethodId.MultiplayFieldReturnFromBattle, packetId));
        this.WriteMultiplayFieldUnit(ret);
        delay.Invoke();
    }
    /// <summary>
    /// Empty payload. The size given to the header counts only bytes recorded earlier on this
    /// instance.
    /// </summary>
    public void RequestMultiplayResume(int packetId) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayResume, packetId));
        delay.Invoke();
    }
    public void ResponseMultiplayResume(int packetId, MultiplayResumeResult ret) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Response(size, MethodId.MultiplayResume, packetId));
        this.WriteMultiplayResumeResult(ret);
        delay.Invoke();
    }
    /// <summary>
    /// Empty payload, so the header is built from the size already recorded.
    /// </summary>
    public void RequestMultiplaySuspended(int packetId) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplaySuspended, packetId));
        delay.Invoke();
    }
    /// <summary>
    /// Writes the full SupportedType layout, which is at least 42 scalar bytes plus the string,
    /// enum, date and every counted array.
    /// </summary>
    public void RequestTypeTestClient(int packetId, SupportedType type) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.TypeTestClient, packetId));
        this.WriteSupportedType(type);
        delay.Invoke();
    }
    public void ResponseTypeTestClient(int packetId, SupportedType ret) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Response(size, MethodId.TypeTestClient, packetId));
        this.WriteSupportedType(ret);
        delay.Invoke();
    }
    /// <summary>
    /// Empty payload: the header alone is queued.
    /// </summary>
    public void RequestChatMaintenanceNotify(int packetId) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.ChatMaintenanceNotify, packetId));
        delay.Invoke();
    }
    public void RequestChatNotifyMessage(int packetId, ChatType type, string roomId, string sendClientId, ChatTalk message) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.ChatNotifyMessage, packetId));
        this.WriteChatType(type);
        this.WriteString(roomId);
        this.WriteString(sendClientId);
        this.WriteChatTalk(message);
        delay.Invoke();
    }
    public void RequestCheckStat(int packetId, string reason) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.CheckStat, packetId));
        this.WriteString(reason);
        delay.Invoke();
    }
    public void ResponseCheckStat(int packetId, ClientStatistics ret) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Response(size, MethodId.CheckStat, packetId));
        this.WriteClientStatistics(ret);
        delay.Invoke();
    }
    /// <summary>
    /// Two counted arrays back to back: the login records, then 4-byte logout ids.
    /// </summary>
    public void RequestMultiplayBattleAssign(int packetId, MultiplayBattlePlayerLogin[] logins, int[] logouts) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayBattleAssign, packetId));
        this.WriteMultiplayBattlePlayerLoginArray(logins);
        this.WriteInt32Array(logouts);
        delay.Invoke();
    }
    /// <summary>
    /// The reward goes through WriteByteArray, so a null reward list throws when this request is
    /// built.
    /// </summary>
    public void RequestMultiplayBattleExitBattle(int packetId, MultiplayBattleRewardList reward) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayBattleExitBattle, packetId));
        this.WriteMultiplayBattleRewardList(reward);
        delay.Invoke();
    }
    /// <summary>
    /// A single 4-byte value as the payload.
    /// </summary>
    public void RequestMultiplayBattleExitBattleEscape(int packetId, int val) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayBattleExitBattleEscape, packetId));
        this.WriteInt32(val);
        delay.Invoke();
    }
    public void RequestMultiplayBattleExitBattleLose(int packetId, DjangoStatusCode code) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayBattleExitBattleLose, packetId));
        this.WriteDjangoStatusCode(code);
        delay.Invoke();
    }
    /// <summary>
    /// A null queue writes a zero count, so the payload is then 4 bytes.
    /// </summary>
    public void RequestMultiplayBattleQueue(int packetId, MultiplayBattleQueue[] Queue) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayBattleQueue, packetId));
        this.WriteMultiplayBattleQueueArray(Queue);
        delay.Invoke();
    }
    public void RequestMultiplayBattleShowContinue(int packetId, int val) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayBattleShowContinue, packetId));
        this.WriteInt32(val);
        delay.Invoke();
    }
    /// <summary>
    /// The payload is only the counted login array.
    /// </summary>
    public void RequestMultiplayFieldPlayerLoginRutine(int packetId, MultiplayFieldPlayerLogin[] logins) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayFieldPlayerLoginRutine, packetId));
        this.WriteMultiplayFieldPlayerLoginArray(logins);
        delay.Invoke();
    }
    public void RequestMultiplayFieldResult(int packetId, MultiplayResult result) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayFieldResult, packetId));
        this.WriteMultiplayResult(result);
        delay.Invoke();
    }
    /// <summary>
    /// The payload is one field record: player units, enemy units and logout ids, each counted.
    /// </summary>
    public void RequestMultiplayFieldRutine(int packetId, MultiplayField fields) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.MultiplayFieldRutine, packetId));
        this.WriteMultiplayField(fields);
        delay.Invoke();
    }
    public void RequestNotifyMessage(int packetId, string message) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.NotifyMessage, packetId));
        this.WriteString(message);
        delay.Invoke();
    }
    /// <summary>
    /// The same payload as RequestTypeTestClient, sent under the TypeTestServer method id.
    /// </summary>
    public void RequestTypeTestServer(int packetId, SupportedType type) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Request(size, MethodId.TypeTestServer, packetId));
        this.WriteSupportedType(type);
        delay.Invoke();
    }
    public void ResponseTypeTestServer(int packetId, SupportedType ret) {
        var delay = this.DelayWriteHeader(size => PacketHeader.Response(size, MethodId.TypeTestServer, packetId));
        this.WriteSupportedType(ret);
        delay.Invoke();
    }
}
}
