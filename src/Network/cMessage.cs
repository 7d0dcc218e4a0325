namespace Samurai
{
	public static class cMessage
	{
		/// <summary>
		/// Messages of the connection error windows.
		/// </summary>
		public enum eId
		{
			Connect_Error_003,
			Connect_Restore_003,
			Connect_Restore_009,
		}
	}
}
