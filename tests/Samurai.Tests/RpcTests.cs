using Chat;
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
	}
}
