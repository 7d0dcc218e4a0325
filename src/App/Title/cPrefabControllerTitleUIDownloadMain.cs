/*
 * Runs the title screen's data download screen with a progress gauge. execute fades in and runs
 * the DLC download, or a simulated 0–10 progress when editorDownloadUsedMode is false. It then
 * waits for a tap and, in AfterTutorial mode, offers to resume an interrupted quest, PvP result or
 * tower. Before execute runs, the caller may set an optional first-download panel or web headline
 * panel, which is shown alongside and closed at the end. In AfterTutorial mode the constructor
 * starts a background thread for gacha manifests, which PreProcess polls and DataCheckProcess uses
 * to select downloads. Update latches the continue button, or a headline scene request, into
 * m_ButtonPress for waitTap.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Title
{
	public class cPrefabControllerTitleUIDownloadMain : aPrefabController
	{ // ローディング時のアプリについての表示
		#region フィールド

		private cMbUIParallelogramSprite m_Gauge;
		private UILabel m_ParcentLabel;
		private UILabel m_Filename;
		private UILabel m_Notice;
		private GameObject m_Back;

		private GameObject m_ButtonRoot;
		private cMbUIControlButton m_Button;
		/// <summary>
		/// Rewritten by Update each frame it runs. A non-empty headline NextScene forces it true.
		/// </summary>
		private bool m_ButtonPress;

		private cPrefabControllerTitleUIFirstDownload m_UIFirstDownload;
		private Samurai.App.Generic.cPrefabControllerGenericUIWebViewHeadline m_UIHeadline;
		#endregion

		#region プロパティ
		/// <summary>
		/// Filled during execute's AfterTutorial branch and read by the caller afterwards.
		/// </summary>
		private bool m_questResumption;
		private bool m_PvPResultResumption;
		private bool m_TowerResumption;
		private bool m_TowerHomeResumption;
		private bool m_isWave;

		public bool questResumption
		{
			get { return m_questResumption; }
		}

		public bool PvPResultResumption
		{
			get { return m_PvPResultResumption; }
		}

		public bool TowerResumption
		{
			get { return m_TowerResumption; }
		}

		public bool TowerHomeResumption
		{
			get { return m_TowerHomeResumption; }
		}

		public bool isWave
		{
			get { return m_isWave; }
		}

		/// <summary>
		/// The caller sets this, or UIHeadline, before execute. When both are set, the
		/// first-download panel takes precedence in every branch.
		/// </summary>
		public cPrefabControllerTitleUIFirstDownload UIFirstDownload
		{
			get { return m_UIFirstDownload; }
			set { m_UIFirstDownload = value; }
		}
		
		public Samurai.App.Generic.cPrefabControllerGenericUIWebViewHeadline UIHeadline
		{
			get { return m_UIHeadline; }
			set { m_UIHeadline = value; }
		}

		#endregion
		private cThread m_dlcManifestThread;
		/// <summary>
		/// Starts as an empty set so DataCheckProcess works when no thread runs. The thread
		/// replaces it with its own result.
		/// </summary>
		private HashSet<cDlcManifest> m_dlcManifests = new HashSet<cDlcManifest>();

		public cPrefabControllerTitleUIDownloadMain(aSceneController parentScene) : base(parentScene)
		{
			cResourceManager.GetInstance().InitExistsFromPathCache();
			if (SceneManager.GetValue("Mode",false) == "AfterTutorial") {
				var rl = new App.Home.cResourceLoader();
				// Only AfterTutorial starts the thread. Other modes leave it null, so PreProcess
				// returns false at once.
				m_dlcManifestThread = cThread.Start (() => {
					m_dlcManifests = rl.GetGachaLineup();
				});
			}
		}
		
		/// <summary>
		/// Loads the prefab bundle, instantiates the UI bound to this controller, then unloads the
		/// bundle.
		/// </summary>
		public IEnumerator create() {
			cAssetBundle ab = ResourceManager.Load("UI/Title/UIDownloadMain");
			while (ab.IsLoading) {
				yield return null;
			}
			ResourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
			ab.Unload();
		}
		
		/// <summary>
		/// Reveals the continue button and waits for a press. It then finishes the side panel,
		/// re-enables sleep and fades out. The first-download panel is only flagged to finish,
		/// while the headline panel is awaited until it stops executing.
		/// </summary>
		private IEnumerator waitTap()
		{
			finish();
			// Cleared so the wait below depends on a press that Update reports after this point.
			this.m_ButtonPress = false;
			while (!m_ButtonPress)
			{
				yield return null;
			}
			if (m_UIFirstDownload != null)
			{
				m_UIFirstDownload.Finish = true;
			}
			else if (m_UIHeadline != null)
			{
				m_UIHeadline.IsWebViewOpen = false;

				while (m_UIHeadline.Executing)
				{
					yield return null;
				}
			}

			// スリープを許可する
			cUtility.EnableSleep();

			GenericUI.FadeOut();
			while (GenericUI.IsFadePlaying)
			{
				yield return null;
			}
		}

		public IEnumerator execute() {
			while (!IsInitialize)
			{
				yield return null;
			}

			// The continue button stays hidden until finish runs.
			CSTransform.SetSafeActive(m_ButtonRoot, false);
			this.Show();
			if (m_UIFirstDownload != null)
			{
				CSTransform.SetSafeActive(m_Back, false);
				CSTransform.SetSafeActive(m_ButtonRoot, false);
				m_UIFirstDownload.Show();
			}
			else if (m_UIHeadline != null)
			{
				m_UIHeadline.Open();
			}

			// ResourceManagerが初期化済みになるのを待つ
			while (!ResourceManager.IsInitialize)
			{
				yield return null;
			}

			// The fade-in starts only once the resource manager is ready. Sleep is disabled below,
			// and every Mode branch later passes through waitTap, which re-enables it.
			GenericUI.FadeIn();
			while (GenericUI.IsFadePlaying)
			{
				yield return null;
			}
			// 画面が落ちないようにする
			cUtility.DisableSleep();

			// データダウンロード
			if (ResourceManager.editorDownloadUsedMode)
			{
				if (m_UIFirstDownload != null)
				{
					// The first-download panel runs its own download to completion before its
					// Execute starts in the background.
					yield return m_UIFirstDownload.Download(DataCheckNow, SetProgress);
					cGameManager.StartCoroutine(m_UIFirstDownload.Execute());
				}
				else if (m_UIHeadline != null)
				{
					cGameManager.StartCoroutine(m_UIHeadline.Execute());
				}

				cDlcDownloader downloader = cDlcDownloader.Start(cDlcDownloader.eType.DataDownload);
				if (null != downloader)
				{
					// PreProcess is polled while the manifest thread runs, and DataCheckProcess
					// decides per manifest whether to download. DataCheckNow and SetProgress
					// update the gauge.
					yield return downloader.doneForDataDownload(20, PreProcess, DataCheckProcess, DataCheckNow, SetProgress, null);
				}
			}
			else
			{
				if (m_UIFirstDownload != null)
				{
					yield return m_UIFirstDownload.Download(DataCheckNow, SetProgress);
					cGameManager.StartCoroutine(m_UIFirstDownload.Execute());
				}
				else if (m_UIHeadline != null)
				{
					cGameManager.StartCoroutine(m_UIHeadline.Execute());
				}

				// Simulated progress over 11 frames, from 0/10 to 10/10, showing 0% up to 100%.
				for (int i = 0; i <= 10; i++)
				{
					SetProgress(i, 10, string.Empty);
					yield return null;
				}
			}

			if (SceneManager.GetValue("Mode", false) == "BeforeTutorial")
			{
				// The tutorial-now download runs in the background and is not awaited.
				cDlcDownloader downloader = cDlcDownloader.Start(cDlcDownloader.eType.TutorialNow);
				if (null != downloader)
				{
					cGameManager.StartCoroutine(downloader.doneTutorialNow());
				}
				
				Samurai.App.Field.cFieldData.DeleteLocalStrage(true);

				yield return waitTap();
			}

			else if (SceneManager.GetValue("Mode", false) == "AfterTutorial")
			{
				// Local field storage is deleted only when the flag first changes to TutorialEnd,
				// so later launches with the flag already set keep it.
				if (ParamManager.TutorialTable.DataDownload != Samurai.App.Common.cTutorialTable.eDataDownload.TutorialEnd) {
					ParamManager.TutorialTable.DataDownload = Samurai.App.Common.cTutorialTable.eDataDownload.TutorialEnd;
					Samurai.App.Field.cFieldData.DeleteLocalStrage (true);
				}
				yield return waitTap();

				// クエスト中断チェックと復帰処理
				yield return Samurai.App.Field.cQuestResumptionHandler.QuestResumptionProcess ((questResumption, isWave) =>
				{
					m_questResumption = questResumption;
					m_isWave = isWave;
				});

				// PvP結果中断チェックと復帰処理
				var resuleData = new Samurai.App.Common.cPvPResultData();
				// A cached PvP result prompts the user. Yes syncs time and player when needed and
				// loads the generic menu, while No deletes the cache.
				if (resuleData.CheckData())
				{ // リザルトデータがあるならダイアログ表示
					GameManager.GenericUI.ShowYesNoDialog(
						Text.Get("PvPResultResumDialogTitle"),
						Text.Get("PvPResultResumDialogBody"),
						(ok) => { m_PvPResultResumption = ok; },
						1);
					while (GameManager.GenericUI.IsShowDialog)
					{
						yield return null;
					}

					if (m_PvPResultResumption)
					{
						Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
						if (!server.checkSyncTime())
						{
							yield return server.syncTime();
						}
						if (!server.checkSyncPlayer())
						{
							yield return server.syncPlayer();
						}

						yield return GenericUI.LoadGenericMenu();
					}
					else
					{
						Samurai.App.Common.cPvPResultData.DeleteCache();
					}
				}

				// タワー中断チェックと復帰処理
				m_TowerResumption = m_TowerHomeResumption = false;
				Samurai.App.Common.cTowerLocalSaveData towerData = ParamManager.Tower.LoadLocalStrage();
				if (null != towerData)
				{
					Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
					if (!server.checkSyncTime())
					{
						yield return server.syncTime();
					}

					int towerid = towerData.m_ID;
					// Reconnection is attempted only when this check passes. Otherwise
					// m_TowerResumption stays false and the tower is retired below.
					if (Samurai.App.Common.cTower.CheckAndClearStatus(towerid))
					{
						if (towerData.m_Enable)
						{	// 挑戦中のタワー
							GameManager.GenericUI.ShowYesNoDialog(
								Text.Get("TowerResumptionDlgTitle"),
								Text.Get("TowerResumptionDlgContent"),
								(ok) => { m_TowerResumption = ok; },
								1);
							while (GameManager.GenericUI.IsShowDialog)
							{
								yield return null;
							}
						}
						else
						{	// 挑戦中のタワーはない、終了処理では失敗したがタワーが続いている模様なので再接続する
							// The save is disabled but the check passed, so this resumes without
							// asking.
							m_TowerResumption = true;
						}

						if (m_TowerResumption)
						{
							if (!server.checkSyncPlayer())
							{
								yield return server.syncPlayer();
							}
							
							// パラメーター取得
							yield return server.getTowerParam();
							
							// A server tower ID that differs from the local save abandons the
							// resume.
							if (towerid == ParamManager.Tower.ID)
							{
								yield return ParamManager.loadOpenedTowerData();

								if (false == ParamManager.Player.TowerMember.AreDecksSynced)
								{
									yield return server.getTowerDeck();
				
									ParamManager.Player.TowerMember.AreDecksSynced = true;
								}

								// 開始同期コマンド再送信
								towerData.writePlayerParam();
							}
							else
							{
								// 取得したIDがローカルと違うので無視
								m_TowerResumption = false;
							}
						}
					}

					// Rechecked after reconnecting because the tower data was refreshed from the
					// server.
					if (m_TowerResumption && !Samurai.App.Common.cTower.CheckAndClearStatus(towerid))
					{	// 再接続に成功したが、タワー出場条件を満たしていなかった
						m_TowerResumption = false;
					}

					if (ParamManager.Player.Deck.getNumberOfSamurai() <= 0)
					{	// サーバーからデッキ取得失敗の可能性があるので参加拒否
						m_TowerResumption = false;
					}
				
					// The local tower save is deleted on every path once it was loaded.
					ParamManager.Tower.DeleteLocalStrage();

					if (!m_TowerResumption)
					{
						// Only positive IDs are retired.
						if (0 < towerid)
						{
							yield return server.retireTower(towerid);
						}
					}
					else
					{
						// The resumed tower had ended, so it is closed and the caller is directed
						// home: TowerResumption becomes false and TowerHomeResumption true.
						if (!towerData.m_Enable)
						{   // 中断したタワーが終わっていたので「終了コマンド」
							yield return server.endTower(false);
					
							m_TowerResumption = false;
							m_TowerHomeResumption = true;
						}
					}

					// Asset caches start loading in the background without being awaited.
					if (m_TowerResumption)
					{
						// アセットキャッシュロード
						cGameManager.StartCoroutine(Samurai.App.Field.cFieldAssetCacheFromHome.get().load(ResourceManager));
						cGameManager.StartCoroutine(Samurai.App.Field.cFieldAssetCache.get().load(ResourceManager, null));
					}
				}
			}
			else
			{
				yield return waitTap();
			}

			if (m_UIFirstDownload != null)
			{
				// Waits until the first-download panel reports Finished before hiding it.
				while (!m_UIFirstDownload.Finished)
				{
					yield return null;
				}
				m_UIFirstDownload.Hide();
			}
			else if (m_UIHeadline != null)
			{
				m_UIHeadline.Close();
			}

			Hide();
		}

		/// <summary>
		/// Swaps the notice to the finished message and reveals the continue button.
		/// </summary>
		public void finish() {
			m_Notice.text = Text.Get("TitleDataDownloadFinish");
			CSTransform.SetSafeActive(m_ButtonRoot, true);
		}

		public override void Awake()
		{
			cMbUIControlIndexer mbIndexer = this.Object.GetComponent<cMbUIControlIndexer>();
			this.m_Gauge = mbIndexer.getComponent<cMbUIParallelogramSprite>("Gauge");
			this.m_ParcentLabel = mbIndexer.getComponent<UILabel>("ParcentLabel");
			this.m_Filename = mbIndexer.getComponent<UILabel>("Filename");
			this.m_Notice = mbIndexer.getComponent<UILabel>("Notice");
			this.m_Back = mbIndexer.getGameObject("Back");
			this.m_ButtonRoot = mbIndexer.getGameObject("ButtonRoot");
			this.m_Button = mbIndexer.getComponent<cMbUIControlButton>("Button");

			this.ShowInit();

			// 「データ確認中」表示
			DataCheckNow(0,1,1f);
		}

		/// <summary>
		/// Returns true while the manifest thread is still running. It returns false when there is
		/// no thread or it has finished, and a thread error is logged on each call after
		/// completion.
		/// </summary>
		bool PreProcess() {
			if (null == m_dlcManifestThread) {
				return false;
			}
			if (m_dlcManifestThread.Done) {
				if (null != m_dlcManifestThread.Error) {
					Debug.LogException(m_dlcManifestThread.Error);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Decides whether a manifest must be downloaded. On-memory, IgnoreDownload and OpMovie
		/// manifests are skipped. BeforeTutorial mode wants only missing BeforeTutorial files.
		/// AfterTutorial mode wants missing files of the three tutorial types, plus any manifest in
		/// the gacha set even if it already exists, because &amp;&amp; binds tighter than ||. Other
		/// modes want anything missing.
		/// </summary>
		bool DataCheckProcess(int num, cDlcManifest DlcManifest, System.Func<bool> isExists) {
			if (DlcManifest.cache == eCacheType.OnMemory) { // 対象外
				return false;
			}
			
			if (DlcManifest.downloadType == eDownloadType.IgnoreDownload) {
				return false;
			}
			
			if (DlcManifest.downloadType == eDownloadType.OpMovie) {
				return false;
			}

			if (SceneManager.GetValue("Mode", false) == "BeforeTutorial") {
				return DlcManifest.downloadType == eDownloadType.BeforeTutorial && !(isExists());
			}
			else if (SceneManager.GetValue("Mode", false) == "AfterTutorial") {
				return ((DlcManifest.downloadType == eDownloadType.BeforeTutorial)
					|| (DlcManifest.downloadType == eDownloadType.TutorialNow)
					|| (DlcManifest.downloadType == eDownloadType.AfterTutorial))
					&& !(isExists())
					|| ((null != m_dlcManifests) && (m_dlcManifests.Contains(DlcManifest)));
			}
			return !isExists();
		}

		void DataCheckNow(int num, int max, float alpha) {
			m_Gauge.power = (float)num / (float)max;
			m_Filename.text = Text.Get("TitleDataCheck");
			m_Filename.alpha = alpha;
			m_ParcentLabel.text = string.Empty;
		}

		void SetProgress(long num, long max, string filename) {
			// Clamps overshoot: num 12 with max 10 becomes 10, showing 100%. The percentage
			// truncates, so 1 of 3 shows 33%.
			if (num > max) {
				num = max;
			}
			float p = (float)num / (float)max;
			m_Gauge.power = p;
			m_Filename.text = filename;
			m_Filename.alpha = 1f;
			m_ParcentLabel.text = ((int)(p * 100f)).ToString() + "%";
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			if (!this.IsInitialize) {
				return;
			}

			if (this.IsPlaying) {
				return;
			}

			// True only while the button reports Release on this frame.
			this.m_ButtonPress = (this.m_Button.State == eBtnState.Release);

			// WebViewからの信号
			if (m_UIHeadline != null && m_UIHeadline.NextScene != string.Empty) {
				m_ButtonPress = true;
			}
		}
	}
}
