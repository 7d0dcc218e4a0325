namespace Samurai.Network
{
	public class eResponseCode
	{
		public const eApiResponseCode OK = eApiResponseCode.OK;
		public const eApiResponseCode SUCCESS = eApiResponseCode.OK;
		public const eApiResponseCode rcOk = eApiResponseCode.OK;
	}

	/// <summary>
	/// Result a response's own code enum is compared with. Zero is the first member of every one
	/// of them, OK, so the constant converts to each.
	/// </summary>
	public static class eApiResultCode
	{
		public const int SUCCEEDED = 0;
	}
}
