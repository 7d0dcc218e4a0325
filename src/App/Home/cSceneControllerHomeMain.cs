/*
 * Runs the home screen scene: Load syncs stale server data, builds the 3D render layers, starts
 * the home music, creates the 2D UI prefabs, and then loads the 3D room, kunoichi and komainu
 * actors in that order. Exec shows everything and runs the tutorial or appeal dialogs. It then
 * polls buttons every frame until some path sets m_NextScene, and finally fades out and hands off
 * to the next scene. Reload re-syncs and rebuilds the kunoichi actor only when the selected
 * character or skin changed. The static BGM fields are shared across scene instances, so cue
 * sheets load once and stay loaded until StopHomeBgm releases them.
 */
using System;
using System.Collections;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.Network;
using Samurai.ThreeD;
using Samurai.Sound;

namespace Samurai.App.Home
{
	/// <summary>
	/// ホームシーケンス：コントローラ
	/// </summary>
	public class cSceneControllerHomeMain : aSceneController
	{
		/// <summary>
		/// The first five values line up with the CurrentDemo entries, so the random index picked
		/// in UpdateKunoichiMotion can be cast straight to this enum. When the value is Change,
		/// UpdateKunoichiMotion does nothing.
		/// </summary>
		public enum eKunoichiMotion
		{
			Idle,
			Stretch,
			Shakebody,
			Free,
			Think,
			Change,
		}
		/// <summary>
		/// ResetIgnoreTime puts this back to Idle, and UpdateKunoichiMotion sets it to the motion
		/// it last picked.
		/// </summary>
		private eKunoichiMotion m_KunoichiMotion = eKunoichiMotion.Idle;

		// 特殊なアイドリング防止時間
		private const float IgnoreTimeMin = 6.0f;
		/// <summary>
		/// Range in seconds for the random wait before the next idle motion is picked, for example
		/// 6.0 to 12.0 gives a wait such as 8.3 seconds.
		/// </summary>
		private const float IgnoreTimeMax = 12.0f;
		/// <summary>
		/// Counts down by Time.deltaTime in UpdateKunoichiMotion, and a new motion is rolled when
		/// it reaches zero.
		/// </summary>
		private float m_IgnoreCount = 0.0f;
		/// <summary>
		/// The countdown only runs while this is true. It is cleared when a non-Idle trigger fires
		/// and set again once the animator is back in Idle.
		/// </summary>
		private bool m_IgnoreFlag = false;
		/// <summary>
		/// Index into the motion list from the last roll, and it is also cast to eKunoichiMotion.
		/// </summary>
		private int randam;

		// 現在デモ状態に入る素性ののアイドリング
		private static readonly string[] CurrentDemo = new string[] { "Idle", "Stretch", "Shakebody", "Free", "Think" };

		// アクター詳細用カメラ情報
		private const float ActorCameraFieldOfView = 45.0f;
		/// <summary>
		/// Applied to the Detail3D layer camera by SetupActorCamera, which also passes the field of
		/// view to the vertical aspect adjuster.
		/// </summary>
		private const float ActorCameraNearClip = 0.3f;
		private const float ActorCameraFarClip = 400.0f;
		
		/// <summary>
		/// Each read rolls a new value, so two reads in a row usually differ.
		/// </summary>
		private float IgnoreTime
		{
			get
			{
				float time = UnityEngine.Random.Range(IgnoreTimeMin, IgnoreTimeMax);
				return time;
			}
		}

		private const float ReplaceSpeed = 0.025f;

		// アクター用カメラ
		private UnityEngine.Camera m_ActorDetailCamera;
		/// <summary>
		/// Aspect of the UI_Over camera when the komainu was last placed. Zero forces
		/// SetKomainuPosition to recompute, because any real aspect differs from it by at least
		/// 0.01.
		/// </summary>
		private float m_Aspect = 0.0f;

		// アクター用ライト
		private static readonly UnityEngine.Vector3 ActorLightPosition = new UnityEngine.Vector3(0.0f, 1.5f, 0.0f);

		// プレファブ制御
		private cPrefabControllerHomeUIMain m_Contents = null;
		private cPrefabControllerHomeUIHome2D m_Home2D = null;
		private cPrefabControllerHomeMainUIGenericMission m_Mission = null;
		/// <summary>
		/// Written by the getYesNo callback of the exit dialog and read once that dialog closes.
		/// </summary>
		private bool m_YesNo = false;
		
