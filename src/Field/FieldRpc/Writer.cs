/*
 * Serializes field-RPC values into a stream by extending BinaryWriter with length-prefixed arrays
 * and field-by-field writers for the message types. Every array overload follows one pattern: a
 * 7-bit encoded count, then each element through the overload that matches its type. The
 * per-struct writers at the end are reached from the array writers, and they can call back into
 * the array writers for members of array type. A null array and an empty array both produce the
 * single count byte 0, so a reader sees them the same. The byte layout comes only from the order
 * of Write calls, which the matching reader must mirror exactly.
 */
using System;
using System.IO;
using Field.FieldRpc;

namespace Field.FieldRpc
{
    public class Writer : BinaryWriter
    {
        public Writer(Stream s) : base(s) { }
        /// <summary>
        /// DateTime goes out as the 64-bit value from ToBinary, which keeps the Kind alongside the
        /// ticks, so the reader has to rebuild it with DateTime.FromBinary rather than reading raw
        /// ticks.
        /// </summary>
        public void Write(DateTime x) { this.Write(x.ToBinary()); }
        /// <summary>
        /// Counts use 7 bits per byte, low bits first, with the high bit set while more bytes
        /// follow; for example 300 becomes 0xAC 0x02, and any count below 128 takes one byte.
        /// </summary>
        public void WriteNumber(int x) { this.Write7BitEncodedInt(x); }

        /// <summary>
        /// Overrides the base byte-array write, so every caller, even one holding a BinaryWriter
        /// reference, gets a count in front of the raw bytes; e.g. {0x10,0x20} goes out as 0x02
        /// 0x10 0x20.
        /// </summary>
        public override void Write(byte[] xs)
        {
            if (xs==null)
            {
                // A null array writes count 0, exactly like an empty one.
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                // base.Write sends the raw bytes without re-entering this override; calling
                // this.Write here would recurse without end.
                base.Write(xs);
            }
        }

        public void Write(short[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                // Each short is the base 2-byte little-endian write; e.g. {1,-1} becomes 0x02 0x01
                // 0x00 0xFF 0xFF.
                foreach (var item in xs) { this.Write(item); }
            }
        }
        public void Write(int[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                // For example {1,2} takes 9 bytes: count 0x02, then 01 00 00 00 and 02 00 00 00.
                foreach (var item in xs) { this.Write(item); }
            }
        }
        
        public void Write(long[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                foreach (var item in xs) { this.Write(item); }
            }
        }

        public void Write(ushort[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                foreach (var item in xs) { this.Write(item); }
            }
        }
        public void Write(uint[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                foreach (var item in xs) { this.Write(item); }
            }
        }
        
        public void Write(ulong[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                foreach (var item in xs) { this.Write(item); }
            }
        }

        public void Write(float[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                // The cast leaves the element as a float, so the call binds to
                // BinaryWriter.Write(float), 4 bytes per element.
                foreach (var x in xs) { var item = (float)x; this.Write(item); }
            }
        }

        public void Write(double[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                // Binds to BinaryWriter.Write(double), 8 bytes per element.
                foreach (var x in xs) { var item = (double)x; this.Write(item); }
            }
        }

        public void Write(bool[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                // Each bool takes one byte, 0 or 1.
                foreach (var item in xs) { this.Write(item); }
            }
        }
        public void Write(string[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                // Each string gets BinaryWriter's own 7-bit length prefix plus its encoded bytes;
                // a null element makes the base Write(string) throw ArgumentNullException instead
                // of writing a count of 0.
                foreach (var item in xs) { this.Write(item); }
            }
        }
        public void Write(DateTime[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                // Each element goes through Write(DateTime) above, 8 bytes apiece.
                foreach (var item in xs) { this.Write(item); }
            }
        }

