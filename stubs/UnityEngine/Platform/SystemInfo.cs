// Stand-in for Unity's engine: SystemInfo, describing a fixed Android device.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		static string s_deviceUniqueIdentifier;

		public static string operatingSystem
		{
			get { return "Android OS 8.0.0 / API-26"; }
		}

		public static string deviceModel
		{
			get { return "Headless Player"; }
		}

		public static int systemMemorySize
		{
			get { return 2048; }
		}

		public static string deviceUniqueIdentifier
		{
			get
			{
				// MD5 of the machine name here, not Unity's device identifier.
				if (s_deviceUniqueIdentifier == null)
					s_deviceUniqueIdentifier = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
				return s_deviceUniqueIdentifier;
			}
		}
	}
}
