/*
 * Runs a Yes/No confirmation dialog that shows up to SELECT_MAX material thumbnails. Create builds
 * the thumbnail controllers first, then the dialog prefab, and moves the thumbnails under its Grid
 * object. SetUp stores the material list, assigns the items and picks the message text.
 * RepositionItem shows or hides thumbnails and lays out the grid. ReleaseThumb frees the atlases.
 * SetUp should come before RepositionItem and ReleaseThumb, because both use the stored list's
 * count. Update turns the button releases into the PressYes and PressNo flags.
 */
namespace Samurai.App.Home
{
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using Samurai.App.Common;

    /// <summary>
    /// 給金アイテム合成2回目確認ダイアログ
    /// </summary>
    public class cPrefabControllerHomeUIFacilitySmithDrillingDialog : aPrefabController
    {
        /// <summary>
        /// 素材数 表示上限
        /// </summary>
        private const int SELECT_MAX = 10;

        /// <summary>
        /// 素材サムネイルスケール
        /// </summary>
        private const float MATERIALTHUMB_SCALE = 0.8f;

        /// <summary>
        /// m_Indexer
        /// </summary>
        private Samurai.UI.cMbUIControlIndexer m_Indexer;

        /// <summary>
        /// Yesボタン
        /// </summary>
        private Samurai.UI.cMbUIControlButton m_YesButton;

        /// <summary>
        /// Yesボタンが押されたかのフラグ
        /// </summary>
        private bool m_Yes;

        /// <summary>
        /// Noボタン
        /// </summary>
        private Samurai.UI.cMbUIControlButton m_NoButton;

        /// <summary>
        /// Noボタンが押されたかのフラグ
        /// </summary>
        private bool m_No;

        /// <summary>
        /// m_MaterialList
        /// </summary>
        private List<cItem> m_MaterialList = new List<cItem>();

        /// <summary>
        /// リッチ素材サムネイル
        /// </summary>
        private cPrefabControllerCommonItemThumb[] m_MaterialThumb = new cPrefabControllerCommonItemThumb[SELECT_MAX];

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentScene">親シーン</param>
        public cPrefabControllerHomeUIFacilitySmithDrillingDialog(aSceneController parentScene) : base(parentScene)
        {
        }

        /// <summary>
        /// コルーチン生成
        /// </summary>
        /// <returns>enumerator</returns>
        public IEnumerator Create()
        {
            // 素材サムネイル
            yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, this.m_MaterialThumb, eLayer.UI, MATERIALTHUMB_SCALE));

            // リソース取得
            cResourceManager rm = ParentScene.ResourceManager;
            // The thumbnail controllers have already been created at this point. Only the dialog
            // itself still needs loading.
            cAssetBundle ab = rm.Load("UI/Home/UIFacilitySmithDrillingDialog", false);

            // ロード 待ち
            while (ab.IsLoading)
            {
                yield return null;
            }

