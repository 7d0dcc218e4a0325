/*
 * Shows the confirmation dialog for starting training with the chosen samurai. Create instantiates
 * the dialog. CreateItem then builds one thumbnail cell per chosen samurai from the selection cell
 * prefab under Center/Grid, and fills the training time and total cost labels. Update turns the
 * yes and no button states into flags for the caller to poll. Init destroys the cells before the
 * dialog is built again.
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
	public class cPrefabControllerHomeUIFacilityTrainingConfirmDlg : aPrefabController
	{
		public cPrefabControllerHomeUIFacilityTrainingConfirmDlg(aSceneController parentScene)
			: base( parentScene ) {
		}
		
		/// <summary>
		/// Only cells still under the grid are removed, have their icon released and are destroyed.
		/// The list is cleared either way.
		/// </summary>
		public void Init() {
			GameObject root = SearchObjectFromName( "Center/Grid" );
			for( int i = 0; i < m_CellItem.Count; ++i ) {
				if( CSTransform.GetParent( m_CellItem[i].Object ) == root ) {
					root.GetComponent<UIGrid>().RemoveChild( m_CellItem[i].Object.transform );
					m_CellItem[i].releaseIcon();
					m_CellItem[i].Destroy();
				}
			}
			m_CellItem.Clear();
		}
		
		public IEnumerator Create() {
			cResourceManager RM = ParentScene.ResourceManager;
			cAssetBundle ab = RM.Load( "UI/Home/UIFacilityTrainingConfirmDlg" );
			while( ab.IsLoading ) {
				yield return null;
			}
			RM.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload( false );
		}
		
		/// <summary>
		/// Must follow Create, because it searches the dialog for the grid and the labels. Cell i
		/// shows samurai i, and passing the Level sort makes each thumbnail show the level text.
		/// The cost uses the same getTotalCost as the selection screen.
		/// </summary>
		public IEnumerator CreateItem( List<cSamurai> samurai, eTraining train ) {
			cFacilityTraining facilityTraining = GameManager.ParamManager.Training;
			cResourceManager RM = ParentScene.ResourceManager;
			cAssetBundle ab = RM.Load( "UI/Home/UIFacilityTrainingCharaSelectItem" );
			while( ab.IsLoading ) {
				yield return null;
			}
			for( int i = 0; i < samurai.Count; ++i ) {
				cPrefabControllerHomeUIFacilityTrainingCharaSelectItem item = new cPrefabControllerHomeUIFacilityTrainingCharaSelectItem( ParentScene );
				RM.InstantiatePrefabUI( ab.Object, item, eLayer.UI );
				m_CellItem.Add( item );
			}
			ab.Unload( false );
			GameObject grid	= SearchObjectFromName( "Center/Grid" );
			
			for( int i = 0; i < m_CellItem.Count; ++i ) {
				AddChildPrefabController( m_CellItem[i] );
				m_CellItem[i].Object.transform.parent = grid.transform;
			}
			for( int i = 0; i < m_CellItem.Count; ++i ) {
				m_CellItem[i].SetUp(samurai[i], eTrainingSamuraiSort.Level);
			}
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "time", delegate(UILabel text) {
				text.text = string.Format( Text.Get("HomeTrainingTimenum1"), facilityTraining.getTime( train ) );
			} );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "money", delegate(UILabel text) {
				text.text = string.Format( Text.Get("HomeTrainingCost"), facilityTraining.getTotalCost( train, samurai ) );
			} );
		}
		
		/// <summary>
		/// Call after CreateItem so the grid lays out the newly parented cells.
		/// </summary>
		public void RepositionItem() {
			UIGrid grid	= SearchObjectFromName("Center/Grid").GetComponent<UIGrid>();
			grid.Reposition();
		}
		
		public bool PressYes() {
			return m_pressYes;
		}
		
		public bool PressNo() {
			return m_pressNo;
		}
		
		// 継承関数
		public override void Awake() {
			m_Indexer		= Object.GetComponent<cMbUIControlIndexer>();
			m_YesButton		= this.SearchUIController<cMbUIControlButton>("Center/YesButton");
			m_NoButton		= this.SearchUIController<cMbUIControlButton>("Center/NoButton");
			ShowInit();
		}
		public override void Start() {
			InitializeEnd();
		}
		public override void Update() {
			if( IsInitialize == false ) { return; }
			if( IsPlaying ) { return; }
			// Each flag is set on Release and stays set until its button goes back to Idle.
			if( m_YesButton.State == eBtnState.Release ) {
				m_pressYes = true;
			}
			if (m_YesButton.State == eBtnState.Idle) {
				m_pressYes = false;
			}
			if( m_NoButton.State == eBtnState.Release ) {
				m_pressNo = true;
			}
			if (m_NoButton.State == eBtnState.Idle) {
				m_pressNo = false;
			}
		}
		
		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlButton m_YesButton;
		private bool m_pressYes;
		private cMbUIControlButton m_NoButton;
		private bool m_pressNo;
		private List<cPrefabControllerHomeUIFacilityTrainingCharaSelectItem>	m_CellItem = new List<cPrefabControllerHomeUIFacilityTrainingCharaSelectItem>();
	}
}
