using System.Net;
using System.Net.Sockets;
using Chat;
using Online.RPC;
using Xunit;

namespace Samurai.Tests
{
	public class RpcTests
	{
		/// <summary>The chat log's buffer keeps the newest messages, oldest first.</summary>
		[Fact]
		public void RingBufferKeepsTheNewestInOrder()
		{
			var ring = new RingBuffer<int>(3);
			foreach (int message in new[] { 1, 2, 3, 4, 5 })
				ring.Add(message);
			Assert.Equal(new[] { 3, 4, 5 }, ring.Get());
		}

		/// <summary>A frame written on a link that can no longer send closes the peer; the write does not throw.</summary>
		[Fact]
		public void AWriteOnALinkThatCannotSendClosesThePeer()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			using (var client = new TcpClient())
			{
				client.Connect((IPEndPoint)listener.LocalEndpoint);
				using (listener.AcceptTcpClient())
				{
					var peer = new Peer("test");
					peer.Open(client.GetStream());
					client.Client.Shutdown(SocketShutdown.Send);
					peer.Write(s => s.WriteByte(1));
					Assert.False(peer.Connected);
				}
			}
			listener.Stop();
		}
	}
}
