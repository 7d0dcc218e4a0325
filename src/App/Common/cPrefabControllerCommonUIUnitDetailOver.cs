/*
 * Builds the overlay part of the unit detail screen on the UI_Over layer and hands its parts to
 * callers. Those parts are the element and rarity grids, a horizontal swipe, the catalog number
 * label, the rarity buttons and display, and a page scroll. Create loads and instantiates the
 * prefab. Awake then runs initObj, which looks the parts up by name and applies the detail mode
 * passed to the constructor. The mode only controls which sections are visible; the properties
 * hand the parts out for filling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.UICommon;

namespace Samurai.App.Common {
    /// <summary>
    /// スワイプが出来る評価タブ.
    /// </summary>
    public class cPrefabControllerCommonUIUnitDetailOver : aPrefabController {

        const float CatalogNoPosY_Enemy = 80f;
        const float CatalogNoPosY_Weapon = 10f;
        /// <summary>
        /// ステータスに使用するグリッド
        /// </summary>
        private UIGrid m_ElementGrid;
        /// <summary>
        /// 表示するレアリティ用グリッド
        /// </summary>
        private UIGrid m_RareGrid;
        /// <summary>
        /// 水平用のスワイプコントローラ
        /// </summary>
        private cMbUIControlSwipe m_SwipeHorizontal;
        /// <summary>
        /// 図鑑番号表示領域オブジェクト
        /// </summary>
        /// <remarks>
        /// 非表示の切り替え用として使用
        /// </remarks>
        private GameObject m_CatalogNoObj;
        /// <summary>
        /// 図鑑番号表示ラベル
        /// </summary>
        private UILabel m_CatalogNo;
        /// <summary>
        /// レアリティ表示領域オブジェクト
        /// </summary>
        /// <remarks>
        /// 非表示の切り替え用として使用
        /// </remarks>
        private GameObject m_RarityObj;
        /// <summary>
        /// レアリティUPボタン
        /// </summary>
        private cMbUIControlButton m_RarityUpBtn;
        /// <summary>
        /// レアリティDOWNボタン
        /// </summary>
        private cMbUIControlButton m_RarityDownBtn;
        /// <summary>
        /// 武器画像のレアリティ表示コンポーネント
        /// </summary>
        private cMbUICommonRarity m_mbRarity;
        /// <summary>
        /// 図鑑番号、レアリティのタイトル
        /// </summary>
        /// <remarks>
        /// レアリティ表示のため非表示の切り替え用として使用
        /// </remarks>
        private GameObject m_CatalogTitle;
        /// <summary>
        /// The page scroll component, handed out through PageScroll.
        /// </summary>
        private cMbUIPageScroll m_mbPageScroll;

        /// <summary>
        /// 詳細画面のモード
        /// </summary>
        private Detail.eDetailMode m_DetailMode;


        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public cPrefabControllerCommonUIUnitDetailOver(aSceneController parentScene, Detail.eDetailMode mode) : base (parentScene) {
            // Stored here and applied only once the prefab exists, in initObj.
            m_DetailMode = mode;
        }

        //------------------------------------------------------------
        // 生成と破棄.
        public override void Awake() {
            this.initObj();

            // 基本データ表示
            this.ShowInit();
        }

        /// <summary>
        /// Every part is fetched by its name in the indexer. The properties below return these
        /// fields as found here, so they are null until Awake has run.
        /// </summary>
        private void initObj() {
            var indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_ElementGrid = indexer.getComponent<UIGrid>("ElementGrid");
            m_RareGrid = indexer.getComponent<UIGrid>("RareGrid");
            m_SwipeHorizontal = indexer.getComponent<cMbUIControlSwipe>("Swipe2");

            m_CatalogNo = indexer.getComponent<UILabel>("CatalogNoLabel");
            m_CatalogNoObj = indexer.getGameObject("CatalogNoRoot");

            m_RarityObj = indexer.getGameObject("RarityRoot");
            m_RarityUpBtn = indexer.getComponent<cMbUIControlButton>("RarityUpButton");
            m_RarityDownBtn = indexer.getComponent<cMbUIControlButton>("RarityDownButton");
            m_mbRarity = indexer.getComponent<cMbUICommonRarity>("mbRarity");

            m_CatalogTitle = indexer.getGameObject("CatalogTitle");

            m_mbPageScroll = indexer.getComponent<cMbUIPageScroll>("mbPageScroll");

            // The mode is applied last because it switches objects fetched just above.
            this.setDetailMode(m_DetailMode);
        }

        //--------------------------------------------------
        // その他

        private void setDetailMode(Detail.eDetailMode detailMode) {
            // Rarity is shown only for the two weapon catalog modes, and the title and catalog
            // number are hidden only for MaterialSamurai. For example, StatusCatalogWeapon shows
            // all three sections, MaterialSamurai hides all three, and any other mode shows the
            // title and number without rarity.
            bool bShow = (detailMode == Detail.eDetailMode.StatusCatalogWeapon) ||
                         (detailMode == Detail.eDetailMode.StatusCatalogKunoichiWeapon);
            bool bShowCatalog = (detailMode != Detail.eDetailMode.MaterialSamurai);

            //武器のレアリティ部分を表示
            this.m_RarityObj.SetSafeActive(bShow);
            //タイトル部分を表示
            this.m_CatalogTitle.SetSafeActive(bShowCatalog);
            //図鑑ナンバー部分を表示
            this.m_CatalogNoObj.SetSafeActive(bShowCatalog);
        }

        /// <summary>
        /// Start.
        /// </summary>
        public override void Start() {
            // 初期化完了通知.
            this.InitializeEnd();
        }

        /// <summary>
        /// Update.
        /// </summary>
        public override void Update() {
            //----------------------------------------------------------
            // 初期化終了待ち.
            if(this.IsInitialize == false) {
                return;
            }

            // ダイアログ遷移中は抜ける.
            if(this.IsPlaying == true) {
                return;
            }
        }

        /// <summary>
        /// Lets callers override the title visibility set by the mode. Before Awake the field is
        /// null and the call does nothing.
        /// </summary>
        public void SetCatalogTitle(bool show) {
            if ((m_CatalogTitle != null)) {
                this.m_CatalogTitle.SetSafeActive(show);
            }
        }

        /// <summary>
        /// このインスタンスの作成
        /// </summary>
        public System.Collections.IEnumerator Create() {

            //----------------------------------------------------------
            // AssetBundleの登録.
            cResourceManager rm = this.ParentScene.ResourceManager;
            //----------------------------------------------------------
            // インスタンスの生成
            cAssetBundle instanceAB = null;
            instanceAB = rm.Load("UI/Common/UIUnitDetailOver");
            while (instanceAB.IsLoading) {
                yield return null;
            }
            // The instance goes on the UI_Over layer, while the 2D picture goes on the UI layer.
            rm.InstantiatePrefabUI(instanceAB.Object, this, eLayer.UI_Over);

            // 生成したらもうAssetBundleはアンロードしていい.
            instanceAB.Unload(false);
        }

        public override void OnDestroy() {
            
        }

        /// <summary>
        /// スワイプ横
        /// </summary>
        public cMbUIControlSwipe SwipeHorizontal {
            get {
                return m_SwipeHorizontal;
            }
        }
        /// <summary>
        /// 図鑑No
        /// </summary>
        public UILabel CatalogNo {
            get {
                return m_CatalogNo;
            }
        }



        /// <summary>
        /// レアリティ用グリッド
        /// </summary>
        public UIGrid RareGrid {
            get {
                return m_RareGrid;
            }
        }

        /// <summary>
        /// レアリティアップボタン
        /// </summary>
        public cMbUIControlButton RarityUpBtn {
            // The rarity buttons are only handed out; this class attaches no handlers to them, so
            // reacting to presses is up to the caller.
            get {
                return m_RarityUpBtn;
            }
        }

        /// <summary>
        /// レアリティダウンボタン
        /// </summary>
        public cMbUIControlButton RarityDownBtn {
            get {
                return m_RarityDownBtn;
            }
        }
        /// <summary>
        /// 侍レアリティ表示
        /// </summary>
        public cMbUICommonRarity Rarity {
            get {
                return m_mbRarity;
            }
        }


        /// <summary>
        /// The grid fetched as ElementGrid. This class only hands it out and adds nothing to it.
        /// </summary>
        public UIGrid ElementGrid {
            get {
                return m_ElementGrid;
            }
        }

        /// <summary>
        /// ページスクロールコンポーネント
        /// </summary>
        /// <value>The page scroll.</value>
        public cMbUIPageScroll PageScroll {
            get {
                return m_mbPageScroll;
            }
        }
    }
}
