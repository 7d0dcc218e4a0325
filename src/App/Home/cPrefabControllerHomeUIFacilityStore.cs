/*
 * Drives the store facility screen. Create loads a character prefab and then the store UI, and
 * places the character under the UI's "Chara" node. CreateItem builds 21 goods controllers, each
 * holding one item thumbnail. SetGoods takes one item per slot, moves filled slots ahead of empty
 * ones in m_ViewItem, and fills goods and thumbnails in that display order, so a display index and
 * its store slot can differ. TapGoods and UpdateGoods map display indexes back to slots through
 * m_ViewItem, so they need SetGoods to have run first.
 */
using Samurai.App.Common;
using Samurai.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIFacilityStore : aPrefabController
    {
        private cPrefabControllerHomeUIFacilityStoreGoods[] m_UIGoods = null;
        private cPrefabControllerCommonItemThumb[] m_UIThumb = null;
        private cMbUIControlIndexer m_Indexer = null;
        private UnityEngine.GameObject m_GoodsList = null;
        private UIScrollView m_Scrollview = null;
        private UIGrid m_Grid = null;
        private UnityEngine.Collider m_Collider = null;

        private cPrefabControllerEmpty m_UIChara = null;

        private cMbUIControlButton m_UpdateButton = null;

        /// <summary>
        /// Tracks the item thumbnails. SetGoods and ReleaseIcon wait for its finish coroutine
        /// before changing or releasing them, and SetGoods starts execute again once the new items
        /// are set.
        /// </summary>
        private cThumbAtlasManager m_ThumbManager = new cThumbAtlasManager();

        /// <summary>
        /// Recomputed in Update only while initialized and not playing; otherwise it keeps its last
        /// value.
        /// </summary>
        public bool PressUpdate { get; private set; }

        public cPrefabControllerHomeUIFacilityStore(aSceneController parentScene) : base(parentScene) { }

        /// <summary>
        /// 押したボタンのIDを返す
        /// </summary>
        /// <returns></returns>
        public int TapGoods()
        {
            // Scans display positions in order and returns the store slot of the first goods whose
            // button was released. If slot 3 is shown at position 1, pressing position 1 returns
            // 3.
            for (int i = 0; i < this.m_UIGoods.Length; i++)
            {
                if (this.m_UIGoods[i].PressButton) return this.m_ViewItem[i].Slot;
            }
            // 21 is one past the last slot index (0 to 20) and means no goods was pressed.
            return 21;
        }

        /// <summary>
        /// 非同期リソースの生成を開始する
        /// </summary>
        /// <returns></returns>
        public IEnumerator Create()
        {
            //------------------------------------------------------
            // 主人公を読み込む
            //------------------------------------------------------
            cResourceManager rm = this.ParentScene.ResourceManager;
            m_UIChara = new cPrefabControllerEmpty(this.ParentScene);
            // The character bundle is loaded and instantiated into m_UIChara before the store UI.
            // Each bundle is unloaded with false right after its prefab is instantiated.
            cAssetBundle ab = rm.Load(@"UI/Home/UIStoreChara", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            rm.InstantiatePrefabUI(ab.Object, m_UIChara, eLayer.UI, string.Empty);
            ab.Unload(false);

            //------------------------------------------------------
            // UI
            //------------------------------------------------------
            ab = rm.Load(@"UI/Home/UIFacilityStore", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload(false);

            AddChildPrefabController(m_UIChara);
            // Uses m_Indexer, which Awake resolves from the store UI. The character is reset to
            // zero local position and unit scale so it sits at the "Chara" node's origin.
            m_UIChara.Object.transform.parent = m_Indexer.getGameObject("Chara").transform;
            m_UIChara.Object.transform.localPosition = UnityEngine.Vector3.zero;
            m_UIChara.Object.transform.localScale = UnityEngine.Vector3.one;
        }

        /// <summary>
        /// アイコン用のリソースの削除を行う
        /// </summary>
        /// <returns></returns>
        public IEnumerator ReleaseIcon()
        {
            yield return cGameManager.StartCoroutine(m_ThumbManager.finish());
        }

        /// <summary>
        /// 非同期リソースの生成を開始する
        /// </summary>
        /// <returns></returns>
        public IEnumerator CreateItem()
        {
            // Thumbnail fade-in is used only in high spec mode, and never on Android.
            bool fadeInUsed = GameManager.HighSpecMode && UnityEngine.Application.platform != UnityEngine.RuntimePlatform.Android;

            // One goods controller and one thumbnail per store slot. The size must match the 21
            // that SetGoods assumes.
            m_UIGoods = new cPrefabControllerHomeUIFacilityStoreGoods[21];
            m_UIThumb = new cPrefabControllerCommonItemThumb[21];
            yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIFacilityStoreGoods.createArray(ParentScene, this.m_UIGoods));
            yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, this.m_UIThumb, eLayer.UI, 0.75f, 0, fadeInUsed));
            for (int i = 0; i < this.m_UIGoods.Length; ++i)
            {
                AddChildPrefabController(this.m_UIGoods[i]);
                // m_GoodsList holds the UIGrid that RepositionItem lays out, so every goods
                // becomes a grid child.
                this.m_UIGoods[i].Object.transform.parent = this.m_GoodsList.transform;

                // Pairs goods i with thumbnail i. SetGoods relies on this when it fills both by
                // the same index.
                this.m_UIGoods[i].SetChild(this.m_UIThumb[i]);
            }

            // Hands every thumbnail, together with the collider from the "Collider" node, to the
            // thumbnail manager.
            m_ThumbManager.add(this.m_UIThumb, m_Collider);
        }

        /// <summary>
        /// 並び変え要素
        /// </summary>
        private class ViewItem
        {
            /// <summary>
            /// Store slot the item came from. It lets a display position be mapped back to its slot
            /// after sorting.
            /// </summary>
            public readonly int Slot;
            public readonly cItem Item;
            public ViewItem(cItem item, int slot)
            {
                this.Slot = slot;
                this.Item = item;
            }
        }
        /// <summary>
        /// Slots in display order, rebuilt on each SetGoods call.
        /// </summary>
        private List<ViewItem> m_ViewItem = new List<ViewItem>();

        /// <summary>
        /// アイコンを表示する
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public IEnumerator SetGoods(cItem[] item)
        {
            //アイテムを設定する前に
            m_ViewItem.Clear();
            // item must hold at least 21 entries. A null entry marks an empty slot.
            for (int i = 0; i < 21; i++)
            {
                this.m_ViewItem.Add(new ViewItem(item[i], i));
            }

            // OrderBy is stable, so filled slots keep their slot order and come before empty ones.
            // For example, [null, A, null, B] becomes A(1), B(3), null(0), null(2).
            this.m_ViewItem = this.m_ViewItem.OrderBy(x => (x.Item == null)).ToList();

            // Pending thumbnail work finishes before any thumbnail gets a new item.
            yield return cGameManager.StartCoroutine(m_ThumbManager.finish());
            for (int i = 0; i < this.m_UIGoods.Length; i++)
            {
                if (this.m_ViewItem[i].Item != null)
                {
                    // Filled positions pass their original slot, so the store's price and sold-out
                    // lookups use the right slot.
                    this.m_UIGoods[i].SetUp(this.m_ViewItem[i].Item, this.m_ViewItem[i].Slot);
                    this.m_UIThumb[i].setItem(this.m_ViewItem[i].Item, eItemThumbType.None);
                }
                else
                {
                    //アイテムが無いものもとりあえず取得しておく
                    this.m_UIGoods[i].SetUp(this.m_ViewItem[i].Item, i);

                    // Empty positions get a simple thumbnail marked empty without the plus sign.
                    // Their goods were set up with the display index as the slot.
                    this.m_UIThumb[i].setItem(this.m_ViewItem[i].Item, eItemThumbType.Simple);
                    this.m_UIThumb[i].setEmpty_noPlus();
                }

                // Thumbnails take no input in either mode. Selection comes from the goods buttons
                // that TapGoods reads.
                this.m_UIThumb[i].setButtonMode(eBtnInputMode.NoInput);
                this.m_UIThumb[i].setButtonMode(eBtnInputMode.NoInput2);
            }

            // Started without waiting, so SetGoods ends while the thumbnails may still be
            // processing.
            cGameManager.StartCoroutine(m_ThumbManager.execute());
        }

        /// <summary>
        /// 次の入荷時間を更新する
        /// </summary>
        /// <param name="update_time"></param>
        public void UpdateNextArrivalTime(cTime update_time)
        {
            this.m_Indexer.searchIndexAndSetupComponent<UILabel>("NextArriveTime/time", (text) =>
            {
                // Only the hour of update_time goes into the localized text.
                text.text = string.Format(Text.Get("HomeFacilityMarketNextArriveTime"), update_time.Hour);
            });
        }

        /// <summary>
        /// 商品を更新する
        /// </summary>
        public void UpdateGoods()
        {
            for (int i = 0; i < this.m_UIGoods.Length; i++)
            {
                // Skips empty positions and items with a Count of zero or less, which keep what
                // they last showed.
                if (this.m_ViewItem[i].Item != null && this.m_ViewItem[i].Item.Count > 0)
                {
                    this.m_UIGoods[i].SetUp(this.m_ViewItem[i].Item, this.m_ViewItem[i].Slot);
                }
            }
        }

        /// <summary>
        /// スクロールビューを更新する
        /// </summary>
        public void RepositionItem()
        {
            // The grid is laid out first, so the scroll view resets and computes its bounds
            // against the new positions.
            this.m_Grid.Reposition();
            this.m_Scrollview.ResetPosition();
            this.m_Scrollview.InitScrollBounds(false, true);
        }

        /// <summary>
        /// ブロックドラッグ用のスクロールビューを
        /// </summary>
        public void SetActiveBlockScrollView(bool isActive)
        {
            this.m_Indexer.getGameObject("BlockScrollView").SetActive(isActive);
        }

        public override void Awake()
        {
            this.m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_GoodsList = this.m_Indexer.getGameObject("Goods/goods");
            this.m_Scrollview = this.m_Indexer.getComponent<UIScrollView>("ScrollView");
            this.m_Grid = this.m_GoodsList.GetComponent<UIGrid>();
            this.m_Collider = this.m_Indexer.getGameObject("Collider").GetComponent<UnityEngine.Collider>();
            m_UpdateButton = m_Indexer.getComponent<cMbUIControlButton>("UpdateButton");
            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if (!this.IsInitialize) return;
            if (this.IsPlaying) return;
            PressUpdate = (m_UpdateButton.State == eBtnState.Release);
        }
    }
}
