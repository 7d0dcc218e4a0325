namespace Samurai
{
	/// <summary>
	/// Header of a blob that the web storage server returns in place of an asset bundle.
	/// </summary>
	public class WebBlobHeader
	{
		public string serializeHash { get; set; }

		public string serializedData { get; set; }
	}
}
