/*
 * An item thumbnail tile with rarity stars, one button and a "Black" overlay. SetUp binds the item
 * and starts the icon load, GetItem exposes the bound item, and SetHighLight toggles the overlay.
 */
#define USING_PREFAB_CHACHE

using UnityEngine;
using System;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFacilityPharmacyItemIcon : aPrefabController
	{
		private cMbUIControlButton m_Button = null ;
		private bool m_press = false ;

		private cMbUIControlIndexer m_Indexer = null ;
		private cItem m_Item = null ;

		public cPrefabControllerHomeUIFacilityPharmacyItemIcon( aSceneController parentScene )
			: base ( parentScene ){ }
	
		public void SetUp( cItem item )
		{
			m_Item = item ;

			// The load runs on the game manager without waiting, and it needs m_Indexer from Awake
			// to place the sprite.
			cGameManager.StartCoroutine( LoadIcon() );

			int rare = (int)m_Item.Rare ;
			Debug.Log( eRare.Max );
			// Stars 0 through the rarity value are shown and the rest of the eight are hidden, so
			// rarity 0 shows one star.
			for( int i = 0; i < 8; ++i )
			{
				GameObject star = m_Indexer.getGameObject( "star" + i );
				if( i <= rare )
				{
					CSTransform.SetSafeActive( star, true );
				}
				else
				{
					CSTransform.SetSafeActive( star, false ); 
				}
			}
			m_Indexer.getComponent<UIGrid>( "StarGrid" ).Reposition();
		}

		public void RepositionStar()
		{
			m_Indexer.getComponent<UIGrid>( "StarGrid" ).Reposition();
		}

		public cItem	 GetItem
		{
			get { return m_Item;}
		}

		public void SetHighLight( bool highlight )
		{
			// Highlighting hides the "Black" overlay; passing false shows it.
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "Black" ), !highlight );
		}

		//==============================
		IEnumerator LoadIcon()
		{
			if( m_Item != null )
			{
				yield return cGameManager.StartCoroutine( m_Item.ItemData.loadThumbAtlas( false ) );
				
				cUtility.searchIndexAndSetupComponent<UISprite>( this.m_Indexer, "Icon" ,
					(UISprite sprite)=>{
						sprite.atlas = m_Item.ItemData.getThumbAtlas();
						sprite.spriteName = "thumbnail";
					}) ;
			}
		}

		public void releaseIcon()
		{
			if( m_Item != null )
			{
				m_Item.ItemData.releaseThumbAtlas();
			}
		}

		public bool Press()
		{
			// Does not clear the flag. It stays true until the button returns to Prepare.
			return m_press ;
		}

		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent< cMbUIControlIndexer >() ;

			m_Button = m_Indexer.getUIController< cMbUIControlButton >( "Button" ) ;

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

			if( m_Button.State == eBtnState.Release )
			{
				m_press = true ;
			}
			if( m_Button.State == eBtnState.Prepare )
			{
				m_press = false ;
			}
		}
	}
}
