using System;
using System.Security.Cryptography;
using System.Text;

namespace Samurai.Network
{
	/// <summary>
	/// Nonce and signature of the result requests that the server checks against replay and
	/// tampering.
	/// </summary>
	public static class cNetworkSecurity
	{
		/// <summary>
		/// A fresh random value for each request, 32 hexadecimal digits.
		/// </summary>
		public static string getNonce()
		{
			return Guid.NewGuid().ToString("N");
		}

		/// <summary>
		/// HMAC-SHA256 of the serialized body, keyed with the secret key that the device registered,
		/// as 64 lowercase hexadecimal digits: the width of the placeholder the callers sign over.
		/// </summary>
		public static string getSignature(string body)
		{
			cNetworkManager manager = cNetworkManager.GetInstance();
			string secretKey = (manager != null) ? manager.SecretKey : string.Empty;
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secretKey)))
			{
				byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(body ?? string.Empty));
				StringBuilder sb = new StringBuilder(hash.Length * 2);
				foreach (byte b in hash)
				{
					sb.Append(b.ToString("x2"));
				}
				return sb.ToString();
			}
		}
	}
}
