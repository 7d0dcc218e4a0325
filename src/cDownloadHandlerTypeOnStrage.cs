/*
 * Loads a bundle from local storage, either the documents folder or the cache folder as chosen at
 * construction. Initialize builds the path, lets the asset loader check or rewrite it, and for CPK
 * or movie types with no new load marks the handler done at once. LoadAsync first looks for a
 * matching entry in the cache or work list. When it finds none, it loads through the cWWW cache
 * with the current DLC version and validates the web blob header. It then branches on the load
 * type, and ownership of a cWWW passes to m_www only in the final branch. The finally block
 * unloads any cWWW still held by the coroutine.
 */
using Samurai.App;
using Samurai.SDebug;
using Samurai.Network;
using System;
using System.Collections;
using UnityEngine;

namespace Samurai
{
	/**
	 * @brief 保存している場所からファイルを直接読み込む
	 */
	public partial class cDownloadHandlerTypeOnStrage : aDownloadHandler
	{
		protected bool m_new_load;
		protected string m_localUrl;
		/// <summary>
		/// Selects the cache path rather than the documents path in GetDataPath.
		/// </summary>
		readonly private bool m_isCache;

		public cDownloadHandlerTypeOnStrage(aAssetLoader assetloader, bool isCache) : base(assetloader)
		{
			m_isCache = isCache;
		}

		public string GetDataPath()
		{
			return (m_isCache == false) ? cAssetBundle.GetDocumentsPath() : cAssetBundle.GetCachePath();
		}

		public override bool Initialize()
		{
			m_url = GetDataPath() + m_assetloader.abname;
			m_localUrl = m_url;

			// The loader may rewrite m_url through the callback, and its result becomes
			// m_new_load. m_localUrl keeps the path as first built.
			m_new_load = m_assetloader.checkAndCleanupDlcAndFixedUrl(m_url, (x) => { m_url = x; });
			if (!m_new_load)
			{
				// For CPK and movie types with nothing new to load, the handler is marked done and
				// Initialize returns false.
				if (m_assetloader.type == eLoadType.Cpk || m_assetloader.type == eLoadType.Movie)
				{
					// cpk/mov の場合は、MBにバンドルした時点ですでにロード完了しているので、データがなければ終わり。
					m_isDone = true;
					return false;
				}
			}

			return true;
		}

		protected override AssetBundleCreateRequest CreateAssetBundle()
		{
			// Reads from m_url, which Initialize may have rewritten.
			return AssetBundle.LoadFromFileAsync(m_url);
		}

		// WWWから直接ロードしたものを解放
		private void WWWUnload()
		{
			// Does nothing when no cWWW is held. Otherwise it disposes it, unloads it without its
			// objects, clears its download flag and drops the reference.
			if (m_www != null)
			{
				m_www.WWWDispose();
				m_www.Unload(false);
				m_www.isDownload = false;
				m_www = null;
			}
		}


