namespace Samurai
{
	/// <summary>
	/// Identity of the client's connection, renewed before a web content load is retried.
	/// </summary>
	public static class NetworkClient
	{
		private static int g_instanceId;

		public static int instanceId { get { return g_instanceId; } }

		public static void resetInstanceId()
		{
			++g_instanceId;
		}
	}
}
