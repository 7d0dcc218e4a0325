/*
 * Abstract base for network error handlers: each subclass decides whether a finished request
 * failed, reports whether the user chose to retry, and supplies a dialog coroutine, while the base
 * shares UI recovery and message lookup. Around an error dialog, InitializeDialog and RevertDialog
 * must be called in matching pairs. They share one static, reference-counted snapshot: the first
 * call records tips and download visibility, resets the generic UI and closes any web view, and
 * the last revert puts them back. The static helpers turn the response's STATUS header, an
 * optional JSON error body or a transport error string into display text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.App;

namespace Samurai.Network
{
	public abstract class aErrorHandler
	{
		public abstract bool isError { get; }
		public abstract bool isRetrySelected { get; }
		public abstract bool errorCheck(cWWW www);
		public abstract System.Collections.IEnumerator ErrorDialog();

		/// <summary>
		/// Static, so every handler instance shares one snapshot; null means no dialog state is
		/// saved.
		/// </summary>
		static cRecoveryInfo s_recoveryInfo = null;
		private class cRecoveryInfo : aReferenceObject
		{
			public cRecoveryInfo( bool _isTipsShow, bool _isDownloadShow )
			{
				isTipsShow     = _isTipsShow;
				isDownloadShow = _isDownloadShow;
			}
			public bool isTipsShow{ get; private set; }
			public bool isDownloadShow{ get; private set; }

			public bool IsOpenWebView{ get; private set; }
			public int wb_aTop { get; private set; }
			public int wb_aLeft { get; private set; }
			public int wb_aBottom { get; private set; }
			public int wb_aRight { get; private set; }
			public string wb_url { get; private set; }
			public bool wb_toolBarShow { get; private set; }
			public bool wb_backButtonEnable { get; private set; }
			public System.Action<string> wb_nextSceneCallback { get; private set; }
			/// <summary>
			/// Records the closing view's margins, URL, toolbar and back-button settings and
			/// callback so RevertDialog can reopen an equal view; IsOpenWebView marks that a view
			/// existed.
			/// </summary>
			public void copyWebView( cMbUniWebViewHelper component )
			{
				IsOpenWebView = true;

				wb_aTop 			= component.aTop;
				wb_aLeft 			= component.aLeft;
				wb_aBottom 			= component.aBottom;
				wb_aRight 			= component.aRight;
				wb_url				= component.url;
				wb_toolBarShow 		= component.toolBarShow;
				wb_backButtonEnable = component.backButtonEnable; 
				wb_nextSceneCallback = component.nextSceneCallback;
			}
		};

		/// <summary>
		/// Drops any saved snapshot without restoring the UI.
		/// </summary>
		public static void InitializeStaticComponents()
		{
			s_recoveryInfo = null;
		}

		public void InitializeDialog()
		{
			cGameManager gameManager = cGameManager.GetInstance();
			// On this early return no snapshot or reference is taken, so the matching RevertDialog
			// finds null and does nothing.
			if( gameManager == null || gameManager.GenericUI == null)
			{
				Debug.LogError("GameManager not found!");
				return;
			}

			// Only the first of overlapping dialogs takes the snapshot; later ones only add a
			// reference to it.
			if( s_recoveryInfo == null )
			{
				s_recoveryInfo = new cRecoveryInfo( gameManager.GenericUI.IsTipsShow(), gameManager.GenericUI.IsDownloadShow() );
				gameManager.GenericUI.ShowReset();
				cNetworkManager.CloseWebView( delegate( cMbUniWebViewHelper component ) { s_recoveryInfo.copyWebView(component); } );
			}
			s_recoveryInfo.AddReference();
		}

		public void RevertDialog()
		{
			if( s_recoveryInfo == null ){ return; }

			// Release returns the remaining count, so restoration waits for the last dialog: two
			// InitializeDialog calls give 2, the first revert leaves 1 and does nothing, and the
			// second reaches 0 and restores.
			int refCount = s_recoveryInfo.Release();
			if( refCount <= 0 )
			{
				// The web view comes back only if one was open when the snapshot was taken and the
				// network manager has reopening reserved.
				if( s_recoveryInfo.IsOpenWebView && cNetworkManager.webviewReopenReserved )
				{
				cNetworkManager.OpenWebView( s_recoveryInfo.wb_url,
				                             s_recoveryInfo.wb_toolBarShow,
				                             s_recoveryInfo.wb_backButtonEnable,
				                             s_recoveryInfo.wb_aTop,
				                             s_recoveryInfo.wb_aLeft,
				                             s_recoveryInfo.wb_aBottom,
				                             s_recoveryInfo.wb_aRight,
				                             s_recoveryInfo.wb_nextSceneCallback );
				}
				cGameManager gameManager = cGameManager.GetInstance();
				if( gameManager == null || gameManager.GenericUI == null)
				{
					Debug.LogError("GameManager not found!");
					// The snapshot is still cleared so the next InitializeDialog starts fresh.
					s_recoveryInfo = null;
					return;
				}

				if( s_recoveryInfo.isTipsShow ){ gameManager.GenericUI.ShowTips(true); }
				// Download display is restored with fixed arguments rather than values saved in
				// the snapshot.
				if( s_recoveryInfo.isDownloadShow ){ gameManager.GenericUI.ShowDownload( true, 1.0f, true, 0.99f ); }
				s_recoveryInfo = null;
			}
		}

		public static string GetTimeoutMessage()
		{
			return Text.Get("HttpErrorCode_TimeOutTitleMessage");
		}

		/// <summary>
		/// Takes the code from the second space-separated token of STATUS, so "HTTP/1.1 404 Not
		/// Found" gives 404. Returns 0 for null headers, a missing header, fewer than two tokens or
		/// a non-numeric token; the callback receives the raw header text before parsing.
		/// </summary>
		static public int GetHttpStatus( Dictionary<string, string> responseHeaders, System.Action<string> statusCallback = null )
		{
			string statusReply;
			if( responseHeaders != null && responseHeaders.TryGetValue("STATUS", out statusReply) )
			{
				string[] statusInfo = statusReply.Split(' ');

				if( statusCallback != null )
				{
					statusCallback(statusReply);
				}

				if( statusInfo.Length >= 2 )
				{
					int status = 0;
					if( int.TryParse(statusInfo[1], out status) )
					{
						return status;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// An HTTP 4xx or 5xx status takes precedence, then the transport error text, and otherwise
		/// the empty string means no error.
		/// </summary>
		static public string errorCheck_Common( Dictionary<string, string> responseHeaders, string error, System.Action wwwErrorCallback = null, string errorJson = "" )
		{
			if( responseHeaders != null )
			{
				string status_info = string.Empty;
				int status = GetHttpStatus( responseHeaders, delegate(string info) { status_info = info; } );
				// Integer division picks the status class: 404/100 is 4 and 503/100 is 5, while a
				// missing status of 0 matches neither.
				bool clientError = (status/100)==4;
				bool serverError = (status/100)==5;

				if( clientError || serverError )
				{
					string errorMessage = cHttpStatusCode.GetErrorCodeInfo(status_info);
					if( errorMessage == null )
					{
						Debug.LogError("unknown status code : " + status_info);
						// An unlisted 5xx falls back to the generic 500 message.
						if( serverError )
							errorMessage = cHttpStatusCode.GetErrorCodeInfo("500 Internal Server Error");
						else
						{
							// For an unlisted 4xx, the body's "code" becomes a text key, e.g.
							// "E01" becomes "GscnErrorCode_E01".
							Dictionary<string,object> json 	= MiniJSON.Json.Deserialize( errorJson ) as Dictionary<string,object>;
							string errorMessageResult 		= string.Empty;
							string errorMessageRequest	 	= string.Empty;
							if( json != null )
							{
								object errorResponse;
								if( json.TryGetValue("code", out errorResponse) )
								{
									errorMessageRequest = errorResponse as string ?? string.Empty;
									if(string.IsNullOrEmpty(errorMessageRequest) == false)
									{
										errorMessageRequest = "GscnErrorCode_" + errorMessageRequest;
									}
									errorMessageResult = Text.Get(errorMessageRequest);
								}
							}
							// A lookup result that is empty or equal to its key counts as not
							// found, and the generic 400 message is used instead.
							errorMessage = (!string.IsNullOrEmpty(errorMessageResult) && errorMessageResult != errorMessageRequest) ? errorMessageResult : cHttpStatusCode.GetErrorCodeInfo("400 Bad Request");
						}
					}
					else if( clientError && !string.IsNullOrEmpty(errorJson) )
					{
						Dictionary<string,object> json 	= MiniJSON.Json.Deserialize( errorJson ) as Dictionary<string,object>;
						string errorMessageResult 		= string.Empty;
						string errorMessageRequest	 	= string.Empty;
						if( json != null )
						{
							object errorResponse;
							if( json.TryGetValue("code", out errorResponse) )
							{
								errorMessageRequest = errorResponse as string ?? string.Empty;
								if(string.IsNullOrEmpty(errorMessageRequest) == false)
								{
									errorMessageRequest = "GscnErrorCode_" + errorMessageRequest;
								}
								errorMessageResult = Text.Get(errorMessageRequest);
							}
						}
						errorMessage = (!string.IsNullOrEmpty(errorMessageResult) && errorMessageResult != errorMessageRequest) ? errorMessageResult : errorMessage;
					}
					if( wwwErrorCallback  != null ) { wwwErrorCallback();  }
					return errorMessage;
				}
			}
			if( error != null )
			{
				Debug.LogError(error);
				string errorCode = cHttpStatusCode.GetErrorCodeInfo(error);
				if( errorCode != null )
				{
					if( wwwErrorCallback  != null ) { wwwErrorCallback();  }
					return errorCode;
				}
				// Text unknown to the status table goes to the client error table, and the
				// callback is not invoked on this path.
				return cClientErrorCode.GetErrorCodeInfo(error);
			}

			return string.Empty;
		}
	}
}
