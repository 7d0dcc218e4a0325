/*
 * Runs the evolve-by-fusion screen. Load reads the target and old samurai from the growth-detail
 * scene's properties, then runs the pooled creation coroutines. Exec loops through a small phase
 * machine: Standby loads and runs the standby prefab; FusionConfirm shows a Yes/No dialog and, on
 * Yes, runs execFusion to perform the evolution. After the loop, a non-null m_OldSam sends the old
 * and new samurai and the material IDs to the evolution demo. Otherwise the screen moves to the
 * menu-chosen scene or back to HomeUnitGrowthDetail.
 */
using Samurai.App.Common;
using Samurai.App.Home;
using System.Collections;

namespace Samurai.App.Home
{
    /// <summary>
    /// 合成進化シーンコントローラークラス
    /// </summary>
    public class cSceneControllerHomeFusionEvolve : aSceneController
    {
        /// <summary>
        /// Exec starts at Standby and moves only between Standby, FusionConfirm and Exit. None and
        /// Init are never assigned in this file.
        /// </summary>
        private enum ePhase : int
        {
            None = 0,
            Init,
            Standby,//確認
            FusionConfirm,//合成確認
            Exit
        }

        cSynthUtil m_SynthUtil;
        ePhase m_Phase;

        cPrefabControllerHomeUIFusionBase m_Base;
        cPrefabControllerHomeUIFusionEvolveStandby m_Standby;
        cPrefabControllerHomeUIFusionEvolveConfirmDlg m_Confirm;

        /// <summary>
        /// Also serves as the demo flag. If still non-null after the loop, the evolution demo
        /// plays; backing out of Standby or pressing exit early clears it.
        /// </summary>
        public cSamurai m_OldSam;
        public cSamurai m_NewSam;

        public cSamurai m_Target;           // 素材によって強化されるサムライ
        public int m_Cost;                  // 消費Gold
        public uint[] m_Materials;         // 素材選択情報

        /// <summary>
        /// Holds one entry per slot of m_Materials, with None for empty slots (serial 0).
        /// </summary>
        eSamurai[] m_MatSamIDs;            //演出用素材サムライID

        string m_next_scene = string.Empty;

        public cSceneControllerHomeFusionEvolve() : base()
        {

        }


        public override void Awake()
        {
            base.Awake();
        }

        public override void Update()
        {
            if (ExecWait)
            {
                // The menu button is checked every frame in Update once ExecWait is true.
                if (BtnMenu)
                {
                    GenericUI.ShowGenericMenu();
                }

                base.Update();
            }
        }

        public override IEnumerator Load()
        {
            GenericUI.ShowLoading(true);

            m_Target = cSceneControllerHomeUnitGrowthDetail.Prop.TargetSamurai;
            m_OldSam = cSceneControllerHomeUnitGrowthDetail.Prop.OldSamurai;

            // Each creation coroutine is pooled into this list. cCoroutine.Run is called once per
            // frame until it returns false.
            ArrayList lCorList = new ArrayList();

            /// 読み込み待ち生成
            cCoroutine.Pool(cCoroutine.IsLoadWait(this), lCorList, false);

            /// UI_ベース
            m_Base = new cPrefabControllerHomeUIFusionBase(this);
            cCoroutine.Pool(m_Base.Create(cPrefabControllerHomeUIFusionBase.eMode.Evolve), lCorList, false);

            //NOTE : 汎用メニュー生成処理の追加
            if (GenericUI.IsNotExistGenericMenu)
            {
                cCoroutine.Pool(GenericUI.LoadGenericMenu(), lCorList, false);
            }

            // 登録したので読み込み処理開始
            while (cCoroutine.Run(lCorList, 50)) { yield return null; }


            GenericUI.ShowLoading(false);

            LoadEnd();
        }