		// BGM
		private static bool m_BgmQ = false;
		/// <summary>
		/// These names are static so that a later home scene instance can skip loading and release
		/// the same cue sheets. InitializeStaticComponent clears them.
		/// </summary>
		private static string g_BGM_CueSheetName = string.Empty;
		private static string g_BGM_CueName = string.Empty;
		private static string g_BGM_Selecter = string.Empty;
		/// <summary>
		/// Holds the source that PlayBGM returned, and IsBgmPlaying and ChangeKunoichiBgm rely on
		/// it being non-null.
		/// </summary>
		private static cMbCriAtomSource m_BgmSource = null;
		/// <summary>
		/// True once PlayHomeBgm has finished loading the cue sheets, and false again after
		/// StopHomeBgm runs with releaseQ.
		/// </summary>
		public static bool hasHomeBgm()
		{
			return m_BgmQ;
		}
		/// <summary>
		/// Loads the cue sheets only on the first call after a release and reuses them afterwards.
		/// With play set to false it only loads and starts nothing.
		/// </summary>
		public static System.Collections.IEnumerator PlayHomeBgm(bool play = true)
		{
			cSoundManager sm = cSoundManager.GetInstance();
			cGameManager gm = cGameManager.GetInstance();
			cGameParamManager pm = gm.ParamManager;

			if (m_BgmQ == false)
			{
				// Collects the cue sheet load coroutines so that cCoroutine.Run can step all three
				// together until they finish.
				System.Collections.ArrayList corList = new System.Collections.ArrayList();
				
				// If no time-based skin exists for "Home", the fixed default cue and selector
				// names are used instead.
				cSkinData.cBGMSkinData skin = pm.GetBGMSkinDataFromTime("Home");
				if (skin == null)
				{
					g_BGM_CueSheetName = "BGM_0002";
					g_BGM_CueName = "BGM_0002";
					g_BGM_Selecter = "KunoichiBGM";
				}
				else
				{
					g_BGM_CueSheetName = skin.CueSheet;
					g_BGM_CueName = skin.CueName;
					g_BGM_Selecter = skin.Selecter;
				}
				
				// The skin's own cue sheet plus the two fixed sheets are loaded side by side, and
				// StopHomeBgm later releases the same three names.
				cCoroutine.Pool(sm.LoadCueSheet(g_BGM_CueSheetName), corList);
				cCoroutine.Pool(sm.LoadCueSheet("Home"), corList);
				cCoroutine.Pool(sm.LoadCueSheet("VO_HOME"), corList);
				while (cCoroutine.Run(corList)) yield return null;
				
				// This is set only after every pooled load has finished.
				m_BgmQ = true;
			}
			
			if (play) {

                int id = (int)cGameManager.GetInstance().ParamManager.Player.Kunoichi.ID;
                // The selector label is built from the kunoichi ID, for example ID 3 gives
                // "kunoichi_003". When no selector name is set the label stays empty.
                string selectorName = g_BGM_Selecter != string.Empty ? String.Format("kunoichi_00{0}", id) : string.Empty;
                cMbCriAtomSource _source = sm.PlayBGM(g_BGM_CueName, true, g_BGM_Selecter, selectorName);
				// If PlayBGM returns null, the previously held source is kept.
				if(_source != null)
				{
					m_BgmSource = _source;
				}
			}
		}
		/// <summary>
		/// Does nothing unless the sheets are loaded and a sound manager exists. Without releaseQ
		/// it only stops playback and keeps the sheets, so the next PlayHomeBgm call skips loading.
		/// </summary>
		public static System.Collections.IEnumerator StopHomeBgm(bool releaseQ = true)
		{
			cSoundManager sm = cSoundManager.GetInstance();
			if (m_BgmQ && sm != null)
			{
				sm.StopBGM();
				if (releaseQ)
				{
					// The flag is cleared first, and the loop then waits until the last BGM has
					// stopped before the sheets are released and the stored names are emptied.
					m_BgmQ = false;
					while (sm.IsPlayLastBGM) yield return null;
					sm.ReleaseCueSheet(g_BGM_CueSheetName);
					sm.ReleaseCueSheet("Home");
					sm.ReleaseCueSheet("VO_HOME");
					g_BGM_CueSheetName = string.Empty;
					g_BGM_CueName = string.Empty;
					g_BGM_Selecter = string.Empty;
				}
				// This is cleared whether or not the sheets are released, so IsBgmPlaying reports
				// false after any stop.
				m_BgmSource = null;
			}
		}
		/// <summary>
		/// Returns at once when no source is held. Otherwise it points the "KunoichiBGM" selector
		/// at the current kunoichi and restarts the held player.
		/// </summary>
		public static void ChangeKunoichiBgm()
		{
			if (m_BgmSource == null)
			{
				return;
			}
			PlayHomeBgm(true);
			
            int id = (int)cGameManager.GetInstance().ParamManager.Player.Kunoichi.ID;
            // Unlike PlayHomeBgm, the label here is always built, for example "kunoichi_005" for
            // ID 5.
            string selectorName = String.Format("kunoichi_00{0}", id);
            m_BgmSource.source.player.SetSelectorLabel("KunoichiBGM", selectorName);
			m_BgmSource.source.player.Start();
		}
		
		/// <summary>
		/// Reports only whether a source is held, not whether audio is actually sounding.
		/// </summary>
		public static bool IsBgmPlaying
		{
			get
			{
				return m_BgmSource != null;
			}
		}

		// 遷移先シーン
		private String m_NextScene = String.Empty;

		// ゲームパラメータ
		private cGameParamManager m_PM;
		
		// UI環境
		private cUIEnvironment m_Env;

		// プレイヤーデータ
		private cPlayer m_Player;

		// くのいちアクター
		private cMbActorControllerHomeKunoichi m_KunoichiActor = null;

		// 狛犬アクター
		private cMbActorControllerHomeHarikoinu m_KomainuActor = null;
		
		// ホーム画面アクター
		private cMbActorControllerHomeHomeMain m_HomeMain3DActor = null;

		/// <summary>
		/// Set by syncServer when a login bonus is due. The first pass of the Exec loop clears it
		/// and jumps to TitleLoginBonus.
		/// </summary>
		private bool m_HaveBonus = false;

		/// <summary>
		/// Created in Load and run in Exec. If its NextScene is non-empty after it runs, Exec
		/// leaves the home screen for that scene.
		/// </summary>
		private cPrefabControllerHomeUIProductAppealDialog m_ProductAppealDialog = null;
		
		// 再ロード時の確認用
		private eKunoichi m_loadKunoichi;
		/// <summary>
		/// LoadKunoichi records these values, and Reload compares them with the player's current
		/// choice to decide whether to rebuild the actor.
		/// </summary>
		private eKunoichiSkinItem m_loadKunoichiSkin;

        /// <summary>
        /// Set when the current kunoichi's Life is below LifeMax, both at the start of Exec and
        /// after a kunoichi change in the list.
        /// </summary>
        private bool m_isWaitPlayCureVoice = false;

        // くのいち一覧の表示をするかどうか
        private static bool m_isShowKunoichiList = false;
        /// <summary>
        /// Write-only. Exec copies the value into a local and clears it once, so a single request
        /// opens the kunoichi list on the first loop pass.
        /// </summary>
        public static bool isShowKunoichiList
        {
            set { m_isShowKunoichiList = value; }
        }

        /// <summary>
        /// Resets the shared loaded flag and names, so the next PlayHomeBgm call loads the cue
        /// sheets again, and clears any pending list request.
        /// </summary>
        public static void InitializeStaticComponent()
        {
            m_BgmQ = false;
            g_BGM_CueSheetName = string.Empty;
            g_BGM_CueName = string.Empty;
            g_BGM_Selecter = string.Empty;
            m_isShowKunoichiList = false;
        }

        /// <summary>
        /// オーバーライド：実行前に１フレだけ呼ばれる
        /// </summary>
        public override void Awake()
        {
			base.Awake();
			
			// On arrival from FieldMain, tips and the download display are shown during loading,
			// and Load hides them again once the actors are ready.
			if(SceneManager.PreviousSceneName == "FieldMain")
			{
				GenericUI.ShowTips(true);
                GenericUI.ShowDownload(true, 1.0f, true, 0.99f);
			}
        }

        /// <summary>
        /// オーバーライド：更新
        /// </summary>
        public override void Update()
        {
            // Until ExecWait is true, the base update is skipped.
            if (!ExecWait) return;

            base.Update();
        }
		
