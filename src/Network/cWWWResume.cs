//--------------------------------------------------------------------
///
/// <summary>
/// サンプルのようなもの.
/// </summary>
///
//--------------------------------------------------------------------
using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;

using System.Collections;

using Samurai.App;

namespace Samurai.Network
{
	/// <summary>
	/// Downloads a url through cHttpRequest into a ".download" file, resuming from that file's
	/// current length. On success it renames the file to ".compress". The overrides expose no
	/// bytes, text or texture; data lives only in the file.
	/// </summary>
	public class cWWWResume : cWWW
	{
		public const int ResumeDownloadUsedSize = 10 * 1024 * 1024;

		private readonly string m_url;
		private readonly string m_file;
		private readonly long m_fileSize;

		private readonly string m_downloadFile;
		private readonly string m_compressFile;
		private long m_startPos;

		private Dictionary<string, string> m_responseHeaders;
		private string m_error;
		private bool m_isDone;
		private bool m_isByteDataExists;
		private cHttpRequest m_httpRequest;

		public cWWWResume(string _url, string _file, long fileSize, bool resume) : base((WWW)null)
		{
			m_url = _url;
			m_file = _file;
			m_fileSize = fileSize;
			
			// ブレイクポイントの再開サイズを計算する際に使用.
			m_downloadFile = cAssetBundle.GetDownloadDataPath( m_file, ".download" );
			m_compressFile = cAssetBundle.GetDownloadDataPath( m_file, ".compress" );
			m_startPos = 0;
			if (resume)
			{
				var finfo = new FileInfo(m_downloadFile);
				if (finfo != null && finfo.Exists)
				{
					// The existing partial file's length becomes the start offset. For 4096 bytes
					// already on disk, the request asks for "bytes=4096-".
					m_startPos = finfo.Length;
				}
			}
		}

		public override string error { get { return m_error; } }
		public override byte[] bytes { get { return null; } }
		public override string text { get { return null; } }
		public override bool isDone { get { return m_isDone; } }
		public override Texture2D texture { get { return null; } }
		public override Dictionary<String, String> responseHeaders { get { return m_responseHeaders; } }
		/// <summary>
		/// Before a request exists, this reports 1 if finished and 0 otherwise.
		/// </summary>
		public override float progress { get { return m_httpRequest != null ? m_httpRequest.progress : (m_isDone ? 1 : 0); } }
		public override float uploadProgress { get { return 1; } }
		public override bool isBiteDataExist{ get { return m_isByteDataExists; } }

		private void closeResponseForException(Exception e)
		{
			m_error = e.ToString();
			m_isDone = true;
		}

		private void closeResponseForTimeout()
		{
			m_error = "timeout";
			m_isDone = true;
			this.Timeout = true;
		}

		private void closeResponseForStrageCapacityLack()
		{
			m_error = "stragecapacitylack";
			m_isDone = true;
			this.StrageCapacityLack = true;
		}
		
		// リクエストのチェック.
		protected override IEnumerator requestCheck( float timeout_limit, System.Action<bool> responseCallback )
		{
			// This override always reports false, so requestDone always goes on to getResponse.
			try
			{
				// 先に終了とする.
				responseCallback(false);
			}
			catch (Exception e)
			{
				Debug.LogError("cWWWResume.requestCheck() ... " + e.Message + ", " + e.Source);
				responseCallback(true);
			}
			
			yield break;
		}

		// レスポンスを取得.
		protected override IEnumerator getResponse(float timeout_limit)
		{
			Timeout = false;
			m_error = null;
			m_isDone = false;
			m_isByteDataExists = false;
			
			// ダウンロードのやり直し処理.
			while (true)
			{
				// OpenOrCreate keeps bytes already downloaded. The seek below appends after them
				// when resuming.
				using (var fs = new FileStream(m_downloadFile, FileMode.OpenOrCreate))
				{
					// 続きから書き込むため末尾へ移動.
					if( m_startPos > 0 )
					{
						fs.Seek(0, SeekOrigin.End);
					}
					
					// Converts seconds to milliseconds, so a limit of 20 becomes 20000.
					int timeoutMillseconds = (int)(1000.0f * timeout_limit);
					m_httpRequest = cHttpRequest.Start(m_url, fs, timeoutMillseconds, m_startPos, m_fileSize, 2048);
					// Polled once per frame; the request itself runs on a pool thread.
					while (!m_httpRequest.Done)
					{
						yield return null;
					}
					
					if (m_httpRequest.Error != null)
					{
						// エラー処理を失敗しないようにする.
						switch( m_httpRequest.ErrorState )
						{
							// The server ignored the range, so the offset is reset and the loop
							// reopens the file and requests the whole file again.
							case cHttpRequest.eErrorState.NotSupportedPartialContent:
								// 一部取得に対応していないので絶対やり直し.
								m_startPos = 0;
								fs.Dispose();
								continue;	// return ではない.もっかい.
							case cHttpRequest.eErrorState.Timeout:
								closeResponseForTimeout();
								break;
							// A failed write to the file is reported as a lack of storage
							// capacity.
							case cHttpRequest.eErrorState.WriteStreamIOException:
								closeResponseForStrageCapacityLack();
								break;
							default:
								closeResponseForException(m_httpRequest.Error);
								break;
						}
						
						Debug.LogError("cWWWResume.getResponse() ... " + m_httpRequest.Error.Message + ", " + m_httpRequest.Error.Source);

						try
						{
							fs.Dispose();
						}
						catch (Exception e)
						{
							Debug.LogError("cWWWResume.getResponse() ... " + e.Message + ", " + e.Source);
						}
						yield break;
					}
					
					// Headers are copied only on success. Errors leave them as they were.
					m_responseHeaders = m_httpRequest.responseHeaders;
				}
				break; // かならず抜ける.
			}

			// レスポンスデータを圧縮ファイル名に変更.
			// "file.download" > "file.compress"
			yield return cThread.Start( ()=>{
				// File.Delete does not throw when the target is missing, so an earlier ".compress"
				// file is simply replaced.
				File.Delete(m_compressFile);
				File.Move(m_downloadFile, m_compressFile);
			}, null);

			// Done is set only after the rename, so a caller that sees isDone can rely on the
			// ".compress" file being there.
			m_isDone = true;
			m_isByteDataExists = true;
		}
	}
}
