// Stand-in for the gu3 Device SDK: the device's user agent, which the stand-in does not know.
namespace gu3.Device
{
	public static class DeviceManager
	{
		public static string GetUserAgent()
		{
			return string.Empty;
		}
	}
}