        /// <summary>
        /// Shared by Load and Reload. It sends local notifications, drops cached field and PvP
        /// data, and starts the player-info download in the background without waiting. Exec aborts
        /// that download when returning to the title.
        /// </summary>
        private void LoadReloadCommon()
        {
            cLocalNotification.sendAll();
            cFieldData.DeleteLocalStrage(true);
            cPvPResultData.DeleteCache();

            cDlcDownloader d = cDlcDownloader.Start(cDlcDownloader.eType.PlayerInfo);
            cGameManager.StartCoroutine(d.doneForPlayerInfo());            
        }

        /// <summary>
        /// 一部情報の更新
        /// </summary>
        private System.Collections.IEnumerator syncServer()
        {
            // Each request runs only when the server reports the cached data as stale.
            var server = GameManager.ParamManager.GameServer;
            if (!server.checkSyncTime()) { yield return cGameManager.StartCoroutine(server.syncTime()); }		// 運営時間の取得
            // The friend request count is fetched only together with a player sync.
            if (!server.checkSyncPlayer()) {
                // プレイヤーパラメータの更新
                yield return cGameManager.StartCoroutine(server.syncPlayer());
                // フレンドリクエスト通知（フレンド申請は受けていないが、フレンド申請を出して承認を待っているもの）のカウント
                yield return cGameManager.StartCoroutine(server.getFriendRequestCount());
            }

            // キャンペーン情報の更新
            if (GameManager.ParamManager.ManagementData.CheckUpdateCampaignInfomation()) { yield return cGameManager.StartCoroutine(server.getCampaignInfomation()); }

            // ログインボーナスの確認
            if (cNetworkManager.GetInstance().checkLoginBonus())
            {
                // Only ever set to true here. The Exec loop consumes and clears it.
                m_HaveBonus = true;
            }

            // 公式情報の取得（運営時間取得、公式情報取得時刻を超えているかチェック⇒超えていれば公式情報取得APIを呼び出し）
            if (!server.checkSyncInfo()) {
                //オフィシャル情報 取得
                yield return cGameManager.StartCoroutine(server.syncOfficialInfo());
            }

            // くのいちの塔
            if (GameManager.ParamManager.Tower.IsOpened)
            {
                // Only runs while the tower is open.
                cTower.CheckAndClearStatus();
            }
        }

        /// <summary>
        /// オーバーライド：データのロード
        /// </summary>
        /// <returns></returns>
        public override System.Collections.IEnumerator Load()
        {
            GenericUI.ShowLoading(true);

			m_PM = cGameManager.GetInstance().ParamManager;
			m_Env = m_PM.UIEnvironmentTable.get(eUIEnvironment.P01_MyPage);

            m_Player = GameManager.ParamManager.Player;

            while (!this.LoadWait) yield return null;
			
            yield return cGameManager.StartCoroutine(syncServer());
			
			yield return cGameManager.StartCoroutine(InitializeLayer());
			
			yield return cGameManager.StartCoroutine(PlayHomeBgm(true));

            // UI初期化
            cAssetBundleBinder Binder = null;

            // When no UIMain skin exists, or the skin uses the default UI/Home directory, UIMain
            // is bound with the other prefabs. Otherwise it is left out of this binder.
            cSkinData.cUISkinData skin = ParamManager.GetUISkinDataFromTime("UIMain");
            if (skin == null || skin.DirectoryPath == "UI/Home")
            {
                Binder = ResourceManager.LoadBinder("UI/Home", new String[] { "UIMain", "UIHome2D", "UIBanner", "UIBannerItem" });
            }
            else
            {
                Binder = ResourceManager.LoadBinder("UI/Home", new String[] { "UIHome2D", "UIBanner", "UIBannerItem" });
            }

            while (Binder.IsLoading) yield return null;

            // The mission list is refreshed before the UI prefabs are created.
            yield return cGameManager.StartCoroutine(ParamManager.Mission.HourlyUpdateMissionList());

            m_Contents = new cPrefabControllerHomeUIMain(this);
            yield return cGameManager.StartCoroutine(m_Contents.Create());

            m_Home2D = new cPrefabControllerHomeUIHome2D(this);
            yield return cGameManager.StartCoroutine(m_Home2D.Create());

			m_ProductAppealDialog = new cPrefabControllerHomeUIProductAppealDialog(this);
			yield return m_ProductAppealDialog.Create(eLayer.Generic);
			
            // The binder is released only after every prefab bound to it has been created.
            Binder.Release();

			yield return cGameManager.StartCoroutine(LoadHomeMain3D());

			// The actor camera moves under the room's camera anchor and keeps the local position
			// and rotation that SetupActorCamera set.
			CSTransform.SetParentNoChangeLocalTransform(m_ActorDetailCamera.gameObject, m_HomeMain3DActor.Camera);
			
            // くのいち
            yield return cGameManager.StartCoroutine(UpdateKunoichiActor());

            // 狛犬
            yield return cGameManager.StartCoroutine(LoadHarikoinu());
			
			if(SceneManager.PreviousSceneName == "FieldMain")
			{
				GenericUI.ShowTips(false);
				GenericUI.ShowDownload(false, 1.0f, true, 0.99f);
			}
            GenericUI.ShowLoading(false);
			
            // Zeroing m_Aspect forces SetKomainuPosition to place the komainu now, even if the
            // aspect matches an earlier value.
            ResetIgnoreTime();
            m_Aspect = 0.0f;
            SetKomainuPosition();
			
			LoadReloadCommon();


			// The generic menu is loaded only when none exists yet.
			if(GenericUI.IsNotExistGenericMenu)
			{
				yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());
			}

            LoadEnd();
            cGameManager.completedAbort();
        }

        /// <summary>
        /// Assumes Load has already run, because m_Contents, m_Home2D and m_Player are used without
        /// checks.
        /// </summary>
        public override System.Collections.IEnumerator Reload()
        {
            yield return cGameManager.StartCoroutine(syncServer());
            yield return cGameManager.StartCoroutine(ParamManager.Mission.HourlyUpdateMissionList());

            m_Contents.reload();
            m_Home2D.reload();

            LoadReloadCommon();

            // この画面に来るときに選択したくのいちがいない
            if (m_loadKunoichi != m_Player.Kunoichi.ID || m_KunoichiActor == null || m_Player.Kunoichi.Skin != m_loadKunoichiSkin)
            {
                // The actor is rebuilt when the ID or skin differs from what LoadKunoichi
                // recorded, or when no actor exists.
                yield return cGameManager.StartCoroutine(UpdateKunoichiActor());
            }

            LoadEnd();
        }

