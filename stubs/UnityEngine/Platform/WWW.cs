// Stand-in for Unity's engine: WWW, a real HTTP request (GET, or POST when there is a body) awaited by yielding it, and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly HttpTransfer m_transfer;
		AssetBundle m_assetBundle;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			if (headers != null)
			{
				foreach (KeyValuePair<string, string> header in headers)
					requestHeaders[header.Key] = header.Value;
			}
			if (postData != null && !requestHeaders.ContainsKey("Content-Type"))
				requestHeaders["Content-Type"] = "application/x-www-form-urlencoded";
			m_transfer = new HttpTransfer(url, postData == null ? "GET" : "POST", postData, requestHeaders, null);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		public static string EscapeURL(string s)
		{
			return HttpUtility.UrlEncode(s, Encoding.UTF8);
		}

		public override bool keepWaiting
		{
			get { return !m_transfer.isDone; }
		}

		public bool isDone
		{
			get { return m_transfer.isDone; }
		}

		public float progress
		{
			// Only 0 or 1 here, as is uploadProgress; Unity reports fractional progress while the
			// transfer runs.
			get { return m_transfer.isDone ? 1f : 0f; }
		}

		public float uploadProgress
		{
			get { return m_transfer.isSent ? 1f : 0f; }
		}

		public string error
		{
			get { return m_transfer.isDone ? m_transfer.error : null; }
		}

		public Dictionary<string, string> responseHeaders
		{
			get
			{
				Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				if (m_transfer.isDone && m_transfer.statusLine != null)
				{
					result["STATUS"] = m_transfer.statusLine;
					foreach (KeyValuePair<string, string> header in m_transfer.headers)
						result[header.Key] = header.Value;
				}
				return result;
			}
		}

		public byte[] bytes
		{
			get { return m_transfer.isDone && m_transfer.bytes != null ? m_transfer.bytes : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		public Texture2D texture
		{
			get
			{
				// Only the PNG or JPEG dimensions are read, giving a blank texture of that size;
				// Unity decodes the pixels.
				int width, height;
				if (!ImageSize(bytes, out width, out height))
					return null;
				return new Texture2D(width, height);
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if ((object)m_assetBundle == null && m_transfer.isDone && m_transfer.error == null)
					m_assetBundle = AssetBundle.LoadFromMemory(m_transfer.bytes);
				return m_assetBundle;
			}
		}

		public void Dispose()
		{
			m_transfer.Abort();
		}

		static bool ImageSize(byte[] data, out int width, out int height)
		{
			width = height = 0;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				return true;
			}
			if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
				return false;
			int i = 2;
			while (i + 9 < data.Length && data[i] == 0xFF)
			{
				int marker = data[i + 1];
				int length = (data[i + 2] << 8) | data[i + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					height = (data[i + 5] << 8) | data[i + 6];
					width = (data[i + 7] << 8) | data[i + 8];
					return true;
				}
				i += 2 + length;
			}
			return false;
		}
	}

	public class WWWForm
	{
		readonly List<string> m_names = new List<string>();
		readonly List<byte[]> m_contents = new List<byte[]>();
		readonly List<string> m_fileNames = new List<string>();
		readonly List<string> m_types = new List<string>();
		readonly string m_boundary = Guid.NewGuid().ToString("N");
		bool m_containsFiles;

		public void AddField(string fieldName, string value)
		{
			m_names.Add(fieldName);
			m_contents.Add(Encoding.UTF8.GetBytes(value));
			m_fileNames.Add(null);
			m_types.Add("text/plain; charset=\"utf-8\"");
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_containsFiles = true;
			m_names.Add(fieldName);
			m_contents.Add(contents);
			m_fileNames.Add(fileName ?? fieldName + ".dat");
			m_types.Add(mimeType ?? "application/octet-stream");
		}

		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> result = new Dictionary<string, string>();
				result["Content-Type"] = m_containsFiles
					? "multipart/form-data; boundary=\"" + m_boundary + "\""
					: "application/x-www-form-urlencoded";
				return result;
			}
		}

		public byte[] data
		{
			get
			{
				MemoryStream stream = new MemoryStream();
				if (!m_containsFiles)
				{
					for (int i = 0; i < m_names.Count; i++)
					{
						string pair = (i > 0 ? "&" : "") + HttpUtility.UrlEncode(m_names[i], Encoding.UTF8) + "=" + HttpUtility.UrlEncode(m_contents[i]);
						Write(stream, pair);
					}
					return stream.ToArray();
				}
				for (int i = 0; i < m_names.Count; i++)
				{
					Write(stream, "--" + m_boundary + "\r\nContent-Type: " + m_types[i] + "\r\nContent-disposition: form-data; name=\"" + m_names[i] + "\"");
					if (m_fileNames[i] != null)
						Write(stream, "; filename=\"" + m_fileNames[i] + "\"");
					Write(stream, "\r\n\r\n");
					stream.Write(m_contents[i], 0, m_contents[i].Length);
					Write(stream, "\r\n");
				}
				Write(stream, "--" + m_boundary + "--\r\n");
				return stream.ToArray();
			}
		}

		static void Write(Stream stream, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
