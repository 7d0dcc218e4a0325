/*
 * Shows a confirmation dialog for bulk equipping or grading up. It lists the items to be consumed
 * as thumbnails in a scrolling grid, compares needed and owned zeny, and waits for OK, buy-zeny or
 * cancel. The caller runs Create to instantiate the prefab and build the thumbnails, then
 * Initialize to fill the labels and choose buttons, then Execute to show the dialog, wait for a
 * choice and hide it. Update copies taps into the public input flags every frame, and Execute
 * turns them into PressOK or PressZenyBuy.
 */
using Samurai.App.Common;
using Samurai.UI;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Samurai.App.Home {

public class cPrefabControllerHomeUIUnitEquipAllConfirmDialog : aPrefabController {

	public enum DialogMode {
		None         = 0,
		GradeUp      = 1,
		EquipAll     = 2,
		EquipAndGradeUp = 3,
	}

	////////////////////////////////////////////////////////////////////////
	// private(メンバー変数)
	//---------------------------------------------------------------------
	private UILabel m_NeedZeny;
	private UILabel m_PosZeny;
	private UILabel m_Title;
	private UILabel m_Body;
	private GameObject m_ZenyWarning;
	private cMbUIControlButton m_OkButton;
	private GameObject m_OkButtonObj;
	private cMbUIControlButton m_BuyZenyButton;
	private GameObject m_BuyZenyButtonObj;
	private cMbUIControlButton m_CancelButton;
	private UIGrid m_Grid;
	private UIScrollView m_ScrollView;
	private GameObject m_AllEquipedLabelObj;

	////////////////////////////////////////////////////////////////////////
	// private(変数)
	//---------------------------------------------------------------------
	private cItem[] m_NeedItems = null;
	private cPrefabControllerCommonItemThumb[] m_ConsumItemThumbs = null;

	//---------------------------------------------------------------------
	// Inputs
	//---------------------------------------------------------------------
	public bool m_IsOk;
	public bool m_IsZenyBuy;
	public bool m_IsCancel;

	//---------------------------------------------------------------------
	// Outputs
	//---------------------------------------------------------------------
	public bool PressOK { get; private set; }
	/// <summary>
	/// Execute clears both outputs before waiting and sets at most one of them, so both false after
	/// Execute means the dialog was cancelled.
	/// </summary>
	public bool PressZenyBuy { get; private set; }


	////////////////////////////////////////////////////////////////////////
	// controller の基本処理
	//---------------------------------------------------------------------
	// コンストラクタ
	//---------------------------------------------------------------------
	public cPrefabControllerHomeUIUnitEquipAllConfirmDialog(aSceneController parentScene)
	: base( parentScene ) {

	}

	//---------------------------------------------------------------------
	// [MonoBehaviour]
	// 初期化１(Scene.Start()より呼ばれるがタイミングはずらせる)
	//---------------------------------------------------------------------
	public override void Awake(){
		// The indexer looks up named children of the instantiated prefab, so Awake depends on
		// Create having instantiated it first.
		cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();

		m_NeedZeny = indexer.getComponent<UILabel>( "NeedZeny" );
		m_PosZeny  = indexer.getComponent<UILabel>( "PosZeny" );

		m_Title    = indexer.getComponent<UILabel>( "Title" );
		m_Body    = indexer.getComponent<UILabel>( "Body" );

		m_ZenyWarning = indexer.getGameObject( "ZenyWarning" );
		m_OkButton = indexer.getComponent<cMbUIControlButton>( "OkButton" );
		m_OkButtonObj = indexer.getGameObject( "OkButtonObj" );
		m_BuyZenyButton = indexer.getComponent<cMbUIControlButton>( "BuyZenyButton" );
		m_BuyZenyButtonObj= indexer.getGameObject( "BuyZenyButtonObj" );

		m_CancelButton = indexer.getComponent<cMbUIControlButton>( "CancelButton" );
		m_Grid = indexer.getComponent<UIGrid>( "Grid" );
		m_ScrollView = indexer.getComponent<UIScrollView>( "ScrollView" );
		m_AllEquipedLabelObj = indexer.getGameObject( "AllEquiped" );

		this.ShowInit();
	}

	//---------------------------------------------------------------------
	// [MonoBehaviour]
	// 初期化２(Scene.Start()の直後に呼ばれる)
	//---------------------------------------------------------------------
	public override void Start(){
		this.InitializeEnd();
	}

	//---------------------------------------------------------------------
	// [MonoBehaviour]
	// 状態更新
	//---------------------------------------------------------------------
	public override void Update(){
		if( !this.IsInitialize ){
			return;
		}

		if( this.IsPlaying ){
			return;
		}

		// Taps are read only after initialization and while no show or hide animation plays. Each
		// flag is overwritten every frame, so a tap lasts only until the next Update. The back
		// button counts as cancel.
		m_IsOk = m_OkButton.SafeCheckTap();
		m_IsZenyBuy = m_BuyZenyButton.SafeCheckTap();
		m_IsCancel = m_CancelButton.SafeCheckTap() || this.BackButton;
	}


	//-----------------------------------------------------------------------
	// シーン管理
	//-----------------------------------------------------------------------
	public IEnumerator Create(cItem[] needItems) {

		this.m_NeedItems = needItems;

		//---------------------------------------------------------------------
		// ダイアログプレハブ準備
		//---------------------------------------------------------------------
		cResourceManager rm =  GameManager.ResourceManager;

		cAssetBundle ab;
		ab = rm.Load( "UI/Home/UIUnitEquipAllConfirmDialog" );

		while( ab.IsLoading ){
			yield return null;
		}

		// The UI_Over root is created on demand before the prefab is placed on that layer.
		if( cUtility.GetRoot( eLayer.UI_Over ) == null ){
			yield return cGameManager.StartCoroutine( cUtility.CreateRoot( eLayer.UI_Over ));
		}
		rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );
		ab.Unload();

		if (m_NeedItems != null) {
			// There is one thumbnail slot per needed item, and an empty array gives zero slots.
			// The thumbnails are parented under the grid so Reposition in Execute lays them out.
			m_ConsumItemThumbs = new cPrefabControllerCommonItemThumb[needItems.Length];
			yield return cPrefabControllerCommonItemThumb.createArray (ParentScene, this.m_ConsumItemThumbs, eLayer.UI_Over, 0.7f, 0, true);
			this.m_ConsumItemThumbs.ForEach(x => CSTransform.SetParent(x.Object, m_Grid.gameObject));
		}
		// Both null and empty count as nothing to consume, which shows the all-equipped label. For
		// example, an empty array gives true and three items give false.
		bool isEquipComp = (m_NeedItems == null || m_NeedItems.Length <= 0);
		CSTransform.SetSafeActive(m_AllEquipedLabelObj,  isEquipComp);
	}

	public IEnumerator Execute() {
		if (this.IsInitialize == false) {
			yield return null;
		}


		if (m_NeedItems != null) {
			// Items and thumbnails are paired only up to the shorter length. Each atlas finishes
			// loading before the next thumbnail is set up, and all thumbnails are shown together
			// afterwards.
			int len = Mathf.Min (m_NeedItems.Length, m_ConsumItemThumbs.Length);
			for (int i = 0; i < len; ++i) {
				this.m_ConsumItemThumbs [i].setItem (m_NeedItems [i]);
				this.m_ConsumItemThumbs [i].setButtonMode (eBtnInputMode.NoInput);
				yield return this.m_ConsumItemThumbs [i].loadAtlas ();
			}
			this.m_ConsumItemThumbs.ForEach(x => {x.Show(0f);} );
		}

		Show(0f);
		SoundManager.PlaySE( "se009" );
		// 見た目用の表示と実際の配列の表示のスクロールズレが見られるので、スクロールビューの位置をリセットする
		this.m_Grid.Reposition ();
		this.m_ScrollView.ResetPosition ();
		this.m_ScrollView.InitScrollBounds (false, true);
		while( IsPlaying ){
			yield return null;
		}

		// OK is checked first, then buy-zeny, then cancel, so if several flags are set in one
		// frame OK wins.
		PressOK = false;
		PressZenyBuy = false;
		while( true ){
			if( m_IsOk ){
				PressOK = true;
				break;
			}
			if( m_IsZenyBuy )
			{
				PressZenyBuy = true;
				break;
			}

			else if( m_IsCancel ){
				break;
			}

			yield return null;
		}

		Hide(0f);
		SoundManager.PlaySE( "se003" );
		while( IsPlaying ){
			yield return null;
		}
	}

	/// <summary>
	/// Call this after Awake has resolved the labels. Owning exactly the cost counts as enough:
	/// need 500 with 500 owned shows OK, while need 500 with 300 owned hides OK and shows the
	/// warning and buy-zeny button.
	/// </summary>
	public void Initialize(int needZeny, int posZeny, DialogMode mode) {
		this.SetText (mode);
		this.m_PosZeny.text = posZeny.ToString();
		this.m_NeedZeny.text = needZeny.ToString();

		bool fEnough = (needZeny <= posZeny);
		CSTransform.SetSafeActive(this.m_ZenyWarning, !fEnough);
		CSTransform.SetSafeActive(this.m_OkButtonObj, fEnough);
		CSTransform.SetSafeActive(this.m_BuyZenyButtonObj, !fEnough);
	}

	public void SetText(DialogMode mode) {
		switch (mode) {
		case DialogMode.GradeUp:
			this.m_Title.text = Text.Get ("SynthesisGradeUpDialogTitle");
			this.m_Body.text = Text.Get ("SynthesisGradeUpDialogBodyBottom");
			break;
		case DialogMode.EquipAll:
			this.m_Title.text = Text.Get ("SynthesisEquipAllDialogTitle");
			this.m_Body.text = Text.Get ("SynthesisEquipAllDialogBodyBottom");
			break;
		// This mode reuses the grade-up title and body; None matches no case and leaves both
		// labels unchanged.
		case DialogMode.EquipAndGradeUp:
			this.m_Title.text = Text.Get ("SynthesisGradeUpDialogTitle");
			this.m_Body.text = Text.Get ("SynthesisGradeUpDialogBodyBottom");
			break;
		}
	}

	public override void OnDestroy(){
		// The array is non-null only if Create built thumbnails for a non-null item array;
		// otherwise nothing is released.
		if (m_ConsumItemThumbs != null) {
			m_ConsumItemThumbs.ForEach(x => {x.releaseAtlas();} );
		}
	}
}

} // namespace