            // プレハブ生成
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);

            // アセットバンドルを解放
            ab.Unload(false);

            // サムネが入るGridを取得
            GameObject grid = this.m_Indexer.getGameObject("Grid");

            // サムネ数分
            for (int i = 0; i < SELECT_MAX; ++i)
            {
                // 子プレハブ追加
                AddChildPrefabController(this.m_MaterialThumb[i]);

                // m_Indexer is assigned in Awake, so the Grid lookup above depends on the
                // instantiation step having run Awake first. Every thumbnail is moved under the
                // grid, including any that will stay hidden.
                m_MaterialThumb[i].Object.transform.parent = grid.transform;
            }
        }

        /// <summary>
        /// 各種初期化
        /// </summary>
        /// <param name="w_List">素材リスト</param>
        public void SetUp(List<cItem> w_List)
        {
            // 素材リストを登録
            this.m_MaterialList = w_List;

            // Items are assigned before the rarity check. The check reads only the list and does
            // not depend on SetItem.
            SetItem();

            // Becomes true if any material is rare at Level3 or above. For example, with rarities
            // Level1 and Level3, the rare message is used.
            bool rare = false;
            for (int a = 0; a < this.m_MaterialList.Count; ++a)
            {
                if (this.m_MaterialList[a].Rare >= eRare.Level3)
                {
                    rare = true;
                }
            }

            // The callback runs only if the indexer lookup finds the label. The lambda captures
            // rare as computed above.
            cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "DlgText",
                (UILabel text) =>
                {
                    if(rare)
                    {
                        text.text = Text.Get("SmithDrillingDlgMesRare");
                    }
                    else
                    {
                        text.text = Text.Get("SmithDrillingDlgMes");
                    }
                } );
        }

        /// <summary>
        /// サムネ再配置
        /// </summary>
        public void RepositionItem()
        {
            // サムネ出すよ
            for (int a = 0; a < this.m_MaterialList.Count; a++)
            {
                // Indices below the list count are shown, and the rest are hidden. With 3
                // materials, thumbnails 0 to 2 are shown and 3 to 9 are hidden.
                this.m_MaterialThumb[a].Show(0.0f);
            }

            // 余ってるやつはかくすよ
            for (int a = this.m_MaterialList.Count; a < SELECT_MAX; a++)
            {
                this.m_MaterialThumb[a].Hide(0.0f);
            }

            // The grid is repositioned after visibility changes so that it lays out the current
            // set of items.
            this.m_Indexer.getGameObject("Grid").GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// サムネット登録
        /// </summary>
        private void SetItem()
        {
            // ロード処理
            for (int a = 0; a < this.m_MaterialList.Count; a++)
            {
                // The thumbnails are display only, so their buttons are disabled.
                this.m_MaterialThumb[a].setItem(this.m_MaterialList[a], eItemThumbType.Simple);
                this.m_MaterialThumb[a].setButtonMode(eBtnInputMode.NoInput);
                // Atlas loads are started without waiting for them. Thumbnails can appear before
                // their images have loaded.
                cGameManager.StartCoroutine(this.m_MaterialThumb[a].loadAtlas());
            }
        }

        /// <summary>
        /// サムネイル解放
        /// </summary>
        /// <returns>enumerator</returns>
        public IEnumerator ReleaseThumb()
        {
            // The release coroutines are collected here so that they can run together and be
            // waited on as one group.
            System.Collections.ArrayList corList = new System.Collections.ArrayList();

            // アトラス解放処理
            for (int i = 0; i < this.m_MaterialList.Count; ++i)
            {
                 // Releases only the thumbnails that SetUp filled. Unused slots are left alone.
                 cCoroutine.Pool(this.m_MaterialThumb[i].releaseAtlas(), corList);
            }

            // コルーチン処理待ち
            while (cCoroutine.Run(corList))
            {
                // cCoroutine.Run keeps going while any pooled coroutine is still running.
                yield return null;
            }
        }

        /// <summary>
        /// Yesボタンが押されたかプロパティ
        /// </summary>
        public bool PressYes
        {
            get { return this.m_Yes; }
        }

        /// <summary>
        /// Noボタンが押されたかプロパティ
        /// </summary>
        public bool PressNo
        {
            // An inherited BackButton press also counts as No.
            get { return this.m_No || BackButton; }
        }

        /// <summary>
        /// 初期化時のコールバック
        /// </summary>
        public override void Awake()
        {
            // These lookups rely on the instantiated prefab having the named Yes and No buttons.
            this.m_Indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            this.m_YesButton = m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("YesButton");
            this.m_NoButton = m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("NoButton");
            ShowInit();
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        public override void Start()
        {
            // 初期化終わったデー
            InitializeEnd();
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        public override void Update()
        {
            // 初期化終わってなかったら飛ばす
            if (!this.IsInitialize)
            {
                return;
            }

            // アニメーション中は飛ばす
            if (this.IsPlaying)
            {
                return;
            }

            // ボタンチェック
            this.m_Yes = (this.m_YesButton.State == eBtnState.Release);
            // Both flags are rebuilt every frame after initialization and outside animations, so
            // each is true only while its button reports Release.
            this.m_No = (this.m_NoButton.State == eBtnState.Release);
        }
    }
}
