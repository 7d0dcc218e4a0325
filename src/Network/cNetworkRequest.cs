using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MiniJSON;

namespace Samurai.Network
{
	/// <summary>
	/// One API call: sends an aApiRequest to its server through the engine's WWW and fills the
	/// response that the request creates.
	/// </summary>
	/// <remarks>
	/// A transport or HTTP error is checked by cApiErrorHandler. A retryable one is sent again up to
	/// retryCount attempts, then the handler's dialog offers a retry; an Unauthorized reply of an
	/// auth-checked request fetches a new access token and sends once more. A reply without
	/// "code":"OK" (isValidationCheck) is still read into the response, so the caller sees its code,
	/// but the request counts as failed. An error that is left standing goes to the abort callback,
	/// or aborts the game unless NotAbort is set.
	/// </remarks>
	public class cNetworkRequest
	{
		/// <summary>
		/// Seconds without progress before the transfer counts as timed out.
		/// </summary>
		public const float TIMEOUT = 20.0f;

		private static List<Action<cNoticeParam[]>> g_NoticeCallbacks = new List<Action<cNoticeParam[]>>();
		private static List<Action> g_BeforeNoticeCallbacks = new List<Action>();

		/// <summary>
		/// Called when a reply says that a campaign the request counted on has ended.
		/// </summary>
		public static Action CampaignOffNoticeCallback { get; set; }

		private static readonly string[] CampaignOffCodes = { "CampaignSuccessIsGone", "CampaignDiscountIsGone", "CampaignApIsGone" };

		private readonly cNetworkManager m_manager;
		private readonly aApiRequest m_apiRequest;
		private readonly string m_ip;
		private readonly string m_json;
		private readonly Action<cApiErrorHandler> m_abortCallback;

		private aApiResponse m_response;
		private bool m_isStarted;
		private bool m_isDone;
		private bool m_isError;

		public cNetworkRequest(cNetworkManager manager, aApiRequest request, string ip, string json, Action<cApiErrorHandler> abortCallback)
		{
			m_manager = manager;
			m_apiRequest = request;
			m_ip = ip ?? string.Empty;
			m_json = json;
			m_abortCallback = abortCallback;
		}

		public aApiRequest apiRequest { get { return m_apiRequest; } }

		public bool isDone { get { return m_isDone; } }

		public bool isError { get { return m_isError; } }

		/// <summary>
		/// The caller handles a failure itself: no error dialog and no abort.
		/// </summary>
		public bool NotAbort { get; set; }

		public string url
		{
			get
			{
				string query = m_apiRequest.GetQueryString();
				return m_ip + m_apiRequest.apiPath + (string.IsNullOrEmpty(query) ? string.Empty : "?" + query);
			}
		}

		public aApiResponse getResponseData()
		{
			return m_response;
		}

		/// <summary>
		/// Creates the response object if the reply has not, so that an error path can still hand
		/// one to the caller.
		/// </summary>
		public void generateResponseData()
		{
			if (m_response == null)
			{
				m_response = m_apiRequest.createResponseData();
			}
		}

		public static void InitNoticeCallback()
		{
			g_NoticeCallbacks.Clear();
			g_BeforeNoticeCallbacks.Clear();
			CampaignOffNoticeCallback = null;
		}

		public static void AddNoticeCallback(Action<cNoticeParam[]> callback)
		{
			g_NoticeCallbacks.Add(callback);
		}

		public static void RemoveNoticeCallback(Action<cNoticeParam[]> callback)
		{
			g_NoticeCallbacks.Remove(callback);
		}

		public static void AddBeforeNoticeCallback(Action callback)
		{
			g_BeforeNoticeCallbacks.Add(callback);
		}

		public static void RemoveBeforeNoticeCallback(Action callback)
		{
			g_BeforeNoticeCallbacks.Remove(callback);
		}

