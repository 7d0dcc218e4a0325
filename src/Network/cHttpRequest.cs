/*
 * Runs one HTTP/1.1 GET over a raw TcpClient, wrapped in an SslStream for https, on a thread-pool
 * thread. The body is streamed into a stream the caller supplies, and a Range header lets it start
 * at a byte offset. Start builds the request, queues it and returns at once. The caller polls
 * Done, then reads Error, ErrorState, statusCode and responseHeaders. progress is published with
 * Interlocked while the body arrives. MyTimer gives each blocking read the time left in a budget
 * that restarts after the header and after each counted body block. When that budget runs out, a
 * TimeoutException is thrown, which get records as eErrorState.Timeout.
 */
using Samurai.UI;
using System;
using System.Collections.Generic; //List
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Samurai.Network
{
	/// <summary>
	/// Instances are only made through Start. Every field the worker thread reads is fixed in the
	/// constructor, and only Done, Error, ErrorState, progress and the response data change
	/// afterwards.
	/// </summary>
	public class cHttpRequest
	{
		// サーバーへ送るリクエストのヘッダー.
		private static readonly string requestHeaderFormat =
			string.Join( "\r\n", new[] {
				"GET {0} HTTP/1.1",
				"Host: {1}",		// for HTTP/1.1
				"Connection: close",// とりあえずclose。
				"User-Agent: samurai",
				"Accept: gzip, deflate, sdch",
				"Accept-Language: ja,en;q=0.8,en-US;q=0.6",
				"Range: bytes={2}-" } ) + "\r\n\r\n";

		/// <summary>取得先.</summary>
		private readonly Uri m_uri;
		/// <summary>書き込み先.</summary>
		private readonly Stream m_writeStream;
		/// <summary>タイムアウト時間.</summary>
		private readonly int m_timeoutMillseconds;
		/// <summary>バッファーサイズ.</summary>
		private readonly int m_bufferSize;
		/// <summary>HTTPリクエストヘッダー.</summary>
		private readonly Byte[] m_requestHeader;
		/// <summary>エラー状態</summary>
		public eErrorState ErrorState { get; private set; }
		/// <summary>プログレス.</summary>
		private float m_progress;
		/// <summary>レスポンスヘッダ-.</summary>
		public Dictionary<string, string> responseHeaders { get; private set; }
		/// <summary>ステータスコード.</summary>
		public int statusCode { get; private set; }
		/// <summary>ファイルサイズ.</summary>
		public long fileSize { get; private set; }
		/// <summary>取得開始バイト位置.</summary>
		public long startPos { get; private set; }

		/// <summary>エラー状態の種類</summary>
		public enum eErrorState { None, Timeout, WriteStreamIOException, NotSupportedPartialContent }

		/// <summary>プログレス.</summary>
		public float progress { get { return m_progress; } }

		/// <summary>エラー内容.</summary>
		public Exception Error { get; private set; }

		/// <summary>接続完了状態か.</summary>
		public bool Done { get; private set; }

		//上記変数を初期化して、値を元にObjectを組み立てるコンストラクタ。
		private cHttpRequest(string uri, Stream writeStream, int timeoutMillseconds, long _startPos, long _fileSize, int bufferSize)
		{
			// An invalid uri throws here, inside Start, before any work is queued.
			m_uri = new Uri(uri);
			m_writeStream = writeStream;
			m_timeoutMillseconds = timeoutMillseconds;
			m_bufferSize = bufferSize;
			// リクエストヘッダを作る.
			m_requestHeader = Encoding.UTF8.GetBytes(
				string.Format(requestHeaderFormat, m_uri.AbsoluteUri, m_uri.Host, _startPos) );
			// Header names are compared case-insensitively, so GetBody finds "Transfer-Encoding"
			// however the server spells it.
			responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			startPos = _startPos;
			fileSize = _fileSize;
			ErrorState = eErrorState.None;
		}
		
		private void DebugExceptionCheck(string label)
		{
		}

		private void DebugIOExceptionCheck(string label)
		{
		}

		/// <summary>
		/// Returns the code unchanged; ConvertHeader passes every parsed status code through it
		/// before checking the value.
		/// </summary>
		private int DebugStatusCodeErrorCheck(int statusCode)
		{
			return statusCode;
		}

		public static bool DebugTimeoutCheck()
		{
			return false;
		}
		
		/// <summary>
		/// The writeStream must stay open until Done becomes true, because the pool thread writes
		/// into it. cWWWResume keeps its FileStream open for that long.
		/// </summary>
		public static cHttpRequest Start(string uri, Stream writeStream, int timeoutMillseconds, long startPos, long fileSize, int bufferSize = 1024 * 2)
		{
			var obj = new cHttpRequest(uri, writeStream, timeoutMillseconds, startPos, fileSize, bufferSize);
			ThreadPool.QueueUserWorkItem(detach, obj);
			return obj;
		}

		// スレッドプールで開始されるデリゲート.
		private static void detach(object o)
		{
			var self = (cHttpRequest)o;
			self.get();
		}

		/// <summary>
		/// Done is set in finally, so it turns true on success and on every failure. Both
		/// TimeoutException and SocketException become eErrorState.Timeout. Any other exception
		/// keeps whatever ErrorState was set before the throw, such as NotSupportedPartialContent
		/// or WriteStreamIOException.
		/// </summary>
		private void get()
		{
			this.Error = null;
			try
			{
				internalGet();
			}
			catch (TimeoutException e)
			{
				ErrorState = eErrorState.Timeout;
				this.Error = e;
				return;
			}
			catch (System.Net.Sockets.SocketException e)
			{
				ErrorState = eErrorState.Timeout;
				this.Error = e;
				return;
			}
			catch (Exception e)
			{
				this.Error = e;
				return;
			}
			finally
			{
				this.Done = true;
			}
		}
		
		//https通信かどうかを返します。
		public static bool IsHttps(string url) { return url.StartsWith ("https"); }

		private void internalGetProcess(Stream stream, MyTimer timer)
		{
			// The header is sent before anything is read. A false return from
			// GetHttpResponseHeader means the stream ended before the blank line that closes the
			// header.
			stream.Write(m_requestHeader, 0, m_requestHeader.Length);

			if (GetHttpResponseHeader(stream, timer))
			{
				GetBody(stream, timer);
			}
			else
			{
				throw new ApplicationException("can't skip HTTP header");
			}
		}
		
		private void internalGet()
		{
			// The timer starts before Connect, so time spent connecting and in the TLS handshake
			// is subtracted from the first read's timeout.
			var timer = MyTimer.Start(m_timeoutMillseconds);
			using (var tcpConnection = new TcpClient())
			{
				tcpConnection.Connect(this.m_uri.Host, this.m_uri.Port);

				using (var networkStream = tcpConnection.GetStream())
				{
					if (IsHttps(this.m_uri.Scheme))
					{
						using (var ssl = new SslStream(networkStream, false))
						{
							// No certificate validation callback is given, so the default
							// SslStream check against the host name applies.
							ssl.AuthenticateAsClient(this.m_uri.Host);
							internalGetProcess (ssl, timer);
						}
					}
					else
					{
						internalGetProcess (networkStream, timer);
					}
				}
			}
		}

		//レスポンスのヘッダーを変換する.
		private void ConvertHeader (string line)
		{
			// An empty dictionary means this is the status line. Adding "STATUS" makes every later
			// line count as a header. For example, "HTTP/1.1 206 Partial Content" gives code 206
			// and the message "206 Partial Content".
			if (this.responseHeaders.Count == 0) {
				//ファイルにあるステータスコードがピッタリだとは限らないため(　最後に空文字があると判定されない)
				var items = line.Split (' ');

				//Obtain status code from response header
				string message = String.Join (" ", items, 1, items.Length - 1);
				int code;
				if (items == null || items.Length <= 0 || !int.TryParse (items [1], out code))
				{	// エラー.
					throw new Exception("Bad Status Code.");
				}
				else
				{	// ステータスを割り出せた場合はチェック.
					this.statusCode = DebugStatusCodeErrorCheck(code);
				
					//記録しておく.
					this.responseHeaders.Add ("STATUS", message);
				
					//StatusCodeがおかしかったらのエラーチェック
					if (this.statusCode != 200 && this.statusCode != 206) {
						// Any status other than 200 or 206 ends the request through get's general
						// catch, so ErrorState stays None and only Error is set.
						throw new global::System.Net.HttpListenerException (this.statusCode, this.responseHeaders ["STATUS"]);
					}

					// A resume was asked for, but the server sent the whole file with 200. The
					// caller has to restart from offset 0, and cWWWResume does so when it sees
					// this state.
					if (this.startPos > 0L && this.statusCode != 206) {
						ErrorState = eErrorState.NotSupportedPartialContent;
						throw new NotSupportedException ("Not supported this server : Partial Cotntent");
					}
				}

				DebugExceptionCheck("response Header Processing(top).");
			} else {
				// A line without a colon is ignored. A repeated header name overwrites the earlier
				// value.
				var colonIndex = line.IndexOf (':');
				if (colonIndex != -1) {
					string key = line.Substring (0, colonIndex).Trim ();
					string value = line.Substring (colonIndex + 1).Trim ();

					//記録しておく.
					this.responseHeaders[key] = value;
				}
				DebugExceptionCheck("response Header Processing.");
			}
		}

		//レスポンスのヘッダーを取得.
		private bool GetHttpResponseHeader(Stream s, MyTimer timer)
		{
			while (true)
			{
				// Each header line gets the time left in the budget as its read timeout. If the
				// budget is already spent, LeftMillseconds throws before any read.
				s.ReadTimeout = timer.LeftMillseconds();
				var sb = new StringBuilder();

				int aByte;
				char c;
				while (true)
				{
					aByte = s.ReadByte ();

					// Each byte is cast straight to a char, so header bytes are read one byte per
					// character. CR is dropped, and LF ends the line.
					if (aByte > 0)
					{
						c = (char)aByte;
						if (c != '\r' && c != '\n')
						{
							sb.Append(c);
						}

						if (c == '\n')
						{	//文字取得完了.
							break;
						}
					}

					// ReadByte returns -1 when the peer closes the connection.
					if (aByte < 0)
					{
						timer.initTime();
						//TCPコネクションが切られた時
						return false;
					}
				}

				var line = sb.ToString();

				// ヘッダが終わったか.
				if (line.Length == 0)
				{
					// The budget restarts so that the body gets a full timeout of its own.
					timer.initTime();
					return true;	//全て取得完了
				}
				
				//↑のStringBuilderが\rを外して出力するので、\r.Trim()は取り除いた。
				ConvertHeader (line);
			}
		}

		/// <summary>
		/// A write failure on the target stream is flagged as WriteStreamIOException before it is
		/// rethrown. cWWWResume reports that state as a lack of storage capacity.
		/// </summary>
		private void WriteBody(Byte[] buf, int readed)
		{
			try
			{
				this.m_writeStream.Write(buf, 0, readed);
				DebugIOExceptionCheck("Get Body Processing.");
			}
			catch (IOException ex)
			{
				ErrorState = eErrorState.WriteStreamIOException;
				throw ex;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		// チャンク形式のボディから読む. 最後のチャンクで0を返す.
		private static int ReadChunk(Stream s, byte[] buf, ref long chunkLeft)
		{
			// chunkLeft carries the unread bytes of the current chunk between calls. A size line
			// is read only when the previous chunk is used up.
			if (chunkLeft == 0)
			{	// サイズ行を読む. 前のチャンクの後のCRLFは飛ばす.
				var sb = new StringBuilder();
				int aByte;
				// An LF that arrives while the builder is still empty does not end the loop. This
				// skips the CRLF left after the previous chunk's data, so "\r\n1a;ext\r\n" yields
				// "1a;ext".
				while ((aByte = s.ReadByte()) >= 0 && (aByte != '\n' || sb.Length == 0))
				{
					if (aByte != '\r' && aByte != '\n')
					{
						sb.Append((char)aByte);
					}
				}
				// The text before any ';' extension is parsed as hex, for example "1a" gives 26.
				chunkLeft = Convert.ToInt64(sb.ToString().Split(';')[0].Trim(), 16);
				if (chunkLeft == 0)
				{
					return 0;
				}
			}
			// A read never asks for more than the rest of the chunk, so it cannot run into the
			// next size line. Read may return fewer bytes than asked.
			int readed = s.Read(buf, 0, (int)Math.Min(buf.Length, chunkLeft));
			chunkLeft -= readed;
			return readed;
		}

		// レスポンスのボディを取得.
		private void GetBody(Stream s, MyTimer timer)
		{	//1024 * 2
			var buf = new byte[this.m_bufferSize];
			// This is the number of bytes still expected. With fileSize 1000 and startPos 400, it
			// is 600.
			long _needRedSize = this.fileSize - this.startPos;
			long _leftSize = _needRedSize;	//残量サイズ.
			string te;
			bool chunked = this.responseHeaders.TryGetValue("Transfer-Encoding", out te) && te.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0;
			long chunkLeft = 0;
			while (true)
			{
				DebugExceptionCheck("Get Body Processing.");
				s.ReadTimeout = timer.LeftMillseconds();
				// Reading stops when Read returns 0 at connection close, or at the last chunk of
				// a chunked body; this works because the request sends Connection: close.
				int readed = chunked ? ReadChunk(s, buf, ref chunkLeft) : s.Read(buf, 0/*offset*/, buf.Length);
				if (readed > 0)
				{
					WriteBody(buf, readed);

					// ファイルサイズが分かったら計算.
					if (fileSize > 0)
					{
						_leftSize -= readed;
						// Progress counts the bytes already on disk. After 100 bytes in the
						// example above, it is (100 + 400) / 1000 = 0.5.
						float progress = (float)(_needRedSize-_leftSize + this.startPos) / (float)fileSize;
						// The main thread reads progress while this worker writes it, hence the
						// atomic exchange.
						System.Threading.Interlocked.Exchange(ref m_progress, progress);
						// The budget only restarts when fileSize is known. With an unknown size,
						// the whole body must arrive within one timeout.
						timer.initTime();
					}
				}
				else
				{
					// A closed stream with bytes still missing counts as a failure. When fileSize
					// is 0, any close counts as completion.
					if (fileSize > 0 && _leftSize > 0)
					{
						throw new IOException("connection closed before the whole body arrived");
					}
					System.Threading.Interlocked.Exchange( ref m_progress, 1.0f );
					break;
				}
			}
		}
	}

	//WWWのタイムアウトを設定
	class MyTimer
	{
		private readonly int timeoutMillseconds;
		private System.Diagnostics.Stopwatch timer;

		private MyTimer(int timeoutMillseconds)
		{
			this.timeoutMillseconds = timeoutMillseconds;
			initTime();
		}

		public static MyTimer Start(int timeoutMillseconds)
		{
			return new MyTimer(timeoutMillseconds);
		}
		
		/// <summary>
		/// A new Stopwatch replaces the old one, so the countdown starts again from the full
		/// timeout.
		/// </summary>
		public void initTime()
		{
			//Start Timer.
			this.timer = System.Diagnostics.Stopwatch.StartNew();
		}
		
		public int LeftMillseconds()
		{
			// With a 20000 ms timeout and 19500 ms elapsed, 500 is returned. At 20000 ms or more,
			// a TimeoutException is thrown instead.
			long left = this.timeoutMillseconds - this.timer.ElapsedMilliseconds;
			if (left <= 0)
			{	// ただちにタイムアウト.
				throw new TimeoutException();
			}
			
			return (int)left;
		}
	}
}
