/*
 * Runs the header shared by the smith screens. Awake caches the Menu, Back and Town buttons and
 * the two title objects from the indexer, and Update samples the buttons once per frame into flags
 * that callers read. SetTitle switches between the top title and a subtitle sprite chosen from the
 * smith phase, and ShowTownButton fades the town button's root in or out. Update skips sampling
 * until initialization ends and while the controller is playing, so the flags keep their last
 * values during those frames.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Home
{
    //--------------------------------------------------
    // 鍛冶屋 共通コントローラ.
    // プレハブ名とクラス名を同じにしてください.
    //--------------------------------------------------
    public class cPrefabControllerHomeUIFacilitySmithCommon : aPrefabController
    {
        /// <summary>
        /// Indexes TBL and m_Obj in step; 0 is a placeholder and Max sizes m_Obj, so each new value
        /// needs its tag at the same index in TBL.
        /// </summary>
        private enum eObj
        {
            None = 0,

            BtnMenu,
            BtnBack,
            BtnTown,
            TownButtonRoot,
            TopTitle,
            SubTitle,

            Max,
        };

        // cMbUIControlIndexerはUIの参照に関するタグを集めており、それを解析して
        // UIに関する参照を取得するクラスです。
        private cMbUIControlIndexer m_Indexer;

        // ボタン操作の簡易クラス。
        private cMbUIControlButton	m_ReturnButton;
        private bool				m_pressReturn;

        private cMbUIControlButton	m_MenuButton;
        private bool                m_pressMenu;

        private cMbUISimpleFade     m_TownButtonFade;
        private cMbUIControlButton  m_TownButton;
        private bool m_pressTown;

        private string[] TBL =
        {
            null,

            "Menu",
            "Back",
            "Town",
            "TownButtonRoot",
            "TopTitle",
            "SubTitle",
        };
        private GameObject[] m_Obj = new GameObject[(int)eObj.Max];

        // コンストラクタ
        public cPrefabControllerHomeUIFacilitySmithCommon(aSceneController parentScene)
            : base(parentScene)
        {
        }

		//--------------------------------------------------
		// リターンボタンが押された瞬間.
		//--------------------------------------------------
        public bool PressReturn
        {
            // Also true when the base class's BackButton reports, so both inputs lead to the same
            // return handling.
            get { return m_pressReturn || this.BackButton; }
        }

		//--------------------------------------------------
		// メニューボタンが押された瞬間.
		//--------------------------------------------------
        public bool PressMenu
        {
            get { return m_pressMenu; }
        }

        public bool PressTown
        {
            get { return m_pressTown; }
        }

        //--------------------------------------------------
        // プレハブ生成メソッド.
        //--------------------------------------------------
        public IEnumerator Create()
        {
            cResourceManager resourceManager = ParentScene.ResourceManager;

            cAssetBundle assetBundle = resourceManager.Load("UI/Home/UIFacilitySmithCommon", false);

            while (assetBundle.IsLoading == true)
            {
                yield return null;
            }

            resourceManager.InstantiatePrefabUI(assetBundle.Object, this, eLayer.UI);

            assetBundle.Unload(false);
        }

        /// <summary>
        /// Composite phases pick the upgrade sprite, evolution phases the evolve sprite and
        /// DrillingStandby the drilling sprite; any other phase shows the top title, and the
        /// subtitle sprite name is set to empty.
        /// </summary>
        public void SetTitle( eHomeSmithPhase phase )
        {
            string subTitleName = string.Empty;
            bool isTopTitle = false;

            switch (phase)
            {
                case eHomeSmithPhase.CompositeBaseSelect:
                case eHomeSmithPhase.CompositeMaterialsSelect:
				case eHomeSmithPhase.CompositeBaseChange:
                case eHomeSmithPhase.CompositeConfirmation:
                    subTitleName = "tw_title_upgrade";
                    break;
                case eHomeSmithPhase.EvolutionBaseSelect:
                case eHomeSmithPhase.EvolutionStandBy:
                case eHomeSmithPhase.EvolutionBaseChange:
                    subTitleName = "tw_title_evolve";
                break;
                case eHomeSmithPhase.DrillingStandby:
                    subTitleName = "tw_title_drilling";
                break;


                default :
                    isTopTitle = true;
                break;
            }

            // サブを or 反転させて表示.
            CSTransform.SetSafeActive(m_Obj[(int)eObj.TopTitle], isTopTitle);
            CSTransform.SetSafeActive(m_Obj[(int)eObj.SubTitle], !isTopTitle);

            // Looked up by the same tag as TBL's SubTitle entry and updated even when the subtitle
            // is hidden.
            cUtility.searchIndexAndSetupComponent(m_Indexer, "SubTitle", (UISprite spr) =>
            {
                spr.spriteName = subTitleName;
            });
        }

        public void ShowTownButton(bool is_show)
        {
            if (is_show)
            {
                m_TownButtonFade.Show();
            }
            else
            {
                m_TownButtonFade.Hide();
            }
        }

        //--------------------------------------------------
        // 生成.
        //--------------------------------------------------
        public override void Awake()
        {
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

            // Starts at 1 because index 0 is the placeholder.
            for (int i = 1; i < (int)eObj.Max; ++i)
            {
                m_Obj[i] = m_Indexer.getGameObject(TBL[i]);
            }

            m_ReturnButton = CSTransform.GetSafeComponent<cMbUIControlButton>(m_Obj[(int)eObj.BtnBack]);
            m_MenuButton = CSTransform.GetSafeComponent<cMbUIControlButton>(m_Obj[(int)eObj.BtnMenu]);
            m_TownButton = CSTransform.GetSafeComponent<cMbUIControlButton>(m_Obj[(int)eObj.BtnTown]);
            // The fade component sits on the town button's root object, not on the button itself.
            m_TownButtonFade = CSTransform.GetSafeComponent<cMbUISimpleFade>(m_Obj[(int)eObj.TownButtonRoot]);
            ShowInit();
        }

        //--------------------------------------------------
        // 初期化
        //--------------------------------------------------
        public override void Start()
        {
            InitializeEnd();
        }

        //--------------------------------------------------
        // 毎フレーム更新
        //--------------------------------------------------
        public override void Update()
        {
            // イニシャライズ待ち.
            if (!IsInitialize)
                return;

            // プレイ中.
            if (IsPlaying)
                return;

			// Each flag is true only on a frame its button reports Release and clears on the next
			// sampled frame, unlike a latch.
			m_pressReturn = m_ReturnButton.State == eBtnState.Release;
            m_pressMenu = m_MenuButton.State == eBtnState.Release;
            m_pressTown = m_TownButton.State == eBtnState.Release;
        }
    }
}