        /// <summary>
        /// オーバーライド：実行
        /// </summary>
        /// <returns></returns>
        public override System.Collections.IEnumerator Exec()
        {
            // Only the exit-to-title answer sets these flags, so every other exit keeps the home
            // BGM playing.
            bool releaseBGM = false;
            bool stopBGM = false;

            // プレファブの実行をまつ
            while (!this.ExecWait) yield return null;

            // 治療状態の解除
            GameManager.ParamManager.Player.cureAllKunoichi();

            while (!m_Contents.IsInitialize) yield return null;
            while (!m_Home2D.IsInitialize) yield return null;
            while (this.IsFirstShowWait()) yield return null;

            // Content and 2D UI are shown only after both report initialized and neither is still
            // playing.
            m_Contents.Show();
            cGameManager.StartCoroutine(m_Contents.InOutBG(300));

            m_Home2D.Show();
			SetKomainuPosition();
			// The komainu is placed and made visible before the fade-in so it appears together
			// with the UI.
			m_KomainuActor.changeAlpha(1.0f, 0.0f);
            m_KomainuActor.Show();
            m_KomainuActor.Anim.Play("Idle");

			GenericUI.SetFadeDefaultProperty();
			GenericUI.FadeIn();
			while(GenericUI.IsFadePlaying) yield return null;

            // チュートリアル
            bool playTutorial = false;
            // The tutorial runs when part-tutorial No001 is not yet flagged.
            if (!cPrefabControllerCommonUITutorial.checkPartTutorialFlag(ePartTutorial.No001)) playTutorial = true;
            
            // If the spa check reports a result, that result is shown before the voice and
            // kunoichi fade-in.
            if (ParamManager.Spa.check())
            {
                var result = new cFacilitySpaResult();
                yield return result.Execute(this);
                result = null;
            }

            m_isWaitPlayCureVoice = m_Player.Kunoichi.Life != m_Player.Kunoichi.LifeMax;

            // 時報音声の再生
            m_Home2D.PlayTimeSignalVoice();

            FadeInKunoichiActor();
			
			ParamManager.ReCheckMissionClear();

			// お知らせがくるかもしれない
			if(GameManager.Notice.Check())
			{
				yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
			}

			// The list request is consumed here so it only affects this visit.
			bool SelectKunoichiFlag = m_isShowKunoichiList;
			m_isShowKunoichiList = false;

			m_NextScene = string.Empty;
			bool sceneJumpRequest = false;
			
			// Without the tutorial the appeal dialog runs at once with the UI locked. With the
			// tutorial it runs afterwards, and only when the panel mission chose no scene.
			if(!playTutorial)
			{
				GenericUI.Lock(true);
				yield return m_ProductAppealDialog.Execute();
				GenericUI.Lock(false);
				if(!string.IsNullOrEmpty(m_ProductAppealDialog.NextScene))
				{
					sceneJumpRequest = true;
					m_NextScene = m_ProductAppealDialog.NextScene;
				}
			}

            // ジェネリックを表示
            GenericUI.ShowGenericMenu_HomeMain();
			
			// ホーム画面のボタンを有効化
			m_Home2D.enableButton();


			// The UI stays locked through the tutorial and the panel mission check. The callback
			// reports whether a panel mission exists.
			if(playTutorial)
			{
				bool isExistPanelMission = false;
				GenericUI.Lock(true);

                yield return cPrefabControllerCommonUITutorial.execute(this, ePartTutorial.No001);

				yield return m_Contents.ExecutePanelMissionTutorial((bool check) => {
					isExistPanelMission = check;
				});
				GenericUI.Lock(false);

				string next = null;
				if(isExistPanelMission)
				{
					// 任務
					yield return executePanelMission((string x) => {
						next = x;
					});
				}

				if(!string.IsNullOrEmpty(next))
				{
					sceneJumpRequest = true;
					m_NextScene = next;
				}
				else
				{
					GenericUI.Lock(true);
					yield return m_ProductAppealDialog.Execute();
					GenericUI.Lock(false);
					if(!string.IsNullOrEmpty(m_ProductAppealDialog.NextScene))
					{
						sceneJumpRequest = true;
						m_NextScene = m_ProductAppealDialog.NextScene;
					}
				}
			}

            // One pass per frame. A pending login bonus and the 2D and generic menu buttons are
            // checked first. After that the if/else chain handles at most one of info, mission,
            // panel mission, challenge, present, banner, kunoichi list and exit.
            while (!this.IsDestroy && !sceneJumpRequest)
            {
                SetKomainuPosition();
				// Passing CurrentDemo restricts the random motions to the five listed names.
				UpdateKunoichiMotion(CurrentDemo);
                m_KomainuActor.SetMotionRandom();
				
				// The bonus is handled on the first pass, before any button is read.
				if(m_HaveBonus)
				{
					m_HaveBonus = false;
					m_NextScene = "TitleLoginBonus";
					break;
				}
				
                if (m_Home2D.PressCurrentKunoichi)
                {
                    m_KunoichiActor.Anim.SetTrigger("Cock");
                    ResetIgnoreTime();
                }

                if (m_isWaitPlayCureVoice && ParamManager.Spa.check())
                {
                }

                // ホーム画面のボタンの遷移先
                m_NextScene = m_Home2D.NextScene();
                // The value is overwritten every frame, and an empty string means no button led
                // anywhere.
                if (m_NextScene != string.Empty) break;


                m_NextScene = GenericUI.GetNextSceneName();
                if (m_NextScene != String.Empty) break;


                // インフォ画面へ移行
                if (m_Contents.PressInfo)
                {
                    // Infomation may set m_NextScene from the web view. Leaving is done only when
                    // that value is non-empty.
                    yield return cGameManager.StartCoroutine(Infomation());
                    m_Contents.Exit = false;

                    if (m_NextScene != String.Empty) break;
                }
                // ミッション画面へ移動
                else if(m_Contents.PressMission)
				{
					// Mission execution mode and the loading display stay on until the mission
					// prefab has been created.
					GenericUI.MissionExecution(true);
                    GenericUI.ShowLoading(true);
					
                    // The callback refreshes the generic menu parameters while the mission list is
                    // open.
                    m_Mission = new cPrefabControllerHomeMainUIGenericMission(this, () =>
                        {
                            GenericUI.UpdateGenericMenuParam();
                        });
                    yield return cGameManager.StartCoroutine(m_Mission.create());
					
					GenericUI.ShowLoading(false);

                    yield return cGameManager.StartCoroutine(m_Mission.execute());

                    // A closed list gives null and stays on this screen.
                    if (m_Mission.NextScene != null)
                    {
                        m_NextScene = m_Mission.NextScene;
						// Both exits tear the mission prefab down the same way and turn mission
						// execution mode off again.
						m_Mission.OnDestroy();
						m_Mission.Destroy();	// ここはDestroy()
                        m_Mission = null;
						GenericUI.MissionExecution(false);
                        break;
                    }

					m_Mission.OnDestroy();
					m_Mission.Destroy();	// ここはDestroy()
                    m_Mission = null;
					
					// When the screen stays, the mission count is refreshed after the list closes.
					m_Contents.UpdateMissionCount();

					GenericUI.MissionExecution(false);

                    m_Contents.Exit = false;
                }
				// 任務幕
				else if(m_Contents.PressPanelMission)
				{
					string next = null;
					// The callback runs only when the dialog chose a non-empty scene, so a null
					// here means stay.
					yield return executePanelMission((string x) => {
						next = x;
					});

					if(!string.IsNullOrEmpty(next))
					{
						m_NextScene = next;
                        break;
                    }
				}
                // 挑戦状
                else if (m_Contents.PressChallenge)
                {
                    // チャレンジ型のシーンへ飛ぶ
                    m_NextScene = ParamManager.Mission.GetScene(m_Contents.ChallengeMissionId);
                    // The jump goes to whatever scene the mission manager maps the pressed
                    // challenge mission ID to.
                    break;
                 }
                // プレゼント
                else if (m_Contents.PressPresent)
                {
                    m_NextScene = "HomeGiftBox";
                    break;
                }
                // バナー
                else if (m_Home2D.Banner != null && m_Home2D.Banner.Press)
                {
                    // ヘッドラインの場合
                    if (m_Home2D.Banner.InfomationID >= 0)
                    {
                        // A banner with an InfomationID of 0 or more opens the info web view,
                        // which reads that ID. Otherwise a banner with a non-empty scene jumps
                        // there after the opened-scene check.
                        yield return cGameManager.StartCoroutine(Infomation());
                        m_Home2D.Banner.clear();
                        m_Contents.Exit = false;

                        if (m_NextScene != String.Empty) break;
                    }
                    else if (m_Home2D.Banner.NextScene != String.Empty)
                    {
                        m_NextScene = Utility.checkSceneOpened(m_Home2D.Banner.NextScene);
                        break;
                    }
                }
                // くのいち一覧
                else if (GenericUI.IsShowGenericMenuKunoichiList || SelectKunoichiFlag)
                {
                    // The local request is cleared first, so the list is only reopened from the
                    // generic menu afterwards.
                    SelectKunoichiFlag = false;
                    yield return cGameManager.StartCoroutine(SelectKunoichiGeneric());
                    if (!String.IsNullOrEmpty(m_NextScene)) break;
                    m_Contents.Exit = false;
                }
                // 終了確認
                else if (m_Contents.Exit)
                {
					// If a submenu is open, Exit only closes it, and only when no dialog is
					// showing. Otherwise the title confirmation dialog is shown.
					GenericUI.Lock(true);
					if(GenericUI.isSubMenuShow)
					{
						if(!GenericUI.IsShowGenericMenuDialog)
						{
							GenericUI.HideGenericMenuSubMenu();
						}
						m_Contents.Exit = false;
					}
					else
					{
						GenericUI.ShowYesNoDialog(Text.Get("HomeBackTitleTitle"), Text.Get("HomeBackTitleMain"), new Generic.dYesNoDialogSubmitProcess(getYesNo));
						while( GenericUI.IsShowDialog ) yield return null;

						// Yes sends the player to TitleMain and marks the BGM to be stopped and
						// its cue sheets released.
						if (m_YesNo)
						{
							releaseBGM = true;
							stopBGM = true;

							m_NextScene = "TitleMain";
							break;
						}

						m_Contents.Exit = false;
					}
					GenericUI.Lock(false);
                }

				// This refresh runs on every pass where no break has happened.
				m_Contents.UpdateGemCampaignDisp();

                // Waits one frame before the next pass.
                yield return null;
            }

            // バナーのダウンロードを待つ
            while (m_Home2D.Banner != null && m_Home2D.Banner.WaitDownloadBanners()) yield return null;

            // ホーム画面のボタンを無効にする。
            m_Home2D.disableButton();

            // ボイス停止（破棄待ちではない　シーケンス内で破棄されるように）
            m_Home2D.StopVoice();

            // The fade-out runs only if the screen is not already faded.
            if (!GenericUI.IsFadeShow())
            {
                GenericUI.FadeOut();
                while (GenericUI.IsFadePlaying) yield return null;
            }

            // ボイスキュー破棄を待つ
            while (m_Home2D.IsDestoryVoice()) yield return null;

            if (m_Home2D.IsShow) m_Home2D.Hide();
            if (m_Contents.IsShow) m_Contents.Hide();

            // ミッションポップアップを非表示にする
            GenericUI.HideGenericMenu();
			
			while(this.IsLastHideWait()) yield return null;

            // When nothing chose a scene, for example after the loop ended because the scene was
            // destroyed, the target falls back to HomeMain.
            string nextScene = "HomeMain";
            if (m_NextScene != String.Empty) nextScene = m_NextScene;

			// Only set on the title path, and in that case the cue sheets are released as well.
			if(stopBGM)
			{
				yield return cGameManager.StartCoroutine(StopHomeBgm(releaseBGM));
			}
			
            // 治療状態の解除
            GameManager.ParamManager.Player.cureAllKunoichi();
			
			// タイトルに戻る
			if(nextScene == "TitleMain")
			{	
				// 情報取得を中断する
				cDlcDownloader downloader = cDlcDownloader.Get(cDlcDownloader.eType.PlayerInfo);
				// The player-info download started in LoadReloadCommon is asked to abort, and the
				// loop waits until it reports it is safe before Abort runs.
				if(downloader != null)
				{
					downloader.abort = true;

					while(!downloader.abortSafety) yield return null;
				}

				cGameManager.Abort(null);
			}
			else
			{
				SceneManager.NextScene(nextScene);
			}
        }

