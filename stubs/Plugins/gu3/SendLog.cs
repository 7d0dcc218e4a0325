// Stand-in for the gu3 SendLogKit SDK (log collection): nothing is collected or sent.
namespace gu3.SendLog
{
	public static class SendLogKit
	{
		public static void Initialize(string appName, string environment, string deviceId, string serverUrl)
		{
		}
	}
}
