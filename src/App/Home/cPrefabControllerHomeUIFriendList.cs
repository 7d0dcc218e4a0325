/*
 * Builds and runs the friend-list panel of the home screen: three tabs (friends, requests,
 * search), a scrolling grid with one row and one samurai thumbnail per friend, a deny-all button
 * and a friend count. Update copies each button's state into a press flag every frame. The tab
 * press properties read those flags, and reading one while its tab is not selected switches m_Mode
 * and restyles the tabs. CreateItem must run before SetUp, StartThumbManager and ShowItems,
 * because they use the rows, thumbnails and thumbnail manager it builds. The row indices returned
 * by PressRemove, PressAgree and PressReject are positions in the sorted m_FriendList.
 */
namespace Samurai.App.Home
{
	using UI;
	using App.UICommon;
	using App.Common;
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;

	public class cPrefabControllerHomeUIFriendList : aPrefabController
	{
		// 内部データ .
		private const float NO_SELECT_BUTTON = 0.5f;				// 非選択ボタンの薄さは50％ .

		// 内部コンポーネント .
		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_FriendListButton;
		private cMbUICommonTabEffect m_FriendListButtonEffect;
		/// <summary>
		/// True only during a frame in which Update saw the button in its Release state.
		/// </summary>
		private bool m_pressFriendList;
		private cMbUIControlButton m_RequestedListButton;
		private cMbUICommonTabEffect m_RequestedListButtonEffect;
		private bool m_pressRequestedList;
		private cMbUIControlButton m_SearchButton;
		private cMbUICommonTabEffect m_SearchButtonEffect;
		private bool m_pressSearch;
		private cMbUIControlButton m_DenyAllButton;
		private bool m_pressDenyAll;
		private UILabel m_Count;
		private UILabel m_CountMax;
		private UIGrid m_Grid;
		/// <summary>
		/// Selected tab; SetUpButton styles the tabs from it, and the per-row press queries only
		/// answer in the matching mode.
		/// </summary>
		private eFriendListMode m_Mode;
		/// <summary>
		/// Rows in display order after sorting; entry i belongs to m_CellItem[i] and
		/// m_ThumbList[i].
		/// </summary>
		private List<App.Common.cFriend> m_FriendList = new List<App.Common.cFriend>();
		private cThumbAtlasManager m_ThumbManager;
		/// <summary>
		/// Holds cPrefabControllerHomeUIFriendListItem objects; null until the first CreateItem,
		/// which the null checks below rely on.
		/// </summary>
		private ArrayList m_CellItem;
		private cPrefabControllerCommonSamuraiThumb[] m_ThumbList;

		public cPrefabControllerHomeUIFriendList(aSceneController parentScene) : base(parentScene)
		{
		}

