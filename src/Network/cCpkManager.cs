using System.Collections.Generic;

namespace Samurai
{
	/// <summary>
	/// The CPK archives bound so far.
	/// </summary>
	public class cCpkManager
	{
		private readonly List<cCpkFile> m_files = new List<cCpkFile>();

		public void AddCpkFile(cCpkFile file)
		{
			m_files.Add(file);
		}
	}
}