        /// <summary>
        /// オーバーライド：初回のShow（フェードイン）の間で待ちが必要な場合の状態チェック
        /// </summary>
        /// <returns></returns>
        protected override bool IsFirstShowWait()
        {
            // Holds the first fade-in while either UI prefab is still animating.
            return (m_Contents.IsPlaying || m_Home2D.IsPlaying);
        }

        /// <summary>
        /// オーバーライド：最後の Hide（フェードアウト）の間で待ちが必要な場合の状態チェック
        /// </summary>
        /// <returns></returns>
        protected override bool IsLastHideWait()
        {
            // Holds the final hide the same way.
            return (m_Contents.IsPlaying || m_Home2D.IsPlaying);
        }

        private void getYesNo(bool yes)
        {
            m_YesNo = yes;
        }

        /// <summary>
        /// くのいちの選択
        /// </summary>
        private System.Collections.IEnumerator SelectKunoichiGeneric()
        {
            // Opens the list unless the generic menu already shows it, and disables the lower
            // buttons meanwhile.
            if (!GenericUI.IsShowGenericMenuKunoichiList) GenericUI.RequestOpenKunoichiListForHomeMain();

			// 下部メニューを無効にする。
			m_Home2D.disableButton();

            cKunoichi kunoichi_instance = m_Player.Kunoichi;

            while (GenericUI.IsShowGenericMenuKunoichiList)
            {
                // A change is detected by comparing object references to the player's current
                // kunoichi. One change rebuilds the actor, replays the voices and ends this
                // coroutine.
                if (kunoichi_instance != m_Player.Kunoichi)
                {
					m_Home2D.StopVoice();
					
					// The old actor is hidden before the rebuild.
					m_KunoichiActor.changeAlpha(0.0f, 0.0f);

                    yield return cGameManager.StartCoroutine(UpdateKunoichiActor());

                    kunoichi_instance = m_Player.Kunoichi;

                    // ボイスキュー破棄を待つ
                    while (m_Home2D.IsDestoryVoice()) yield return null;

					// 治療中のボイスを再生する
                    m_isWaitPlayCureVoice = m_Player.Kunoichi.Life != m_Player.Kunoichi.LifeMax;

					// 時報音声の再生
					m_Home2D.PlayTimeSignalVoice();	
					
                    break;
                }
				
				// Moving to the kunoichi detail screen stops the voice and takes the generic
				// menu's next scene, which makes Exec leave.
				if(GenericUI.NextIsKunoichiDetail)
				{
					m_Home2D.StopVoice();
					m_NextScene = GenericUI.GetNextSceneName();
					break;
				}

                yield return null;
            }

    		// 下部メニューを有効にする。
			if(String.IsNullOrEmpty(m_NextScene))
			{
				// The lower buttons come back only when staying on the home screen.
				m_Home2D.enableButton();
			}
        }

