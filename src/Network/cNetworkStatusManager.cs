namespace Samurai
{
	/// <summary>
	/// State of the download connection: whether it is in error, the handler that retries it and
	/// the cache address to retry.
	/// </summary>
	public class cNetworkStatusManager
	{
		private bool m_errorMode;
		private Network.cDlcErrorHandler m_errorHandler;
		private string m_targetCacheUrl;

		public void showDialogWWWTimeout()
		{
			m_errorMode = true;
			Debug.LogWarning("Download timed out : " + m_targetCacheUrl);
		}

		/// <summary>
		/// A load from the cache failed; the retry handler, if any, runs.
		/// </summary>
		public void cacheLoadFailed()
		{
			m_errorMode = true;
			Debug.LogWarning("Cache load failed : " + m_targetCacheUrl);
			if (m_errorHandler != null)
			{
				Network.cDlcErrorHandler handler = m_errorHandler;
				m_errorHandler = null;
				handler.invote();
			}
		}

		public void closeDialog()
		{
			m_errorMode = false;
		}

		public bool isErrorMode()
		{
			return m_errorMode;
		}

		public void setErrorHandler(Network.cDlcErrorHandler handler)
		{
			m_errorHandler = handler;
		}

		public void setTargetCacheUrl(string url)
		{
			m_targetCacheUrl = url;
		}
	}
}
