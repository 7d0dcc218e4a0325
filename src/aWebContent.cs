/*
 * Loads text-like web content through cWWW, either from a file: URL or from a remote base URL plus
 * file name, and lets subclasses parse it. Load sets IsLoading and starts LoadAsync on the
 * cMbAssetBundleLoader. LoadAsync calls LoadContent, then LoadContentFinish and
 * LoadContentFromLocal, and when that last step fails it may retry from a hot-fix cache path by
 * calling Load again. AddReference registers the object with the resource manager on the first
 * reference. Unload clears content and deregisters once the count reaches zero. Clearing IsLoading
 * before the load ends makes the result be dropped unless Permanently is set.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.App;
using Samurai.Network;

namespace Samurai
{

	/**
	 * @brief wwwで読み込んだ webでアクセスしたコンテンツのロード
	 */
	public abstract class aWebContent : aReferenceObject
	{
		/// <summary>
		/// Number of counted failed attempts after which the web loop gives up.
		/// </summary>
		private const int RetryCount = 3;

		private bool m_permanently;		// 永続フラグ
		private cWWW m_loadWWW;			//< 読み込みWWW
		private bool m_isLoading;		//< 読み込み中フラグ
		private bool m_Success;			//< 成功時フラグ
		private cMbAssetBundleLoader m_loader; //< 読み込み用ローダ

		abstract protected void ClearContent();
		abstract protected bool LoadContentFromLocal(string filename);
		abstract protected void LoadContent(cWWW www);
		
		/// <summary>
		/// if file do not exist error return false, future exec SetErrorMode()
		///  /// </summary>
		abstract protected bool LoadContentFinish(string filename);
		

		/**
		 * @brief コンストラクタ
		 * @paran loader Assetbundleのローダ
		 */
		public aWebContent(cMbAssetBundleLoader loader)
		{
			m_loader = loader;
			m_loadWWW = null;
			m_isLoading = false;
		}

		/**
		 * @brief ロードに成功したか
		 */
		public bool Success
		{
			get
			{
				return m_Success;
			}
		}

		/**
		 * @brief ロード中かどうか (ロードの重複を防ぐために使用)
		 */
		public bool IsLoading
		{
			get
			{
				return m_isLoading;
			}
			set
			{
				m_isLoading = value;
			}
		}

		/**
		 * @brief 永続化するオブジェクトか？
		 */
		public bool Permanently
		{
			get
			{
				return m_permanently;
			}
			// Also updates the current cWWW, so the content and its loader stay in step.
			set
			{
				m_permanently = value;
				if (www != null)
				{
					www.Permanently = value;
				}
			}
		}

		/**
		 * @brief cWWWのインスタンス
		 */
		public cWWW www
		{
			get
			{
				return m_loadWWW;
			}

			set
			{
				m_loadWWW = value;
			}
		}

		/**
		 * @brief 実行
		 * @param 
		 */
		public void Load(string url, string filename)
		{
			// IsLoading is set before the coroutine starts, so callers checking it can avoid
			// starting a duplicate load.
			m_isLoading = true;
			this.m_loader.StartCoroutine(LoadAsync(url, filename));
		}

		/**
		 * @brief Resources からコンテンツの読み込み
		 * @param filename 読み込む fileName
		 */
		protected T LoadAssetAtPath<T>(string filename) where T : UnityEngine.Object
		{
			return null;
		}

		/**
		 * @brief ロード 中断可能
		 * @param abort falseなら処理が終了されているはず
		 */
		private IEnumerator LoadAsync(string url, string filename)
		{
			bool retry = false;		//< ロードの失敗時再トライの設定
			int currentRetryCount = 0;	//< 現在の再トライ回数
			cWWW www = null;

			cGameManager gameMgr = null;
			// file: URLs are handled only for cWebFile. Any other subclass logs an error and www
			// stays null.
			if (url.StartsWith("file:")) // ローカルファイルの読み込み
			{
				yield return null;
				Debug.Log("長期バージョンとディレクトリが異なるWeb Load");
				if (this is cWebFile)
				{ // ローカルのWeb用ファイルの読み込みをする
					www = new cWWW(url, www);
				}
				else
				{
					Debug.LogError("不正な呼び出し:" + this);
				}
			}
			else                                // Webからの読み込み
			{
				cNetworkManager networkMgr = cNetworkManager.GetInstance();

				// エラー表示
				cWebContentErrorWindow.Create(0);

				// Each attempt creates a new cWWW. The connecting indicator is hidden in finally,
				// so it is also hidden if the coroutine is disposed during Load.
				while (true)
				{
					try
					{
						gameMgr = cScriptReferences.GetGameManager(0);
						if (gameMgr != null)
						{
							if (gameMgr.GenericUI != null)
							{
								gameMgr.GenericUI.ShowConnectingDLC(true);
							}
						}

						www = cWWWFactory.CreateForLoadWebContent();
						www.baseName = filename;
					}
					catch (System.Exception e)
					{
						// Moves the counter to one below the limit, so the next counted failure
						// reaches RetryCount.
						currentRetryCount = RetryCount - 1;  // 例外なのでリトライしない
						Debug.LogError(e.Message);
					}

					try
					{
						yield return www.Load(url + filename);
					}
					finally
					{
						if (gameMgr != null && gameMgr.GenericUI != null)
						{
							gameMgr.GenericUI.ShowConnectingDLC(false);
						}
					}

					// ネットワークを使えない環境ならここで終了
					if (!www.isUseNetwork)
					{
						Debug.Log("ネットワークを使わない設定になっている為、小規模版のデータを参照します");
						break;
					}

					// retry starts false and is not changed in this method, so an error ends the
					// loop after the first attempt. The counted branch runs only when retry is
					// true.
					if (www.error == null)
					{
						break;
					}
					else
					{ // ここに無理やりはいっているから、断続的に不正アクセスが行われます。
						if (retry == true)
						{
							NetworkClient.resetInstanceId();

							++currentRetryCount;

							if (currentRetryCount >= RetryCount)
							{
								break;
							}

							yield return null;
						}
						else
						{
							break;
						}
					}
				}
			}

			// プログレスバー非表示
			cWebContentErrorWindow.Destroy();

			// 失敗
			if (www.error != null)
			{
				www.Unload(true);
				www = null;
			}

			// オブジェクトが無効になっていれば終了
			if (!m_isLoading && !Permanently)
			{
				yield break;
			}

			// コンテンツ読み込み
			LoadContent(www);

			// 終了メソッド呼び出し
			if (LoadContentFinish(filename))
			{
				// 通常はこちらを通る
				// 読み込み終了
				m_Success = LoadContentFromLocal(filename);
				www = null;
				m_isLoading = false;
			}
			else
			{
				// ローカルを確認しにいったが、なかった場合、再ダウンロードを試みる
				//2016/07/21 追加処理
				// テキスト系は、一時キャッシュも見ていないため、もう一度行う
				cHotFixManager hotfix_mng = cScriptReferences.GetHotFixManager();
				if (hotfix_mng != null && hotfix_mng.HasFiles == true)
				{
					string tempCachePath = string.Empty;
					string fileName = System.IO.Path.GetFileName(filename);
					for (int i = 0; i < hotfix_mng.CacheFiles.Count; i++)
					{
						string retName = fileName;
						string path = hotfix_mng.CacheFiles[i].path;
						if (fileName == hotfix_mng.CacheFiles[i].name)
						{
							tempCachePath = System.IO.Path.Combine(path, retName);
							if (tempCachePath == url)
							{
								break;
							}
							yield return null;
							this.Load(tempCachePath, filename);
							while (this.m_isLoading == true)
							{
								yield return null;
							}
							break;
						}
					}
				}
				// Loading ends here whether or not a cache entry was found, and m_Success keeps
				// its previous value.
				m_isLoading = false;
			}
		}

		/**
		 * @brief アンロード
		 */
		public void Unload(bool unloadAllLoadedObjects)
		{
			// Decrements through base.Release. At zero or below, it clears the content, unloads
			// the cWWW and removes this object from the manager's list.
			int docRer = base.Release();
			if (docRer <= 0)
			{
				// DLC側での
				ClearContent();

				int loadedCount = 0;

				if (m_loadWWW != null)
				{
					m_loadWWW.Unload(unloadAllLoadedObjects);
					m_loadWWW = null;
				}

				if (unloadAllLoadedObjects)
				{
					if ((loadedCount + docRer) > 0)
					{
						Debug.LogWarning("aWebContent.Unload(true) : 参照カウンタが残ったままResourceが全開放されました。実装の見直しを行ってください！");
					}
				}

				if (cResourceManager.GetInstance() != null)
				{
					cResourceManager.GetInstance().RemoveWebContentList(this);
				}
			}
		}

		/// <summary>
		/// Only the first reference, when the count becomes 1, registers the content with the
		/// manager.
		/// </summary>
		public override int AddReference()
		{
			int ret = base.AddReference();
			if (ret == 1)
			{ // 新規参照時
				cResourceManager.GetInstance().AddWebContentList(this);
			}

			return ret;
		}

		/// <summary>
		/// Goes through Unload(false) so the content cleanup runs, then reports the count that
		/// remains.
		/// </summary>
		public override int Release()
		{
			Unload(false);
			return ReferenceCount;
		}
	}

}