		/// <summary>
		/// Runs the call to its end. A request that another coroutine already runs is only waited on.
		/// </summary>
		public IEnumerator request(Action unauthorizedOfAccessTokenCallback = null)
		{
			if (m_isStarted)
			{
				while (!m_isDone)
				{
					yield return null;
				}
				yield break;
			}
			m_isStarted = true;

			int attempts = Math.Max(1, m_apiRequest.retryCount);
			int attempt = 0;
			bool tokenRefreshed = false;
			while (true)
			{
				++attempt;
				cWWW www = createWWW();
				yield return www.requestDone(TIMEOUT);

				cApiErrorHandler handler = new cApiErrorHandler(this, NotAbort, unauthorizedOfAccessTokenCallback);
				bool error = handler.errorCheck(www);
				string responseText = www.text;
				Dictionary<string, string> responseHeaders = www.responseHeaders;
				www.Release();

				if (!error && handler.ErrorCode == cApiErrorHandler.eErrorCode.Unauthorized)
				{
					if (!tokenRefreshed)
					{
						tokenRefreshed = true;
						yield return m_manager.RequestAccessToken();
						continue;
					}
					Debug.LogError("API " + m_apiRequest.apiName + " : unauthorized after a new access token");
					m_isError = true;
					break;
				}

				if (!error)
				{
					readResponse(responseText, responseHeaders);
					break;
				}

				if (handler.ErrorCode == cApiErrorHandler.eErrorCode.RetryPermitError && attempt < attempts)
				{
					Debug.LogWarning("API " + m_apiRequest.apiName + " : " + handler.error + " (attempt " + attempt + " of " + attempts + ")");
					continue;
				}

				yield return handler.ErrorDialog();
				if (handler.isRetrySelected)
				{
					attempt = 0;
					continue;
				}

				m_isError = true;
				if (handler.isError)
				{
					Debug.LogError("API " + m_apiRequest.apiName + " : " + handler.error);
					if (m_abortCallback != null)
					{
						m_abortCallback(handler);
					}
					else if (!NotAbort)
					{
						App.cGameManager.Abort();
					}
				}
				break;
			}

			m_isDone = true;
		}

		private cWWW createWWW()
		{
			Dictionary<string, string> headers = new Dictionary<string, string>();
			byte[] body = null;
			if (m_apiRequest.httpMethod == eHttpMethod.Post)
			{
				headers.Add("Content-Type", "application/json");
				body = Encoding.UTF8.GetBytes(m_json ?? m_apiRequest.Serialize() ?? string.Empty);
			}
			m_apiRequest.initializeHttpHeader(headers, m_manager);
			return cWWWFactory.Create(url, body, headers);
		}

		private void readResponse(string text, Dictionary<string, string> responseHeaders)
		{
			generateResponseData();
			m_manager.ClearValidationError();
			m_response.Deserialize(Json.Deserialize(text) as Dictionary<string, object>);
			if (m_manager.validationError.Length > 0)
			{
				Debug.LogWarning("API " + m_apiRequest.apiName + " : reply lacks " + string.Join(", ", m_manager.validationError));
			}
			if (responseHeaders != null)
			{
				m_response.getHttpHeader(responseHeaders, m_manager);
			}

			if (CampaignOffNoticeCallback != null && Array.IndexOf(CampaignOffCodes, replyCode(text)) >= 0)
			{
				CampaignOffNoticeCallback();
			}
			if (!m_response.isValidationCheck(text))
			{
				Debug.LogError("API " + m_apiRequest.apiName + " : reply is not OK : " + text);
				m_isError = true;
				return;
			}

			foreach (Action callback in g_BeforeNoticeCallbacks.ToArray())
			{
				callback();
			}
			if (m_response.Notices != null)
			{
				foreach (Action<cNoticeParam[]> callback in g_NoticeCallbacks.ToArray())
				{
					callback(m_response.Notices);
				}
			}
		}

		private static string replyCode(string text)
		{
			Dictionary<string, object> reply = Json.Deserialize(text) as Dictionary<string, object>;
			object code;
			return (reply != null && reply.TryGetValue("code", out code)) ? code as string : null;
		}
	}
}
