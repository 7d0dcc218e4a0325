/*
 * Shows a status panel that compares a new samurai against an old one; the evolve standby screen
 * uses it with the easy layout. Create loads the prefab. In easy mode it loads a plain status
 * layout; otherwise it loads a full layout whose command button assets are preloaded, plus a
 * command-detail popup, five command icons and a thumbnail placed in the thumb grid. Apply and
 * SetSamurai push the pair into the status component and command list, falling back to whichever
 * samurai is non-null, and in the full layout they refresh the per-slot command data. Update lets
 * the player tap a command icon to open or toggle its detail popup, while a tap elsewhere closes
 * it on the next frame.
 */
namespace Samurai.App.Home
{
    using System.Collections;
    using Samurai.App.Common;
    using Samurai.App.UICommon;
    using Samurai.UI;
    using UnityEngine;

    /// <summary>
    /// 強化メインクラス.
    /// </summary>
    public class cPrefabControllerHomeUIFusionItem : aPrefabController
    {
        #region const

        /// <summary>
        /// 状態.
        /// </summary>
        private enum eMode
        {
            /// <summary>
            /// None is the initial mode. Create only ever assigns Easy, and every mode check
            /// compares against Easy, so None and Detail both behave as the full layout.
            /// </summary>
            None,

            Detail,

            Easy,
        }

        // サムネイルスケール
        private const float THUMBSCALE = 1.0f;

        // 攻略値レベル上限.
        private const int LuckMax = 10;

        /// <summary>
        /// Number of command slots; it sizes both m_SamuraiCommand and m_CommandIcon.
        /// </summary>
        private const int COM_COUNT = 5;

        // コマンドアイコンの高さ.
        private const int CommandIconHeight = 60;

        #endregion

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene">親シーン.</param>
        public cPrefabControllerHomeUIFusionItem(aSceneController parentScene) : base(parentScene)
        {
            // Update polls this every frame to detect taps that should close an open popup.
            this.m_TapChecker = new cTapChecker();
        }

