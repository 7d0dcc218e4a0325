namespace Samurai
{
	public static class cCmnNetwork
	{
		/// <summary>
		/// Platform that a download error is reported for.
		/// </summary>
		public enum ePlatform
		{
			Android,
		}
	}
}
