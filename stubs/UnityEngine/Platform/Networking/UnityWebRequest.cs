// Stand-in for Unity's engine: UnityEngine.Networking's UnityWebRequest, a real HTTP request started by SendWebRequest, with its handlers and async operation.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		readonly Dictionary<string, string> m_requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		HttpTransfer m_transfer;

		public UnityWebRequest(string url, string method) : this(url, method, null, null)
		{
		}

		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
		{
			this.url = url;
			this.method = method;
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public static UnityWebRequest Get(string uri)
		{
			return new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);
		}

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			UnityWebRequest request = new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
			foreach (KeyValuePair<string, string> header in formData.headers)
				request.SetRequestHeader(header.Key, header.Value);
			return request;
		}

		public string url { get; set; }

		public string method { get; set; }

		public DownloadHandler downloadHandler { get; set; }

		public UploadHandler uploadHandler { get; set; }

		public void SetRequestHeader(string name, string value)
		{
			m_requestHeaders[name] = value;
		}

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation(this);
			Dictionary<string, string> headers = new Dictionary<string, string>(m_requestHeaders, StringComparer.OrdinalIgnoreCase);
			byte[] body = uploadHandler == null ? null : uploadHandler.data;
			if (body != null && uploadHandler.contentType != null && !headers.ContainsKey("Content-Type"))
				headers["Content-Type"] = uploadHandler.contentType;
			m_transfer = new HttpTransfer(url, method, body, headers, transfer =>
			{
				if (downloadHandler != null && transfer.bytes != null)
					downloadHandler.m_data = transfer.bytes;
				if (downloadHandler != null)
					downloadHandler.m_isDone = true;
				operation.progress = 1f;
				operation.isDone = true;
			});
			return operation;
		}

		public bool isDone
		{
			get { return m_transfer != null && m_transfer.isDone; }
		}

		public bool isNetworkError
		{
			get { return isDone && m_transfer.isNetworkError; }
		}

		public bool isHttpError
		{
			get { return isDone && m_transfer.responseCode >= 400; }
		}

		public string error
		{
			get
			{
				if (!isDone)
					return null;
				if (m_transfer.isNetworkError)
					return m_transfer.error;
				return m_transfer.responseCode >= 400 ? m_transfer.statusLine : null;
			}
		}

		public long responseCode
		{
			get { return isDone ? m_transfer.responseCode : 0; }
		}

		public float downloadProgress
		{
			get { return isDone ? 1f : 0f; }
		}

		public float uploadProgress
		{
			get { return m_transfer != null && m_transfer.isSent ? 1f : 0f; }
		}

		public string GetResponseHeader(string name)
		{
			string value;
			return isDone && m_transfer.headers.TryGetValue(name, out value) ? value : null;
		}

		public Dictionary<string, string> GetResponseHeaders()
		{
			return isDone && m_transfer.statusLine != null ? new Dictionary<string, string>(m_transfer.headers, StringComparer.OrdinalIgnoreCase) : null;
		}

		public void Abort()
		{
			if (m_transfer != null)
				m_transfer.Abort();
		}

		public void Dispose()
		{
			Abort();
		}
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
		{
			this.webRequest = webRequest;
		}

		public UnityWebRequest webRequest { get; private set; }
	}

	public class DownloadHandler : IDisposable
	{
		internal volatile byte[] m_data;
		internal volatile bool m_isDone;

		public byte[] data
		{
			get { return m_data; }
		}

		public string text
		{
			get { return m_data == null ? "" : Encoding.UTF8.GetString(m_data); }
		}

		public bool isDone
		{
			get { return m_isDone; }
		}

		public void Dispose()
		{
		}
	}

	public sealed class DownloadHandlerBuffer : DownloadHandler
	{
	}

	public class UploadHandler : IDisposable
	{
		internal byte[] m_data;

		public byte[] data
		{
			get { return m_data; }
		}

		public string contentType { get; set; }

		public void Dispose()
		{
		}
	}

	public sealed class UploadHandlerRaw : UploadHandler
	{
		public UploadHandlerRaw(byte[] data)
		{
			m_data = data;
		}
	}
}
