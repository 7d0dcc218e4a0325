using System;

namespace Samurai
{
	/// <summary>
	/// The general error window: one message at a time with the action its button runs.
	/// </summary>
	public class cGeneralError
	{
		public enum eErrorType
		{
			Retry,
		}

		public enum eReturnCode
		{
			None,
			Error,
		}

		private bool m_isShow;
		private eErrorType m_errorType;
		private Action m_action;

		public void ShowErrorWindow(eErrorType type, string text, Action action)
		{
			m_isShow = true;
			m_errorType = type;
			m_action = action;
			Debug.LogWarning("General error (" + type + ") : " + text);
		}

		/// <summary>
		/// Whether the failure named by the restore message still stands.
		/// </summary>
		public eReturnCode check(cMessage.eId id)
		{
			return m_isShow ? eReturnCode.Error : eReturnCode.None;
		}

		public void Finish()
		{
			m_isShow = false;
			m_action = null;
		}

		/// <summary>
		/// Closes the window but leaves its retry for the message given.
		/// </summary>
		public void FinishToRetryOnly(cMessage.eId id)
		{
			m_isShow = false;
		}
	}
}
