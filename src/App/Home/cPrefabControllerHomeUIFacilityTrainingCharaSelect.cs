/*
 * Builds and drives the training character-selection screen. Create instantiates the panel prefab.
 * CreateItem then loads the cell prefab, makes one cell per samurai in the player's list under the
 * scroll grid, and works out how many samurai may be picked. Each Update polls the cells and the
 * clear, decide and sort buttons, toggles cells into m_SelectSamurai, and refreshes the count,
 * cost and button states through UpdateShow. Sorting works in two steps: ChangeSort advances
 * m_Sort, and RepositionItem normalises it, pushes it to every cell and re-lays the grid through
 * sortCustom. The caller polls PressDecide, PressSort and GetSelectSamurai, and calls Init to tear
 * the cells down before building again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.UICommon;
using Samurai.App.Common;


namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFacilityTrainingCharaSelect : aPrefabController
	{
		public cPrefabControllerHomeUIFacilityTrainingCharaSelect(aSceneController parentScene)
			: base( parentScene ) {
		}
		
		/// <summary>
		/// Only cells still parented to the grid are removed, have their icon released and are
		/// destroyed. The cell list and the selection are emptied either way, so CreateItem starts
		/// from empty lists.
		/// </summary>
		public void Init() {
			GameObject root = SearchObjectFromName( "Center/SamuraiList/scrollview/Grid" );
			for( int i = 0; i < m_CellItem.Count; ++i ) {
				if( CSTransform.GetParent( m_CellItem[i].Object ) == root ) {
					root.GetComponent<UIGrid>().RemoveChild( m_CellItem[i].Object.transform );
					m_CellItem[i].releaseIcon();
					m_CellItem[i].Destroy();
				}
			}
			m_CellItem.Clear();
			m_SelectSamurai.Clear();
		}
		
		/// <summary>
		/// Yields one frame per loop until the bundle reports it has finished loading, then
		/// instantiates the panel with this controller attached before the bundle is unloaded.
		/// </summary>
		public IEnumerator Create() {
			cResourceManager RM = ParentScene.ResourceManager;
			cAssetBundle ab = RM.Load( "UI/Home/UIFacilityTrainingCharaSelect" );
			while( ab.IsLoading ) {
				yield return null;
			}
			RM.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload( false );
		}
		
		/// <summary>
		/// Recomputes the display from m_SelectSamurai: the count label, the total cost from
		/// getTotalCost for m_Train, and the button states. The cost turns red when it is above the
		/// player's money. For example, cost 1200 against 1000 money shows red.
		/// </summary>
		public void UpdateShow() {
			cFacilityTraining facilityTraining = GameManager.ParamManager.Training;
			cPlayer player = GameManager.ParamManager.Player;
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "bunsi", delegate(UILabel text) {
				text.text = string.Format( Text.Get("HomeTrainingCountBunsi"), m_SelectSamurai.Count );
			} );
			int cost = facilityTraining.getTotalCost( m_Train, m_SelectSamurai );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Money", delegate(UILabel text) {
				text.text = string.Format( Text.Get("HomeTrainingCost"), cost );
				if( cost > player.Money ) {
					text.color = Color.red;
				} else {
					text.color = Color.white;
				}
			} );
			// One flag serves two buttons. Clear needs at least one selection, and decide also
			// needs the cost to be within the money. The money check must therefore come after the
			// clear button has been set, or clear would also lock when money runs short.
			bool isEnableSelection = true;
			if( m_SelectSamurai.Count <= 0 ) {
				isEnableSelection = false;
			}
			// 何も選択していなければリセットボタンは押せないようにする.
			cUtility.searchIndexAndSetupComponent<UIButton>( m_Indexer, "ClearButton", delegate(UIButton button) {
				button.isEnabled = isEnableSelection;
			} );
			if( cost > player.Money ) {
				isEnableSelection = false;
			}
			// プレイヤーの所持金が訓練に必要な所持金より少ない場合は、開始するボタンを押せないようにする.
			cUtility.searchIndexAndSetupComponent<UIButton>( m_Indexer, "DecideButton", delegate(UIButton button) {
				button.isEnabled = isEnableSelection;
			} );
			// Cells lock once the selection reaches m_SelectMax. With a maximum of 3 and 3 picked,
			// every cell is passed false, but the cell's SetButtonEnable keeps already-selected
			// cells pressable so they can still be deselected.
			bool isButtonEnable = true;
			if( m_SelectSamurai.Count < m_SelectMax ) {
				isButtonEnable = true;
			} else {
				isButtonEnable = false;
			}
			// 決められた数以上サムライが選択されていたら他のサムライの選択ボタンを押せないようにする.
			for( int i = 0; i < m_CellItem.Count; ++i ) {
				m_CellItem[i].SetButtonEnable( isButtonEnable );
			}
		}
		
		/// <summary>
		/// Must follow Create, because it searches the panel's hierarchy for the scroll view, grid
		/// and draggable objects. It stores the player's samurai list in m_SamuraiList and sets up
		/// cell i with samurai i, and the custom sort relies on that pairing.
		/// </summary>
		public IEnumerator CreateItem( eTraining train ) {
			cFacilityTraining facilityTraining = GameManager.ParamManager.Training;
			m_SamuraiList = GameManager.ParamManager.Player.SamuraiList;
			m_Train = train;
			cResourceManager RM = ParentScene.ResourceManager;
			cAssetBundle ab = RM.Load( "UI/Home/UIFacilityTrainingCharaSelectItem" );
			while( ab.IsLoading ) {
				yield return null;
			}
			for( int i = 0; i < m_SamuraiList.Count; ++i ) {
				cPrefabControllerHomeUIFacilityTrainingCharaSelectItem item = new cPrefabControllerHomeUIFacilityTrainingCharaSelectItem( ParentScene );
				RM.InstantiatePrefabUI( ab.Object, item, eLayer.UI );
				m_CellItem.Add( item );
			}
			ab.Unload( false );
			GameObject draggable	= SearchObjectFromName("draggable");
			string ScrollViewName	= "Center/SamuraiList/scrollview";
			GameObject grid			= SearchObjectFromName( ScrollViewName + "/Grid" );
			GameObject scrollview	= SearchObjectFromName( ScrollViewName );
			
			// Each cell is registered as a child controller, parented to the grid, and given the
			// draggable box collider as the view area that raises its thumbnail load and unload
			// requests.
			for (int i = 0; i < m_CellItem.Count; ++i) {
				cListPanelUtility.Initialize( scrollview, m_CellItem[i].Object );
				AddChildPrefabController( m_CellItem[i] );
				m_CellItem[i].Object.transform.parent = grid.transform;
				m_CellItem[i].ViewCollider	= draggable.GetComponent<BoxCollider>();
			}
			grid.GetComponent<UIGrid>().onCustomSort = sortCustom;
			for (int i = 0; i < m_CellItem.Count; ++i) {
				m_CellItem[i].SetUp(m_SamuraiList[i], m_Sort);
			}
			// Free slots are the capacity minus the samurai already training, capped at
			// SELECT_MAX. For example, capacity 15 with 2 training gives 13, cut to 10, and
			// capacity 6 with 4 training gives 2.
			m_SelectMax = facilityTraining.getCapacity( m_Train ) - facilityTraining.getSamuraiCount( m_Train );
			if( m_SelectMax > SELECT_MAX ) {
				m_SelectMax = SELECT_MAX;
			}
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "bunbo", delegate(UILabel text) {
				text.text = string.Format( Text.Get("HomeTrainingCountBunbo"), m_SelectMax );
			} );
			UpdateShow();
		}
		
		/// <summary>
		/// Call after ChangeSort. applySort normalises m_Sort and updates every cell, then the grid
		/// re-lays its children using sortCustom, and the scroll view position and bounds are
		/// reset.
		/// </summary>
		public void RepositionItem()
		{
			applySort();
			
			string ScrollViewName	= "Center/SamuraiList/scrollview";
			UIGrid grid				= SearchObjectFromName(ScrollViewName + "/Grid").GetComponent<UIGrid>();
			UIScrollView scrollview	= SearchObjectFromName(ScrollViewName).GetComponent<UIScrollView>();
			
			grid.Reposition();
			scrollview.ResetPosition();
			scrollview.InitScrollBounds(false, true);
		}
		
		/// <summary>
		/// Turns a grid child's sibling index into a sort key by reading the samurai at that index
		/// in m_SamuraiList, which only matches because cells were parented in list order. Indexes
		/// past the list return 999 so they sort last. Favo gives 0 for favourites and 1 otherwise,
		/// so favourites come first. A sort with no case returns the index itself, which keeps list
		/// order.
		/// </summary>
		private int nameToKey( int id ) {
			if( m_SamuraiList.Count <= id ) {
				return 999;
			}
			cSamurai samurai = m_SamuraiList[id];
			int value = 0;
			switch( m_Sort ) {
			case eTrainingSamuraiSort.Element:
				value = (int)samurai.Element;
				break;
			case eTrainingSamuraiSort.Rare:
				value = (int)samurai.Rare;
				break;
			case eTrainingSamuraiSort.Type:
				value = (int)samurai.WeaponType;
				break;
			case eTrainingSamuraiSort.Level:
				value = samurai.Level;
				break;
			case eTrainingSamuraiSort.Cost:
				value = samurai.DeckCost;
				break;
			case eTrainingSamuraiSort.Luck:
				value = samurai.SamuraiLuck;
				break;
			case eTrainingSamuraiSort.Rank:
				value = samurai.SamuraiPartsLevel;
				break;
			case eTrainingSamuraiSort.Grade:
				value = samurai.EquipCompCount;
				break;
			case eTrainingSamuraiSort.Favo:
				if (samurai.Favo) {
					value = 0;
				} else {
					value = 1;
				}
				break;
			default:
				return id;
			}
			return value;
		}
		
		//カスタムソート.
		private int sortCustom(Transform a, Transform b) {
			// Ascending comparison by key difference. With a Level sort and levels 12 and 30 it
			// returns -18, placing the level 12 cell first, and equal keys give 0.
			int keyA = nameToKey( a.GetSiblingIndex() );
			int keyB = nameToKey( b.GetSiblingIndex() );
			return keyA - keyB;
		}
		
		/// <summary>
		/// Moves m_Sort back to Element when it is at or below Fix or has reached Max, which lets
		/// ChangeSort simply increment. The sort label is then read from SortButtonText at the
		/// enum's integer value.
		/// </summary>
		public void applySort() {
			if( m_Sort <= eTrainingSamuraiSort.Fix ) {
				m_Sort = eTrainingSamuraiSort.Element;
			}
			if( m_Sort == eTrainingSamuraiSort.Max ) {
				m_Sort = eTrainingSamuraiSort.Element;
			}
			// ソートテキスト.
			UILabel sortText	= m_Indexer.getComponent<UILabel>("SortText");
			
			// 変更ソート.
			sortText.text		= Text.Get(SortButtonText[(int)m_Sort]);
			for (int i = 0; i < m_CellItem.Count; ++i) {
				m_CellItem[i].SetSort(m_Sort);
			}
		}
		
		//ソートタイプをチェンジする.
		public void ChangeSort() {
			// Only advances the enum; wrapping past the last sort happens in applySort, so
			// RepositionItem has to run before m_Sort is used again.
			m_Sort = (eTrainingSamuraiSort)((int)m_Sort+1);
		}
		
		/// <summary>
		/// Handles only the first pressed cell in list order. The cell toggles itself and hands
		/// back its samurai, which is added on select and removed on deselect, and then the display
		/// is refreshed.
		/// </summary>
		public void TapSamurai() {
			int selectindex = -1;
			for (int i = 0; i < m_CellItem.Count; ++i) {
				if (m_CellItem[i].Press()) {
					selectindex = i;
					break;
				}
			}
			if (selectindex != -1) {
				cSamurai s;
				bool   isSelect		= m_CellItem[selectindex].Select( out s );
				if( isSelect ) {
					m_SelectSamurai.Add( s );
				} else {
					m_SelectSamurai.Remove( s );
				}
				
				UpdateShow();
			}
		}
		
		/// <summary>
		/// Returns the index of the first cell reporting a long press, or -1 if there is none, and
		/// resets that cell's button before returning.
		/// </summary>
		public int LongPressSamurai() {
			for (int i = 0; i < m_CellItem.Count; ++i) {
				if (m_CellItem[i].LongPress()) {
					m_CellItem[i].ResetButton();
					return i;
				}
			}
			return -1;
		}
		
		public List<cSamurai> GetSelectSamurai() {
			return m_SelectSamurai;
		}
		
		private bool PressClear() {
			return m_pressClear;
		}
		
		public bool PressDecide() {
			return m_pressDecide;
		}
		
		public bool PressSort() {
			return m_pressSort;
		}
		
		// 継承関数
		public override void Awake() {
			// Caches the indexer and the three buttons that Update polls. Clear and decide are
			// found by path, and sort is found through the indexer.
			m_Indexer			= Object.GetComponent<cMbUIControlIndexer>();
			m_ClearButton		= this.SearchUIController<cMbUIControlButton>("Center/ClearButton");
			m_DecideButton		= this.SearchUIController<cMbUIControlButton>("Center/DecideButton");
			m_SortButton		= m_Indexer.getUIController<cMbUIControlButton>("SortButton");
			ShowInit();
		}
		public override void Start() {
			InitializeEnd();
		}
		public override void Update() {
			// The clear action runs on the Update after its release is seen, because PressClear is
			// read before the flag is refreshed. It repeats while the flag stays set, which
			// changes nothing on an already empty selection. The decide and sort flags are only
			// stored here for the caller to poll.
			if( IsInitialize == false ) { return; }
			if( IsPlaying ) { return; }
			TapSamurai();
			if( PressClear() ) {
				m_SelectSamurai.RemoveRange( 0, m_SelectSamurai.Count );
				for( int i = 0; i < m_CellItem.Count; ++i ) {
					m_CellItem[i].NotSelect();
				}
				UpdateShow();
			}
			if( m_ClearButton.State == eBtnState.Release ) {
				m_pressClear = true;
			}
			if (m_ClearButton.State == eBtnState.Idle) {
				m_pressClear = false;
			}
			if( m_DecideButton.State == eBtnState.Release ) {
				m_pressDecide = true;
			}
			if (m_DecideButton.State == eBtnState.Idle) {
				m_pressDecide = false;
			}
			if( m_SortButton.State == eBtnState.Release ) {
				m_pressSort = true;
			}
			if (m_SortButton.State == eBtnState.Idle) {
				m_pressSort = false;
			}
		}
		
		/// <summary>
		/// Upper bound on cells that can be selected at once, whatever free capacity the facility
		/// reports.
		/// </summary>
		private const int SELECT_MAX = 10;
		
		private cMbUIControlIndexer m_Indexer;
		private eTraining m_Train;
		private cMbUIControlButton m_ClearButton;
		private bool m_pressClear;
		private cMbUIControlButton m_DecideButton;
		private bool m_pressDecide;
		private cMbUIControlButton m_SortButton;
		private bool m_pressSort;
		private List<cPrefabControllerHomeUIFacilityTrainingCharaSelectItem>	m_CellItem = new List<cPrefabControllerHomeUIFacilityTrainingCharaSelectItem>();
		private List<cSamurai> m_SamuraiList		= new List<cSamurai>();
		private List<cSamurai> m_SelectSamurai		= new List<cSamurai>();
		private eTrainingSamuraiSort m_Sort			= eTrainingSamuraiSort.Element;
		/// <summary>
		/// Starts at SELECT_MAX and is recomputed by CreateItem from the facility's free slots.
		/// </summary>
		private int m_SelectMax = SELECT_MAX;
		/// <summary>
		/// Text keys for the sort label, indexed by the integer value of m_Sort after applySort has
		/// normalised it.
		/// </summary>
		private string[]	SortButtonText			= {
			null,					"HomeTrainingSort1", "HomeTrainingSort2", "HomeTrainingSort3", "HomeTrainingSort4", "HomeTrainingSort5",
			"HomeTrainingSort6",	"HomeTrainingSort7", "HomeTrainingSort8", "HomeTrainingSort9"
		};
	}
}
