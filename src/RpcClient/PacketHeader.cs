/*
 * Packs and unpacks the 8-byte packet header: the high 32 bits hold the body length, bit 31 is set
 * only for responses, bits 16 to 30 hold the method id and the low 16 bits hold the packet id.
 */
using System;

namespace RpcClient
{
    public class PacketHeader
    {
        public const int PacketHeaderLength = 8; // ulong

        public readonly int Length;
        public readonly bool IsRequest;
        public readonly Define.MethodId MethodId;
        public readonly int PacketId;
        /// <summary>
        /// For example, length 10, method 3, packet 5 gives 0x0000000A00030005: Length 10, bit 31
        /// clear so request, MethodId 3, PacketId 5. As a response, bit 31 is set, and clearing it
        /// before the shifts keeps MethodId at 3.
        /// </summary>
        PacketHeader(long binary)
        {
            Length = (int)(binary >> 32);
            var flags = (uint)binary;
            IsRequest = (binary & (1L << 31)) == 0;
            var l = (flags << 1) >> 1;
            MethodId = (Define.MethodId)(l >> 16);
            PacketId = (int)l & 0xffff;
        }

        public static PacketHeader Parse(StreamExtention s)
        {
            return new PacketHeader(s.ReadInt64());
        }

        /// <summary>
        /// Fields are added rather than ORed, so a packetId above 0xFFFF would carry into the
        /// method id bits.
        /// </summary>
        public static byte[] Request(int length, Define.MethodId methodId, int packetId)
        {
            return BitConverter.GetBytes(
                ((ulong)length << 32) +
                ((ulong)methodId << 16) +
                ((ulong)packetId));
        }

        public static byte[] Response(int length, Define.MethodId methodId, int packetId)
        {
            return BitConverter.GetBytes(
                ((ulong)length << 32) +
                0x80000000UL +
                ((ulong)methodId << 16) +
                ((ulong)packetId));
        }

        public override string ToString()
        {
            return string.Format("[PacketHeader] {0}({1}) packetId({2}) type({3}) length({4})", MethodId, (int)MethodId, PacketId, IsRequest ? "request" : "response", Length);
        }
    }
}
