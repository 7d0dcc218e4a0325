/*
 * Builds the pharmacy goods list. Create loads and instantiates the list panel. CreateItem then
 * gathers the mobile items that have the Antiquary permission, creates one goods cell per item
 * under the panel's grid, fills the cells and lays them out. The cell array and m_MobileItemList
 * share indexes, so cell i shows item i and PressGoods returns an index into that list. The
 * refresh, icon release and press polling methods each loop over every cell.
 */
#define USING_PREFAB_CHACHE

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFacilityPharmacy : aPrefabController
	{
		/// <summary>
		/// CreateItem probes item IDs 1 through 60, and PressGoods returns this same value when no
		/// cell was pressed.
		/// </summary>
		private const int ITEM_MAX = 60 ;
		private List<cItem>	m_MobileItemList = new List<cItem>() ;

		private cMbUIControlIndexer m_Indexer = null;
		private cPrefabControllerHomeUIFacilityPharmacyGoods[] m_CellItem ;

		public cPrefabControllerHomeUIFacilityPharmacy( aSceneController parentScene )
			: base ( parentScene )
		{
		}

		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager ;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilityPharmacy", false ) ;
			// Polls once per frame until the bundle finishes, so the coroutine never blocks.
			while( ab.IsLoading )
			{
				yield return null ;
			}

			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty ) ;
			ab.Unload( false ) ;
		}

		public IEnumerator CreateItem()
		{
			// IDs start at 1, not 0. Only items that pass the permission check are kept, so the
			// list can be shorter than 60 or empty, which gives zero cells.
			for( int i = 1 ; i <= ITEM_MAX ; ++i )
			{
				cItem item = new cItem( eItemCategory.Mobile, (uint)i ) ;
				if( item.MobileItem.getPermission( eItemPermission.Antiquary ) )
				{

					m_MobileItemList.Add( item ) ;
				}
			}

			m_CellItem = new cPrefabControllerHomeUIFacilityPharmacyGoods[m_MobileItemList.Count] ;
			
			cResourceManager rm = ParentScene.ResourceManager ;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilityPharmacyGoods", false ) ;
			while( ab.IsLoading )
			{
				yield return null ;
			}
			
			for( int i = 0 ; i < m_CellItem.Length ; ++i )
			{
				m_CellItem[i] = new cPrefabControllerHomeUIFacilityPharmacyGoods( ParentScene ) ;
				rm.InstantiatePrefabUI( ab.Object, m_CellItem[i], eLayer.UI, string.Empty ) ;
			}
			// Unloaded only after the loop, because every cell is instantiated from the same
			// loaded object.
			ab.Unload( false ) ;

			// m_Indexer is assigned in Awake, so this coroutine relies on Create having already
			// instantiated the panel.
			UIGrid grid = m_Indexer.getComponent<UIGrid>( "Grid" ) ;
			GameObject scrollview = m_Indexer.getGameObject( "ScrollView" ) ;

			for( int i = 0 ; i < m_CellItem.Length ; ++i )
			{
				// Each cell is registered with the scroll view, made a child controller and moved
				// under the grid before it is filled and positioned.
				cListPanelUtility.Initialize( scrollview, m_CellItem[i].Object ) ;
				AddChildPrefabController( m_CellItem[i] ) ;
				m_CellItem[i].Object.transform.parent = grid.transform ;
			}

			// SetUp needs each cell's own indexer, which exists only after the instantiation
			// above.
			SetUpCellItem();
			RepositionItem();
		}

		public void RepositionItem()
		{
			UIGrid grid = m_Indexer.getComponent<UIGrid>( "Grid" ) ;
			UIScrollView scrollview = m_Indexer.getComponent<UIScrollView>( "ScrollView" ) ;

			// The grid is laid out first, so the scroll view resets and measures against the final
			// cell positions.
			grid.Reposition();
			scrollview.ResetPosition();
			scrollview.InitScrollBounds( false );
		}

		public void	SetUpCellItem()
		{
			for( int i = 0 ; i < m_CellItem.Length ; ++i )
			{
				m_CellItem[i].SetUp( m_MobileItemList[i] ) ;
			}
		}

		public void	UpdateCellItem()
		{
			for( int i = 0 ; i < m_CellItem.Length ; ++i )
			{
				m_CellItem[i].UpdateShow();
			}
		}

		public void ReleaseThumbAtlas()
		{
			for( int i = 0 ; i < m_CellItem.Length ; ++i )
			{
				m_CellItem[i].releaseIcon();
			}
		}

		public void SetActiveGoodsList( bool active )
		{
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "GoodsList" ), active ) ;
		}
		
		public int PressGoods()
		{
			for( int i = 0 ; i < m_CellItem.Length ; ++i )
			{
				// PressButton clears the flags of the cell it checks. The loop returns at the
				// first pressed cell, so cells after it keep their flags until the next call.
				if( m_CellItem[i].PressButton() )
				{
					return i ;
				}
			}
			return ITEM_MAX ;
		}

		//--------------------------------------------------

		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent< cMbUIControlIndexer >() ;

			ShowInit() ;
		}

		public override void Start()
		{
			InitializeEnd() ;
		}

		public override void Update()
		{
			if( IsInitialize == false )
			{
				return ;
			}

			if( IsPlaying == true )
			{
				return ;
			}
		}
	}
}