		/// <summary>
		/// Reading this has side effects: a press on the friends tab switches m_Mode and restyles
		/// the tabs. A press on the tab that is already selected reports false, so the caller does
		/// not reload the same list.
		/// </summary>
		public bool PressFriendList
		{
			get
			{
				if (m_Mode != eFriendListMode.FriendList)
				{
					if (m_pressFriendList == true)
					{
						m_Mode = eFriendListMode.FriendList;
						SetUpButton();
					}
					return m_pressFriendList;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Same pattern as PressFriendList, for the requests tab.
		/// </summary>
		public bool PressRequestedList
		{
			get
			{
				if (m_Mode != eFriendListMode.Requested)
				{
					if (m_pressRequestedList == true)
					{
						m_Mode = eFriendListMode.Requested;
						SetUpButton();
					}
					return m_pressRequestedList;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Same pattern as PressFriendList, for the search tab.
		/// </summary>
		public bool PressSearch
		{
			get
			{
				if (m_Mode != eFriendListMode.Search)
				{
					if (m_pressSearch == true)
					{
						m_Mode = eFriendListMode.Search;
						SetUpButton();
					}
					return m_pressSearch;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// A deny-all press counts only while the requests tab is selected.
		/// </summary>
		public bool PressDenyAll
		{
			get
			{
				return m_Mode == eFriendListMode.Requested && m_pressDenyAll == true;
			}
		}

		/// <summary>
		/// Waits one frame at a time until the bundle has loaded, creates the panel on the UI layer
		/// bound to this controller, then unloads the bundle.
		/// </summary>
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;

			cAssetBundle ab = rm.Load("UI/Home/UIFriendList", false);
			while (ab.IsLoading == true) yield return null;

			// Prefabからゲームオブジェクトを作成 .
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);

			ab.Unload(false);
		}

		/// <summary>
		/// Returns to the friends tab and restyles it; the rows are not rebuilt.
		/// </summary>
		public void reload()
		{
			m_Mode = eFriendListMode.FriendList;
			SetUpButton();
		}

		/// <summary>
		/// Replaces all rows: it picks the list for the phase, sorts it, and builds one row per
		/// friend in pooled coroutines. It then creates the same number of thumbnails, registers
		/// them with a new atlas manager bounded by the Draggable collider, pairs them with the
		/// rows and moves the rows into the grid.
		/// </summary>
		public IEnumerator CreateItem(eHomeFriendListPhase phase, List<App.Common.cFriend> friend_list, List<App.Common.cFriend> requested_list)
		{
			ClearCellItem();

			if (phase == eHomeFriendListPhase.RequestedList)
			{
				// A null request list becomes empty, so the sort and loops below still work.
				// Deny-all is enabled only when at least one request exists, which overrides the
				// Disable set by SetUpButton when the tab was switched.
				m_FriendList = requested_list ?? new List<App.Common.cFriend>();
				m_DenyAllButton.Mode = (m_FriendList != null && m_FriendList.Count > 0) ? eBtnInputMode.Normal : eBtnInputMode.Disable;
			}
			else
			{
				m_FriendList = friend_list;
			}

			cFriendComparer comparer = new cFriendComparer();
			// Sorts in place, so the caller's list object is reordered too; the order comes from
			// LoginTime.compare.
			m_FriendList.Sort(comparer);

			m_CellItem = new ArrayList();
			ArrayList corList = new ArrayList();
			for (int i = 0; i < m_FriendList.Count; i++)
			{
				cPrefabControllerHomeUIFriendListItem cell_item = new cPrefabControllerHomeUIFriendListItem(ParentScene);
				cCoroutine.Pool(cell_item.Create(), corList);
				m_CellItem.Add(cell_item);
			}
			while (cCoroutine.Run(corList, 50)) yield return null;
			// A frame for the cells' first Update, which hides them until ShowItems, before
			// their thumbnails are attached.
			yield return null;

			// One thumbnail per friend, so m_ThumbList.Length equals m_CellItem.Count after this.
			m_ThumbList = new cPrefabControllerCommonSamuraiThumb[m_FriendList.Count];
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(ParentScene, m_ThumbList));

			BoxCollider collider = m_Indexer.getGameObject("Draggable").GetComponent<BoxCollider>();
			m_ThumbManager = new cThumbAtlasManager();
			m_ThumbManager.add(m_ThumbList, collider);

			// Pairs row i with thumbnail i; this pairing is what lets SetUp fill both from
			// m_FriendList[i].
			for (int i = 0; i < m_CellItem.Count; i++)
			{
				cPrefabControllerHomeUIFriendListItem cell_item = m_CellItem[i] as cPrefabControllerHomeUIFriendListItem;
				cell_item.SetChild(m_ThumbList[i]);
			}

			GameObject scrollview = m_Indexer.getGameObject("ScrollView");
			// Each row is bound to the scroll view, registered as a child controller and
			// reparented under the grid; ClearCellItem and DeleteListItem only destroy rows whose
			// parent is this grid.
			for (int i = 0; i < m_CellItem.Count; i++)
			{
				cPrefabControllerHomeUIFriendListItem cell_item = m_CellItem[i] as cPrefabControllerHomeUIFriendListItem;
				cListPanelUtility.Initialize(scrollview, cell_item.Object);
				AddChildPrefabController(cell_item);
				cell_item.Object.transform.parent = m_Grid.transform;
			}

			// An empty list shows the NoItem object, with a message chosen by phase; otherwise
			// NoItem is hidden.
			bool noitem = m_ThumbList.Length == 0;
			if (noitem)
			{
				if (phase == eHomeFriendListPhase.RequestedList)
				{
					m_Indexer.getComponent<UILabel>("NoItemLabel").text = Text.Get("FriendListNoRequested");
				}
				else
				{
					m_Indexer.getComponent<UILabel>("NoItemLabel").text = Text.Get("FriendListNoFriend");
				}
			}
			m_Indexer.getGameObject("NoItem").SetSafeActive(noitem);
		}

		/// <summary>
		/// Counts the player's stored friend list, not the rows on screen. For example, 12 friends
		/// with 10 slots formats 12 with CommonNumeratorOver and shows 10 as the maximum; 10
		/// friends with 10 slots still uses CommonNumerator.
		/// </summary>
		public void UpdateFriendNum()
		{
			int friendnum = GameManager.ParamManager.Player.FriendList.Count;
			int maxslotnum = GameManager.ParamManager.Player.FriendSlotCount;
			if (friendnum <= maxslotnum)
			{
				m_Count.text = string.Format(Text.Get("CommonNumerator"), friendnum);
			}
			else
			{
				m_Count.text = string.Format(Text.Get("CommonNumeratorOver"), friendnum);
			}
			m_CountMax.text = string.Format(Text.Get("CommonDenominator"), maxslotnum);
		}

		/// <summary>
		/// Removes each row still under the grid and destroys it; m_CellItem keeps its references
		/// until CreateItem replaces it. The thumbnail manager reference is dropped here, so
		/// FinishThumbManager has nothing to finish after this call.
		/// </summary>
		public void ClearCellItem()
		{
			if (m_CellItem == null)
			{
				return;
			}
			GameObject grid_obj = m_Indexer.getGameObject("Grid");
			for (int i = 0; i < m_CellItem.Count; i++)
			{
				cPrefabControllerHomeUIFriendListItem cell_item = m_CellItem[i] as cPrefabControllerHomeUIFriendListItem;
				if (cell_item == null)
				{
					continue;
				}
				if (cell_item.Object.transform.parent == grid_obj.transform)
				{
					grid_obj.GetComponent<UIGrid>().RemoveChild(cell_item.Object.transform);
					cell_item.Destroy(true);
				}
			}
			m_ThumbManager = null;			// 一旦、null にしておく .
		}

		/// <summary>
		/// Re-enabling the grid makes it lay out its children again. The scroll returns to the
		/// start only when resetscroll is true; the scrollbars and bounds are refreshed either way.
		/// </summary>
		public void RepositionItem(bool resetscroll = true)
		{
			UIGrid grid = m_Indexer.getComponent<UIGrid>("Grid");
			UIScrollView scrollview = m_Indexer.getComponent<UIScrollView>("ScrollView");
			grid.enabled = true;
			if (resetscroll == true)
			{
				scrollview.ResetPosition();
			}
			scrollview.UpdateScrollbars(true);
			scrollview.RestrictWithinBounds(true, false, true);
		}

		/// <summary>
		/// Removes and destroys the row at index, but only if it still sits under the grid. Only
		/// m_CellItem shrinks; m_FriendList and m_ThumbList keep their entries.
		/// </summary>
		public void DeleteListItem(int index)
		{
			if (m_CellItem == null)
			{
				return;
			}
			GameObject grid_obj = m_Indexer.getGameObject("Grid");
			cPrefabControllerHomeUIFriendListItem cell_item = m_CellItem[index] as cPrefabControllerHomeUIFriendListItem;
			if (cell_item != null)
			{
				if (cell_item.Object.transform.parent == grid_obj.transform)
				{
					m_CellItem.RemoveAt(index);
					grid_obj.GetComponent<UIGrid>().RemoveChild(cell_item.Object.transform);
					cell_item.Destroy(true);
				}
			}
		}

		/// <summary>
		/// Fills row i with the current mode and m_FriendList[i], sets the requests badge, sets
		/// each thumbnail's samurai and refreshes the count. It needs the rows and thumbnails from
		/// CreateItem.
		/// </summary>
		public void SetUp(int RequestedCount)
		{
			for (int i = 0; i < m_CellItem.Count; i++)
			{
				cPrefabControllerHomeUIFriendListItem cell_item = m_CellItem[i] as cPrefabControllerHomeUIFriendListItem;
				cell_item.SetUp(m_Mode, m_FriendList[i]);
			}

			UISprite badge = m_Indexer.getComponent<UISprite>("Badge");
			// The badge is shown only when there is at least one request. For example, 9 requests
			// use st_badge02 and 10 use st_badge03; MakePixelPerfect then resizes the badge to the
			// chosen sprite.
			badge.gameObject.SetSafeActive(RequestedCount > 0);
			badge.spriteName = (RequestedCount < 10) ?						// 9人まで .
				"st_badge02" :												// 10人以上 .
				"st_badge03";
			badge.MakePixelPerfect();

			m_Indexer.searchIndexAndSetupComponent<UILabel>("RequestedCount",
				delegate(UILabel lbl)
				{
					lbl.text = RequestedCount.ToString();
				}
			);

			for (int i = 0; i < m_ThumbList.Length; i++)
			{
				m_ThumbList[i].setSamurai(m_FriendList[i].Samurai);
			}

			UpdateFriendNum();
		}

		/// <summary>
		/// Starts the manager's work as its own coroutine and returns without waiting.
		/// </summary>
		public void StartThumbManager()
		{
			cGameManager.StartCoroutine(m_ThumbManager.execute());
		}

		/// <summary>
		/// Waits until the manager's finish coroutine completes; m_ThumbManager must still be set,
		/// so this must run before ClearCellItem.
		/// </summary>
		public IEnumerator FinishThumbManager()
		{
			yield return cGameManager.StartCoroutine(m_ThumbManager.finish());
		}

		public void ShowList(bool active)
		{
			m_Indexer.getGameObject("List").SetSafeActive(active);
		}

		/// <summary>
		/// Shows each row, bounded by the thumbnail count, which equals the row count after
		/// CreateItem.
		/// </summary>
		public void ShowItems()
		{
			if (m_CellItem == null)
			{
				return;
			}

			for (int i = 0; i < m_ThumbList.Length; i++)
			{
				cPrefabControllerHomeUIFriendListItem cell_item = m_CellItem[i] as cPrefabControllerHomeUIFriendListItem;
				cell_item.Show(0);
			}
		}

		/// <summary>
		/// Deny-all is disabled on every tab change, so on the requests tab it depends on
		/// CreateItem to enable it again. The selected tab gets its default colour back and its tab
		/// effect; the other two are greyed out with their effects off.
		/// </summary>
		public void SetUpButton()
		{
			m_DenyAllButton.Mode = eBtnInputMode.Disable;
			Color noselectcolor = new Color(
				NO_SELECT_BUTTON, NO_SELECT_BUTTON, NO_SELECT_BUTTON
			);
			switch (m_Mode)
			{
				case eFriendListMode.FriendList:
					m_Indexer.searchIndexAndSetupComponent<UIButton>("FriendListButton",
						delegate(UIButton btn)
						{
							btn.ResetDefaultColor();
						}
					);
					m_Indexer.searchIndexAndSetupComponent<UIButton>("RequestedButton",
						delegate(UIButton btn)
						{
							btn.defaultColor = noselectcolor;
						}
					);
					m_Indexer.searchIndexAndSetupComponent<UIButton>("SearchButton",
						delegate(UIButton btn)
						{
							btn.defaultColor = noselectcolor;
						}
					);
					m_FriendListButtonEffect.SetEnable(true);
					m_RequestedListButtonEffect.SetEnable(false);
					m_SearchButtonEffect.SetEnable(false);
					break;
				case eFriendListMode.Requested:
					m_Indexer.searchIndexAndSetupComponent<UIButton>("FriendListButton",
						delegate(UIButton btn)
						{
							btn.defaultColor = noselectcolor;
						}
					);
					m_Indexer.searchIndexAndSetupComponent<UIButton>("RequestedButton",
						delegate(UIButton btn)
						{
							btn.ResetDefaultColor();
						}
					);
					m_Indexer.searchIndexAndSetupComponent<UIButton>("SearchButton",
						delegate(UIButton btn)
						{
							btn.defaultColor = noselectcolor;
						}
					);
					m_FriendListButtonEffect.SetEnable(false);
					m_RequestedListButtonEffect.SetEnable(true);
					m_SearchButtonEffect.SetEnable(false);
					break;
				case eFriendListMode.Search:
					m_Indexer.searchIndexAndSetupComponent<UIButton>("FriendListButton",
						delegate(UIButton btn)
						{
							btn.defaultColor = noselectcolor;
						}
					);
					m_Indexer.searchIndexAndSetupComponent<UIButton>("RequestedButton",
						delegate(UIButton btn)
						{
							btn.defaultColor = noselectcolor;
						}
					);
					m_Indexer.searchIndexAndSetupComponent<UIButton>("SearchButton",
						delegate(UIButton btn)
						{
							btn.ResetDefaultColor();
						}
					);
					m_FriendListButtonEffect.SetEnable(false);
					m_RequestedListButtonEffect.SetEnable(false);
					m_SearchButtonEffect.SetEnable(true);
					break;
			}
		}

		/// <summary>
		/// Returns the index of the first row whose remove button was pressed, or -1 if there is
		/// none or the friends tab is not selected.
		/// </summary>
		public int PressRemove()
		{
			int index = -1;
			if (m_Mode == eFriendListMode.FriendList)
			{
				for (int i = 0; i < m_CellItem.Count; i++)
				{
					cPrefabControllerHomeUIFriendListItem cell_item = m_CellItem[i] as cPrefabControllerHomeUIFriendListItem;
					if (cell_item.PressRemove)
					{
						index = i;
						break;
					}
				}
			}
			return index;
		}

		/// <summary>
		/// Returns the index of the first row whose agree button was pressed, or -1 if there is
		/// none or the requests tab is not selected.
		/// </summary>
		public int PressAgree()
		{
			int index = -1;
			if (m_Mode == eFriendListMode.Requested)
			{
				for (int i = 0; i < m_CellItem.Count; i++)
				{
					cPrefabControllerHomeUIFriendListItem cell_item = m_CellItem[i] as cPrefabControllerHomeUIFriendListItem;
					if (cell_item.PressAgree)
					{
						index = i;
						break;
					}
				}
			}
			return index;
		}

		/// <summary>
		/// Returns the index of the first row whose reject button was pressed, with the same -1
		/// rules as PressAgree.
		/// </summary>
		public int PressReject()
		{
			int index = -1;
			if (m_Mode == eFriendListMode.Requested)
			{
				for (int i = 0; i < m_CellItem.Count; i++)
				{
					cPrefabControllerHomeUIFriendListItem cell_item = m_CellItem[i] as cPrefabControllerHomeUIFriendListItem;
					if (cell_item.PressReject)
					{
						index = i;
						break;
					}
				}
			}
			return index;
		}

		/// <summary>
		/// Returns the samurai of the first thumbnail that is pressed or held, or null if none is.
		/// </summary>
		public App.Common.cSamurai PressSamuraiThumb()
		{
			for (int i = 0; i < m_ThumbList.Length; i++)
			{
				if ( m_ThumbList[i].Press || m_ThumbList[i].Hold )			// 押下 または、長押し中 .
				{
					return m_ThumbList[i].Samurai;
				}
			}
			return null;
		}

	//-------------------------------------------------------------
		public override void Awake()
		{
			// Resolves the buttons, tab effects, grid and count labels through the indexer, then
			// shows the count and tab styles from the current m_Mode before any rows exist.
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_FriendListButton = m_Indexer.getUIController<cMbUIControlButton>("FriendListButton");
			m_RequestedListButton = m_Indexer.getUIController<cMbUIControlButton>("RequestedButton");
			m_SearchButton = m_Indexer.getUIController<cMbUIControlButton>("SearchButton");
			m_FriendListButtonEffect = m_FriendListButton.GetComponent<cMbUICommonTabEffect>();
			m_RequestedListButtonEffect = m_RequestedListButton.GetComponent<cMbUICommonTabEffect>();
			m_SearchButtonEffect = m_SearchButton.GetComponent<cMbUICommonTabEffect>();
			m_Grid = m_Indexer.getComponent<UIGrid>("Grid");

			m_DenyAllButton = m_Indexer.getUIController<cMbUIControlButton>("DenyAll");
			m_Count = m_Indexer.getGameObject("Count").GetComponent<UILabel>();
			m_CountMax = m_Indexer.getGameObject("CountMax").GetComponent<UILabel>();
			UpdateFriendNum();							// 設定している人数を更新 .

			SetUpButton();
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// Samples buttons only after InitializeEnd and while IsPlaying is false. Each flag is
		/// rewritten every frame, so a press lasts only for the frame in which the state is
		/// Release.
		/// </summary>
		public override void Update()
		{
			if (IsInitialize == false)
			{
				return;
			}

			if (IsPlaying == true)
			{
				return;
			}

			m_pressFriendList = (m_FriendListButton.State == eBtnState.Release);
			m_pressRequestedList = (m_RequestedListButton.State == eBtnState.Release);
			m_pressSearch = (m_SearchButton.State == eBtnState.Release);
			m_pressDenyAll = (m_DenyAllButton.State == eBtnState.Release);
		}

		/// <summary>
		/// Orders friends by LoginTime; the direction is whatever LoginTime.compare returns.
		/// </summary>
		class cFriendComparer : IComparer<App.Common.cFriend>
		{
			public cFriendComparer()
			{ }

			public int Compare(App.Common.cFriend x, App.Common.cFriend y)
			{
				return x.LoginTime.compare(y.LoginTime);
			}
		}
	}
}