        public bool IsResourceLoading
        {
            get
            {
                // Reports loading while either the command list component or the detail popup is
                // still loading; when both are null, nothing counts as loading.
                if (this.m_mbCommandList != null && this.m_mbCommandList.IsLoading)
                {
                    return true;
                }

                if (this.m_ComPopup != null && this.m_ComPopup.IsLoading)
                {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// Awake.
        /// </summary>
        public override void Awake()
        {
            this.initIndexer(this.Object);
            this.ShowInit();
            return;
        }

        /// <summary>
        /// インデクサ初期化.
        /// </summary>
        /// <param name="obj">対象オブジェクト.</param>
        private void initIndexer(GameObject obj)
        {
            this.m_Indexer = obj.GetComponent<cMbUIControlIndexer>();

            // Create assigns m_Mode before the prefab is instantiated. In easy mode the thumb grid
            // is not looked up and stays null, and Create relies on that to skip placing a
            // thumbnail.
            if (this.m_Mode != eMode.Easy)
            {
                this.m_ThumbGrid = this.m_Indexer.getComponent<UIGrid>("ThumbGrid");
            }

            this.m_mbSamuraiStatus  = this.m_Indexer.getComponent<cMbUICommonSamuraiStatus> ("mbSamuraiStatus");
            this.m_mbCommandList    = this.m_Indexer.getComponent<cMbUICommonSamuraiCommandList> ("mbCommandList");

            CSTransform.SetSafeActive(obj, true);
            return;
        }

        /// <summary>
        /// 開始呼び出し.
        /// </summary>
        public override void Start()
        {
            this.InitializeEnd();
            return;
        }

        /// <summary>
        /// 更新.
        /// </summary>
        public override void Update()
        {
            if (!this.IsInitialize)
            {
                return;
            }

            if (this.IsPlaying)
            {
                return;
            }

            // The tap checker is updated before the icon check, so a tap from this frame is
            // visible below.
            this.m_TapChecker.Update();

            // Popup handling exists only in the full layout, because m_ComPopup is created only
            // there.
            if (this.m_ComPopup != null)
            {
                int index = -1;
                for (int i = 0; i < m_CommandIcon.Length; ++i)
                {
                    if (m_CommandIcon[i] == null)
                    {
                        continue;
                    }
                    if (m_CommandIcon[i].Press)
                    {
                        index = i;
                        break;
                    }
                }

                // Pressing an icon clears the tap checker and any pending close, so the same tap
                // does not also close the popup.
                if (index >= 0)
                {
                    this.m_TapChecker.Clear();
                    this.m_CloseRequest = false;

                    // Pressing a different icon reparents the popup under this panel at its origin
                    // and fills it with that slot's command data, anchored to the icon with
                    // CommandIconHeight; pressing the icon already shown closes the popup.
                    if (index != this.m_ShowIndex)
                    {
                        this.m_ShowIndex = index;

                        this.m_ComPopup.Object.transform.parent = this.Object.transform;
                        this.m_ComPopup.Object.transform.localPosition = Vector3.zero;
                        this.m_ComPopup.SetCommand(this.m_NewSam, this.m_SamuraiCommand[index].Data, index, index, false, this.m_CommandIcon[index].Object.transform, CommandIconHeight);
                    }
                    else
                    {
                        this.m_ShowIndex = -1;

                        // close.
                        this.m_ComPopup.Close();
                    }
                }
                else if (this.m_ComPopup.IsShow)
                {
                    // Two-step close: a tap sets m_CloseRequest, and the popup closes on the next
                    // frame that still sees the request, unless an icon press cancels it first.
                    if (this.m_CloseRequest)
                    {
                        // close.
                        this.m_ComPopup.Close();
                        this.m_ShowIndex = -1;

                        this.m_CloseRequest = false;
                    }

                    if (this.m_TapChecker.Tap)
                    {
                        this.m_CloseRequest = true;
                    }
                }
            }

            return;
        }

        /// <summary>
        /// 生成.
        /// </summary>
        /// <param name="newsam">新サムライ.</param>
        /// <param name="oldsam">旧サムライ.</param>
        /// <param name="easy">簡易表示.</param>
        /// <returns>コルーチン.</returns>
        public IEnumerator Create(cSamurai newsam, cSamurai oldsam, bool easy = false)
        {
            // The mode is set before the prefab is instantiated below; initIndexer reads it to
            // decide whether to look up the thumb grid.
            if (easy)
            {
                this.m_Mode = eMode.Easy;
            }

            this.m_NewSam = newsam;
            this.m_OldSam = oldsam;

            // 進化後のSamuraiが無い場合は旧サムライを使う.
            if (this.m_NewSam == null)
            {
                // With no new samurai, the old one is shown on both sides of the comparison.
                this.m_NewSam = this.m_OldSam;
            }

            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = null;

            this.m_Thumb = null;
            if (easy)
            {
                ab = rm.Load("UI/Home/UIFusionEvolveStatus");
            }
            else
            {
                // LoadRequest
                cCommandSkillButtonPreloader preloader = new cCommandSkillButtonPreloader (cCommandSkillButtonPreloader.eMode.Command);
                // The loop waits for the command button assets before the popup and icons are
                // created; the preloader is released only after the thumbnail atlas has loaded.
                preloader.StartLoad (rm);
                while (preloader.IsLoading)
                {
                    yield return null;
                }
                var corlist = new System.Collections.ArrayList();

                this.m_ComPopup = new cPrefabControllerHomeUIUnitCommandDetailPopup (this.ParentScene);
                // The popup and icon-array coroutines are pooled into corlist and driven together
                // by cCoroutine.Run until it returns false.
                cCoroutine.Pool (this.m_ComPopup.Create (eLayer.UI), corlist);

                cCoroutine.Pool(cPrefabControllerCommonUICommandSkillButton.createArray(this.ParentScene, m_CommandIcon, true), corlist);

                while (cCoroutine.Run(corlist, 50))
                {
                    yield return null;
                }

                ab = rm.Load("UI/Home/UIFusionItem");


                // The thumbnail shows the new samurai, or the old one by the fallback above, with
                // input disabled.
                this.m_Thumb = new cPrefabControllerCommonSamuraiThumb(this.ParentScene);
                yield return cGameManager.StartCoroutine(m_Thumb.create(eLayer.UI, THUMBSCALE));
                this.m_Thumb.setSamurai(m_NewSam, eSamuraiThumbType.Simple);
                this.m_Thumb.setButtonMode(eBtnInputMode.NoInput);
                yield return cGameManager.StartCoroutine(this.m_Thumb.loadAtlas());

                // LoadRelease
                preloader.Release();
            }

            while (ab.IsLoading)
            {
                yield return null;
            }

            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);

            ab.Unload(false);

	        // The thumb grid is non-null only in the full layout, where m_Thumb was created; the
	        // thumbnail is added once it has initialized.
	        if (this.m_ThumbGrid != null)
	        {
        		while (!this.m_Thumb.IsInitialize)
        		{
        			yield return null;
        		}

        		this.m_ThumbGrid.AddChild(this.m_Thumb.Object.transform);
	        }

            // Fills the panel as soon as creation completes; the standby screen waits on
            // IsInitialize before adding the panel to its grid.
            this.Apply();
            yield break;
        }

        /// <summary>
        /// 廃棄.
        /// </summary>
        public override void OnDestroy()
        {
            this.ReleaseObj();
            return;
        }

        private void ReleaseObj()
        {
            // Destroys every icon and drops the array, then destroys the popup.
            for (int i = 0; i < m_CommandIcon.Length; ++i)
            {
                if (m_CommandIcon[i] != null)
                {
                    m_CommandIcon[i].Destroy();
                }
            }
            m_CommandIcon = null;

            if (this.m_ComPopup != null)
            {
                this.m_ComPopup.Destroy();
                this.m_ComPopup = null;
            }
        }

        /// <summary>
        /// アクションコマンドを設定.
        /// </summary>
        /// <param name="samurai">侍.</param>
        /// <param name="noUpdateIcon">武将が同じでリビルド不要.</param>
        public void SetActionCommand(cSamurai samurai, bool noUpdateIcon=false)
        {
            // Returns when ReleaseObj has already dropped the icon array.
            if (this.m_CommandIcon == null)
            {
                return;
            }

            for (int i = 0; i < m_CommandIcon.Length; ++i)
            {
                // Each icon is bound to its slot in the command list before SetParam, and
                // noUpdateIcon is passed through.
                m_mbCommandList.SetPrefabController(m_CommandIcon[i], i);
            }
            m_mbCommandList.SetParam(samurai, noUpdateIcon, false, false);

    		// アクションコマンドのみ変化したコマンドを残す
    		int slotIndex = 0;
    		// Command indices 2 to 6 map to the five COM_COUNT slots. slotIndex moves forward for every
    		// non-zero action, so slots for changed actions are left as they were.
    		for (int i = cSamurai.Command2; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
    		{
    			eCommandAction action = samurai.getCommandAction(i, true);
    			if(action != 0)
    			{
    				// getCommandAction can give different results for true and false; only slots
    				// where both agree get the command copied, and Update uses
    				// m_SamuraiCommand[index] as the popup data. Example: actions X, 0, Y
    				// (differing), Z put X in slot 0; the zero does not advance; Y's slot 1 keeps
    				// its old entry; and Z goes to slot 2.
    				bool isLocal = (action == samurai.getCommandAction(i, false));

    				if (isLocal)
    				{
    					this.m_SamuraiCommand[slotIndex] = samurai.Command[i];
    					++slotIndex;
    				}
    				else
    				{
    					++slotIndex;
    				}
    			}
    		}
            return;
        }

        /// <summary>
        /// 外部からステータスを変更する場合に使用する.
        /// </summary>
        /// <param name="newSamurai">新しいサムライ.</param>
        /// <param name="oldSamurai">古いサムライ.</param>
        public void SetSamurai(cSamurai newSamurai, cSamurai oldSamurai)
        {
            // Serials are compared before the fields are overwritten, so both the current old
            // samurai and oldSamurai must be non-null. A matching serial means the same samurai,
            // and it becomes SetActionCommand's noUpdateIcon.
            bool update = (m_OldSam.Serial == oldSamurai.Serial);

            this.m_NewSam = newSamurai;
            this.m_OldSam = oldSamurai;

            cSamurai st1 = this.m_NewSam;
            cSamurai st2 = this.m_OldSam;

            // A missing old samurai falls back to the new one, and a missing new samurai falls
            // back to the resolved old one, so both are null only when both inputs are.
            if (st2 == null)
            {
                st2 = this.m_NewSam;
            }

            if (st1 == null)
            {
                st1 = st2;
            }

            // ステータスの更新を行う.
            this.m_mbSamuraiStatus.SetSamurai (st1, st2, false);
            this.m_mbSamuraiStatus.ShowStatusChange ();
            this.m_mbSamuraiStatus.ChangeMaxColor ();

            if (st2 == null)
            {
                return;
            }

            if (this.m_Mode != eMode.Easy)
            {
                // コマンド名の更新を行う.
                cSamurai sam = st1 != null ? st1 : st2;

                this.SetActionCommand(sam, update);
            }

            // Marks command differences between the new and old samurai in the command list.
            this.m_mbCommandList.SetCommandDiff(st1, st2);
        }

        /// <summary>
        /// 反映.
        /// </summary>
        public void Apply()
        {
            // Resolves and refreshes the same way as SetSamurai, but always rebuilds icons and
            // also shows the thumbnail; in easy mode there is no thumbnail, so it ends before that
            // step.
            cSamurai st1 = this.m_NewSam;
            cSamurai st2 = this.m_OldSam;

            if (st2 == null)
            {
                st2 = this.m_NewSam;
            }

            if (st1 == null)
            {
                st1 = st2;
            }

            // ステータスの更新を行う.
            m_mbSamuraiStatus.SetSamurai (st1, st2, false);
            m_mbSamuraiStatus.ShowStatusChange ();
            m_mbSamuraiStatus.ChangeMaxColor ();

            if (st2 == null)
            {
            	return;
            }

            if (this.m_Mode != eMode.Easy)
            {
                // コマンド名の更新を行う.
                cSamurai sam = st1 != null ? st1 : st2;

                this.SetActionCommand(sam);
            }

            m_mbCommandList.SetCommandDiff(st1, st2);
            
            // サムネイルを表示.
            if (this.m_Thumb == null)
            {
            	return; 
            }

            if (!this.m_Thumb.IsShow)
            {
                this.m_Thumb.Show();
            }
        }

        /// <summary>
        /// Returns a full gauge when rank has reached rankMax and the old rate otherwise; for
        /// example, rank 5 of 5 gives 1.0, while rank 3 of 5 keeps oldRate.
        /// </summary>
        private float SetRankGauge(float oldRate, int rank, int rankMax)
        {
            if (rank == rankMax)
            {
                return 1.0f;
            }
            else
            {
                return oldRate;
            }
        }

        /// <summary>
        /// サムネイル準備完了.
        /// </summary>
        public bool IsThumbOk
        {
            get
            {
                // False in easy mode, where no thumbnail is created, and before Create builds one.
                if (this.m_Thumb == null)
                {
                    return false;
                }

                return this.m_Thumb.IsInitialize;
            }
        }

        #region フィールド.

        /// <summary>
        /// インデクサ.
        /// </summary>
        private cMbUIControlIndexer m_Indexer;

        // 侍ステータス表示用.
        private cMbUICommonSamuraiStatus m_mbSamuraiStatus;

        /// <summary>
        /// 表示モード.
        /// </summary>
        private eMode m_Mode = eMode.None;

        /// <summary>
        /// Set in initIndexer only outside easy mode.
        /// </summary>
        private UIGrid m_ThumbGrid = null;

        // 侍サムネイル.
        private cPrefabControllerCommonSamuraiThumb m_Thumb;

        // 新しい侍のデータ.
        private cSamurai m_NewSam = null;

        // 古い侍データ.
        private cSamurai m_OldSam = null;

        // スキル詳細ポップアップ.
        private cPrefabControllerHomeUIUnitCommandDetailPopup m_ComPopup = null;

        /// <summary>
        /// Detects taps anywhere, so that an open popup can be closed.
        /// </summary>
        private cTapChecker m_TapChecker;

        /// <summary>
        /// Set by a tap while the popup is open and consumed on the next frame to close it.
        /// </summary>
        private bool m_CloseRequest;

        // 侍コマンドリスト.
        private cMbUICommonSamuraiCommandList m_mbCommandList;
        // 群武将コマンドデータ.
        private cSamuraiCommand[] m_SamuraiCommand = new cSamuraiCommand[COM_COUNT];
        // アイコンボタン
        private cPrefabControllerCommonUICommandSkillButton[] m_CommandIcon = new cPrefabControllerCommonUICommandSkillButton[COM_COUNT];
        // ポップアップ表示中コマンド.
        private int m_ShowIndex = -1;

        #endregion
    }
}
