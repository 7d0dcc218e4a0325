using Chat;
using Xunit;

namespace Samurai.Tests
{
	public class RpcTests
	{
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
