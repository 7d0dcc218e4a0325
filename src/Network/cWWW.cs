//--------------------------------------------------------------------
///
/// <summary>
/// 作ったやつ.
/// </summary>
///
//--------------------------------------------------------------------
using System;
using System.Text;
using System.Collections.Generic;
using Samurai.App;
using Samurai.UI;
using Samurai.SDebug;
using UnityEngine;

using System.Collections;

namespace Samurai.Network
{
	/// <summary>
	/// Gives one interface over either a Unity WWW or raw bytes, with reference counting from
	/// aReferenceObject. Each getter uses m_WWW when it is present and falls back to m_bytes or a
	/// fixed value otherwise.
	/// </summary>
	public class cWWW : aReferenceObject
	{
		/// <summary>メモリ状態をチェックするChecker.</summary>
		private cMemoryUsedChecker m_memChecker;

		// パーマネントフラグ
		protected bool				m_permanently = false;
		/// <summary>
		/// This is null for byte-backed instances and after WWWDispose. Every getter checks it
		/// before use.
		/// </summary>
		protected WWW				m_WWW;
		protected byte[]			m_bytes;
		protected AssetBundle		m_AssetBundle;
		protected string			m_baseName;
		protected string			m_MaintenanceMessage;

		// コンストラクタ.
		public cWWW(WWW www)
		{
			m_WWW = www;
			m_bytes = null;

			// Every constructor registers the instance with cResourceManager. Unload removes it
			// once the reference count drops to zero.
			cResourceManager.GetInstance().AddWWWList(this);
		}

		// コンストラクタ(byte[])
		// アセットバンドルマネージャからの生成用.
		public cWWW(byte[] bytes)
		{
			m_bytes = bytes;
			m_WWW = null;

			cResourceManager.GetInstance().AddWWWList(this);
		}

		// コンストラクタ.
		public cWWW(cMemoryUsedChecker checker, byte[] bytes = null)
		{
			m_memChecker = checker;
			// This reference on the checker is given back in Unload when the last reference to
			// this object goes.
			m_memChecker.AddReference();

			// フィールドの初期化.
			m_AssetBundle = null;
			m_bytes = bytes;
			m_WWW = null;

			// リストに登録.
			cResourceManager.GetInstance().AddWWWList(this);

			// アセットバンドルの読み込みを行っているWWWであると保持しておく.
			isLoadAssetBundle = true;
		}

		// コンストラクタ(ローカルファイル).
		public cWWW(string url, cWWW previous) : this(new WWW(url))
		{
			// Only the permanent flag is carried over from the previous object.
			if( previous != null )
			{
				m_permanently = previous.Permanently;
			}
		}

		/// <summary>
		/// Result of Load and LoadFromCache.
		/// </summary>
		public enum eErrorCode
		{
			None,
			TimeoutError,
			NetworkError,
		}

		/// <summary>
		/// Seconds without progress before Load and LoadFromCache give up.
		/// </summary>
		public const float LoadTimeout = 20.0f;

		/// <summary> ダウンロード中か. </summary>
		public bool isDownload { get; set; }
		
		/// <summary> アセットバンドル読み込み中か. </summary>
		public bool isLoadAssetBundle { get; private set; }

		/// <summary>WWWのタイムアウト.</summary>
		public bool Timeout { get; set; }

		/// <summary>ストレージ容量が足りない.</summary>
		public bool StrageCapacityLack { get; protected set; }
		
		/// <summary>WWW通信で発生したエラーのエラーダイアログの種類.</summary>
		public cDlcErrorHandler.eDialogMode errorDialogMode { get; set; }

		/// <summary>
		/// Set by loadDone after each Load or LoadFromCache.
		/// </summary>
		public eErrorCode errorCode { get; private set; }

		/// <summary>
		/// Version that the web storage server says its copy is (the X-Blob-Info reply header).
		/// </summary>
		public string blobInfo { get; private set; }

		public bool isUseNetwork { get { return true; } }

		public AssetBundle assetBundle { get { return AssetBundle; } }

		/// <summary>
		/// Loads url into this object, from the engine's cache if it holds the file.
		/// </summary>
		public IEnumerator LoadFromCache( string url, string version )
		{
			// Any earlier WWW is disposed first, so repeated loads on one object do not leave
			// requests behind.
			WWWDispose();
			m_WWW = WWW.LoadFromCacheOrDownload( url, 0 );
			yield return loadDone();
		}

		public IEnumerator Load( string url )
		{
			WWWDispose();
			m_WWW = new WWW( url );
			yield return loadDone();
		}

