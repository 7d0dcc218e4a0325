/*
 * Runs the market screen: a character panel plus a scrolling grid of 21 goods tiles, each holding
 * an item thumbnail. Create loads the character and main prefabs and parents the character under
 * "Chara". CreateItem then builds the tiles and thumbnails, and SetGoods fills them from a 21-slot
 * item array. m_ViewItem maps each tile index to its market slot, so TapGoods and UpdateGoods read
 * it by tile position and need SetGoods to have run first. Update publishes the update button's
 * release as PressUpdate.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFacilityMarket : aPrefabController
	{
		cPrefabControllerHomeUIFacilityMarketGoods[] m_UIGoods = null;
		cPrefabControllerCommonItemThumb[] m_UIThumb = null;
		cThumbAtlasManager m_ThumbManager = new cThumbAtlasManager();
		
		cMbUIControlIndexer m_Indexer = null;
		GameObject m_GoodsList = null;
		UIScrollView m_Scrollview = null;
		UIGrid m_Grid = null;
		Collider m_Collider = null;
		cPrefabControllerEmpty m_UIChara = null;
		
		cMbUIControlButton m_UpdateButton = null;
		
		/// <summary>
		/// After SetGoods, entry i describes tile i, with filled slots sorted to the front.
		/// </summary>
		List<ViewItem> m_ViewItem = new List<ViewItem>();
		
		public cPrefabControllerHomeUIFacilityMarket( aSceneController parentScene ) : base( parentScene ){}
		
		private enum ePhase
		{
			None,
			Info,
			Invest,
			Confirm,
			ConfirmOk,
			Enter,
			Max,
		}

		public bool PressUpdate { get; private set; }
		
		
		private class ViewItem
		{
			public readonly int Slot;
			public readonly cItem Item;
			
			public ViewItem( cItem item, int slot )
			{
				Slot = slot;
				Item = item;
			}
		}
		
		
		/// <summary>
		/// Returns the market slot of the first pressed tile, not the tile index. A return of 21,
		/// one past the last slot (0 to 20), means no tile was pressed.
		/// </summary>
		public int TapGoods()
		{
			for( int i=0; i<m_UIGoods.Length; i++ )
			{
				if( m_UIGoods[i].PressButton )
				{
					return m_ViewItem[i].Slot;
				}
			}
			
			return 21;
		}
		
		
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			
			m_UIChara = new cPrefabControllerEmpty( ParentScene );
			
			cAssetBundle ab = rm.Load( "UI/Home/UIMarketChara" );
			while( ab.IsLoading ){ yield return null; }
			
			rm.InstantiatePrefabUI( ab.Object, m_UIChara, eLayer.UI );
			ab.Unload( false );
			
			ab = rm.Load( "UI/Home/UIFacilityMarket" );
			while( ab.IsLoading ){ yield return null; }
			
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload( false );
			
			
			AddChildPrefabController( m_UIChara );
			// m_Indexer is filled in Awake, so the main prefab's Awake has to have run by this
			// point for the "Chara" lookup to succeed.
			m_UIChara.Object.transform.parent = m_Indexer.getGameObject("Chara").transform;
			m_UIChara.Object.transform.localPosition = Vector3.zero;
			m_UIChara.Object.transform.localScale    = Vector3.one;
		}
		
		public IEnumerator ReleaseIcon()
		{
			yield return cGameManager.StartCoroutine( m_ThumbManager.finish() );
		}
		
		public IEnumerator CreateItem()
		{
			// Thumbnail fade-in is enabled only in high-spec mode on platforms other than Android.
			bool fadeInUsed = GameManager.HighSpecMode && (Application.platform != RuntimePlatform.Android);
			m_UIGoods = new cPrefabControllerHomeUIFacilityMarketGoods[ 21 ];
			m_UIThumb = new cPrefabControllerCommonItemThumb        [ 21 ];
			
			yield return cGameManager.StartCoroutine( cPrefabControllerHomeUIFacilityMarketGoods.createArray( ParentScene, m_UIGoods ) );
			yield return cGameManager.StartCoroutine( cPrefabControllerCommonItemThumb.createArray( ParentScene, m_UIThumb, eLayer.UI, 0.75f, 0, fadeInUsed ) );
			
			
			for( int i=0; i<m_UIGoods.Length; i++ )
			{
				AddChildPrefabController( m_UIGoods[i] );
				m_UIGoods[i].Object.transform.parent = m_GoodsList.transform;
				m_UIGoods[i].SetChild( m_UIThumb[i] );
			}
			
			m_ThumbManager.add( m_UIThumb, m_Collider );
		}
		
		public IEnumerator SetGoods( cItem[] item )
		{
			m_ViewItem.Clear();
			
			for( int i=0; i<21; ++i )
			{
				m_ViewItem.Add( new ViewItem(item[i], i) );
			}

			// OrderBy is stable and sorts false before true, so filled slots move up in their
			// original order and empty ones go last. Items at slots 0 and 2 with slot 1 empty
			// become tiles 0, 1, 2 showing slots 0, 2, 1. The item array needs at least 21 entries
			// for the loop above.
			m_ViewItem = m_ViewItem.OrderBy( x => (x.Item == null) )
				.ToList();


			// Finishes the thumbnail manager's current work before the thumbnails are reassigned.
			yield return cGameManager.StartCoroutine( m_ThumbManager.finish() );
			

			for( int i=0; i<m_UIGoods.Length; i++ )
			{
				if( m_ViewItem[i].Item != null )
				{
					m_UIGoods[i].SetUp( m_ViewItem[i].Item, m_ViewItem[i].Slot );
					m_UIThumb[i].setItem( m_ViewItem[i].Item, eItemThumbType.None );
				}
				else
				{
					// An empty tile gets its tile index as the slot rather than a market slot, and
					// its thumbnail is drawn as an empty frame.
					m_UIGoods[i].SetUp( m_ViewItem[i].Item, i );
					m_UIThumb[i].setItem( m_ViewItem[i].Item, eItemThumbType.Simple );
					m_UIThumb[i].setEmpty_noPlus();
				}
					
				m_UIThumb[i].setButtonMode( eBtnInputMode.NoInput );
				m_UIThumb[i].setButtonMode( eBtnInputMode.NoInput2 );
			}
			
			// Started without waiting, so SetGoods returns while the thumbnails are still being
			// processed.
			cGameManager.StartCoroutine( m_ThumbManager.execute() );
			
		}
		
		public void UpdateNextArrivalTime( cTime update_time )
		{
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "NextArriveTime/time", 
				delegate( UILabel text )
				{
					text.text = string.Format( Text.Get("HomeFacilityMarketNextArriveTime"), update_time.Hour );
				}
			);
		}
		
		
		/// <summary>
		/// Refreshes only tiles whose item still has a positive Count; empty and zero-count tiles
		/// keep their last display.
		/// </summary>
		public void UpdateGoods()
		{
			for( int i=0; i<m_UIGoods.Length; i++ )
			{
				if(	m_ViewItem[i].Item != null &&
					m_ViewItem[i].Item.Count > 0
				)
				{
					m_UIGoods[i].SetUp( m_ViewItem[i].Item, m_ViewItem[i].Slot );
				}
			}
		}
		
		public void RepositionItem()
		{
			m_Grid.Reposition();
			

			// スクロールビューのリセット
			m_Scrollview.ResetPosition();
			m_Scrollview.InitScrollBounds( false, true );
			
			
		}
		
		public void SetActiveBlockScrollView( bool isActive)
		{
			m_Indexer.getGameObject( "BlockScrollView" ).SetActive( isActive );
		}
		
		
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_GoodsList = m_Indexer.getGameObject( "Goods" );
			m_Scrollview = m_Indexer.getComponent<UIScrollView>( "ScrollView" );
			m_Grid = m_GoodsList.GetComponent<UIGrid>();
			
			m_Collider = m_Indexer.getGameObject( "Collider" ).GetComponent<Collider>();
			m_UpdateButton = m_Indexer.getComponent<cMbUIControlButton>( "UpdateButton" );
			
			
			this.ShowInit();
		}
		
		public override void Start()
		{
			InitializeEnd();
		}
		
		public override void Update()
		{
			if( !IsInitialize )
			{
				return;
			}
			
			if( IsPlaying )
			{
				return;
			}
			
			// True only for the frame the button reports Release; while the screen is animating or
			// not yet initialized, the last value stays.
			PressUpdate = m_UpdateButton.State == eBtnState.Release;
		}
	}
}
