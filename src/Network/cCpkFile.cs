namespace Samurai
{
	/// <summary>
	/// A CPK archive (the CRI file system's package) downloaded into memory and bound for reading.
	/// </summary>
	public class cCpkFile
	{
		public enum cState
		{
			None,
			Read,
		}

		private readonly cMbAssetBundleLoader m_loader;
		private readonly cDlcManifest m_manifest;
		private byte[] m_work;
		private bool m_loadbundleProc;
		private bool m_initProc;

		public cCpkFile(cMbAssetBundleLoader loader, cDlcManifest manifest)
		{
			m_loader = loader;
			m_manifest = manifest;
		}

		public cState state { get; set; }

		/// <summary>
		/// Keeps the downloaded bytes; binding them is then in progress until BindDone.
		/// </summary>
		public void SetUpWork(byte[] bytes)
		{
			m_work = bytes;
			m_loadbundleProc = true;
			m_initProc = true;
		}

		public bool IsLoadbundleProc()
		{
			return m_loadbundleProc;
		}

		public bool IsInitProc()
		{
			return m_initProc;
		}

		public void BindDone()
		{
			m_loadbundleProc = false;
			m_initProc = false;
		}
	}
}
