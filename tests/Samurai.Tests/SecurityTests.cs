/*
 * Reverses two of the game's ciphers: the PvP record is decrypted with AES-CBC and its MD5 and
 * fields checked, and the XOR mask is applied twice to get the data back.
 */
using System;
using System.Text;
using Samurai.Security;
using Xunit;

namespace Samurai.Tests
{
	public class SecurityTests
	{
		[Fact]
		public void PvpRecordIsItsMd5AndFieldsBehindTheIv()
		{
			byte[] sealedRecord = Convert.FromBase64String(cPVPEncrypt.Encrypt("p1", 5, 2, 30, 8, 1, true, 100, 90, 1200, 1100, "log"));
			string plain;
			using (var aes = System.Security.Cryptography.Aes.Create())
			{
				aes.Key = new byte[32];
				// The sealed record begins with its 16-byte IV, and the ciphertext follows it.
				aes.IV = sealedRecord[..16];
				plain = Encoding.UTF8.GetString(aes.DecryptCbc(sealedRecord[16..], aes.IV));
			}
			string[] parts = plain.Split('\t');
			// The hash covers the tab-joined fields between the leading hash and the last field.
			string record = string.Join("\t", parts[1..^1]);
			Assert.Equal(new cMd5(record).get(), parts[0]);
			// The bool true shows as "1" in the record.
			Assert.Equal(new[] { "p1", "5", "2", "30", "8", "1", "1", "100", "90", "1200", "1100", "log" }, parts[3..^1]);
		}

		[Fact]
		public void XorWithTheSameKeysRestoresTheData()
		{
			var keys = new uint[] { 0x12345678, 0x9ABCDEF0 };
			byte[] data = Encoding.ASCII.GetBytes("samurai!data");
			byte[] masked = new cXor(keys).process(data, data.Length);
			Assert.NotEqual(data, masked);
			// 's' is 0x73 and the first key's lowest byte is 0x78, so masking begins with the
			// key's low byte.
			Assert.Equal(0x73 ^ 0x78, masked[0]);
			Assert.Equal(data, new cXor(keys).process(masked, masked.Length));
		}
	}
}
