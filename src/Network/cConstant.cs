namespace Samurai
{
	public static class cConstant
	{
		/// <summary>
		/// Hash that a blob header of the web storage server carries.
		/// </summary>
		public const string WebBlobSerializeHash = "1d510cd0d7d2aca837002acfe975be40";

		/// <summary>
		/// The web storage server: the CDN of the server settings.
		/// </summary>
		public static string WebBlobURL { get { return Samurai.Network.cServerSettings.cdnURL; } }
	}
}