		// 既存CDNからダウンロードと行動を変更チェックした時にロードする場合一緒でないといけないが対応してないかも。
		override public IEnumerator LoadAsync(cMbAssetBundleLoader loader, Func<bool> permanentlyCallback)
		{
			// Owned by this coroutine until it is moved into m_www. The finally block unloads it
			// on every other exit, including abort and disposal.
			cWWW  www = null;

			string currentDlcVersion = null;

			string fileName = m_assetloader.filename;
			string abName = m_assetloader.path + m_assetloader.abname;

			try
			{
				if (!m_abort)
				{
					cYieldSlicer slicer = cYieldSlicer.globalSlicer;
					if (true)
					{
						cAssetBundle fileLoad = null;
						// .. 既存フェーズではクリアした情報を利用する
						if (!m_new_load)
						{
							string[] fileNames = null;
							if (m_assetloader.type == eLoadType.Archive)
							{
								fileNames = cAssetBundle.GetCacheList(m_assetloader.isCommon);

							}
							else
							{
								fileNames = cAssetBundle.GetWorkList();
							}

							for (int i = 0; i < fileNames.Length; ++i)
							{
								if (CSObject.IsSameDiscrimination(fileNames[i], abName))
								{
									fileLoad = new cAssetBundle(loader, fileNames[i], eLoadType.Catch, downloadOnly, background);
									break;
								}
							}
						}

						if (slicer.isYield)
						{
							yield return null;
						}

						// ダウンロードが必要な場合は www を使ってロードを実行する
						if (fileLoad == null)
						{
							cMemoryUsedChecker checker = new cMemoryUsedChecker();

							www = cWWWFactory.CreateForLoadAssetBundle(checker);

							// Only a timeout repeats the loop, after showing the timeout dialog.
							// Any other result leaves it. No load is made until a DLC version is
							// available.
							while (!m_abort)
							{
								// DLCバージョンチェック .. 繰り返し
								if (currentDlcVersion == null && cScriptReferences.GetNetworkManager() != null)
								{
									currentDlcVersion = cScriptReferences.GetNetworkManager().DlcVersion;
								}

								if (currentDlcVersion != null)
								{
									// www を使ってロードを実行
									yield return www.LoadFromCache(m_url, currentDlcVersion);
								}

								// 全エラー大ダイアログ
								if (www.errorCode == cWWW.eErrorCode.TimeoutError)
								{
									if (cScriptReferences.GetNetworkStatusManager() != null)
									{
										cScriptReferences.GetNetworkStatusManager().showDialogWWWTimeout();
									}
								}
								else
								{
									break;
								}

							}
							// Permanence is applied after the loop, even when the loop ended
							// because of an abort.
							www.Permanently = permanentlyCallback();
							checker.check("assetbundle:" + fileName, true);

							if (slicer.isYield)
							{
								yield return null;
							}

							if (!m_abort)
							{
								bool isErrorCallback = false;
								if (www.errorCode == cWWW.eErrorCode.None)
								{
									// The data is accepted only if there is no text, bytes and
									// blobInfo are present, blobInfo equals the current version,
									// the header deserializes, and its hash matches the constant.
									// Acceptance creates a WebBlob bundle that carries the header.
									if (www.text == null && www.bytes != null && www.blobInfo != null)
									{
										if (www.blobInfo.Equals(currentDlcVersion))
										{
											WebBlobHeader webBlobHeader = www.Deserialize(www.bytes);
											if (webBlobHeader != null)
											{
												if (webBlobHeader.serializeHash == cConstant.WebBlobSerializeHash)
												{
													fileLoad = new cAssetBundle(loader, fileName, eLoadType.WebBlob, downloadOnly, background);
													fileLoad.PreWebBlobHeader = webBlobHeader;
													isErrorCallback = true;
												}
												else
												{
													if (cScriptReferences.GetLogSender() != null)
													{
														cScriptReferences.GetLogSender().SetLog("serializeHashが不正です", 0);
													}
												}
											}
											else
											{
												if (cScriptReferences.GetLogSender() != null)
												{
													cScriptReferences.GetLogSender().SetLog("デシリアライズエラーです 送信ログがあればサポートへ連携してください", 0);
												}
											}
										}
										else
										{
											if (cScriptReferences.GetLogSender() != null)
											{
												cScriptReferences.GetLogSender().SetLog("Serverから返却されてきたバージョン(" + www.blobInfo + ")が異なります \n自身の持っているバージョン(" + currentDlcVersion + ")", 0);
											}
										}
									}
									else
									{
										//サーバーから返却されたデータが不整合
									}
								}
								else
								{
									if (cScriptReferences.GetLogSender() != null)
									{
										cScriptReferences.GetLogSender().SetLog("WWWキャッシュロードエラー: " + m_assetloader.filename, 0);
									}
								}

								// isErrorCallback becomes true only when the blob is accepted.
								// Every other outcome reports cacheLoadFailed.
								if (!isErrorCallback)
								{
									if (cScriptReferences.GetNetworkStatusManager() != null)
									{
										cScriptReferences.GetNetworkStatusManager().cacheLoadFailed();
									}
								}

								if (fileLoad != null)
								{
									fileLoad.errorDialogMode = cDlcErrorHandler.eDialogMode.SilentOne;
								}

								if (slicer.isYield)
								{
									yield return null;
								}
							}
						}

					}
					// .. 中断
					if (m_abort)
					{
						if (www != null)
						{
							www.Permanently = permanentlyCallback();
						}
						yield break;
					}
				}

				// Webキャッシュの場合や ダウンロードファイルの中身がない場合はすでにロード済み
				if (m_assetloader.type == eLoadType.Cpk)
				{
					// The manifest comes from the loader, or is looked up by abname. The bytes are
					// set up in memory, bound, awaited and registered. The handler is marked done
					// even when there are no bytes.
					if (www != null && www.bytes != null)
					{
						cCpkManager cpk_mng = cScriptReferences.GetCpkManager();
						if (cpk_mng != null)
						{
							cDlcManifest manifest = m_assetloader.DLCManifest ?? cScriptReferences.GetResourceManager().getDlcManifest(m_assetloader.abname);
							cCpkFile cpk_file = new cCpkFile(loader, manifest);
							// 中身だけなので、ローカルファイルに保存はしない。解凍は非同期処理なので、テキスト配置の時に、開放しないようにする
							cpk_file.state = cCpkFile.cState.Read;

							// CPK または Assetbundle で byte 配列に格納して、解凍できる仕組み
							// www から取得した byte をメモリ上に一端おく。
							cpk_file.SetUpWork(www.bytes);

							file_system_init_async_exec(loader, cpk_file, permanentlyCallback);
							while (cpk_file.IsLoadbundleProc() == true)
							{
								yield return null;
							}
							while (cpk_file.IsInitProc() == true)
							{
								yield return null;
							}
							cpk_mng.AddCpkFile(cpk_file);
						}
					}
					m_isDone = true;
					yield break;
				}
				else
				if (m_assetloader.type == eLoadType.Movie)
				{
					if (www != null && www.bytes != null)
					{
						System.IO.File.WriteAllBytes(m_assetloader.filename, www.bytes);
					}
					m_isDone = true;
					yield break;
				}
				else if (www == null) // CDNからデータを取得してキャッシュから呼び出すパターン。
				{
					if (www == null)
					{
						if (cScriptReferences.GetNetworkStatusManager() != null)
						{
							if (cScriptReferences.GetNetworkStatusManager().isErrorMode())
							{
								cScriptReferences.GetNetworkStatusManager().closeDialog();
							}
						}

						cYieldSlicer slicer = cYieldSlicer.globalSlicer;
						// ディスクから WWW のキャッシュ機能を使って、ファイルを読み込む
						if (fileName == string.Empty)
						{
							cMemoryUsedChecker checker = new cMemoryUsedChecker();

							cWWW cacheWww = cWWWFactory.Create(checker);

							// DLCバージョンチェック .. 繰り返し
							while (true)
							{
								if (currentDlcVersion == null && cScriptReferences.GetNetworkManager() != null)
								{
									currentDlcVersion = cScriptReferences.GetNetworkManager().DlcVersion;
								}

								if (currentDlcVersion != null)
								{
									yield return cacheWww.LoadFromCache(m_url, currentDlcVersion);
								}

								checker.check("assetbundle2:" + m_url);
								if (slicer.isYield)
								{
									yield return null;
								}

								// 全エラー大ダイアログ
								if (cacheWww.error != null)
								{
									if (cScriptReferences.GetNetworkStatusManager() != null)
									{
										cScriptReferences.GetNetworkStatusManager().showDialogWWWTimeout();
									}
								}
								else
								{
									break;
								}
							}

							// .. 中断
							if (m_abort)
							{
								yield break;
							}

							// >>>> 2016/04/12 現在 トラブル回避のためキャッシュからのロードはここに限定しています。
							/*
							 * フォールバック付キャッシュ対応時の中途データ矛盾対応用阻止壁。
							 */ 
							string erroMsg = "";
							if (cacheWww.texture == null)
							{
								erroMsg += "texture is null";
							}
							if (cacheWww.assetBundle == null)
							{
								erroMsg += "・assetbundle is null";
							}
							if (cacheWww.error != null)
							{
								erroMsg += "・error:" + cacheWww.error;
							}
							Debug.LogWarning("■アセット取得：" + erroMsg);

							bool isCacheLoadFailed = true;
							// This condition sends the result to a SilentOne Catch bundle plus
							// cacheLoadFailed. Otherwise the manifest bundle and then the main
							// bundle are loaded from this cWWW.
							if ( cacheWww.texture != null ||  cacheWww.assetBundle == null || cacheWww.error != null ) 
							{	// リトライ処理
								Debug.LogWarning("■補填データを作成・強制リトライがはいります。");
								cacheWww.errorDialogMode = cDlcErrorHandler.eDialogMode.SilentOne;
								cAssetBundle fileLoad = new cAssetBundle(loader, fileName, eLoadType.Catch, cacheWww);
							}
							else
							{
								isCacheLoadFailed = false;
								cacheWww.Permanently = permanentlyCallback();
								cGameManager gameMgr = cScriptReferences.GetGameManager(0);
								if (gameMgr != null)
								{
									if (gameMgr.GenericUI != null)
									{
										gameMgr.GenericUI.ShowConnectingDLC(true);
									}
								}
							// <<<< 2016/04/12 現在 トラブル回避のためキャッシュからのロードはここに限定しています。

								cAssetBundle ab = new cAssetBundle(loader, m_assetloader.DLCManifest.fileName, eLoadType.Manifest, cacheWww, background);
								IEnumerator ien = ab.LoadAsync();
								// Stepping the enumerator by hand yields one frame per step.
								// Values yielded inside LoadAsync are not waited on.
								while (ien.MoveNext())
								{
									yield return null;
								}
								ab.Permanently = true;
								if (!m_abort)
								{
									// The manifest bundle replaces the dependency list, unless the
									// load was aborted.
									m_dependenciesAssetBundle.Clear();
									m_dependenciesAssetBundle.Add(ab);
								}

								yield return loader.StartCooperativeCoroutine(loadAssetBundleAsync((_code) => { if (_code == cDlcErrorHandler.eDialogMode.Once) m_new_load = false; }, permanentlyCallback, null));

								cGameManager gameMgr2 = cScriptReferences.GetGameManager(0);
								if (gameMgr2 != null)
								{
									if (gameMgr2.GenericUI != null)
									{
										gameMgr2.GenericUI.ShowConnectingDLC(false);
									}
								}
							}

							if (isCacheLoadFailed && cScriptReferences.GetNetworkStatusManager() != null)
							{
								cScriptReferences.GetNetworkStatusManager().cacheLoadFailed();
							}
							m_isDone = true;
							yield break;
						}
						else // 存在してればファイル配下のキャッシュからロードする。
						{
							// A named cache file is loaded as a Catch bundle, becomes the only
							// dependency, and m_www is added to the manager's list.
							cAssetBundle ab = new cAssetBundle(loader, fileName, eLoadType.Catch, downloadOnly, background);
							IEnumerator ien = ab.LoadAsync();
							while (ien.MoveNext())
							{
								yield return null;
							}
							ab.Permanently = true;
							if (!m_abort)
							{
								mng.WWWList.Add(m_www);
								m_dependenciesAssetBundle.Clear();
								m_dependenciesAssetBundle.Add(ab);
							}
						}

					}
				}
				else if (www != null)
				{
					// www使って、DLCから読み込んで、キャッシュにファイルが保存される場合
					// キャッシュに保存が保存されている stateがDownloadの場合retryがかかることがあり、assetBundleに「null」が返ってくることがある。
					if (www.assetBundle != null)
					{
						cAssetBundle ab = null;
						// A Manifest type is named after the DLC manifest file and clears the
						// earlier dependencies. Every other type wraps www under the loader's file
						// name.
						switch (m_assetloader.type)
						{
							case eLoadType.Manifest:
								ab = new cAssetBundle(loader, m_assetloader.DLCManifest.fileName, eLoadType.Manifest, www, background);
								m_dependenciesAssetBundle.Clear();
								break;

							default:
								ab = new cAssetBundle(loader, fileName, m_assetloader.type, www, background);
								break;
						}

						// ※毎回作り直す必要があるか要確認
						// 7/29 作り直して問題ありませんでした
						ab.Permanently = true;	// fromMemoryなので最初はwww側で不定と出ているが、ここで不定を解除(xはずっとfromMemoryUncached)

						IEnumerator ien = ab.LoadAsync();
						while (ien.MoveNext())
						{
							yield return null;
						}

						if (ab.PreWebBlobHeader != null)
						{
							currentDlcVersion = www.blobInfo;	// キャッシュサーバからはmanifestから取得した時点で既存DLCのバージョンとなっており、check用の既存バージョンから変更が取れているかの次点が取れない
																// → 変更が検知されて更新されていることはアプリ再起動まで状態を変更しない
																// www.blobInfoがキャッシュサーバに保存されているバージョン情報が取れます
																// www.blobInfo + ".Check"で最新版の情報にアクセスできます。

							string serializedData = ab.PreWebBlobHeader.serializedData;
							// The header carries JSON for cWebStorageServerData. A non-null
							// WebStorageServerError triggers error handling with the cache retry.
							if (!string.IsNullOrEmpty(serializedData))
							{
								var checkWssd = LitJson.JsonMapper.ToObject<cWebStorageServerData>(serializedData);
								if (checkWssd != null && checkWssd.WebStorageServerError != null)
								{
									if (currentDlcVersion == null && cScriptReferences.GetNetworkManager() != null)
									{
										currentDlcVersion = cScriptReferences.GetNetworkManager().DlcVersion;
									}

									// For the matching server message, set is called twice: first
									// with a retry that disables the DLC cache, clears retry
									// counts and the path cache, then aborts the game, and
									// afterwards with eh_temp in Closed mode and a callback
									// returning false.
									cDlcErrorHandler eh_catch = new cDlcErrorHandler(cDlcErrorHandler.eDialogMode.Usually);
									cDlcErrorHandler eh_temp = null;

									// 全滅の場合は、アプリ本体のダウンロードもしくはリトライ用ダイアログ
									if (checkWssd.WebStorageServerError.Equals("no blob in mst_product for group: cdn"))
									{
										Debug.LogWarning("すべて消えている最終手段のデータです");
										eh_temp = new cDlcErrorHandler(cDlcErrorHandler.eDialogMode.Closed);

										// 念のためのアプリ全体のリトライ
										eh_catch.set(null, null, null, false,
											() =>
											{ // リトライ処理
												cScriptReferences.GetNetworkManager().setDlcMode(cNetworkManager.eDLCMode.DisableCache);
												cScriptReferences.GetNetworkManager().clearRetryCount();
												cScriptReferences.GetResourceManager().ClearExistsFromPathCache();

												cGameManager.Abort();
												return true;
											});

										cGameManager gameMgr = cScriptReferences.GetGameManager(0);
										gameMgr.GenericUI.ShowConnectingDLC(false);

										// A check result of None invokes the retry and finishes.
										// Error opens a second window, whose retry runs only while
										// the connecting indicator is hidden, so popups are not
										// stacked.
										cGameManager.GetGeneralError().ShowErrorWindow(cGeneralError.eErrorType.Retry, Text.Get(cMessage.eId.Connect_Error_003.ToString()), () =>
										{
											cGeneralError.eReturnCode ret = cGameManager.GetGeneralError().check(cMessage.eId.Connect_Restore_003);

											if (ret == cGeneralError.eReturnCode.None)
											{    // 通過したらそのままポップアップを消して再試行  (ここに処理が無くとも可): ミスなどによるレースコンディション対策 
												Debug.LogWarning("■■■■■■■■■■ ERROR BOMB ■■■■■■■■■■");
												eh_catch.invote();
												cGameManager.GetGeneralError().Finish();
											}
											else if (ret == cGeneralError.eReturnCode.Error)
											{ // エラーを返したらエラーメッセージを表示して再試行 
												cGameManager.GetGeneralError().ShowErrorWindow(cGeneralError.eErrorType.Retry, Text.Get(cMessage.eId.Connect_Restore_009.ToString()), () =>
												{ // リトライ処理:ここは多重ポップが出ないように(ハックではない)
													if (!cScriptReferences.GetGameManager(0).GenericUI.IsConnectingShow())
													{
														Debug.LogWarning("■■■■■■■■■■ ERROR BOMB ■■■■■■■■■■");
														eh_catch.invote();
														cGameManager.GetGeneralError().FinishToRetryOnly(cMessage.eId.Connect_Restore_009);
													}               
												});
											}
										});

										eh_catch.set(eh_temp, null, null, true,
											() =>
											{ // リトライ処理: ハンドラが増えていくのを防ぐため一旦解除
												return false;	// falseでエラー終了(ここで戻るとCacheLoadFailedが実行される)
											});

										Debug.Log("■Resource/[CDN]==>all server is dead！[" + cConstant.WebBlobURL + "]");
									}
									
									// The target URL and the handler are set first, so they are in
									// place when cacheLoadFailed runs.
									cScriptReferences.GetNetworkStatusManager().setTargetCacheUrl(this.m_url);	// キャッシュのリトライ操作のため設定
									cScriptReferences.GetNetworkStatusManager().setErrorHandler(eh_catch);
									cScriptReferences.GetNetworkStatusManager().cacheLoadFailed();

									Debug.Log("■Resource/[WebServer Error=" + checkWssd.WebStorageServerError + "]");
								}
							}
						}
					}

					// Ownership moves to m_www, and clearing the local variable stops the finally
					// block from unloading it.
					m_www = www;
					www = null;
					m_www.Add();

					m_isDone = true;
					yield break;
				}
			}
			finally
			{
				if (www != null)
				{
					www.Unload(false);
					www = null;
				}
			}
		}
	}
}
