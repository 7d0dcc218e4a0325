/*
 * Shows a confirmation dialog listing up to three items, with a use count under each, and waits
 * for a yes or no answer. Create builds one thumbnail per item, loads and instantiates the dialog
 * prefab, parents the thumbnails into the slot objects that Awake looked up and hides unused
 * slots, then SetUp fills them and picks the message. execute shows the dialog and polls the m_Yes
 * and m_No flags that Update refreshes from the buttons. It stores the answer in m_Ok, hides the
 * dialog and releases the thumbnail atlases, and callers read OK once execute finishes.
 */
#pragma warning disable 067


using System.Collections;							// IEnumerator を使用するため必要.
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;									// cMbUIControl 系を利用.
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIRankUpReConfirmDlg : aPrefabController
	{
        #region enum
        #endregion enum

        #region public プロパティ/メソッド
        public cPrefabControllerHomeUIRankUpReConfirmDlg(aSceneController parentScene) : base(parentScene)
        {
        }

        public bool PressYes
        {
            get { return this.m_Yes; }
        }

        /// <summary>
        /// Counts the shared back input as a no, so backing out of the dialog declines.
        /// </summary>
        public bool PressNo
        {
            get { return this.m_No || this.BackButton; }
        }

        public bool OK
        {
            get { return this.m_Ok; }
        }

        // 素材やるか確認するダイアログ
        public IEnumerator Create(List<cItem> item, List<int> use_count)
        {
            // item and use_count are paired by index, and SetUp reads both up to the thumbnail
            // count, so use_count needs at least as many entries as item.
            this.m_FragList = item;
            this.m_FragUseCount = use_count;

            // One thumbnail per item, and this array's length drives every later loop; the slot
            // arrays hold ITEM_MAX (3) entries, so each item is matched to one of at most three
            // slots.
            this.m_FragThumb = new cPrefabControllerCommonItemThumb[this.m_FragList.Count];
            yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(this.ParentScene, this.m_FragThumb, eLayer.UI_Over, THUMB_SCALE));

            cResourceManager resourceManager = this.ParentScene.ResourceManager;

            // 画面のプレハブインスタンスを生成.
            cAssetBundle assetBundle = resourceManager.Load("UI/Home/UIRankUpReConfirmDlg");
            while (assetBundle.IsLoading == true)
            {
                yield return null;
            }
            resourceManager.InstantiatePrefabUI(assetBundle.Object, this, eLayer.UI_Over);
            assetBundle.Unload();

            // Each thumbnail is reparented under its slot's ThumbRoot and reset to zero offset and
            // unit scale, so it sits centered at the slot's own size.
            for(int i = 0; i < this.m_FragThumb.Length; ++i)
            {
                this.AddChildPrefabController(this.m_FragThumb[i]);
                this.m_FragThumb[i].Object.transform.parent = this.m_ThumbRoot[i].transform;
                this.m_FragThumb[i].Object.transform.localPosition = Vector3.zero;
                this.m_FragThumb[i].Object.transform.localScale = Vector3.one;
                CSTransform.SetSafeActive(this.m_ItemRoot[i], true);
            }

            // Slots past the item count are hidden; with two items, slot 2 is turned off and slots
            // 0 and 1 stay visible.
            for (int i = this.m_FragThumb.Length; i < ITEM_MAX; ++i)
            {
                CSTransform.SetSafeActive(this.m_ItemRoot[i], false);
            }

            // アイテム情報を設定.
            yield return cGameManager.StartCoroutine(this.SetUp());

        }

        public IEnumerator SetUp()
        {
            ArrayList corList = new ArrayList();
            for (int a = 0; a < this.m_FragThumb.Length; ++a)
            {
                this.m_FragThumb[a].setItem(this.m_FragList[a], eItemThumbType.Simple);
                this.m_FragThumb[a].setButtonMode(eBtnInputMode.NoInput);
                this.m_FragThumb[a].setDisableRarity();
                this.m_UseCount[a].text = this.m_FragUseCount[a].ToString();
                // Atlas loads are only pooled here and run together in the loop below, so every
                // thumbnail's atlas is loaded before the message text is chosen.
                cCoroutine.Pool(this.m_FragThumb[a].loadAtlas(), corList);
            }

            while (cCoroutine.Run(corList, 50))
            {
                yield return null;
            }

            // unique stays true only when every item's element is 0, and an empty list also keeps
            // it true; elements 0 and 0 pick the first text, while 0 and 2 stop at the second item
            // and pick HomeUIRankUpReConfirmText2.
            bool unique = true;
            for (int a = 0; a < this.m_FragThumb.Length; ++a)
            {
                if ((int)this.m_FragThumb[a].Item.SamuraiParts.Element != 0)
                {
                    unique = false;
                    break;
                }
            }

            string text = unique ? Text.Get("HomeUIRankUpReConfirmText") : Text.Get("HomeUIRankUpReConfirmText2");
            cUtility.searchIndexAndSetupComponent(this.m_Indexer, "DlgText", (UILabel label) => { label.text = text; });
        }

        public void RepositionItem()
        {
            for (int a = 0; a < this.m_FragThumb.Length; ++a)
            {
                this.m_FragThumb[a].Show();
            }
            // Thumbnails are shown first so the grid lays out the visible items.
            UIGrid grid = this.m_Indexer.getGameObject("Grid").GetComponent<UIGrid>();
            grid.Reposition();
        }

        public IEnumerator ReleaseThumb()
        {
            ArrayList corList = new ArrayList();
            foreach (cPrefabControllerCommonItemThumb thumb in this.m_FragThumb)
            {
                cCoroutine.Pool(thumb.releaseAtlas(), corList);
            }
            while (cCoroutine.Run(corList, 50))
            {
                yield return null;
            }
        }

        //! 実行.
        public IEnumerator execute()
        {
            // 初期化待ち.
            while (this.IsInitialize == false)
            {
                yield return null;
            }

            this.Show();
            SoundManager.PlaySE("se009");

            this.RepositionItem();

            // Waits for the show animation to end; Update ignores the buttons while IsPlaying is
            // true.
            while (this.IsPlaying == true)
            {
                yield return null;
            }

            this.m_Ok = false;

            // 入力を待つ.
            while (true)
            {
                // Yes is tested before No, so if both read as released in the same frame the
                // answer is yes.
                if (this.PressYes)
                {
                    this.m_Ok = true;
                    break;
                }
                else if (this.PressNo)
                {
                    this.m_Ok = false;
                    break;
                }
                yield return null;
            }

            this.Hide();
            SoundManager.PlaySE("se003");

            // Thumbnail atlases are released only after the hide animation ends, since the
            // thumbnails are still drawn during it.
            while (this.IsPlaying == true)
            {
                yield return null;
            }

            yield return cGameManager.StartCoroutine(this.ReleaseThumb());
        }
        #endregion public プロパティ/メソッド

        #region protected / private プロパティ/メソッド
        public override void Awake()
        {
            this.m_childHideOff = true;
            this.m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_YesButton = this.m_Indexer.getUIController<cMbUIControlButton>("YesButton");
            this.m_NoButton = this.m_Indexer.getUIController<cMbUIControlButton>("NoButton");

            // Looks up the fixed slots Item0 to Item2, ThumbRoot0 to ThumbRoot2 and LabelUse0 to
            // LabelUse2 that Create and SetUp index into.
            for (int a = 0; a < ITEM_MAX; ++a)
            {
                this.m_ItemRoot[a] = this.m_Indexer.getGameObject("Item" + a);
                this.m_ThumbRoot[a] = this.m_Indexer.getGameObject("ThumbRoot" + a);
                this.m_UseCount[a] = this.m_Indexer.getComponent<UILabel>("LabelUse" + a);
            }

            this.ShowInit();

        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            // m_Yes and m_No are refreshed only while the dialog is initialized and not animating;
            // otherwise they keep their last values.
            if (this.IsInitialize == false)
            {
                return;
            }
            if (this.IsPlaying == true)
            {
                return;
            }
            // A button counts as pressed in the frame its state is Release.
            this.m_Yes = (this.m_YesButton.State == eBtnState.Release);
            this.m_No = (this.m_NoButton.State == eBtnState.Release);
        }
        #endregion protected / private プロパティ/メソッド

        #region メンバ変数
        private cMbUIControlIndexer m_Indexer = null;
        private cMbUIControlButton m_YesButton = null;
        private const float THUMB_SCALE = 0.8f;
        private const int ITEM_MAX = 3;
        bool m_Yes;

        private cMbUIControlButton m_NoButton = null;
        bool m_No;


        bool m_Ok = false;

        private cPrefabControllerCommonItemThumb[] m_FragThumb;
        private List<cItem> m_FragList = new List<cItem>();
        private List<int> m_FragUseCount = new List<int>();
        #endregion

        private GameObject[] m_ItemRoot = new GameObject[ITEM_MAX];
        private GameObject[] m_ThumbRoot = new GameObject[ITEM_MAX];
        private UILabel[] m_UseCount = new UILabel[ITEM_MAX];

    }
}
