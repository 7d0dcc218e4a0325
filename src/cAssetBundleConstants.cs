/*
 * Builds two wildcard patterns, under the cache and documents paths, matching basename followed by
 * an underscore.
 */
namespace Samurai
{
	public static class cAssetBundleConstants
	{
		public static string[] GetRemoveUrls (string basename)
		{
			return new string[] {
					cAssetBundle.GetCachePath () + basename + "_*",
					cAssetBundle.GetDocumentsPath () + basename + "_*",
			};
		}
	}
}
