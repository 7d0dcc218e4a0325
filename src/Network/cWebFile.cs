namespace Samurai
{
	/// <summary>
	/// A web content read from a local file ("file:" address) instead of the network.
	/// </summary>
	public abstract class cWebFile : aWebContent
	{
		protected cWebFile(cMbAssetBundleLoader loader) : base(loader)
		{
		}
	}
}
