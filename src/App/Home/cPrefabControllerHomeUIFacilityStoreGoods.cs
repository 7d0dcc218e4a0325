/*
 * Shows one store goods entry: the item's name, how many the player owns, its price in money or
 * gems, a sold-out mark and an equip badge. It also sets its button to pressable, grayed out or
 * disabled. createArray builds many entries from a single bundle load, and the store screen
 * attaches a thumbnail through SetChild. SetUp fills the entry from an item and a store slot, and
 * reads the price, the currency and the sold-out state from the store data by slot. Update turns
 * the button's release into PressButton, which the store screen polls.
 */
using Samurai.App.Common;
using Samurai.UI;
using System.Collections;
using System.Linq;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIFacilityStoreGoods : aPrefabController
    {
        private cMbUIControlIndexer m_Indexer = null;

        private cMbUIControlButton m_PressGoods = null;

        private bool m_pressGoods = false;
        private cItem m_Item = null;
        private int m_Slot = 0;

        private int m_Price = 0;
        private bool m_isGemCost = false;

        private cFacilityMarket m_FacilityStore;


        public cPrefabControllerHomeUIFacilityStoreGoods(aSceneController parentScene) : base(parentScene) { }

        /// <summary>
        /// Fills every element of array from one load of the goods bundle. A null or empty array
        /// returns at once without loading anything.
        /// </summary>
        public static IEnumerator createArray(aSceneController parentScene, cPrefabControllerHomeUIFacilityStoreGoods[] array)
        {
            if (array == null) yield break;
            if (array.Length == 0) yield break;

            //------------------------------------------------------
            // UI
            //------------------------------------------------------
            cResourceManager rm = parentScene.ResourceManager;
            cAssetBundle ab = rm.Load(@"UI/Home/UIFacilityStoreGoods", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            // One copy of the bundle object is made and deactivated. It is passed as the source
            // for every element and destroyed after the loop, once the bundle has been unloaded.
            UnityEngine.GameObject gb = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(ab.Object);
            gb.SetSafeActive(false);

            for (int i = 0; i < array.Length; ++i)
            {
                array[i] = new cPrefabControllerHomeUIFacilityStoreGoods(parentScene);
                rm.InstantiatePrefabUI(gb, array[i], eLayer.UI, string.Empty);
            }
            ab.Unload(false);
            UnityEngine.Object.Destroy(gb);
        }

        /// <summary>
        /// チャイルドに設定
        /// </summary>
        /// <param name="prefab"></param>
        public void SetChild(aPrefabController prefab)
        {
            UnityEngine.GameObject gb = m_Indexer.getGameObject("Thumbnail");

            this.AddChildPrefabController(prefab);
            // The child is placed under the "Thumbnail" node with zero local position and unit
            // scale.
            prefab.Object.transform.parent = gb.transform;
            prefab.Object.transform.localPosition = UnityEngine.Vector3.zero;
            prefab.Object.transform.localScale = UnityEngine.Vector3.one;
        }
        public bool PressButton { get { return m_pressGoods; } }

        /// <summary>
        /// 商品を設定する
        /// </summary>
        /// <param name="item"></param>
        public void SetUp(cItem item, int slot)
        {
            m_Item = item;
            m_Slot = slot;
            // The price is reset so an empty slot leaves no old price for SetPossible to show.
            m_Price = 0;

            int money = GameManager.ParamManager.Player.Money;
            int gem = GameManager.ParamManager.Player.Gem;

            string name = Text.Get("HomeFacilityNoArrival");
            string count = Text.Get("HomeFacilityNoArrival");
            // With a null item, the name, count and price all keep the no-arrival text and the gem
            // flag stays false.
            string price = Text.Get("HomeFacilityNoArrival");

            m_isGemCost = false;
            bool isShortage = false;

            if (m_Item != null)
            {
                name = m_Item.Name.ToString();
                count = GameManager.ParamManager.Player.GetHaveCount(m_Item).ToString();
                // Price and currency come from the store by slot rather than from the item, so
                // slot must be the store slot.
                m_isGemCost = m_FacilityStore.isGemItem(m_Slot);
                m_Price = m_FacilityStore.GetPrice(m_Slot);
                if (m_isGemCost)
                {
                    price = m_Price.ToString();
                    // Shortage is checked against gems or money, depending on the currency. With
                    // 100 money and a price of 150, isShortage is true and the price is shown in
                    // the pink format.
                    isShortage = gem < m_Price;
                }
                else
                {
                    price = m_Price.ToString();
                    isShortage = money < m_Price;
                }

                // The badge shows only for equip items that at least one samurai in the player's
                // list needs. With a null item the badge is left unchanged.
                bool equipItemFlg = (m_Item.Category == eItemCategory.Equip && GameManager.ParamManager.Player.SamuraiList.Any(x => x.isNeedEquipItem((eEquipItem)m_Item.ID)));
                m_Indexer.getGameObject("Badge").SetSafeActive(equipItemFlg);
            }

            this.m_Indexer.searchIndexAndSetupComponent<UILabel>("Name", (text) =>
            {
                text.text = name;
            });

            this.m_Indexer.searchIndexAndSetupComponent<UILabel>("Num", (text) =>
            {
                text.text = count;
            });

            this.m_Indexer.searchIndexAndSetupComponent<UILabel>("Money/num", (text) =>
            {
                if (isShortage)
                {
                    text.text = string.Format(Text.Get("HomePharmacyNumPink"), price);
                }
                else
                {
                    text.text = price;
                }
            });

            this.m_Indexer.searchIndexAndSetupComponent<UISprite>("CostIcon", (spr) =>
            {
                // The cost icon follows the currency, and shows the money icon for empty slots.
                spr.spriteName = (m_isGemCost) ? "co_i_moneystone" : "co_i_money";
            });

            if (m_Item != null)
            {
                //半透明のやつ
                UpdateShow();
            }

            UnityEngine.GameObject soldOutMark = m_Indexer.getGameObject("SoldOut");
            // The sold-out mark is set by slot, for empty slots as well.
            soldOutMark.SetSafeActive(m_FacilityStore.isSoldOut(m_Slot));

            SetPossible();
        }


        /// <summary>
        /// フィルターの深度を取得
        /// </summary>
        public int GetDepth()
        {
            UISprite filter = m_Indexer.getComponent<UISprite>("Filter");
            return filter.depth;
        }

        /// <summary>
        /// 持ちの所持数を更新
        /// </summary>
        public void UpdateShow()
        {
            // Reads the owned count of m_Item. SetUp calls it only when the item is set.
            int count = GameManager.ParamManager.Player.GetHaveCount(m_Item);
            this.m_Indexer.searchIndexAndSetupComponent<UILabel>("Num", (text) =>
            {
                text.text = count.ToString();
            });
        }

        /// <summary>
        /// ボタンを押せる状態にするかを設定
        /// </summary>
        public void SetPossible()
        {
            bool possible = true;
            // A null item disables the button and a sold-out slot grays it out. Any other item
            // leaves it pressable.
            if (m_Item == null)
            {
                //確定で無理
                m_PressGoods.Mode = eBtnInputMode.Disable;
            }
            else
            {
                if (m_FacilityStore.isSoldOut(m_Slot))
                {
                    //売り切れだったら
                    possible = false;
                }

                m_PressGoods.Mode = possible ? eBtnInputMode.Possible : eBtnInputMode.Grayout;
            }

            // Shows m_Price in the pink format when the player holds less of the matching currency
            // than the price, and as the plain number otherwise.
            this.m_Indexer.searchIndexAndSetupComponent<UILabel>("Money", (text) =>
            {
                if (m_isGemCost)
                {
                    if (GameManager.ParamManager.Player.Gem < m_Price)
                    {
                        text.text = string.Format(Text.Get("HomeFacilityMarketNumPink"), m_Price);
                    }
                    else
                    {
                        text.text = m_Price.ToString();
                    }
                }
                else
                {
                    if (GameManager.ParamManager.Player.Money < m_Price)
                    {
                        text.text = string.Format(Text.Get("HomeFacilityMarketNumPink"), m_Price);
                    }
                    else
                    {
                        text.text = m_Price.ToString();
                    }
                }
            });
        }

        public override void Awake()
        {
            this.m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_PressGoods = m_Indexer.getUIController<cMbUIControlButton>("Button");
            this.m_FacilityStore = GameManager.ParamManager.Store;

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

            // True only in frames where the button reports Release. It keeps its last value while
            // the controller is uninitialized or playing.
            m_pressGoods = (m_PressGoods.State == eBtnState.Release);
        }
    }
}
