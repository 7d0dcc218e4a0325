using System;
using System.Collections;
using Samurai.App;
using Samurai.App.Generic;

namespace Samurai
{
	/// <summary>
	/// The general error window: the common dialog with one message, whose button runs the action
	/// given with it.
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
		private Action m_action;

		public void ShowErrorWindow(eErrorType type, string text, Action action)
		{
			m_isShow = true;
			m_action = action;
			cGameManager.StartCoroutine(ShowWindow(text));
		}

		private IEnumerator ShowWindow(string text)
		{
			cSceneControllerGenericMain ui = cGameManager.GetInstance().GenericUI;
			while (ui.IsShowDialog)
			{
				yield return null;
			}
			ui.ShowCommonDialog(Text.Get("HttpErrorCode_DialogTitle"), text, cPrefabControllerGenericCommonDialog.eType.Retry, (flag) =>
			{
				m_isShow = false;
				if (m_action != null)
				{
					m_action();
				}
			});
		}

		/// <summary>
		/// Error while the download connection is still in error, or a window is still up.
		/// </summary>
		public eReturnCode check(cMessage.eId id)
		{
			return (m_isShow || cScriptReferences.GetNetworkStatusManager().isErrorMode()) ? eReturnCode.Error : eReturnCode.None;
		}

		public void Finish()
		{
			m_isShow = false;
			m_action = null;
		}

		/// <summary>
		/// Closes the window but keeps its action.
		/// </summary>
		public void FinishToRetryOnly(cMessage.eId id)
		{
			m_isShow = false;
		}
	}
}
