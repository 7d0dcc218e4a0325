/*
 * Runs one resumable DLC download job per eType, with each job kept in the static g_instances
 * table so that it can be shared between callers. Start creates or returns the job, and one of the
 * done* coroutines does the work. Each done* method throws if it is called on a job of the wrong
 * type. It also sets m_done so that a second run is ignored, and it ends with Release, which frees
 * the table slot so that a later Start begins fresh. PlayerInfo, FriendSamurai and TutorialNow
 * poll the abort flag between items. On abort they record abortSafety before they release. The
 * loaded bundles are marked Permanently and then unloaded with Unload(false).
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Samurai.App;
using Samurai.App.Common;
using Samurai.Network;
using Samurai.Sound;
using UnityEngine;

namespace Samurai {

	/// <summary>
	/// Dlcダウンロード.
	/// </summary>
	public class cDlcDownloader {

		/// <summary>
		/// 中止フラグ(abortフラグを処理で検知し適正な中断処理ができる場合)がON対象の列挙子.
		/// </summary>
		private static readonly bool[] AbortUsed = {
												false,	// eType.DataDownload	[ON] ボタン選択で有効になるので、同時に中断フラグは消える仕様	[OFF] 中断できない
												true,	// eType.PlayerInfo		[ON] 通信をやめずにゲーム側が「通信時間が長い場合は地図に戻る」といったことに対応	[ON] 中断できる
												true,	// eType.FriendSamurai	[ON] 通信をやめずにゲーム側が「通信時間が長い場合は地図に戻る」といったことに対応	[ON] 中断できる
												false,	// eType.DataCheck		[ON] ボタン選択で有効になるので、同時に中断フラグは消える仕様	[OFF] 中断できない
												true,	// eType.TutorialNow	[ON] 通信をやめずにゲーム側が「通信時間が長い場合は地図に戻る」といったことに対応	[ON] 中断できる
		};

		/// <summary>
		/// DLCダウンロードの列挙子.
		/// </summary>
		public enum eType {
			/// <summary>
			/// データダウンロード.
			/// </summary>
			DataDownload,
			/// <summary>
			/// プレイヤー情報. 新アセットが公開されたら呼ばなければならない.
			/// </summary>
			PlayerInfo,
			/// <summary>
			/// 新しいサムライにした時.
			/// </summary>
			FriendSamurai,
			/// <summary>
			/// データチェック.
			/// </summary>
			DataCheck,
			/// <summary>
			/// 自動チュートリアル直前.
			/// </summary>
			TutorialNow,
			Max,
		};

		/// <summary>
		/// マイクラスタイルに記載しているが、シングルトンパターンではない.
		/// Start, Get, DestroyInstance, ReleaseのAPIを経由すること.
		/// </summary>
		private static cDlcDownloader[] g_instances = new cDlcDownloader[(int)eType.Max];

		/// <summary>
		/// doneForPlayerInfoで使う重複除去済みのサムライデータ.
		/// </summary>
		private static List<cSamuraiData> g_doneForPlayerInfo_samuraiSrcList = new List<cSamuraiData>();

		/// <summary>
		/// doneForPlayerInfoで使う重複除去済みの武器データ.
		/// </summary>
		private static List<cWeaponData> g_doneForPlayerInfo_weaponSrcList = new List<cWeaponData>();

		/// <summary>
		/// eTypeのいずれか一つ.
		/// </summary>
		private eType m_type;

		/// <summary>
		/// 完了したか.
		/// </summary>
		private bool m_done;

		/// <summary>
		/// 中止フラグが使われるか.
		/// </summary>
		private readonly bool m_abortused;

		/// <summary>
		/// 中止フラグ.
		/// </summary>
		private bool m_abort;
		/// <summary>
		/// abortをトリガによる中断処理が正常に終了したら、trueにすることを通知する.
		/// abortがtrueで中止フラグを、trueにしたら初期化.
		/// 中止フラグがauto_abortの有効かつ、
		/// ダウンロード終了まで中止フラグが発動しない場合でも正しく中断する.
		/// </summary>
		private bool m_abortSafety;

		/// <summary>
		/// 中止フラグ.
		/// trueになった瞬間に、中断処理を開始する
		/// </summary>
		public bool abort {
			get { return m_abort; }
			set {
				if (!m_abortused) { // 中断処理を実装していないので常にfalse
					m_abort = false;
					return;
				}
				m_abort = value;
				if (!m_abort) { // falseにしたら、中断処理が正しく終了したを初期化
					m_abortSafety = false;
				}
			}
		}
		public bool abortSafety {
			// True at once for types that never use abort. Otherwise it is true only after abort
			// was set and a done* loop reached setAbortSafety. For example, with PlayerInfo,
			// setting abort=true and letting the coroutine reach its next check makes this return
			// true.
			get { return !m_abortused || (m_abort && m_abortSafety); }
		}
		/// <summary>
		/// Records that a loop noticed the abort. It does nothing when abort is false, so a stray
		/// call cannot report safety without an abort request.
		/// </summary>
		private void setAbortSafety() {
			if (m_abort) {
				m_abortSafety = true;
			}
		}

		/// <summary>
		/// Registers itself in g_instances, so Start only has to return the new object.
		/// </summary>
		private cDlcDownloader(eType type) {
			m_type = type;
			g_instances[(int)type] = this; // このままでは、楽観的実装スタイルになってしまう、悲観的実装スタイルが好ましい
			m_abortused = AbortUsed[(int)type];
		}

		/// <summary>
		/// 悲観的実装スタイルでインスタンスを生成する.
		/// </summary>
		/// <param name="type">DLCダウンロードの列挙子/eTypeのどれか一つ.</param>
		/// <returns>
		/// 正常終了の場合、DLCダウンロードオブジェクト
		/// </returns>
		public static cDlcDownloader Start(eType type) {
			// If a job of this type already exists, the same object is returned and its m_done
			// state is kept. Calling a done* method on it again while it is still running ends at
			// once.
			if (g_instances[(int)type] == null) {
				return new cDlcDownloader(type);
			}
			return g_instances[(int)type];
		}

		/// <summary>
		/// 楽観的実装スタイルでインスタンスを取得する.
		/// だたしStart(初回のみ)済んでいることを前提とする.
		/// </summary>
		/// <param name="type">DLCダウンロードの列挙子/eTypeのどれか一つ.</param>
		/// <returns>
		/// 正常終了の場合、DLCダウンロードオブジェクト
		/// nullはバグ
		/// </returns>
		public static cDlcDownloader Get(eType type) {
			// Returns null if Start has not been called for this type, or if the job has already
			// been released.
			return g_instances[(int)type];
		}

		/// <summary>
		/// すべてのインスタンスを解放する.
		/// </summary>
		public static void DestroyInstance() {
			// Only drops the references held by the table. Coroutines still running keep their own
			// instances, and their later Release simply nulls the slot again.
			System.Array.Clear(g_instances, 0, g_instances.Length);
		}
		
		/// <summary>
		/// Startで確保したインスタンスを削除する.
		/// </summary>
		public void Release() {
			// Resetting m_done lets a held reference run again. Nulling the slot makes the next
			// Start build a new object.
			m_done = false;
			g_instances[(int)m_type] = null;
		}

		/// <summary>
		/// One download slot, made up of the manifest entry, its base name and the bundle that is
		/// loading. When ab is null, the slot has finished.
		/// </summary>
		private class cAb {
			public cAssetBundle ab;
			public cDlcManifest crc;
			public string basename;

			public void Load() {
				cResourceManager ResourceManager = cResourceManager.GetInstance();
				// Adx2 data goes through the CPK loader. Any other data type is loaded as a
				// directory bundle.
				ab = (int)crc.dataType == (int)cDLCHeader.DataType.Adx2 ? ResourceManager.LoadCPK(basename) : ResourceManager.LoadDirectory(basename, true, false);
				ab.Permanently = true;
			}
		}

		/// <summary>
		/// Returns null when index is past the end. That null is what lets a slot drain once the
		/// list is used up. Note that loading starts as soon as the entry is created.
		/// </summary>
		private cAb GetDlc(ArrayList downloadCrcs, int index) {
			if (index < downloadCrcs.Count) {
				cAb ret = new cAb();
				ret.crc = (cDlcManifest)downloadCrcs[index];
				ret.basename = ret.crc.baseDlcName;
				ret.Load();
				return ret;
			}
			return null;
		}
		
		/// <summary>
		/// 現在のダウンロードデータサイズ.
		/// </summary>
		private long nowDownloadDataSize(cAb[] abs, System.Func<long, cAb> compeleteDownloadCallback, System.Action<cAssetBundle> assetBundleCallback = null) {
			cResourceManager ResourceManager = cResourceManager.GetInstance();
			long now_datasize = 0;

			// 途中経過分のデータサイズ.
			for (int i = 0; i < abs.Length; ++i) {
				if ( abs[i] != null && abs[i].ab != null ) {
					// A slot counts only while a matching WWW is in WWWList. A bundle whose
					// request is not listed adds nothing yet.
					cWWW www = ResourceManager.WWWList.Find ((a) => {return a.baseName == abs[i].basename;});
					if (www != null) {
						now_datasize += (long)( www.progress * abs[i].crc.fileSize );
					}
				}
			}
			// 完了したデータサイズ後始末.
			for (int i = 0; i < abs.Length; ++i) {
				if ( abs[i] != null && abs[i].ab != null ) {
					if (!abs[i].ab.IsLoading) {
						if (assetBundleCallback != null) {
							assetBundleCallback(abs[i].ab);
						}
						abs[i].ab.Unload (false);
						abs[i].ab = null;
						// The callback receives the fileSize of the finished file and returns the
						// next slot, or null. This is how the caller refills the pool and counts
						// completed bytes.
						abs[i] = compeleteDownloadCallback(abs[i].crc.fileSize);
					}
				}
			}
			
			return now_datasize;
		}

		/// <summary>
		/// Runs in order: the optional pre-check, removal of unneeded DLC, a data check on a worker
		/// thread, and then a download using two parallel slots. Progress is reported through the
		/// callbacks. dataCheckCallback decides for each manifest whether it needs downloading, and
		/// it gets a delegate that tests the local cache.
		/// </summary>
		public IEnumerator doneForDataDownload(
			int preDataCheckCount,
			System.Func<bool> preDataCheckCallback,
			System.Func<int, cDlcManifest, System.Func<bool>, bool> dataCheckCallback,
			System.Action<int, int, float> dataCheckProgressCallback,
			System.Action<long, long, string> downloadProgressCallback,
			System.Action<cAssetBundle> assetBundleCallback = null
		) {

			if (m_type != eType.DataDownload) {
				throw new System.Exception("Dlc Download type is failed!: eType.DataDownload != " + m_type);
			}

			if (m_done) {
				yield break;
			}
			
			cResourceManager ResourceManager = cResourceManager.GetInstance();
			List<cDlcManifest> crcs = ResourceManager.getDlcManifestList();

			// 初回の場合は、なにもしない.
			if (crcs == null) {
				yield break;
			}

			m_done = true;

			int alphaCount = 0;
			int processedCount = 0;
			long all_datasize = 0;
			long complete_datasize = 0;
			
			// ブートのデータチェックカウントを先にとっておく
			int procCount = crcs.Count + preDataCheckCount;

			// 事前データチェック. weaponatlasなど.
			if (preDataCheckCallback != null) {
				// preDataCheckCallback is called once per frame until it returns false. Each call
				// counts as one step, up to preDataCheckCount.
				while (preDataCheckCallback()) {
					// processedCount is capped at preDataCheckCount, so the pre-check never pushes past its
					// share of procCount. After the pre-check, processedCount is set to exactly that share.
					if (processedCount < preDataCheckCount) {
						processedCount++;
						if (processedCount % 50 == 0) {
							alphaCount++;
						}
					}
					if (dataCheckProgressCallback != null) {
						// The third argument is a pulse between 0 and 1 that changes once every 50
						// steps. With alphaCount 0, (sin 0 + 1) / 2 = 0.5.
						dataCheckProgressCallback(processedCount, procCount, (Mathf.Sin(alphaCount) + 1.0f) / 2.0f);
					}
					yield return null;
				}
			}

			// 必要の無いDLCを消す.
			ResourceManager.DeleteNeedlessDLC(crcs);

			// 事前データチェックのカウント数を足して置く.
			processedCount = preDataCheckCount;

			if (dataCheckProgressCallback != null) {
				dataCheckProgressCallback(processedCount, procCount, (Mathf.Sin(alphaCount) + 1.0f) / 2.0f);
			}
			
			//
			// データチェック.
			//
			ArrayList downloadCrcs = new ArrayList(); // マルチスレッドする場合は、DLCシステムでlockすること
			object lockObject = new object();
			// The check runs on a worker thread, and each file's check is done inside
			// dataCheckCallback. processedCount and alphaCount are also read by the coroutine below for
			// progress, so the updates happen under lockObject. Files are added to downloadCrcs
			// only from this one thread.
			cThread thread = cThread.Start(delegate() {
				foreach (cDlcManifest crc in crcs) {
					long datasize = 0;
					{
						string basename = crc.baseDlcName;
						
						// サウンドの場合は、不要なデータははじく.
						if (!cSoundManager.VoiceIgnored(basename)) {
							
							// processedCount is passed as the index of the current file. It
							// includes the pre-check share, so the first manifest gets
							// preDataCheckCount.
							if (dataCheckCallback(processedCount, crc, delegate() {
								return (int)crc.dataType == (int)cDLCHeader.DataType.Adx2 ? ResourceManager.IsExistsCPKFromPathCache(basename) : ResourceManager.IsExistsLoadAllFromPathCache(basename);
							})) {
								datasize += crc.fileSize;
								downloadCrcs.Add(crc);
							}
						}
					}
					lock (lockObject) {
						all_datasize += datasize;
						processedCount++;
						if (processedCount % 50 == 0) {
							alphaCount++;
						}
					}
				}
			});
			while (!thread.Done) {
				if (dataCheckProgressCallback != null) {
					dataCheckProgressCallback(processedCount, procCount, (Mathf.Sin(alphaCount) + 1.0f) / 2.0f);
				}
				yield return null;
			}
			// A worker error is only logged. The download then goes ahead with whatever
			// downloadCrcs collected before the failure.
			if (thread.Error != null) {
				Debug.LogException(thread.Error);
			}

			//
			// ダウンロード.
			//
			const int AB_LIMIT_NUM = 2;
			// At most two bundles download at the same time.
			cAb[] abs = new cAb[AB_LIMIT_NUM]; // DLCへ
			long nowMaxDatasize = 0;
			if (downloadCrcs.Count > 0) {
				// From here on, processedCount is reused as the index of the next manifest to hand
				// out, no longer as a check counter.
				processedCount = 0;
				
				if (downloadProgressCallback != null) {
					downloadProgressCallback(0, all_datasize, string.Empty);
				}
				
				// 最初のダウンロード開始.
				for (int i = 0; i < abs.Length; ++i) {
					// processedCount is increased even when GetDlc returns null. With a single
					// file, slot 1 stays null and processedCount becomes 2, which is still at
					// least Count, so the exit test works.
					if ( abs[i] == null ) {
						abs[i] = GetDlc(downloadCrcs, i);
						processedCount++;
					}
				}
				
				long now_datasize = 0;
				while (true) {
					// Each finished slot adds its full fileSize to complete_datasize and pulls the
					// next manifest by index processedCount, so at most AB_LIMIT_NUM bundles download at
					// once. GetDlc returns null once processedCount passes the end, which lets slots drain.
					now_datasize = nowDownloadDataSize(abs, (a) => {
						complete_datasize += a;
						return GetDlc(downloadCrcs, processedCount++);
					}, assetBundleCallback);

					// ダウンロード進捗をコール.
					if (downloadProgressCallback != null) {
						// Taking the maximum keeps the reported value from going backwards between
						// frames, even when the in-flight sum drops as slots swap files.
						nowMaxDatasize = System.Math.Max( complete_datasize + now_datasize , nowMaxDatasize );
						downloadProgressCallback(nowMaxDatasize, all_datasize, string.Empty);
					}

					// すべてのデータをダウンロードし、すべてのデータの後始末を終えたか.
					if (processedCount >= downloadCrcs.Count) {
						int count = 0;
						foreach (var ab in abs) {
							if (ab == null) {
								count++;
							}
						}
						if (count == abs.Length) {
							break;
						}
					}

					yield return null;
				}

				// ダウンロード進捗をコール.
				if (downloadProgressCallback != null) {
					downloadProgressCallback(all_datasize, all_datasize, string.Empty);
				}

			}
			else {
				if (downloadProgressCallback != null) {
					// Reports 1 of 1 so that a UI reading the ratio shows completion when nothing
					// needed downloading.
					downloadProgressCallback(1, 1, string.Empty);
				}
			}
			Release();
		}

		/// <summary>
		/// Makes sure the weapon's actor directory, atlas and thumbnail atlas are in the local
		/// cache. It loads only the parts that the path cache does not already hold, runs them
		/// together, and then frees only what this method itself loaded.
		/// </summary>
		private IEnumerator doneWeaponData(cWeaponData weapon) {
			cResourceManager ResourceManager = cResourceManager.GetInstance();

			//後で待つ為の汎用Abへの格納、Awakeを通しておく.
			var model_resource = weapon.ActorDirectory;

			// loadAllFalseなので中のデータの基本Ab作成.
			bool atlasLoaded = false;
			bool thumbAtlasLoaded = false;
			ArrayList corList = new ArrayList();
			cAssetBundle ab = null;
			if (!ResourceManager.IsExistsLoadAllFromPathCache(model_resource)) {
				ab = ResourceManager.LoadDirectory(model_resource, true, true);	//鯖DLデータなので強制的に永続データに変更する
				ab.Permanently = true;
				// The Pool argument is a coroutine that waits on the bundle, so the Run loop below
				// also waits for the actor directory.
				cCoroutine.Pool(cCoroutine.IsLoading(ab, false), corList, false);
			}
			if (!ResourceManager.IsExistsLoadAllFromPathCache(Path.GetDirectoryName(weapon.GetAtlasPath()))) {
				atlasLoaded = true;
				cCoroutine.Pool(weapon.loadAtlas(true), corList, false);
			}
			if (!ResourceManager.IsExistsLoadAllFromPathCache(Path.GetDirectoryName(weapon.GetThumbAtlasPath()))) {
				thumbAtlasLoaded = true;
				cCoroutine.Pool(weapon.loadThumbAtlas(true), corList, false);
			}
			// Steps the pooled coroutines and yields each frame until Run reports that none are
			// left. The 50 is passed through to cCoroutine.Run.
			while (cCoroutine.Run(corList, 50)) {
				yield return null;
			}
			corList = null;
			
			
			// Atlasをアンロード.
			if (atlasLoaded) {
				weapon.releaseAtlas();
			}
			if (thumbAtlasLoaded) {
				weapon.releaseThumbAtlas();
			}
			// 外部Abを破棄. Awakeで初期化済み.
			if (ab != null) {
				ab.Unload(false);
				ab = null;
			}
		}

		/// <summary>
		/// サムライの拡張データロード.
		/// </summary>
		private IEnumerator LoadSamuraiAtlas(cSamuraiData samurai, System.Action<ArrayList> beforeProcess = null) {
			bool atlasLoaded = false;
			bool thumbAtlasLoaded = false;
			ArrayList corList = new ArrayList();
			var ResourceManager = cResourceManager.GetInstance();

			if (beforeProcess != null) {
				yield return cThread.Start(() => {
					beforeProcess(corList);
				});
			}

			// loadAllFalseなので中のデータの基本Ab作成.
			if (!ResourceManager.IsExistsLoadAllFromPathCache(Path.GetDirectoryName(samurai.AtlasPath))) {
				cCoroutine.Pool(samurai.loadAtlas(true), corList, false);
				atlasLoaded = true;
			}
			if (!ResourceManager.IsExistsLoadAllFromPathCache(Path.GetDirectoryName(samurai.ThumbAtlasPath))) {
				cCoroutine.Pool(samurai.loadThumbAtlas(true), corList, false);
				thumbAtlasLoaded = true;
			}
			while (cCoroutine.Run(corList, 50)) {
				yield return null;
			}
			corList = null;
			// Atlasをアンロード.
			if (atlasLoaded) {
				samurai.releaseAtlas();
			}
			if (thumbAtlasLoaded) {
				samurai.releaseThumbAtlas();
			}
		}

		/// <summary>
		/// サムライのアクターの依存関係.
		/// </summary>
		private string GetPlayerPrefsKey_PlayerInfo_SamuraiDependencies(int index, string actorPath) {
			// Builds one key per setting index from the last path segment. For "x/Samurai01" with
			// index 3, the key is "cDlcDownloader_PlayerInfo_Samurai01_3_Dependencies".
			return "cDlcDownloader_PlayerInfo_" + Path.GetFileName(actorPath) + "_" + index + "_Dependencies";
		}

		private void SetPlayerPrefs_SamuraiActorDependencies(int index, string actorPath, string json) {
			PlayerPrefs.SetString(
				GetPlayerPrefsKey_PlayerInfo_SamuraiDependencies(index, actorPath),
				json
			);
		}

		private void DeletePlayerPrefs_SamuraiActorDependencies(string actorPath) {
			// Removes every index from 0 to Max-1, so a partial set from an earlier run cannot be
			// read back as if it were complete.
			for (int i = 0; i < (int)eActorCommonSetting.Max; ++i) {
				PlayerPrefs.DeleteKey( GetPlayerPrefsKey_PlayerInfo_SamuraiDependencies(i, actorPath));
			}
		}

		/// <summary>
		/// サムライのアクターの依存関係.
		/// 見つからなかった場合nullを返す.
		/// </summary>
		private List<cActorRelatedResource.cDataInfo> GetPlayerPrefs_SamuraiActorDependencies(string actorPath) {
			List<cActorRelatedResource.cDataInfo> ret = new List<cActorRelatedResource.cDataInfo>();
			for (int i = 0; i < (int)eActorCommonSetting.Max; ++i) {
				string key = GetPlayerPrefsKey_PlayerInfo_SamuraiDependencies(i, actorPath);
				string json = PlayerPrefs.GetString(key, string.Empty);
				if (json == string.Empty) {
					return null; // 不正終了.
				}
				List<cActorRelatedResource.cDataInfo> list = cActorRelatedResource.cDataInfo.DeserializeArray(json);
				if (list == null) {
					return null; // 不正終了.
				}

				foreach (cActorRelatedResource.cDataInfo info in list) {
					if (ret.Find((a) => {return a.path == info.path;}) == null) {
						ret.Add(info);
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Friend samurai get only their atlases. For other samurai: if the actor directory is
		/// cached and the stored dependency lists are complete, only the missing dependencies are
		/// fetched. Otherwise the actor is loaded, every related resource is resolved, and its
		/// dependency list is saved to PlayerPrefs for the next run.
		/// </summary>
		private IEnumerator doneSamuraiData(cSamuraiData samurai) {
			cResourceManager ResourceManager = cResourceManager.GetInstance();

			if ((int)samurai.FeedType == (int)eFeedType.Friend) {	//フレンドのダウンロードはtexture部分のみで許可する
				yield return LoadSamuraiAtlas (samurai);
				yield break;
			}

			// もう存在している場合は、何もしない.
			var samuraiActorDirectoryPath = Path.GetDirectoryName(samurai.ActorPath);
			bool exists = ResourceManager.IsExistsLoadAllFromPathCache(samuraiActorDirectoryPath);
			List<cActorRelatedResource.cDataInfo> dependencies = exists ? GetPlayerPrefs_SamuraiActorDependencies(samuraiActorDirectoryPath) : null;
			if (dependencies == null) {
				// 一度消しておかないと、ゴミが残っていた場合不適切な情報になり得る.
				DeletePlayerPrefs_SamuraiActorDependencies(samuraiActorDirectoryPath);

				// ActorPath itself is loaded, but the cache check and the PlayerPrefs keys use its
				// directory.
				cAssetBundle ab = ResourceManager.Load(samurai.ActorPath);
				ab.Permanently = true;
				while (ab.IsLoading) {
					yield return null;
				}
				var go = ab.Object as GameObject;
				if (go != null) {

					ArrayList resList = new ArrayList();
					var settings = go.GetComponent<cMbActorSettings>();
					// The related-resource loads are pooled inside LoadSamuraiAtlas's
					// beforeProcess, so they run alongside the atlas loads. Each completion
					// callback stores the JSON under its own index.
					yield return LoadSamuraiAtlas (samurai, (ArrayList corList) => {
						for (int i = 0; i < (int)eActorCommonSetting.Max; ++i) {
							cActorRelatedResource res = new cActorRelatedResource(settings, (eActorCommonSetting)i);
							cCoroutine.Pool(res.LoadRelatedResourceAsync(true, (r, json) => {
							    SetPlayerPrefs_SamuraiActorDependencies(r.index, samuraiActorDirectoryPath, json);
							}), corList, false);
							resList.Add(res);
						}
					});
					foreach (cActorRelatedResource res in resList) {
						res.UnloadRelatedResourceAsync();
					}
					resList.Clear();
					resList = null;
				}
				else {
					// The actor bundle must yield a GameObject, because the related resources are
					// found through its cMbActorSettings.
					throw new System.Exception("DLC is broken : "+samurai.ActorPath);
				}
				ab.Unload(false);
				ab = null;
			}
			else {
				// もう存在している中身だけ取る.
				ArrayList corList = new ArrayList();
				ArrayList abList = new ArrayList();
				foreach (cActorRelatedResource.cDataInfo dependency in dependencies) {
					if (dependency.cpk) {
						// CPK dependencies are stored without the "ADX2/" prefix, so it is added
						// both for the cache test and for the load.
						if (!ResourceManager.IsExistsCPKFromPathCache("ADX2/"+dependency.path)) {
							cAssetBundle ab = ResourceManager.LoadCPK("ADX2/"+dependency.path);
							ab.Permanently = true;
							cCoroutine.Pool(cCoroutine.IsLoading(ab, false), corList, false);
							abList.Add(ab);
						}
					}
					else {
						if (!ResourceManager.IsExistsLoadAllFromPathCache(dependency.path)) {
							cAssetBundle ab = ResourceManager.LoadDirectory(dependency.path, true, true);
							ab.Permanently = true;
							cCoroutine.Pool(cCoroutine.IsLoading(ab, false), corList, false);
							abList.Add(ab);
						}
					}
				}
				
				
				while (cCoroutine.Run(corList, 50)) {
					yield return null;
				}
				
				foreach (cAssetBundle ab in abList) {
					ab.Unload(false);
				}
				corList = null;
			}
		}

		/// <summary>
		/// Handles the samurai data first and then the weapon it is holding, if it has one.
		/// </summary>
		private IEnumerator doneSamurai(cSamurai samurai) {
			yield return doneSamuraiData (samurai.Data);
			if (samurai.getWeapon() != null) {
				yield return doneWeaponData (samurai.getWeapon().Data);
			}
		}

		/// <summary>
		/// abortが無視されることがないだろうか?
		/// </summary>
		public IEnumerator doneForPlayerInfo () {

			if (m_type != eType.PlayerInfo) {
				throw new System.Exception("Dlc Download type is failed!: eType.PlayerInfo != " + m_type);
			}

			if (m_done) {
				yield break;
			}
			m_done = true;

			cGameManager gm = cGameManager.GetInstance();
			cGameParamManager pm = gm.ParamManager;
			cResourceManager rm = gm.ResourceManager;

			// Refreshes the existence cache before any IsExists checks in the data loaders below.
			rm.InitExistsFromPathCache();
			
			cPlayer player = pm.Player;

			// 重複しているDLを無視する.
			List<cSamuraiData> samuraiSrcList = g_doneForPlayerInfo_samuraiSrcList;
			List<cWeaponData> weaponSrcList = g_doneForPlayerInfo_weaponSrcList;
			samuraiSrcList.Clear();
			weaponSrcList.Clear();
			//プレイヤーデータが取得出来た後にここを呼び出してるので大丈夫だとは思います。
			List<cSamurai> samuraiList = new List<cSamurai>(player.SamuraiList);
			List<cWeapon> weaponList = new List<cWeapon>(player.WeaponList);
			// Removes duplicates off the main thread. A samurai is skipped when the same data
			// object, or another one with the same AtlasSrc, is already listed. Weapons are
			// skipped only when the data object itself is already listed.
			yield return cThread.Start(delegate(){
				foreach(cSamurai samurai in samuraiList){
					if (samuraiSrcList.Find((x) => {
						return 
							x == samurai.Data ||
							x.AtlasSrc == samurai.Data.AtlasSrc
						;
					}) == null) {
						samuraiSrcList.Add(samurai.Data);
					}
				}
				foreach(cWeapon weapon in weaponList){
					if (weaponSrcList.Find((x) => {
						return 
							x == weapon.Data
						;
					}) == null) {
						weaponSrcList.Add(weapon.Data);
					}
				}
			});


			foreach (cSamuraiData samurai in samuraiSrcList) {
				// Acts as an if statement, since the body always exits. Abort is checked before
				// and after each item, so a request takes effect within one item's load.
				while (abort) {
					setAbortSafety();
					Release();
					yield break;
				}
				yield return doneSamuraiData (samurai);
				while (abort) {
					setAbortSafety();
					Release();
					yield break;
				}
			}
			foreach (cWeaponData weapon in weaponSrcList) {
				while (abort) {
					setAbortSafety();
					Release();
					yield break;
				}
				yield return doneWeaponData (weapon);
				while (abort) {
					setAbortSafety();
					Release();
					yield break;
				}
			}

			Release();
		}
		/// <summary>
		/// Checks abort only once, before it starts. After that, the samurai and its weapon are
		/// loaded to the end.
		/// </summary>
		public IEnumerator doneForFriendSamurai (cSamurai samurai) {

			if (m_type != eType.FriendSamurai) {
				throw new System.Exception("Dlc Download type is failed!: eType.FriendSamurai != " + m_type);
			}

			if (m_done) {
				yield break;
			}
			m_done = true;
			
			while (abort) {
				setAbortSafety();
				Release();
				yield break;
			}

			yield return doneSamurai (samurai);

			Release();
		}

		public IEnumerator doneTutorialNow() {
			if (m_type != eType.TutorialNow) {
				throw new System.Exception("Dlc Download type is failed!: eType.Movie != " + m_type);
			}
			
			if (m_done) {
				yield break;
			}
			m_done = true;
			
			cResourceManager ResourceManager = cResourceManager.GetInstance();
			// The existence cache is filled here and cleared on every exit path of this method.
			ResourceManager.InitExistsFromPathCache();
			List<cDlcManifest> crcs = ResourceManager.getDlcManifestList();

			// 初回の場合は、なにもしない.
			if (crcs == null) {
				Release();
				ResourceManager.ClearExistsFromPathCache();
				yield break;
			}
			
			ArrayList downloadCrcs = new ArrayList();

			foreach (cDlcManifest crc in crcs) {
				string basename = crc.baseDlcName;

				// Op、チュートリアル供通のアセットだけDLする
				if ( crc.downloadType == eDownloadType.OpMovie || crc.downloadType == eDownloadType.TutorialNow ) {
					// サウンドの場合は、不要なデータははじく.
					if (!cSoundManager.VoiceIgnored(basename)) {
						var now = (int)crc.dataType == (int)cDLCHeader.DataType.Adx2 ? ResourceManager.IsExistsCPKFromPathCache(basename) : ResourceManager.IsExistsLoadAllFromPathCache(basename);
						if (cSoundManager.VoiceIgnored(basename)) {
							continue;
						}
						if (!now) {
							downloadCrcs.Add(crc);
						}
					}
				}
			}
			if (downloadCrcs.Count > 0) {
				// Downloads run one after another, each waiting for its bundle to finish loading.
				// Abort is checked before each file starts.
				foreach (cDlcManifest crc in downloadCrcs) {
					while (abort) {
						setAbortSafety();
						Release();
						ResourceManager.ClearExistsFromPathCache();
						yield break;
					}
					string basename = crc.baseDlcName;
					cAssetBundle ab = (int)crc.dataType == (int)cDLCHeader.DataType.Adx2 ? ResourceManager.LoadCPK(basename) : ResourceManager.LoadDirectory(basename, true, true);
					ab.Permanently = true;
					while (ab.IsLoading) {
						yield return null;
					}
					ab.Unload(false);
					ab = null;
				}
			}
			
			Release();
			ResourceManager.ClearExistsFromPathCache();
		}
	}

}
