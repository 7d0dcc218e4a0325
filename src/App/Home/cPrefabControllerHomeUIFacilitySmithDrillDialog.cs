/*
 * Shows a yes/no dialog listing the materials needed to drill a given id. Execute runs SetUp,
 * which resets both buttons and builds one thumbnail per material from the smith data's drill
 * parameters, then shows the dialog, lays out the grid and waits until either button reports a
 * release. The caller then checks PressYes or PressNo and calls EndHide, which hides the dialog,
 * waits for the hide to finish and releases the thumbnails' atlases. The smith data is taken once
 * in Awake.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Samurai.App.Common;
using Samurai.Network;
using Samurai.UI;

namespace Samurai.App.Home
{
    //--------------------------------------------------
    // 鍛冶屋 掘り出し確認ダイアログ
    //--------------------------------------------------
    public class cPrefabControllerHomeUIFacilitySmithDrillDialog : aPrefabController
    {
        #region 初期設定
        private const int MATERIALS_MAX = 6;

        private const float THUMB_SCALE = 0.6f;

        /// <summary> UIパーツ </summary>
        private cMbUIControlIndexer m_Indexer;
        /// <summary> はい </summary>
        private cMbUIControlButton m_YesButton;
        /// <summary> いいえ</summary>
        private cMbUIControlButton m_NoButton;

        private cFacilitySmith m_Smith; 

        /// <summary>
        /// Rebuilt by each SetMaterials call with one entry per material; RepositionItem and
        /// ReleaseThumb iterate it, so SetMaterials must have run first.
        /// </summary>
        private cPrefabControllerCommonItemThumb[] m_MaterialIcon;

        // コンストラクタ
        public cPrefabControllerHomeUIFacilitySmithDrillDialog(aSceneController parentScene)
            : base(parentScene)
        {
        }

        //--------------------------------------------------
        // プレハブ生成メソッド.
        //--------------------------------------------------
        public IEnumerator Create()
        {
            cResourceManager resourceManager = ParentScene.ResourceManager;

            cAssetBundle assetBundle = resourceManager.Load("UI/Home/UIFacilitySmithDrillDialog", false);

            while (assetBundle.IsLoading == true)
            {
                yield return null;
            }

            resourceManager.InstantiatePrefabUI(assetBundle.Object, this, eLayer.UI);

            assetBundle.Unload(false);
        }

        //-----------------------------------------------
        /// <summary> Idから選択可能なアイテムをセットアップ </summary>
        /// <param name="id"> 武器ID </param>
        //-----------------------------------------------
        public IEnumerator SetUp(uint id)
        {
            // Execute's wait loop reads button states directly, so both are reset before a new
            // run.
            m_YesButton.Reset();
            m_NoButton.Reset();

            yield return SetMaterials(id);
        }

        //-----------------------------------------------
        /// <summary> 必要素材  </summary>
        /// <param name="id"> 素材 </param>
        //-----------------------------------------------
        private IEnumerator SetMaterials(uint id)
        {
            cDrillParam param = m_Smith.GetDrillParam(id);

            // The material count sets the array length: a drill needing 3 materials gets 3
            // thumbnails.
            m_MaterialIcon = new cPrefabControllerCommonItemThumb[param.MaterialItems.Length];
            yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, m_MaterialIcon, eLayer.UI, THUMB_SCALE, 0, true));

            // アタッチしているグリッドの下にあるもの全てを削除する
            GameObject grid = m_Indexer.getGameObject("Grid");
            // Children left under the grid by an earlier run are destroyed before new icons are
            // parented there.
            foreach(Transform t in grid.transform)
            {
                UnityEngine.Object.Destroy(t.gameObject);
            }

            for (int i = 0; i < param.MaterialItems.Length; i++)
            {
                // Each icon shows one material in simple form, takes no input, shows the required
                // count bottom right and has rarity display off; it is parented to the grid at
                // zero position and unit scale, and its atlas load is awaited before the next
                // icon.
                m_MaterialIcon[i].Show(0);
                cItem item = new cItem((eItemCategory)param.MaterialItems[i].Category, param.MaterialItems[i].ID);
                m_MaterialIcon[i].setItem(item, eItemThumbType.Simple);
                m_MaterialIcon[i].setButtonMode( eBtnInputMode.NoInput );
                m_MaterialIcon[i].setStock(true, (int)param.MaterialItems[i].Count, cPrefabControllerCommonItemThumb.StockPosition.BottomRight);
                m_MaterialIcon[i].setDisableRarity();
                AddChildPrefabController(m_MaterialIcon[i]);
                m_MaterialIcon[i].Object.transform.parent = grid.transform;
                m_MaterialIcon[i].Object.transform.localPosition = Vector3.zero;
                m_MaterialIcon[i].Object.transform.localScale = Vector3.one;
                if (item != null)
                    yield return m_MaterialIcon[i].loadAtlas();
            }
        }

        //-----------------------------------------------
        /// <summary>アイテムを描写、修正する</summary>
        //-----------------------------------------------
        public void RepositionItem()
        {
            // All icons are shown, then UIGrid.Reposition lays them out.
            foreach(cPrefabControllerCommonItemThumb thumb in m_MaterialIcon)
            {
                thumb.Show(0);
            }
            GameObject grid = m_Indexer.getGameObject("Grid");
            grid.GetComponent<UIGrid>().Reposition();
        }

        //-----------------------------------------------
        /// <summary> テクスチャの解放が終わるまで待つ </summary>
        //-----------------------------------------------
        public IEnumerator ReleaseThumb()
        {
            ArrayList corList = new ArrayList();
            foreach(cPrefabControllerCommonItemThumb thumb in m_MaterialIcon)
            {
                // Every icon's atlas release is pooled, and the pool is run each frame until
                // cCoroutine.Run reports nothing left.
                cCoroutine.Pool(thumb.releaseAtlas(), corList, false);
            }

            while (cCoroutine.Run(corList, 50))
            {
                yield return null;
            }
        }

        //-----------------------------------------------
        /// <summary> はいを押した </summary>
        //-----------------------------------------------
        public bool PressYes()
        {
            // Read live from the button state rather than sampled in Update.
            return m_YesButton.State == eBtnState.Release;
        }

        //-----------------------------------------------
        /// <summary> いいえを押した</summary>
        //-----------------------------------------------
        public bool PressNo()
        {
            // The base class's BackButton counts as a no.
            return m_NoButton.State == eBtnState.Release || this.BackButton;
        }

        public IEnumerator Execute(uint id)
        {
            yield return SetUp(id);

            Show();
            RepositionItem();
            // Ends as soon as either answer is seen without saying which; the caller checks
            // PressYes and PressNo.
            while (!PressNo() && !PressYes())
            {
                yield return null;
            }
        }

        public IEnumerator EndHide()
        {
            Hide();
            // Atlases are released only after the hide has finished playing.
            while (IsPlaying)
            {
                yield return null;
            }
            yield return ReleaseThumb();
        }

        //--------------------------------------------------
        // 生成.
        //--------------------------------------------------
        public override void Awake()
        {
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

            // Buttons come from the indexer's UI controller lookup by tag.
            m_YesButton = m_Indexer.getUIController<cMbUIControlButton>("YesButton");
            m_NoButton = m_Indexer.getUIController<cMbUIControlButton>("NoButton");

            m_Smith = GameManager.ParamManager.Smith;

            ShowInit();
        }

        //--------------------------------------------------
        // 初期化.
        //--------------------------------------------------
        public override void Start()
        {
            InitializeEnd();
        }

        //--------------------------------------------------
        // 毎フレーム処理.
        //--------------------------------------------------
        public override void Update()
        {
            // イニシャライズ待ち.
            if (!IsInitialize)
                return;

            // プレイ中.
            if (IsPlaying)
                return;
        }
        #endregion
    }
}
