// Stand-in for Unity's engine: the HTTP transfer behind WWW (System.Net.Http on a worker thread; file:// read from disk).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	internal sealed class HttpTransfer
	{
		static readonly HttpClient s_client = new HttpClient(new SocketsHttpHandler { UseProxy = false, AutomaticDecompression = DecompressionMethods.All })
		{
			Timeout = Timeout.InfiniteTimeSpan
		};

		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		readonly Action<HttpTransfer> m_onDone;
		volatile bool m_sent;
		volatile bool m_done;

		public long responseCode { get; private set; }
		public string statusLine { get; private set; }
		public string reasonPhrase { get; private set; }
		public Dictionary<string, string> headers { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isNetworkError { get; private set; }

		public bool isSent
		{
			get { return m_sent; }
		}

		public bool isDone
		{
			get { return m_done; }
		}

		public HttpTransfer(string url, string method, byte[] body, IEnumerable<KeyValuePair<string, string>> requestHeaders, Action<HttpTransfer> onDone)
		{
			m_onDone = onDone;
			List<KeyValuePair<string, string>> headerList = new List<KeyValuePair<string, string>>();
			if (requestHeaders != null)
				headerList.AddRange(requestHeaders);
			Task.Run(() => Run(url, method, body, headerList));
		}

		public void Abort()
		{
			m_cancel.Cancel();
		}

		async Task Run(string url, string method, byte[] body, List<KeyValuePair<string, string>> requestHeaders)
		{
			try
			{
				Uri uri = new Uri(url);
				if (uri.IsFile)
					ReadFile(uri.LocalPath);
				else
					await Send(uri, method, body, requestHeaders);
			}
			catch (OperationCanceledException)
			{
				SetNetworkError("Request aborted");
			}
			catch (HttpRequestException e) when (e.InnerException is SocketException)
			{
				SetNetworkError("Cannot connect to destination host");
			}
			catch (Exception e)
			{
				SetNetworkError(e.Message);
			}
			m_sent = true;
			m_done = true;
			if (m_onDone != null)
				m_onDone(this);
		}

		void ReadFile(string path)
		{
			if (File.Exists(path))
				bytes = File.ReadAllBytes(path);
			else
				SetNetworkError("Cannot open file: " + path);
		}

		async Task Send(Uri uri, string method, byte[] body, List<KeyValuePair<string, string>> requestHeaders)
		{
			using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), uri))
			{
				if (body != null)
					request.Content = new ByteArrayContent(body);
				foreach (KeyValuePair<string, string> header in requestHeaders)
				{
					if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
					{
						request.Content.Headers.Remove(header.Key);
						request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
					}
				}
				using (HttpResponseMessage response = await s_client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, m_cancel.Token))
				{
					m_sent = true;
					int code = (int)response.StatusCode;
					reasonPhrase = response.ReasonPhrase ?? "";
					statusLine = "HTTP/" + response.Version.ToString(2) + " " + code + " " + reasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
						headers[header.Key] = string.Join(", ", header.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
						headers[header.Key] = string.Join(", ", header.Value);
					bytes = await response.Content.ReadAsByteArrayAsync(m_cancel.Token);
					responseCode = code;
					if (code >= 400)
						error = code + " " + reasonPhrase;
				}
			}
		}

		void SetNetworkError(string message)
		{
			isNetworkError = true;
			error = message;
		}
	}
}