        // お知らせの詳細の表示
        private System.Collections.IEnumerator Infomation()
        {
            // The ID stays 0 when there is no banner or the banner has no entries.
            int id = 0;
            if (m_Home2D.Banner != null)
            {
                if (m_Home2D.Banner.BannersCount > 0)
                {
                    m_Home2D.Banner.Hide();
                    id = m_Home2D.Banner.InfomationID;
                }
            }
			
			GenericUI.HideGenericMenu();

            // webview表示共通クラス
            Generic.cPrefabControllerGenericUIWebViewHeadline prefab = new Generic.cPrefabControllerGenericUIWebViewHeadline(this);

            // The page URL is the game server URL joined with a path taken from the text table.
            prefab.URL = cNetworkManager.GetInstance().gameURL + Text.Get("GenericWebView_OfficialInfoPath");
            yield return cGameManager.StartCoroutine(prefab.Create(Generic.eHeadline.Home, id));

            yield return null;

            prefab.Open();

            // 既読
            UnityEngine.PlayerPrefs.SetInt("OFFICIAL_INFO_NEWEST_ID", ParamManager.InfomationNewestID);
            // The newest info ID is saved as read and then zeroed in the parameters.
            ParamManager.InfomationNewestID = 0;
            
            yield return cGameManager.StartCoroutine(prefab.Execute());

            // An empty scene name means the caller stays on the home screen.
            m_NextScene = prefab.NextScene;

            prefab.Destroy();
            prefab = null;

            m_Contents.UpdateInfoCount();

            if (m_Home2D.Banner != null)
            {
                if (m_Home2D.Banner.BannersCount > 0)
                {
                    m_Home2D.Banner.Show();
                }
            }
            
            GenericUI.ShowGenericMenu_HomeMain();

            yield return null;
        }
		
		/// <summary>
		/// Creates the Detail3D and UI_Over roots only if they are missing, then takes the Detail3D
		/// camera as the actor camera.
		/// </summary>
		private System.Collections.IEnumerator InitializeLayer()
		{
			eLayer uiover = eLayer.UI_Over;
			eLayer layer = eLayer.Detail3D;
			
            if(cUtility.GetRoot(layer) == null)
            {
                yield return cGameManager.StartCoroutine(cUtility.CreateRoot(layer));
            }

            UnityEngine.GameObject root = cUtility.GetRoot(layer);
			
            if (cUtility.GetRoot(uiover) == null)
            {
                yield return cGameManager.StartCoroutine(cUtility.CreateRoot(uiover));
            }
			
			UnityEngine.Camera cam = cUtility.GetRootCamera(layer);
            m_ActorDetailCamera = cam;
			SetupActorCamera();
			
			// 3Dライトの作成
			UnityEngine.Transform lightTransform = root.transform.Find("light");
			// The light is added only once per root and is found by its "light" name on later
			// calls.
			if(lightTransform == null)
			{
				UnityEngine.GameObject lightObject = new UnityEngine.GameObject("light");
				UnityEngine.Light light = lightObject.AddComponent<UnityEngine.Light>();

				lightObject.name = "light";
				CSTransform.SetParentNoChangeLocalTransform(lightObject, root);
				
				light.type = UnityEngine.LightType.Directional;
				// The light only affects objects on the Detail3D layer.
				light.cullingMask = UnityEngine.LayerMask.GetMask(new String[] { layer.ToString() });
				
				light.transform.position = ActorLightPosition;
				
				// The screen's environment settings are applied to the new light.
				m_Env.apply(light);
			}
		}
		
		/// <summary>
		/// Resets the local transform so that, once parented in Load, the camera sits exactly at
		/// the room's camera anchor. It expects a cMb3DAdjustVerticalAspect component on the
		/// camera.
		/// </summary>
		private void SetupActorCamera()
		{
            if (m_ActorDetailCamera == null) return;

            UnityEngine.Camera c = m_ActorDetailCamera;
            c.transform.localPosition = UnityEngine.Vector3.zero;
            c.transform.localRotation = UnityEngine.Quaternion.identity;
            c.fieldOfView = ActorCameraFieldOfView;
            c.nearClipPlane = ActorCameraNearClip;
            c.farClipPlane = ActorCameraFarClip;
			
            c.gameObject.GetComponent<cMb3DAdjustVerticalAspect>().BaseFieldOfView = ActorCameraFieldOfView;
		}