		private IEnumerator loadDone()
		{
			// The load gives up after LoadTimeout seconds without any change in progress.
			yield return getResponse( LoadTimeout );
			string info = null;
			if( m_WWW != null && m_WWW.responseHeaders != null )
			{
				m_WWW.responseHeaders.TryGetValue( "X-Blob-Info", out info );
			}
			blobInfo = info;
			// Timeout is checked first because a timed-out load has disposed m_WWW. The error
			// property then returns an empty string, and blobInfo stays null.
			errorCode = Timeout ? eErrorCode.TimeoutError : ( error != null && error != string.Empty ) ? eErrorCode.NetworkError : eErrorCode.None;
			isLoadAssetBundle = false;
		}

		/// <summary>
		/// The header of a web storage blob, written as JSON; null when the bytes are none.
		/// </summary>
		public WebBlobHeader Deserialize( byte[] data )
		{
			// A null array, bad UTF-8 handling or malformed JSON all end in the catch. The message
			// is logged as a warning and null is returned.
			try
			{
				return LitJson.JsonMapper.ToObject<WebBlobHeader>( Encoding.UTF8.GetString( data ) );
			}
			catch( Exception e )
			{
				Debug.LogWarning( "WebBlobHeader : " + e.Message );
				return null;
			}
		}

		public void Add()
		{
			AddReference();
		}




		// AssetBundle.
		public AssetBundle AssetBundle
		{
			get
			{
				if( m_AssetBundle == null )
				{
					if( m_WWW != null )
					{
						m_AssetBundle = m_WWW.assetBundle;
					} else {
						// The bytes are dropped once the bundle is made. After that the bytes
						// getter returns null, and later reads of this property reuse the cached
						// bundle.
						m_AssetBundle = AssetBundle.LoadFromMemory( m_bytes );
						m_bytes = null;
					}
				}
				return m_AssetBundle;
			}
		}

		// パーマネントフラグ.
		public bool Permanently { get { return m_permanently; } set { m_permanently = value; } }

		// アセットバンドルベースネーム.
		public string baseName { get { return m_baseName; } set { m_baseName = value; } }

		// エラー.
		public virtual string error
		{
			get
			{
				// Without a WWW there is no error, which is reported as an empty string rather
				// than null.
				if( m_WWW != null )
				{
					return m_WWW.error;
				}
				return string.Empty;
			}
		}

		// 読み込んだデータ.
		public virtual byte[] bytes
		{
			get
			{
				if( m_WWW != null )
				{
					return m_WWW.bytes;
				} else {
					return m_bytes;
				}
			}
		}

		// Assetbandleを差し替え.
		public void setAssetbundle( AssetBundle assetBundle )
		{
			m_AssetBundle = assetBundle;
			isLoadAssetBundle = false;
		}

		// 読み込んだデータがあるかどうか.
		public virtual bool isBiteDataExist
		{
			get
			{   // データが存在する.
				// This goes through the virtual bytes getter, so subclasses change the answer by
				// overriding bytes.
				return ( bytes != null );
			}
		}

		//デフォルトでm_WWWがnullでないかを確認。m_WWWがnullなら、m_bytesからコンバート。
		public virtual string text
		{
			get
			{
				if (m_WWW != null)
				{
					return m_WWW.text;
				}
				else
				{
					if(this.m_bytes == null)
					{
						return null;
					}
					else
					{
						// The encoding named "UNICODE" is UTF-16, so the bytes are read two per
						// character.
						String str = Encoding.GetEncoding("UNICODE").GetString(this.m_bytes);
						return str;
					}
				}
			}
		}
		
		//デフォルトでm_WWWのisDoneを確認する.
		public virtual bool isDone
		{
			get
			{
				// An instance without a WWW counts as finished straight away.
				if (m_WWW == null)
				{
					return true;
				}
				else
				{
					return m_WWW.isDone;
				}
			}
		}
		
		//いずれにせよm_WWWがnullじゃないか確かめるように.
		public virtual Texture2D texture
		{
			get
			{
				if (m_WWW != null)
				{
					return m_WWW.texture;
				}
				else
				{
					return null;	
				}
			}
		}
		
		//同上
		public virtual Dictionary<String,String> responseHeaders
		{
			get
			{
				if (m_WWW != null)
				{
					return m_WWW.responseHeaders;
				}
				else
				{
					return null;	
				}
			}
		}

		//同上
		public virtual float progress
		{
			get
			{
				if (m_WWW != null)
				{
					return m_WWW.progress;
				}
				else
				{
					// Without a WWW, both progress values report as complete.
					return 1.0f;
				}
			}
		}

