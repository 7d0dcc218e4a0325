using System;
using System.Text;
using Samurai.Security;
using Xunit;

namespace Samurai.Tests
{
	public class SecurityTests
	{
		[Fact]
		public void Crc32GivesTheStandardCheckValue()
		{
			byte[] hash = new cCrc32().ComputeHash(Encoding.ASCII.GetBytes("123456789"));
			Assert.Equal("CBF43926", BitConverter.ToString(hash).Replace("-", ""));
		}

		[Fact]
		public void Md5GivesLowerCaseHex()
		{
			Assert.Equal("900150983cd24fb0d6963f7d28e17f72", new cMd5("abc").get());
		}

		[Fact]
		public void XorWithTheSameKeysRestoresTheData()
		{
			var keys = new uint[] { 0x12345678, 0x9ABCDEF0 };
			byte[] data = Encoding.ASCII.GetBytes("samurai!data");
			byte[] masked = new cXor(keys).process(data, data.Length);
			Assert.NotEqual(data, masked);
			Assert.Equal(0x73 ^ 0x78, masked[0]);
			Assert.Equal(data, new cXor(keys).process(masked, masked.Length));
		}
	}
}