        /// <summary>
        /// くのいち
        /// </summary>
        /// <returns></returns>
        public System.Collections.IEnumerator LoadKunoichi(eKunoichi kunoichi)
        {
            // The requested kunoichi and its skin are recorded before loading. The skin stays None
            // when the player has no such kunoichi.
            this.m_loadKunoichi = kunoichi;
            this.m_loadKunoichiSkin = eKunoichiSkinItem.None;
            cKunoichi k = ParamManager.Player.findKunoichi(kunoichi);
            if(k != null) this.m_loadKunoichiSkin = k.Skin;
            cKunoichiData data = ParamManager.getKunoichiData(kunoichi);
            cAssetBundle ab = ResourceManager.Load(data.ActorPathFromSkin(eKunoichiSkinUsed.InHome), false);

            while (ab.IsLoading) yield return null;

            // The old actor is removed only after the new bundle has loaded, so it stays visible
            // while the load is under way.
            DeleteKunoichiActor();

            float scale = 1.0f;
            // Scale falls back to 1 when no data exists.
            if(data != null) scale = data.Scale;
			
            cAssetBundle shadow_ab = null;
            shadow_ab = ResourceManager.Load("Actor/Public/shadow/shadow");
            while (shadow_ab.IsLoading) yield return null;
			
            cMbActorControllerHomeKunoichi actor = (cMbActorControllerHomeKunoichi)ResourceManager.InstantiatePrefabActor(
				ab.Object,
                cResourceManager.eActorScene.Home,
				null,
				"Home.cMbActorControllerHomeKunoichi",
				this,
				eLayer.Detail3D,
				"Kunoichi",
				scale);

			// The actor starts at a temporary spot and is moved to zero under the room's kunoichi
			// anchor after parenting.
			actor.transform.localPosition = new UnityEngine.Vector3(0.0f, 0.0f, 10.0f);
            actor.LoadRelatedResource(eActorCommonSetting.Home);

            while (actor.IsLoading) yield return null;
			// Alpha is set to 0 while related resources finish loading, and Show is followed by a
			// second change to 1.
			actor.changeAlpha(0.0f, 100.0f);
			yield return null;

            ab.Unload(false);
			
			actor.createShadow(shadow_ab);
            shadow_ab.Unload(false);

            actor.setRimLightParam(m_Env.RimColor, m_Env.RimPower);
            actor.setOutlineParam(m_Env.OutlineColor, m_Env.OutlinePower);

            // The actor is parented under the room actor's Kunoichi anchor.
            CSTransform.SetParentNoChangeLocalTransform(actor.gameObject, m_HomeMain3DActor.Kunoichi);
			actor.transform.localPosition = UnityEngine.Vector3.zero;

            actor.Show();
			
			yield return null;
			
			actor.changeAlpha(1.0f, 0.125f);
			// ResetIgnoreTime turns the idle timer back on, which undoes the flag cleared in
			// UpdateKunoichiActor.
			ResetIgnoreTime();

            // The field is assigned last, so during a load UpdateKunoichiMotion sees null and does
            // nothing.
            m_KunoichiActor = actor;
        }

        // くのいちアクターを削除する
        public void DeleteKunoichiActor()
        {
            // Does nothing when no actor exists. Otherwise it destroys the object and unloads
            // unused assets.
            if (m_KunoichiActor == null) return;

            UnityEngine.Object.Destroy(m_KunoichiActor.gameObject);

            m_KunoichiActor = null;

            UnloadUnusedMaterials();
        }

        /// <summary>
        /// 狛犬
        /// </summary>
        /// <returns></returns>
        public System.Collections.IEnumerator LoadHarikoinu()
        {
            // Any existing komainu is destroyed before the new one is loaded.
            DeleteHarikoinuActor();
            
			cGameManager gm = cGameManager.GetInstance();
			cGameParamManager pm = gm.ParamManager;
			cSkinData.cKomainuSkinData skin = pm.GetKomainuSkinDataFromTime();
			// Without a skin the path becomes "Actor/Public/komainu_001/komainu_001".
			string actorPath = ( skin != null ) ? skin.ActorPath : string.Format("Actor/Public/{0}/{0}", "komainu_001");
			
            cAssetBundle ab = null;
            ab = ResourceManager.Load(actorPath);
            while (ab.IsLoading) yield return null;

            cMbActorControllerHomeHarikoinu actor = (cMbActorControllerHomeHarikoinu)ResourceManager.InstantiatePrefabActor(ab.Object,
                cResourceManager.eActorScene.Home,
				null,
				"Home.cMbActorControllerHomeHarikoinu",
				this,
				eLayer.Detail3D,
				"Komainu",
				0.75f);

			actor.transform.localPosition = new UnityEngine.Vector3(0.0f, 0.0f, 0.0f);
            actor.changeAlpha(1.0f, 0.0f);
            actor.LoadRelatedResource(eActorCommonSetting.Home);
			
            while (actor.IsLoading) yield return null;

            ab.Unload(false);

            actor.setRimLightParam(m_Env.RimColor, m_Env.RimPower);
            actor.setOutlineParam(m_Env.OutlineColor, m_Env.OutlinePower);

            CSTransform.SetParentNoChangeLocalTransform(actor.gameObject, m_HomeMain3DActor.Komainu);

			// Enlarges the actor's bounds.
			actor.ChangeBoundSizes(new UnityEngine.Vector3(20.0f, 20.0f, 20.0f));
            m_KomainuActor = actor;
        }

        /// <summary>
        /// 狛犬の削除
        /// </summary>
        private void DeleteHarikoinuActor()
        {
            if (m_KomainuActor == null) return;

            UnityEngine.Object.Destroy(m_KomainuActor.gameObject);

            m_KomainuActor = null;
        }
		