		//同上
		public virtual float uploadProgress
		{
			get
			{
				if (m_WWW != null)
				{
					return m_WWW.uploadProgress;
				}
				else
				{
					return 1.0f;
				}
			}
		}

		
		// リクエストのチェック.
		protected virtual IEnumerator requestCheck( float timeout_limit, System.Action<bool> responseCallback )
		{
			cGameManager gmng = cGameManager.GetInstance();
			
			// Without a WWW, this waits for any open dialog to close, shows an error dialog, and
			// waits again. It then passes true, so requestDone stops before getResponse.
			if( m_WWW == null )
			{
				string errorstr = "WWW is not found! error sequence!";
				Debug.LogError( errorstr );
				
				while( gmng.GenericUI.IsShowDialog )
				{
					yield return null;
				}
				gmng.GenericUI.ShowCommonDialog( Text.Get( "HttpErrorCode_DialogTitle" ), errorstr, 3, false );
				while( gmng.GenericUI.IsShowDialog )
				{
					yield return null;
				}
				
				responseCallback(true);
				yield break;
			}
			
			responseCallback(false);
		}

		// レスポンスを取得.
		protected virtual IEnumerator getResponse( float timeout_limit )
		{
			Timeout = false;
			float timeout_counter = 0;
			float preUploadProgress = 0;
			float preProgress = 0;
			while( m_WWW != null && !m_WWW.isDone )
			{
				//wwwがnullかどうかのチェックは入れておく.
				//タイムアウトしてなくてもプログレスが上がったらカウンターを戻す.
				if (m_WWW != null && m_WWW.uploadProgress < 1f)
				{
					if (preUploadProgress != m_WWW.uploadProgress)
					{	//アップロード前と後のプログレスの変化をチェック
						//タイムアウトしていないのにタイムアウトする条件を満たしていたので修正.
						timeout_counter = 0;
					}
					preUploadProgress = m_WWW.uploadProgress;
				}

				if (m_WWW != null && m_WWW.progress < 1f)
				{
					if (preProgress != m_WWW.progress)
					{	//ダウンロード前と後のプログレスの変化をチェック
						timeout_counter = 0;
					}
					preProgress = m_WWW.progress;
				}
				
				// Time.deltaTime is scaled frame time, so the limit is measured in game time.
				timeout_counter += Time.deltaTime;

				if( timeout_counter > timeout_limit )
				{
					Timeout = true;
					Debug.LogError("WWW Timeout");
					//ダウンロードストップ.
					WWWDispose();
					break;
				}
				yield return null;
			}

			if( m_WWW != null && m_WWW.error != null )
			{
				Debug.LogError( m_WWW.error );
			}
		}

		// リクエストの完了.
		public IEnumerator requestDone( float timeout_limit )
		{
			bool coroutine_break = false;
			// A coroutine cannot return a value, so the check reports back through this callback
			// into a local flag.
			yield return requestCheck( timeout_limit, (a)=>{coroutine_break=a;} );
			if( coroutine_break )
			{	//通信エラーダイアログのコールバックから戻ってきた。
				yield break;
			}
			yield return getResponse( timeout_limit );
		}

		//ReferenceObjectが参照をへらした数.
		public override int	Release()
		{
			return Unload(false);
		}
		
		//すべてリソースをアンロード.
		public int Unload(bool unloadAllLoadedObjects)
		{
			// base.Release returns the references left. Cleanup runs only once that count is zero
			// or less.
			int refNum = base.Release();
			if( refNum <= 0 )
			{
				UnloadForcibly(unloadAllLoadedObjects);
				
				if( cResourceManager.GetInstance() != null )
				{
					cResourceManager.GetInstance().RemoveWWWList( this );
				}

				// 参照が無くなったらChecker側のカウンタも減らす.
				if( m_memChecker != null )
				{
					m_memChecker.Release();
					m_memChecker = null;
				}
			}
			return refNum;
		}
		
		//WWWのインスタンスのみ破棄する.
		public void WWWDispose()
		{
			if( m_WWW != null )
			{
				m_WWW.Dispose();
				m_WWW = null;
			}
		}
		
		public void UnloadForcibly(bool unloadAllLoadedObjects)
		{
			if( m_AssetBundle != null )
			{
				// Unload(false) frees the bundle while keeping the objects already loaded from it.
				m_AssetBundle.Unload( false );
				m_AssetBundle = null;
			}
			
			if( m_bytes != null )
			{
				m_bytes = null;
			}

			WWWDispose();
			m_WWW = null;
		}
	}
}
