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

		private bool m_loadbundleProc;
		private bool m_initProc;

		public cCpkFile(cMbAssetBundleLoader loader, cDlcManifest manifest)
		{
		}

		public cState state { get; set; }

		/// <summary>
		/// Binding the downloaded bytes is in progress until BindDone.
		/// </summary>
		public void SetUpWork(byte[] bytes)
		{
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
