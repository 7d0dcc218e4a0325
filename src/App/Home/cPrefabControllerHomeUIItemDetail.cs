/*
 * Shows one item's detail as a popup and, in WithSell mode, a child sell dialog beside it. The
 * static ShowDetail coroutine runs the whole lifecycle: it creates the controller, loads the
 * prefab and thumbnail, waits for initialization, fills the data, shows the popup, runs Execute
 * until an exit is requested, then hides and destroys it. Update and the Execute coroutine share
 * state through fields. Update calls checkButton, which writes m_Phase and m_ExitOk, and Execute
 * reads them. SetData and the sell dialog set m_RqApply, and Update then calls apply to refresh
 * the labels. The static m_instance keeps at most one detail open at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.UI;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIItemDetail : aPrefabController
    {
        public cPrefabControllerHomeUIItemDetail(aSceneController parentScene) : base(parentScene)
        {
        }

        /// <summary>
        /// Simple shows only the detail. WithSell also creates the sell dialog, which opens when
        /// the item is salable.
        /// </summary>
        public enum eMode
        {
            Simple = 0,

            WithSell
        }

        /// <summary>
        /// Execute acts only on Sell: it runs the sell dialog once and resets the phase to None.
        /// Detail and None both mean waiting.
        /// </summary>
        private enum ePhase
        {
            None = 0,

            Detail,

            Sell
        }

        private GameObject m_ItemPos;
        private GameObject m_SellCountObj;
        private UILabel m_ItemName;
        private UILabel m_ItemCount;
        private UILabel m_SellCount;
        private UILabel m_ItemInfo;
        private cMbUIControlButton m_BtnSell;
        private cMbUIControlButton m_Blocker;
        private cMbUIControlButton m_BtnReturn;
        /// <summary>
        /// The detail window's local position, saved in Execute before any shift to the left.
        /// </summary>
        private Vector3 m_BasePos;
        private GameObject m_BaseWin;

        /// <summary>
        /// Looks up child objects by their paths in the indexer. The labels are cleared so they
        /// stay blank until apply fills them from the item.
        /// </summary>
        public override void Awake()
        {
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

            m_ItemPos = indexer.getGameObject("Item");
            m_SellCountObj = indexer.getGameObject("ItemSell");

            m_ItemName = indexer.getComponent<UILabel>("ItemName");
            m_ItemCount = indexer.getComponent<UILabel>("ItemCount/Count");
            m_SellCount = indexer.getComponent<UILabel>("ItemSell/Count");
            m_ItemInfo = indexer.getComponent<UILabel>("Text");

            m_BtnSell = indexer.getComponent<cMbUIControlButton>("Sell");
            m_Blocker = indexer.getComponent<cMbUIControlButton>("Blocker");
            m_BtnReturn = indexer.getComponent<cMbUIControlButton>("Return");

            m_BaseWin = indexer.getGameObject("DetailRoot");

            CSTransform.SetSafeActive(m_BtnSell.gameObject, false);

            m_ItemInfo.text = string.Empty;
            m_ItemName.text = string.Empty;
            m_ItemCount.text = string.Empty;
            m_SellCount.text = string.Empty;

            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        /// <summary>
        /// Pending data is applied before the buttons are read, so the labels match the item on the
        /// frame that input is handled.
        /// </summary>
        public override void Update()
        {
            if (!IsInitialize)
            {
                return;
            }

            if (m_RqApply)
            {
                apply();
            }

            checkButton();
        }

        private void checkButton()
        {
            bool exitby_blocker = m_Blocker.State == eBtnState.Release;
            bool exitby_return = m_BtnReturn.State == eBtnState.Release;

            // Recomputed every frame, so it equals exitby_blocker || exitby_return for this frame
            // only.
            m_ExitOk = exitby_blocker ? true : exitby_return;

            if (m_Mode == eMode.WithSell)
            {
                {
                    // ※売却できる時は売却ボタンは押せない、しかし、売却フェーズへ移行したい
                    if ( m_SellDlg.IsHide && m_BtnSell.State == eBtnState.Release )
                    {
                        // This happens only while the sell dialog is hidden, so a press during an
                        // open sale is ignored.
                        m_Phase = ePhase.Sell;
                    }

                    // When a sale completes, the sell dialog's ExitOK closes the detail as well.
                    if (m_SellDlg.ExitOK)
                    {
                        m_ExitOk = true;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the item, gives the thumbnail a Simple view and passes the item to the sell
        /// dialog, if there is one. It waits for the thumbnail atlas to load, then requests apply
        /// so the next Update fills the labels.
        /// </summary>
        private IEnumerator SetData(cItem item)
        {
            m_Item = item;
            m_Thumb.setItem(m_Item, eItemThumbType.Simple);

            if (m_SellDlg != null)
            {
                m_SellDlg.SetData(m_Item);
            }
            yield return cGameManager.StartCoroutine(m_Thumb.loadAtlas());

            m_RqApply = true;
        }

        private void apply()
        {
            if (m_Item == null)
            {
                return;
            }

            // Once the atlas is loaded, the thumbnail is set again with the None type.
            m_Thumb.setItem(m_Item, eItemThumbType.None);

            m_ItemName.text = m_Item.Name;
            m_ItemInfo.text = m_Item.Flavor;

            // The owned count comes from the player's inventory, not from m_Item.
            int myNum = GameManager.ParamManager.Player.getItemCount(m_Item.Category, m_Item.ID);

            // イベントアイテムやルーンはMAXが無し、売れないので売却数も0固定
            // 忍術書は道具屋で、材料は納品で消費するため、売却数表示が無し
            bool drawNoSell = (m_Item.Category == eItemCategory.Event) ||
                              (m_Item.Category == eItemCategory.Rune) ||
                              (m_Item.SamuraiData != null && m_Item.SamuraiData.FeedType != eSamuraiFeedType.Empty) ||
                              (m_Item.WeaponData != null && m_Item.WeaponData.IsMaterial );
            // For example, 12 owned with a CountMax of 99 gives "12/99". When drawNoSell is true
            // it gives just "12".
            if (drawNoSell)
            {
                m_ItemCount.text = myNum.ToString();
            }
            else
            {
                m_ItemCount.text = myNum.ToString() + "/" + cItem.CountMax;
            }
            // The price is written even when the sell count row is inactive.
            m_SellCount.text = m_Item.SellPrice.ToString();

            m_RqApply = false;
        }

        private bool m_RqApply;
        private bool m_ExitOk;

        /// <summary>
        /// Read each frame by Execute, and by the sell dialog's checkButton so that its loop ends
        /// along with this one.
        /// </summary>
        public bool PressReturn
        {
            get { return m_ExitOk || BackButton; }
        }

        /// <summary>
        /// The sell dialog is created first and given a link back to this detail, then the
        /// thumbnail, then the detail prefab. m_ItemPos is assigned in Awake, so the thumbnail can
        /// be placed under it only after the prefab is instantiated. It goes there at unit scale
        /// and zero offset.
        /// </summary>
        public IEnumerator Create( eMode mode, eLayer layer)
        {
            m_Mode = mode;

            cResourceManager resourceManager = this.ParentScene.ResourceManager;

            {
                if (m_Mode == eMode.WithSell)
                {
                    m_SellDlg = new cPrefabControllerHomeUIItemSell(ParentScene);
                    yield return cGameManager.StartCoroutine(m_SellDlg.Create());

                    m_SellDlg.Detail = this;
                }
            }

            m_Thumb = new cPrefabControllerCommonItemThumb(this.ParentScene);
            yield return cGameManager.StartCoroutine(m_Thumb.create(layer,1.0f));
            m_Thumb.setButtonMode(eBtnInputMode.NoInput);

            cAssetBundle ab = resourceManager.Load("UI/Home/UIItemDetail", false);
            while (ab.IsLoading)
            {
                yield return null;
            }

            resourceManager.InstantiatePrefabUI(ab.Object, this, layer, string.Empty);
            // The bundle is unloaded with false once the prefab has been instantiated from it.
            ab.Unload(false);

            if (m_SellDlg != null)
            {
                this.AddChildPrefabController(this.m_SellDlg);        
            }

            m_Thumb.Object.transform.parent = m_ItemPos.gameObject.transform;
            m_Thumb.Object.transform.localScale = UnityEngine.Vector3.one;
            m_Thumb.Object.transform.localPosition = UnityEngine.Vector3.zero;
            AddChildPrefabController(m_Thumb);
        }

        // 管理するオブジェクトの解放など
        private void ReleaseObjects()
        {
            if (m_Thumb != null)
            {
                m_Thumb.releaseAtlas();
            }
        }

        /// <summary>
        /// The sell window opens only when the item is salable and the mode is WithSell. It then
        /// starts in the Sell phase, and the detail window moves left.
        /// </summary>
        private IEnumerator Execute()
        {
            m_Phase = ePhase.Detail;

            m_BasePos = m_BaseWin.gameObject.transform.localPosition;
            bool show_sell_window = false;
            
            // 売却可能
            show_sell_window = m_Item.IsSalable && m_Mode == eMode.WithSell;

            // 売却ウィンドウ
            if (show_sell_window)
            {
                m_Phase = ePhase.Sell;

                // 詳細表示を左にずらす
                Vector3 pos = m_BasePos;
                // Moves the window by 250 units, so a base x of 0 becomes -250.
                pos.x -= (225 + 25);
                m_BaseWin.gameObject.transform.localPosition = pos;
            }

            CSTransform.SetSafeActive(m_SellCountObj, show_sell_window);

            while (!PressReturn)
            {
                switch (m_Phase)
                {
                    case ePhase.Sell:
                        // The phase is reset before the dialog runs, so one request runs the
                        // dialog once.
                        m_Phase = ePhase.None;
                        {
                            m_BtnSell.button.isEnabled = false;
                            yield return cGameManager.StartCoroutine(m_SellDlg.Execute());
                            // The sale can change the owned count, so the labels are refreshed.
                            m_RqApply = true; //設定し直さないといけなくなる時がある
                        }
                        break;
                }
                yield return null;
            }
        }

        private cItem m_Item;
        private eMode m_Mode;
        private ePhase m_Phase;
        private cPrefabControllerHomeUIItemSell m_SellDlg;
        private cPrefabControllerCommonItemThumb m_Thumb;

        /// <summary>
        /// Non-null while a detail is open. ShowDetail checks it to refuse a second popup.
        /// </summary>
        private static cPrefabControllerHomeUIItemDetail m_instance;
        /// <summary>
        /// Returns at once, showing nothing, if a detail is already open. Otherwise it runs create,
        /// wait for initialize, SetData, Show, the optional sound, Execute, Hide, a wait while
        /// IsPlaying, and Destroy, in that order.
        /// </summary>
        public static IEnumerator ShowDetail(cItem item,
                                             aSceneController  parentScene,
                                             eLayer layer = eLayer.UI,
                                             eMode mode = eMode.Simple,
                                             bool playOpenSE = false)
        {
            if (m_instance != null)
            {
                yield break;
            }

            m_instance = new cPrefabControllerHomeUIItemDetail(parentScene);
            yield return cGameManager.StartCoroutine(m_instance.Create(mode, layer));

            while (!m_instance.IsInitialize)
            {
                yield return null;
            }

            yield return cGameManager.StartCoroutine(m_instance.SetData(item));

            m_instance.Show(0.0f);

            // 表示中にSEを鳴らすとぶつぶつしてしまう
            if (playOpenSE)
            {
                m_instance.SoundManager.PlaySE("se009");
            }

            yield return cGameManager.StartCoroutine(m_instance.Execute());

            m_instance.Hide(0.0f);

            // Destroy waits until IsPlaying is false after Hide.
            while (m_instance.IsPlaying)
            {
                yield return null;
            }

            m_instance.Destroy(true);
            // Cleared so that the next ShowDetail call can open a popup.
            m_instance = null;
        }

        /// <summary>
        /// True when no detail is open, so callers can poll it to wait for ShowDetail to finish.
        /// </summary>
        public static bool ShowDetailOver
        {
            get { return m_instance == null;}
        }

        public override void OnDestroy()
        {
            ReleaseObjects();
            base.OnDestroy();
        }

        /// <summary>
        /// Write-only. The sell dialog's Apply sets it so the detail refreshes its owned count.
        /// </summary>
        public bool ReqApply
        {
            set { m_RqApply = value; }
        }
    }
}