        /// <summary>
        /// ホーム画面アクター
        /// </summary>
        /// <returns></returns>
        public System.Collections.IEnumerator LoadHomeMain3D()
        {
            // Any existing room actor is destroyed first. A skin path replaces the default path
            // when one exists.
            DeleteHomeMain3DActor();

            // リソース読み込み
			String actorPath = "Actor/Public/HomeMain/HomeMain";
			cSkinData.cHomeMainActorSkinData skin = ParamManager.GetHomeMainActorSkinDataFromTime();
			if(skin != null)
			{
                actorPath = skin.ActorPath;
			}
			
            cAssetBundle ab = null;
            ab = ResourceManager.Load(actorPath);
            while (ab.IsLoading) yield return null;

            cMbActorControllerHomeHomeMain actor = (cMbActorControllerHomeHomeMain)ResourceManager.InstantiatePrefabActor(ab.Object,
                cResourceManager.eActorScene.Home,
				null,
				"Home.cMbActorControllerHomeHomeMain",
				this,
				eLayer.Detail3D,
				"HomeMain3D",
				1.0f);
			
            actor.LoadRelatedResource(eActorCommonSetting.Home);
			
            while (actor.IsLoading) yield return null;
			
            ab.Unload(false);
			
            actor.setRimLightParam(m_Env.RimColor, m_Env.RimPower);
            actor.setOutlineParam(m_Env.OutlineColor, m_Env.OutlinePower);
			
            m_HomeMain3DActor = actor;
        }
		
        /// <summary>
        /// ホーム画面アクターの削除
        /// </summary>
        private void DeleteHomeMain3DActor()
        {
            if (m_HomeMain3DActor == null) return;

            UnityEngine.Object.Destroy(m_HomeMain3DActor.gameObject);

            m_HomeMain3DActor = null;
        }
		
        /// <summary>
        /// くのいちアクターを更新する
        /// </summary>
        /// <returns></returns>
        public System.Collections.IEnumerator UpdateKunoichiActor()
        {
            // This clears the flag that ResetIgnoreTime just set, so no motion is rolled while
            // loading. LoadKunoichi turns it on again at its end.
            ResetIgnoreTime();
            m_IgnoreFlag = false;

            eKunoichi kunoichi = m_Player.Kunoichi.ID;
            yield return cGameManager.StartCoroutine(LoadKunoichi(kunoichi));
        }

        /// <summary>
        /// くのいちアクターのフェードイン
        /// </summary>
        private void FadeInKunoichiActor()
        {
            // The actor is placed at its anchor and its alpha is changed to 1, and the idle wait
            // starts again.
            m_KunoichiActor.transform.localPosition = UnityEngine.Vector3.zero;
            m_KunoichiActor.changeAlpha(1.0f, 0.0f);
			ResetIgnoreTime();
        }

        /// <summary>
        /// Rolls a new 6 to 12 second wait, returns to Idle and restarts the countdown.
        /// </summary>
        private void ResetIgnoreTime()
        {
            m_IgnoreCount = IgnoreTime;
            m_KunoichiMotion = eKunoichiMotion.Idle;
            m_IgnoreFlag = true;
        }
		
        /// <summary>
        /// Rolls motions only while the animator is in Idle. For example, with a 7 second roll and
        /// 0.016 second frames, about 438 frames pass, then an index from 0 to 4 is picked. Index 0
        /// ("Idle") fires nothing and the countdown restarts. Any other index fires that trigger
        /// and stops the countdown until the animator returns to Idle.
        /// </summary>
        public void UpdateKunoichiMotion(String[] str)
        {
            if (m_KunoichiActor == null || m_KunoichiMotion == eKunoichiMotion.Change) return;

            UnityEngine.AnimatorStateInfo state = m_KunoichiActor.Anim.GetCurrentAnimatorStateInfo(0);

            // Outside Idle the wait is rolled again every frame, so the countdown always starts
            // fresh once Idle resumes.
            if (!state.IsName("Idle"))
            {
                // アイドル以外ならminカウントリセット
                m_IgnoreCount = IgnoreTime;
                return;
            }
            else if (m_KunoichiMotion != eKunoichiMotion.Idle)
            {
                // 前回何かしらの動作をしている場合、そこから起動をはじめる
                if(m_KunoichiActor.Anim.GetCurrentAnimatorStateInfo(0).IsName("Idle")) m_IgnoreFlag = true;                            
            }
            
            if (m_IgnoreFlag)
            {
                m_IgnoreCount -= (Time.deltaTime);
                if (m_IgnoreCount <= 0.0f)
                {
                    m_IgnoreCount = IgnoreTime;

                    // The integer Random.Range excludes the upper bound, so with five entries the
                    // index is 0 to 4.
                    randam = UnityEngine.Random.Range(0, str.Length);

                    // モーションのランダマイズ
                    if (str[randam] != "Idle")
                    {
                        m_KunoichiActor.Anim.SetTrigger(str[randam]);

                        // モーション開始したらフラグを切る
                        m_IgnoreFlag = false;
                    }

                    // This relies on the list order matching the enum order.
                    m_KunoichiMotion = (eKunoichiMotion)randam;
                }
            }
        }

        // 狛犬の位置を変更する
        private void SetKomainuPosition()
        {
            // Recomputes only when the UI camera aspect changed by 0.01 or more, for example from
            // 0 to 1.777 after Load.
            UnityEngine.Camera cam = cUtility.GetRootCamera(eLayer.UI_Over);

            if (Math.Abs(m_Aspect - cam.aspect) < 0.01f) return;
			
			// 狛犬のアサインのオブジェクトをくのいちの場所に移動
			UnityEngine.GameObject localPos = m_Contents.GetKomainuArea();

			// The UI anchor goes from the UI camera's viewport into the actor camera's world at
			// depth 2.
			UnityEngine.Vector3 uipos = cam.WorldToViewportPoint(localPos.transform.position);
			uipos.z = 2.0f;
			
			UnityEngine.Vector3 worldPos = m_ActorDetailCamera.ViewportToWorldPoint(uipos);
			
			// The parent anchor is moved rather than the actor, so the actor's local offset is
			// kept.
			m_KomainuActor.transform.parent.transform.position = worldPos;
			
			m_Aspect = cam.aspect;
        }

        /// <summary>
        /// リソースの開放
        /// </summary>
        private void UnloadUnusedMaterials()
        {
            cGameManager.UnloadUnusedAssets();
        }

        /// <summary>
        /// Runs the panel mission dialog with the UI locked, then refreshes the panel state and the
        /// menu. The callback runs only when a non-empty scene was chosen.
        /// </summary>
        private System.Collections.IEnumerator executePanelMission(Action<string> setNextScene)
        {
			GenericUI.Lock(true);
			
			cPrefabControllerHomeUIPanelMission dialog = new cPrefabControllerHomeUIPanelMission(this);
			yield return dialog.Create();
			yield return dialog.Execute();
			dialog.Destroy();
			
			m_Contents.Exit = false;
			m_Contents.CheckPanelMission();
			
			GenericUI.UpdateGenericMenuParam();
			GenericUI.Lock(false);

			if(!string.IsNullOrEmpty(dialog.NextScene))
			{
				setNextScene(dialog.NextScene);
			}
        }
    }
}
