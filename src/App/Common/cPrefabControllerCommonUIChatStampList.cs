/*
 * Builds the stamp picker. Create instantiates the list prefab. CreateItem then reads the stamp
 * count from the text table, creates one item per stamp and one page per 12 stamps, puts the items
 * on pages in order, and places the pages under the scroll grid. Last, it sets up each item's
 * stamp one at a time. CreateItem uses m_Indexer, which Awake assigns from the instantiated
 * prefab. Update turns button states into flags for the current frame, and PressStamp reports the
 * first pressed item.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Common {

public class cPrefabControllerCommonUIChatStampList : aPrefabController {

	/// <summary>
	/// Number of stamp cells on one page.
	/// </summary>
	const int PAGE_STAMP_MAX = 12;

	Samurai.UI.cMbUIControlIndexer m_Indexer;
	Samurai.UI.cMbUIControlButton   m_BackButton;
	bool m_PressBack;
	Samurai.UI.cMbUIControlButton   m_CloseButton;
	Samurai.UI.cMbUIControlButton   m_L_ArrowButton;
	bool m_pressL_Arrow;
	Samurai.UI.cMbUIControlButton   m_R_ArrowButton;
	bool m_pressR_Arrow;

	int m_StampMax = 0;
	cPrefabControllerCommonUIChatStampListItem[] m_CellItem;
	cPrefabControllerCommonUIChatStampListPage[] m_PageItem;

	public cPrefabControllerCommonUIChatStampList(aSceneController parentScene) : base(parentScene) {}
	
	public IEnumerator Create() {
		cResourceManager rm = ParentScene.ResourceManager;

		cAssetBundle ab = rm.Load("UI/Common/UIChatStampList");
		while(ab.IsLoading)yield return null;

		rm.InstantiatePrefabUI(ab.Object,this,eLayer.UI,string.Empty);
		ab.Unload();
	}

	public IEnumerator CreateItem(){
		//スタンプ数取得
		m_StampMax    = int.Parse(Text.Get("ChatStampMax"));
		m_CellItem    = new cPrefabControllerCommonUIChatStampListItem[m_StampMax];
		cResourceManager rm = ParentScene.ResourceManager;

		//アイテムセット
		cAssetBundle ab = rm.Load("UI/Common/UIChatStampListItem");
		while(ab.IsLoading)yield return null;

		for(int i=0;i<m_StampMax;i++){
			m_CellItem[i] = new cPrefabControllerCommonUIChatStampListItem(ParentScene);
			rm.InstantiatePrefabUI(ab.Object,m_CellItem[i],eLayer.UI,string.Empty);
		}
		ab.Unload();

		//ページ数
		int page = m_StampMax / PAGE_STAMP_MAX;
		if((m_StampMax % PAGE_STAMP_MAX) != 0) page++;

		m_PageItem = new cPrefabControllerCommonUIChatStampListPage[page];
		ab = rm.Load("UI/Common/UIChatStampListPage");
		while(ab.IsLoading)yield return null;

		for(int i=0;i<m_PageItem.Length;i++){
			m_PageItem[i] = new cPrefabControllerCommonUIChatStampListPage(ParentScene);
			rm.InstantiatePrefabUI(ab.Object,m_PageItem[i],eLayer.UI,string.Empty);
		}
		ab.Unload();

		//ページ毎に登録
		for(int i=0;i<m_CellItem.Length;i++){
			// Item i goes to page i / 12. Example: items 0 to 11 go on page 0 and item 12 starts
			// page 1.
			int p_index = i / PAGE_STAMP_MAX;
			m_PageItem[p_index].SetGridChild(m_CellItem[i]);
		}

		UIGrid grid = m_Indexer.getComponent<UIGrid>("Grid");
		GameObject scrollview = m_Indexer.getGameObject("ScrollView");
		for(int i=0;i<m_PageItem.Length;i++){
			// Each page is set up against the scroll view and then parented under the outer grid.
			Samurai.App.UICommon.cListPanelUtility.Initialize(scrollview,m_PageItem[i].Object);
			AddChildPrefabController(m_PageItem[i]);
			m_PageItem[i].Object.transform.parent = grid.transform;
		}

		for(int i=0;i<m_CellItem.Length;i++){
			// Items load one after another; each SetUp waits for its stamp atlas before the next
			// starts.
			yield return cGameManager.StartCoroutine(m_CellItem[i].SetUp(i));
		}
	}

	public void RepositionItem(){
		// Inner page grids are laid out first, then the outer grid arranges the pages.
		for(int i=0;i<m_PageItem.Length;i++){
			m_PageItem[i].RepositionItem();
		}

		UIGrid grid = m_Indexer.getComponent<UIGrid>("Grid");
		grid.Reposition();
	}

	public void Recenter(){
		// Recenters the grid on a page child, then scrolls the scroll view.
		UICenterOnChild cenerOn = m_Indexer.getComponent<UICenterOnChild>("Grid");
		cenerOn.Recenter();
		UIScrollView scrollView = m_Indexer.getComponent<UIScrollView>("ScrollView");
		scrollView.Scroll(1.0f);
	}

	public void ReleaseAtlas(){
		for(int i=0;i<m_CellItem.Length;i++){
			m_CellItem[i].ReleaseAtlas();
		}
	}

	public int PressStamp(){
		// Returns the lowest index whose button released this frame, or -1 if none did.
		for(int i=0;i<m_CellItem.Length;i++){
			if(m_CellItem[i].isPress) return i;
		}
		return -1;
	}

	public bool isPressClose {
		get { return m_PressBack; }
	}
	public bool isPressL_Arrow {
		get { return m_pressL_Arrow; }
	}
	public bool isPressR_Arrow {
		get { return m_pressR_Arrow; }
	}

	public override void Awake() {
		m_Indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
		m_BackButton = m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("Back");
		m_CloseButton = m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("Close");
		m_L_ArrowButton = m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("L_ArrowButton");
		m_R_ArrowButton = m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("R_ArrowButton");

		ShowInit();
	}

	public override void Start() {
		InitializeEnd();
	}

	public override void Update() {
		if( IsInitialize == false )
			return;

		if( IsPlaying )
			return;

		// Both Back and Close set isPressClose. The flags are true only in a frame where a button
		// reports Release. Before initialization and while playing, they keep their last values.
		m_PressBack   = (m_BackButton.State  == eBtnState.Release)||(m_CloseButton.State == eBtnState.Release);
		m_pressL_Arrow= (m_L_ArrowButton.State == eBtnState.Release);
		m_pressR_Arrow= (m_R_ArrowButton.State == eBtnState.Release);
	}
}

}
