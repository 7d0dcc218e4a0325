/*
 * Lets the player choose up to five mobile items from the items they own, writing each choice
 * straight into the player's mobile item slot list. Create builds the five slot thumbnails and a
 * popup thumbnail, loads and instantiates the dialog and popup prefabs, parents slot i under the
 * indexed object "Thumb"+i, then calls CreateList to rebuild the owned-item list. Each Update
 * turns button and thumbnail taps into changes on m_MobileItemList and keeps m_SelectSlot equal to
 * the number of filled slots. After every change, UpdateMaterialList redraws the slot thumbnails
 * and checkGray resets each list button's mode. HoldIndex, PressDecide and ExecPopUp are public,
 * so the owning code can poll them and open an item's detail popup.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.Common;
using System;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.UICommon;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIItemSelectDialog : aPrefabController
    {
        // 所持アイテムリスト
        cPrefabControllerCommonItemThumb[]	m_UIListItems;
		
        // 選択アイテム数
		int				m_SelectSlot;

        // 選択アイテムリスト
		cPrefabControllerCommonItemThumb[]	m_UISelectItems		= new cPrefabControllerCommonItemThumb[5];

        // UIポップアップアイテム
		cPrefabControllerCommonItemThumb	m_UIPopuUpThumb;
		/// <summary>
		/// Popup that shows one item's details for ExecPopUp, with m_UIPopuUpThumb as its
		/// thumbnail; it is destroyed in OnDestroy.
		/// </summary>
		cPrefabControllerHomeUIItemSelectPopUp	m_UIPopUp;

        // ホールド番号
        int				m_HoldIndex			= -1;
        /// <summary>
        /// Slot list taken from the player in Awake; taps, AllClear and CreateList all read and
        /// write it, so selections change player data directly.
        /// </summary>
        private cMobileItemList m_MobileItemList = null;
        private cMbUIControlButton m_ClearButton = null;
		private cMbUIControlButton m_DecideButton = null;
        bool m_PressDecide = false;

        /// <summary>
        /// Object names looked up through the indexer in Awake, indexed by eObj; the null entry
        /// matches eObj.None and is never looked up because the loop starts at 1.
        /// </summary>
        string[]  TBL = {
                            null,
                            "ScrollView",
                            "ItemGrid",
                            "Collider",
						  };
        enum eObj
        {
            None = 0,
            ScrollView,
            ItemGrid,
			Collider,
            Max,
        }
        
        /// <summary>
        /// Holds the objects found in Awake, indexed by eObj, so its length is Max (4) and element
        /// 0 stays unused.
        /// </summary>
        GameObject[] m_Obj = new GameObject[(int)eObj.Max];

        UIScrollView m_View = null;
        UIGrid m_Grid = null;
		UnityEngine.Collider m_Collider = null;
		cMbUIControlIndexer m_indexer = null;

		// アイテムリスト
		List<cItem>			m_ItemList		= null;

		// サムネイルマネージャー
		cThumbAtlasManager	m_ThumbManager	= null;

		// リストを表示しているレイヤー
		eLayer				m_ListLayer			= eLayer.UI;

        public cPrefabControllerHomeUIItemSelectDialog(aSceneController parentScene, eItemCategory category = eItemCategory.Mobile) : base(parentScene)
        {
        }

        /* プロパティ */

        public int HoldIndex
        {
            get
            {
                return m_HoldIndex;
            }
        }

        /// <summary>
        /// True only on frames where Update saw the decide button in its Release state.
        /// </summary>
        public bool PressDecide
        {
            get { return m_PressDecide; }
        }

        public int PressItem
        {
            get
            {
				return -1;
            }
        }

		/* メソッド */

        // 構築
        public IEnumerator Create(cItem[] selectedItems, cAssetBundle ab = null, eLayer layer = eLayer.UI, eLayer layer2 = eLayer.UI_Over)
        { 
			// 選択アイテムのサムネイルはリストより表示レイヤーを上にする
			m_UIPopuUpThumb = new cPrefabControllerCommonItemThumb(ParentScene);
			// The popup thumbnail is built at full scale on the UI layer, while the five slot
			// thumbnails below are built at 0.65 scale on UI_Over.
			yield return cGameManager.StartCoroutine(m_UIPopuUpThumb.create(eLayer.UI, 1.0f));

			// Fills all five preallocated slots of m_UISelectItems; later code indexes them
			// without null checks.
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, m_UISelectItems, eLayer.UI_Over, 0.65f, 0));

			// リストの表示レイヤー
			m_ListLayer = layer;

			cResourceManager rm = ParentScene.ResourceManager;
			// Set only when this method loads the bundle itself, so that only a self-loaded bundle
			// is unloaded at the end and a bundle passed in is left to the caller.
			bool localLoad = false;

			// なければ作る
			if (ab == null)
			{
				ab = rm.LoadDirectory(@"UI/Home");

				while (ab.IsLoading)
				{
					yield return null;
				}
				localLoad = true;
			}
			// Both prefabs are requested in one call, then the loop below polls until the asset
			// load finishes.
			ab.LoadAssetAsync(@"UIItemSelectDialog", @"UIItemSelectPopUp");

			while (ab.IsLoadingAssets)
			{
				yield return null;
			}

            m_UIPopUp = new cPrefabControllerHomeUIItemSelectPopUp(ParentScene);

            // The popup is instantiated before the dialog, and both go on the list layer passed
            // in.
            rm.InstantiatePrefabUI(ab.GetObjectFromName("UIItemSelectPopUp"), m_UIPopUp, layer);
            rm.InstantiatePrefabUI(ab.GetObjectFromName("UIItemSelectDialog"), this, layer);

			// サムネイルを設定
			m_UIPopUp.SetThumb(m_UIPopuUpThumb);

			for (int a = 0;a < m_UISelectItems.Length;a++)
			{
				// Reads m_indexer, which Awake fills from the dialog prefab instantiated just
				// above, so this loop must come after that instantiation.
				m_UISelectItems[a].Object.transform.parent = m_indexer.getGameObject("Thumb" + a).transform;
				m_UISelectItems[a].Object.transform.localPosition = Vector3.zero;
			}

			// 動的ロードし終わった
			if (localLoad)
			{
				// Unloads only a bundle this method loaded itself.
				ab.Unload(false);
			}

			// リスト生成
			yield return cGameManager.StartCoroutine(CreateList());
		
			// Prefabに紐付けられてるスクリプトの初期化を待つ
			yield return null;

			// CreateList already ran SetUp; this second call comes one frame later, after the
			// prefab scripts have had time to initialise.
			SetUp();
        }

		/// <summary>
		/// リスト生成
		/// </summary>
		public IEnumerator CreateList()
		{
			// すでにあったときは消す
			if (m_UIListItems != null)
			{
				for (int a = 0;a < m_UIListItems.Length;a++)
				{
					cPrefabControllerCommonItemThumb thumb = m_UIListItems[a];
					// Only thumbnails still parented to the grid are removed and destroyed; any
					// others are simply dropped with the array.
					if (m_UIListItems[a] != null && CSTransform.GetParent(thumb.Object) == m_Grid.gameObject)
					{
						m_Grid.RemoveChild(thumb.Object.transform);
						thumb.Destroy(true);
					}
				}
				m_UIListItems = null;
				m_ItemList.Clear();
				m_ThumbManager = null;
			}

			// リストを生成し直しすので、その前に選択アイテムを記憶しておいて解除しておく　
			cItem[] mobile_items = m_MobileItemList.getItems();
			// Saves each slot's item ID before clear() empties the slots, using None for an empty
			// slot, so the selection can be restored after the rebuild.
			eMobileItem[] m_Record = new eMobileItem[mobile_items.Length];
			for (int a = 0;a < mobile_items.Length; a++)
			{
				if (mobile_items[a] != null)
				{
					m_Record[a] = mobile_items[a].MobileItem.ID;
				}
				else
				{
					m_Record[a] = eMobileItem.None;
				}
			}

			m_MobileItemList.clear();

            m_ItemList = GameManager.ParamManager.Player.ItemList.getCategoryList(eItemCategory.Mobile);
            // Sorts ascending by ID using the difference of the IDs as the comparison result.
            m_ItemList.Sort((a, b) => (int)(a.ID - b.ID));

			// 選択アイテムを先頭に持ってくる
			for (int a = m_Record.Length - 1; a >= 0; a--)
			{
				// Walking the slots from last to first and moving each match to index 0 leaves the
				// selected items at the front in slot order: with slots [B, A] and sorted list [A,
				// C, B], A goes first giving [A, C, B], then B giving [B, A, C].
				if (m_Record[a] != eMobileItem.None)
				{
					for (int b = 0;b < m_ItemList.Count;b++)
					{
						if (m_ItemList[b].MobileItem.ID == m_Record[a])
						{
							cItem pickedItem = m_ItemList[b];
							m_ItemList.RemoveAt(b);
							m_ItemList.Insert(0, pickedItem);
						}
					}
				}
			}

			// One thumbnail per owned mobile item, so this array and m_ItemList have the same
			// length, which SetUp relies on.
			m_UIListItems = new cPrefabControllerCommonItemThumb[m_ItemList.Count];
			// サムネイルとポップアップ用意
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(ParentScene, m_UIListItems, m_ListLayer, 0.9f, 0));
			
			// サムネイルマネージャー生成
			m_ThumbManager = new cThumbAtlasManager();
			// The manager covers the list thumbnails together with the list collider;
			// StartThumbManager and FinishThumbManager run and stop it.
			m_ThumbManager.add(m_UIListItems, m_Collider);
			for (int a = 0;a < m_UIListItems.Length;a++)
			{
				cListPanelUtility.Initialize(m_View.gameObject, m_UIListItems[a].Object);
				AddChildPrefabController(m_UIListItems[a]);
				// Thumbnails become children of the grid; Reset repositions the grid and the
				// scroll view.
				m_UIListItems[a].Object.transform.parent = m_Grid.transform;
			}

			// The count is rebuilt from the saved IDs: with slots [B, A, None, None, None], slots
			// 0 and 1 are set, slots 2 to 4 are reset, and m_SelectSlot ends at 2.
			m_SelectSlot = 0;
			// 記憶していた選択アイテムの再セット
			for (int a = 0;a < m_Record.Length;a++)
			{
				if (m_Record[a] != eMobileItem.None)
				{
					m_MobileItemList.set(a, m_Record[a]);
					m_SelectSlot++;
				}
				else
				{
					m_MobileItemList.reset(a);
				}
			}

			SetUp();
			UpdateMaterialList();
		}

		/// <summary>
		/// サムネイルマネージャーの実行開始
		/// </summary>
		public void StartThumbManager()
		{
			// Started without waiting; FinishThumbManager is the matching call that waits for it
			// to end.
			cGameManager.StartCoroutine(m_ThumbManager.execute());
		}

		/// <summary>
		/// サムネイルマネージャーの実行終了
		/// </summary>
		/// <returns></returns>
		public IEnumerator FinishThumbManager()
		{
			yield return cGameManager.StartCoroutine(m_ThumbManager.finish());
		}

		/// <summary>
		/// 破棄
		/// </summary>
		public override void OnDestroy()
		{
			// Destroys the popup and its thumbnail before the base cleanup runs.
			if (m_UIPopUp != null)
			{
				m_UIPopUp.Destroy(true);
				m_UIPopUp = null;
			}

			if (m_UIPopuUpThumb != null)
			{
				m_UIPopuUpThumb.Destroy(true);
				m_UIPopuUpThumb = null;
			}

			base.OnDestroy();
		}

        /**
		 *	更新関数
		 */
        // 初期化
        public override void Awake()
        {
			m_indexer = Object.GetComponent<cMbUIControlIndexer>();
			// Starts at 1 to skip eObj.None and its null name.
			for (int a = 1; a < (int)eObj.Max; a++)
			{
				m_Obj[a] = m_indexer.getGameObject(TBL[a]);
			}

			m_Grid = CSTransform.GetSafeComponent<UIGrid>(m_Obj[(int)eObj.ItemGrid]);
			m_View = CSTransform.GetSafeComponent<UIScrollView>(m_Obj[(int)eObj.ScrollView]);
			m_Collider = m_Obj[(int)eObj.Collider].GetComponent<UnityEngine.Collider>();
			m_ClearButton = m_indexer.getComponent<cMbUIControlButton>("ClearButton");
			m_DecideButton = m_indexer.getComponent<cMbUIControlButton>("DecideButton");

            cPlayer player = GameManager.ParamManager.Player;
            // Selections made in this dialog are written into the list held by the player.
            m_MobileItemList = player.MobileItemList;

            ShowInit();
        }

        // 開始
        public override void Start()
        {
            InitializeEnd();
        }

        // 更新
        public override void Update()
        {
            // 初期化待機
            if (!IsInitialize)
                return;
            // 演出中は更新しない
            if (IsPlaying)
                return;

			// The clear button is handled before any slot or list taps in the same frame.
			if(m_ClearButton.State == eBtnState.Release)
			{
				AllClear();
			}

			for (int a = 0;a < m_UISelectItems.Length; a++)
			{
				if (m_UISelectItems[a] == null)
				{
					continue;
				}

				if (m_UISelectItems[a].Press==true)
				{
					// A tap on a filled slot thumbnail empties that slot, packs the list and
					// lowers the count. The early return skips list taps, holds and the decide
					// check for this frame.
					m_MobileItemList.reset(a);
					m_MobileItemList.packItem();

					m_SelectSlot--;
					UpdateMaterialList();
					checkGray();
					return;
				}
			}

			TapItem();
			HoldItem();

			m_PressDecide = (m_DecideButton.State == eBtnState.Release);
        }

		// 状態更新
		public void SetUp()
		{
			// The "NoItem" object is shown only when the player owns no mobile items.
			bool isEmpty = m_UIListItems.Length <= 0;
			CSTransform.SetSafeActive(m_indexer.getGameObject("NoItem"), isEmpty);
			
			for ( int a = 0; a< m_UIListItems.Length;a++)
			{
				// Binds list entry a to thumbnail a; this needs m_ItemList and m_UIListItems to
				// line up as CreateList builds them.
				m_UIListItems[a].setItem(m_ItemList[a], eItemThumbType.Full);
			}

			for ( int a = 0; a < m_UIListItems.Length; a++)
			{
				m_UIListItems[a].Show(0.0f);
			}

			checkGray();
		}

        // リセット
        public void Reset()
        {
			m_Grid.Reposition();
			m_View.ResetPosition();
			m_View.InitScrollBounds(false, true);
        }

        // 終了チェック
        public bool CheckCancel()
        {
			// 戻るキー
			if (BackButton && GenericUI.IsGenericMenuShow == false)
			{
				return true;
			}

			// キャンセルボタンが他に追加されている場合はここにも書いてください
            
            return false;
        }
		
		// オールクリア
		void AllClear()
		{
			m_MobileItemList.clear();
			m_SelectSlot = 0;
			UpdateMaterialList();
			checkGray();
		}
		
        // 選択＜ー＞解除確認
        void checkGray()
        {
            // For each list thumbnail, searches the slots for an item with the same serial. Slot d
            // is reported as number d + 1, and 0 means the item is in no slot.
            foreach (var listItem in m_UIListItems)
            {
                var slotItems = m_MobileItemList.getItems();
                uint serial = listItem.Item.Serial;

                bool isBoostItem = false;
                bool isPicked = false;
                for (int d = 0; d < slotItems.Length; d++)
                {
					if (slotItems[d] == null)
					{
						continue;
					}
					
                    uint slotSerial = slotItems[d].Serial;
                    if (serial == slotSerial)
                    {
                        listItem.checkMobileItem(d + 1, slotItems[d].Count);
                        isPicked = true;
                        break;
                    }
                }
                
                if (!isPicked)
                {
                    listItem.checkMobileItem(0, 0);
                }

				// Below five selections, picked items are grayed out and the rest are enabled. At
				// five, only picked items stay enabled, so they can still be deselected, and all
				// others are tap-disabled.
				if (m_SelectSlot < 5)
				{
					// ダイアログ開いた初期時トグルボタンの色
					if(isPicked == true)
					{
						listItem.setButtonMode(eBtnInputMode.Grayout);
					}
					else if (isBoostItem)
					{
						listItem.setButtonMode(eBtnInputMode.TapDisable);
					}
					else
					{
						listItem.setButtonMode(eBtnInputMode.Enable);
					}
				}
				else
				{
					// 選択限界値までいったときのそれ以外のボタン色
					if (isPicked)
					{
						listItem.setButtonMode(eBtnInputMode.Enable);
					}
					else
					{
						listItem.setButtonMode(eBtnInputMode.TapDisable);
					}
				}
				// The clear button is enabled only while at least one slot is filled.
				m_ClearButton.Mode = (m_SelectSlot != 0) ? eBtnInputMode.Enable : eBtnInputMode.TapDisable;
            }
        }

		/// <summary>
		/// アイテム選択
		/// </summary>
        public void TapItem()
        {
			if (m_UIListItems == null)
			{
				return;
			}

            // If several thumbnails report Press in one frame, the one with the highest index is
            // used.
            int touchIndex = -1;
            
            for (int a = 0; a < m_UIListItems.Length; a++)
            {
				if (m_UIListItems[a] == null)
				{
					continue;
				}

                if (m_UIListItems[a].Press == true)
                {
                    touchIndex = a;
                }
            }

            if (touchIndex != -1)
            {
                var t = m_UIListItems[touchIndex];
                
                // A slot number of 0 means the item is not selected, so the tap adds it; otherwise
                // the tap removes it.
                bool setMode = (t.getMobileItemNo() == 0);
                
                var item = t.Item;
               
                if (setMode)
                {
                  // When five items are already selected, a tap on an unselected item does
                  // nothing.
                  if (m_SelectSlot < 5)
                  {
                      // A new selection goes to slot m_SelectSlot, the first slot after the filled
                      // ones, which assumes the filled slots are packed. With two items selected,
                      // it goes to slot 2 and is shown as number 3.
                      m_MobileItemList.set(m_SelectSlot, item.MobileItem.ID);
                      t.checkMobileItem(m_SelectSlot + 1, m_MobileItemList.getItem(m_SelectSlot).Count);
                      m_SelectSlot ++;
                  }
                }
                else
                {
                    // Slot numbers are 1-based, so 1 is subtracted to get the slot index.
                    m_MobileItemList.reset(t.getMobileItemNo() - 1);
                    m_MobileItemList.packItem();
                    t.checkMobileItem(0, 0);
                    m_SelectSlot--;
                }

                UpdateMaterialList();

                checkGray();
            }
        }

        public void HoldItem()
        {
			if (m_UIListItems == null)
			{
				return;
			}
			
			// Reset every frame, so HoldIndex is -1 unless a thumbnail reports Hold this frame; if
			// several do, the highest index wins.
			m_HoldIndex = -1;
			for (int a = 0;a < m_UIListItems.Length;a++)
			{
				if (m_UIListItems[a] == null)
				{
					continue;
				}

				if (m_UIListItems[a].Hold == true)
				{
					m_HoldIndex = a;
				}
			}
		}
		
        public void UpdateMaterialList()
        {
            if (m_UISelectItems == null || m_MobileItemList == null)
            {
                return;
            }
            
            // The five matches the length of m_UISelectItems.
            for (int a = 0;a < 5;a++)
            {
                cItem item = m_MobileItemList.getItem(a);
                
                if (item != null)
                {
                    // The atlas is released and reloaded only when the item in this slot has
                    // changed, so unchanged slots keep their loaded thumbnail.
                    if (item != m_UISelectItems[a].Item)
                    {
                        // アトラスがセット済み
                        if (m_UISelectItems[a].Item != null)
                        {
                            cGameManager.StartCoroutine(m_UISelectItems[a].releaseAtlas());
                        }

                        m_UISelectItems[a].setItem(item, eItemThumbType.None);
                        cGameManager.StartCoroutine(m_UISelectItems[a].loadAtlas());
                    }

                    m_UISelectItems[a].Show(0.0f);
                }
                else
                {
                    // An empty slot releases its atlas, loses its item and is hidden.
                    cGameManager.StartCoroutine(m_UISelectItems[a].releaseAtlas());

                    m_UISelectItems[a].setItem(null, eItemThumbType.None);
					m_UISelectItems[a].Hide(0.0f);
                }
            }
        }

		/// <summary>
		/// 選択アイテムのサムネイルを開放する 
		/// </summary>
		public IEnumerator releaseSelectThumbAtlas()
		{
			if (m_UISelectItems == null)
			{
				yield break;
			}

			ArrayList corList = new ArrayList();

			for (int a = 0;a < m_UISelectItems.Length;a++)
			{
				if (m_UISelectItems[a].Item != null)
				{
					// Collects one release coroutine for each slot that has an item, and the loop
					// below runs them until cCoroutine.Run reports they are done.
					cCoroutine.Pool(m_UISelectItems[a].releaseAtlas(), corList);
				}
			}
			
			while (cCoroutine.Run(corList, 50))
			{
				yield return null;
			}
			
			// Items are cleared only after all the releases have finished.
			for (int a = 0;a < m_UISelectItems.Length;a++)
			{
				if (m_UISelectItems[a].Item != null)
				{
					m_UISelectItems[a].setItem(null, eItemThumbType.None);
				}
			}
		}
		
		public IEnumerator ExecPopUp(int index)
		{
			// Out-of-range indexes, including the -1 that HoldIndex gives when nothing is held,
			// end the coroutine at once.
			if (index < 0 || index > (m_ItemList.Count - 1))
			{
				yield break;
			}

			// アイテムの内容表示
			yield return cGameManager.StartCoroutine(m_UIPopUp.SetItem(m_ItemList[index]));

			m_UIPopUp.Show(0.0f);

			SoundManager.PlaySE("se009");
			
			// 閉じるボタンタップ待ち
			while (true)
			{
				if (m_UIPopUp.PressClose == true)
				{
					break;
				}
				yield return null;
			}
			m_UIPopUp.Hide(0.0f);
			SoundManager.PlaySE("se003");
			
			// The popup's atlas is released after it is hidden. The loop then waits for the hide
			// animation, since the popup is part of this dialog's UI.
			yield return cGameManager.StartCoroutine(m_UIPopUp.releaseAtlas());
			
			// UIPopUp演出待ち　ここはダイアログUIの一部なので
			while (m_UIPopUp.IsPlaying)
			{
				yield return null;
			}
		}
    }
}
