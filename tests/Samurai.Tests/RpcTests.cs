using System.IO;
using Chat;
using RpcClient;
using RpcClient.Define;
using Xunit;

namespace Samurai.Tests
{
	public class RpcTests
	{
		[Fact]
		public void WrittenFieldsReadBackInOrder()
		{
			var buffer = new BufferUtil();
			buffer.WriteInt32(-5);
			buffer.WriteString("侍é");
			buffer.WriteInt64(1L << 40);
			var stream = new MemoryStream();
			buffer.CopyTo(stream);
			stream.Position = 0;

			var reader = new StreamExtention(stream);
			Assert.Equal(-5, reader.ReadInt32());
			Assert.Equal("侍é", reader.ReadString());
			Assert.Equal(1L << 40, reader.ReadInt64());
		}

		[Fact]
		public void PacketHeadersCarryLengthMethodPacketAndDirection()
		{
			var stream = new MemoryStream(RpcClient.PacketHeader.Response(300, MethodId.ChatJoinRoom, 0x1234));
			var header = RpcClient.PacketHeader.Parse(new StreamExtention(stream));
			Assert.Equal(300, header.Length);
			Assert.False(header.IsRequest);
			Assert.Equal(MethodId.ChatJoinRoom, header.MethodId);
			Assert.Equal(0x1234, header.PacketId);

			var packed = global::PacketHeader.Unpack(global::PacketHeader.Pack(true, 3, 7));
			Assert.True(packed.IsResponse);
			Assert.Equal(3, packed.MethodId);
			Assert.Equal(7, packed.PacketId);
		}

		[Fact]
		public void RingBufferKeepsTheNewestInOrder()
		{
			var ring = new RingBuffer<int>(3);
			ring.Add(new[] { 1, 2, 3, 4 });
			ring.Add(5);
			Assert.Equal(new[] { 3, 4, 5 }, ring.Get());
		}
	}
}
