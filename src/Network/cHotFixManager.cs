using System.Collections.Generic;

namespace Samurai
{
	/// <summary>
	/// Files of a hot fix kept in the cache, which a web content falls back to.
	/// </summary>
	public class cHotFixManager
	{
		public class cCacheFile
		{
			public string name;
			public string path;
		}

		private readonly List<cCacheFile> m_CacheFiles = new List<cCacheFile>();

		public List<cCacheFile> CacheFiles { get { return m_CacheFiles; } }

		public bool HasFiles { get { return m_CacheFiles.Count > 0; } }
	}
}