        public void Write(MultiplayQuestResult[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                // Elements resolve to the per-struct overloads at the end of the class.
                foreach (var item in xs) { this.Write(item); }
            }
        }
        public void Write(MultiplayAuthRequest[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                foreach (var item in xs) { this.Write(item); }
            }
        }
        public void Write(MultiplayFieldUnit[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                foreach (var item in xs) { this.Write(item); }
            }
        }
        public void Write(MultiplayAuthResult[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                foreach (var item in xs) { this.Write(item); }
            }
        }
        public void Write(MultiplayFieldPlayerLogin[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                foreach (var item in xs) { this.Write(item); }
            }
        }
        public void Write(MultiplayFieldPlayerUnit[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                foreach (var item in xs) { this.Write(item); }
            }
        }
        public void Write(MultiplayFieldEnemyUnit[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                foreach (var item in xs) { this.Write(item); }
            }
        }
        public void Write(MultiplayField[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                foreach (var item in xs) { this.Write(item); }
            }
        }
        public void Write(MultiplayFieldPlayerInfo[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                foreach (var item in xs) { this.Write(item); }
            }
        }
        public void Write(Chat.RpcDefine.ChatMessage[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                // Chat messages come from another namespace but use the same count-then-elements
                // layout.
                foreach (var item in xs) { this.Write(item); }
            }
        }
        public void Write(AuthResult[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                foreach (var item in xs) { this.Write(item); }
            }
        }
        public void Write(ResumeResult[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                foreach (var item in xs) { this.Write(item); }
            }
        }
        public void Write(MultiplayBattleResumeResult[] xs)
        {
            if (xs==null)
            {
                WriteNumber(0);
            }
            else
            {
                WriteNumber(xs.Length);
                foreach (var item in xs) { this.Write(item); }
            }
        }
        /// <summary>
        /// Result enums travel as one byte through a cast; the reader must cast that byte back, and
        /// in the default unchecked context an underlying value above 255 keeps only its low 8
        /// bits.
        /// </summary>
        public void Write(AuthResult item) { this.Write((byte)item); }
        public void Write(ResumeResult item) { this.Write((byte)item); }
        public void Write(MultiplayBattleResumeResult item) { this.Write((byte)item); }
        /// <summary>
        /// Struct writers emit members in a fixed order with no tag or length, so adding, removing
        /// or reordering a member changes the wire format for both sides.
        /// </summary>
        public void Write(MultiplayQuestResult item) { this.Write(item.id); this.Write(item.count); }
        public void Write(MultiplayAuthRequest item) { this.Write(item.multiplayQuestID); this.Write(item.FieldID); this.Write(item.dlc_version); this.Write(item.app_version); this.Write(item.json); }
        /// <summary>
        /// Members go through whatever overloads match their declared types; any array member gets
        /// its own count prefix, and a null one writes 0.
        /// </summary>
        public void Write(MultiplayFieldUnit item) { this.Write(item.logins); this.Write(item.enemies); this.Write(item.questResult); }
        /// <summary>
        /// startTime and nowTime are the values FieldRpcClient hands to its time-sync callback
        /// after login.
        /// </summary>
        public void Write(MultiplayAuthResult item) { this.Write(item.logins); this.Write(item.startTime); this.Write(item.nowTime); this.Write(item.field); }
        public void Write(MultiplayFieldPlayerLogin item) { this.Write(item.Id); this.Write(item.Name); this.Write(item.ResourceId); this.Write(item.playerId); }
        public void Write(MultiplayFieldPlayerUnit item) { this.Write(item.Id); this.Write(item.Direction); this.Write(item.X); this.Write(item.Y); this.Write(item.warp); this.Write(item.Encount); }
        public void Write(MultiplayFieldEnemyUnit item) { this.Write(item.Id); this.Write(item.EnemyPartyId); this.Write(item.Disappear); this.Write(item.Direction); this.Write(item.X); this.Write(item.Y); this.Write(item.Encount); }
        public void Write(MultiplayField item) { this.Write(item.Players); this.Write(item.Enemys); this.Write(item.logouts); }
        public void Write(MultiplayFieldPlayerInfo item) { this.Write(item.newX); this.Write(item.newY); this.Write(item.newDirection); this.Write(item.warp); this.Write(item.itembox); this.Write(item.moneybox); }
        /// <summary>
        /// Like the other struct writers, this one writes no total length, so a reader cannot skip
        /// a message without decoding each member in turn.
        /// </summary>
        public void Write(Chat.RpcDefine.ChatMessage item) { this.Write(item.Id); this.Write(item.KunoichiId); this.Write(item.Message); this.Write(item.DisplayName); this.Write(item.PlayerId); this.Write(item.DateTime); }
    }
}