        public override IEnumerator Exec()
        {
            m_Materials = null;
            m_SynthUtil = new cSynthUtil(ParamManager);
            m_Phase = ePhase.Standby;

            // Waits until m_Base exists, ExecWait is true and m_Base is initialized before showing
            // it.
            while (m_Base == null) { yield return null; }
            while (ExecWait == false) { yield return null; }
            while (m_Base.IsInitialize == false) { yield return null; }

            m_Base.Show(0f);

            while (m_Phase != ePhase.Exit)
            {
                switch (m_Phase)
                {
                    case ePhase.Standby:
                        // Each Standby pass creates the standby controller, runs it and destroys
                        // it, so a return from FusionConfirm builds a fresh one.
                        if (m_Standby == null)
                        {
                            m_Standby = new cPrefabControllerHomeUIFusionEvolveStandby(this);

                            // プレハブ生成
                            cResourceManager rm = this.ResourceManager;
                            // Waits for the prefab bundle to load, instantiates it onto the UI
                            // layer with the controller, then unloads the bundle with false.
                            cAssetBundle ab = rm.Load("UI/Home/UIFusionEvolveStandby", false);
                            while (ab.IsLoading) { yield return null; }
                            rm.InstantiatePrefabUI(ab.Object, m_Standby, eLayer.UI, string.Empty);
                            ab.Unload(false);

                            yield return cGameManager.StartCoroutine(m_Standby.Execute());

                            // DoFusion moves on to the confirmation. Otherwise the screen exits,
                            // and clearing m_OldSam skips the demo.
                            if (m_Standby.DoFusion)
                            {
                                m_Phase = ePhase.FusionConfirm;
                            }
                            else
                            {
                                m_Phase = ePhase.Exit;
                                m_OldSam = null;
                            }

                            m_Standby.Destroy(true);
                            m_Standby = null;
                        }
                        break;
                    case ePhase.FusionConfirm:

                        m_Confirm = new cPrefabControllerHomeUIFusionEvolveConfirmDlg(this);
                        yield return cGameManager.StartCoroutine(m_Confirm.Create());

                        while (!m_Confirm.IsInitialize) { yield return null; }
                        yield return cGameManager.StartCoroutine(m_Confirm.SetUp(m_Target));

                        SoundManager.PlaySE("se009");
                        m_Confirm.Show(0f);
                        m_Confirm.RepositionItem();
                        GenericUI.FadeIn(0f);

                        bool chkYes = false;
                        // Polls once per frame. Because PressYes is assigned inside the condition,
                        // chkYes is true only when Yes ended the loop; pressing No leaves it
                        // false.
                        while (!(chkYes = m_Confirm.PressYes) && !m_Confirm.PressNo)
                            yield return null;
                        
                        yield return cGameManager.StartCoroutine(m_Confirm.ReleaseThumb());

                        GenericUI.FadeOut(0f);

                        if (chkYes)
                        {
                            yield return cGameManager.StartCoroutine(execFusion());
                            // A null m_NewSam means no evolved samurai was returned, so the screen
                            // goes back to Standby. Otherwise it exits with m_OldSam kept, which
                            // triggers the demo.
                            if (m_NewSam == null)
                            {
                                m_Phase = ePhase.Standby;
                            }
                            else
                            {
                                m_Phase = ePhase.Exit;
                            }
                        }
                        else
                        {
                            m_Phase = ePhase.Standby;
                            
                        }

                        m_Confirm.Destroy(true);
                        m_Confirm = null;

                        break;


                }
                // Checked after each phase step, and only when the generic menu is closed. Leaving
                // before reaching Exit clears m_OldSam, so no demo plays.
                if (BtnExit == true && GenericUI.IsGenericMenuShow == false)
                {
                    //戻る
                    if (m_Phase != ePhase.Exit)
                    {
                        m_OldSam = null;
                    }
                    break;
                }

                yield return null;
            }


            m_Base.Hide(0f);
            m_Base.Destroy(true);

            // The demo path returns before the scene change below. RequestDemo names
            // HomeUnitGrowthDetail as the scene to return to.
            if (m_OldSam != null)
            {
                this.RequestDemo();
                yield break;
            }

            // m_next_scene is filled by CheckMenu when the generic menu has chosen a scene.
            if (m_next_scene != string.Empty)
            {
                SceneManager.NextScene(m_next_scene);
            }
            else
            {
                SceneManager.NextScene("HomeUnitGrowthDetail");
            }
        }

        protected override bool IsFirstShowWait()
        {
            return false;
        }

        protected override bool IsLastHideWait()
        {
            return false;
        }


        public bool BtnExit
        {
            get
            {
                return m_Base.BtnExit;
            }
        }

        public bool BtnMenu
        {
            get
            {
                return m_Base.BtnMenu;
            }
        }

        /// <summary>
        /// シンセシスユーティリティ
        /// </summary>
        public cSynthUtil SynthUtil
        {
            get
            {
                return m_SynthUtil;
            }
        }


        IEnumerator execFusion()
        {
            m_NewSam = null;

            // Maps material serials to samurai IDs for the demo. For example, {101, 0, 205}
            // becomes {ID of 101, None, ID of 205}.
            m_MatSamIDs = new eSamurai[m_Materials.Length];
            for (int i = 0; i < m_Materials.Length; i++)
            {
                m_MatSamIDs[i] = eSamurai.None;
                uint serial = m_Materials[i];
                if (serial == 0)
                {
                    continue;
                }
                // 強化可能サムライ抽出
                cSamurai sam = ParamManager.Player.findSamurai(serial);
                m_MatSamIDs[i] = sam.ID;
            }

            // 合成（進化）実行
            yield return cGameManager.StartCoroutine(m_SynthUtil.synthEvolution(m_Target, m_Materials, m_Cost));

            // 合成した能力強化されたサムライを取得
            m_NewSam = m_SynthUtil.getSynthSamurai();
        }

        /// <summary>
        /// Returns true once a scene name is cached. The first non-empty name from GenericUI is
        /// kept, and later calls do not query it again.
        /// </summary>
        public bool CheckMenu()
        {
            if (m_next_scene != string.Empty)
            {
                return true;
            }

            m_next_scene = GenericUI.GetNextSceneName();
            if (m_next_scene != string.Empty)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// リクエスト演出
        /// </summary>
        private void RequestDemo()
        {
            GalnovoDemoDataPool.SamuraiRarityup_PreParam = m_OldSam;
            GalnovoDemoDataPool.SamuraiRarityup_NewParam = m_NewSam;

            // Counts the non-None material entries to size the demo's material array.
            int cnt = 0;
            for (int i = 0; i < m_MatSamIDs.Length; ++i)
            {
                if (m_MatSamIDs[i] == eSamurai.None)
                {
                    continue;
                }
                if (m_MatSamIDs[i] == eSamurai.None)
                {
                    continue;
                }
                ++cnt;
            }
            GalnovoDemoDataPool.SamuraiRarityup_Materials = new eSamurai[cnt];
            for (int i = 0; i < cnt; ++i)
            {
                if (m_MatSamIDs[i] != eSamurai.None)
                {
                    GalnovoDemoDataPool.SamuraiRarityup_Materials[i] = m_MatSamIDs[i];
                }
                else
                {
                    GalnovoDemoDataPool.SamuraiRarityup_Materials[i] = eSamurai.None;
                }
            }

            // Opens the evolution demo scene, which returns to HomeUnitGrowthDetail.
            SceneManager.NextDemoScene(
                "Evolution_unit",
                "Evolution_unit",
                "HomeUnitGrowthDetail"
            );
        }
    }
}
