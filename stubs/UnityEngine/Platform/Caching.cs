// Stand-in for Unity's engine: Caching (WWW.LoadFromCacheOrDownload keeps no cache, so there is nothing to clean).
namespace UnityEngine
{
	public static class Caching
	{
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;

		public static bool CleanCache()
		{
			return true;
		}
	}
}
