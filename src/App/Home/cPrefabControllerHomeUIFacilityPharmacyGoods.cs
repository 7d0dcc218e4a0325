/*
 * One cell of the goods list. SetUp binds an item and fills the name, owned count, cost, material
 * shortage marker, rarity stars and a thumbnail that loads asynchronously. UpdateShow refreshes
 * only the count and the shortage marker. Two buttons, the cell body and its thumbnail, feed flags
 * that PressButton reports once and then clears.
 */
#define USING_PREFAB_CHACHE

using UnityEngine;
using System;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFacilityPharmacyGoods : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer = null;

		private cMbUIControlButton m_Button = null ;
		private bool m_press = false ;

		private cMbUIControlButton m_ThumbButton = null ;
		private bool m_pressThumb = false ;

		private cItem m_Item = null ;

		public cPrefabControllerHomeUIFacilityPharmacyGoods( aSceneController parentScene )
			: base ( parentScene ){ }
		
		public void SetUp( cItem item )
		{
			cFacilityPharmacy Pharmacy = GameManager.ParamManager.Pharmacy ;
			cPlayer player = GameManager.ParamManager.Player ;

			m_Item = item ;

			cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, "Name" ,
				(UILabel text)=>{
					text.text = m_Item.Name;
				}) ;

			// The owned count stays 0 when the player's item list has no entry for this category
			// and ID.
			int count = 0 ;
			cItem i = player.ItemList.find( m_Item.Category, m_Item.ID ) ;
			if( i != null )
			{
				count = i.Count ;
			}
			cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, "Num" ,
				(UILabel text)=>{
					text.text = count.ToString();
				}) ;

			int money = GameManager.ParamManager.Player.Money ;
			int cost = Pharmacy.getCost(m_Item.MobileItem.ID) ;
			cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, "Money" ,
				(UILabel text)=>{
					// When the cost exceeds the player's money, the localized
					// "HomePharmacyNumPink" format is used; otherwise the bare number is shown.
					// Example: cost 300 with money 250 uses the format, while money 300 shows
					// "300", because equal amounts count as affordable.
					if( cost > money )
					{
						text.text = string.Format( Text.Get( "HomePharmacyNumPink" ), cost ) ;
					}
					else
					{
						text.text = cost.ToString();
					}
				}) ;

			cCompositeMaterials mat = Pharmacy.getMaterials( (eMobileItem)m_Item.ID ) ;
			bool isShortage = false ;
			// The shortage marker shows whenever the recipe's materials check fails.
			if( !mat.check() )
			{
				isShortage = true ;
			}

			CSTransform.SetSafeActive( m_Indexer.getGameObject( "Shortage" ), isShortage );

			// Started on the game manager and not awaited, so the icon appears after SetUp
			// returns. releaseIcon frees the atlas this loads.
			cGameManager.StartCoroutine( LoadIcon() );

			int rare = (int)m_Item.Rare ;
			Debug.Log( eRare.Max );
			// Stars 0 through the rarity value are shown and the rest of the eight are hidden.
			// Example: rarity 2 turns on star0 to star2 and hides star3 to star7. The grid is then
			// repositioned to close the gaps.
			for( int i_ = 0; i_ < 8; ++i_ )
			{
				GameObject star = m_Indexer.getGameObject( "star" + i_ );
				if( i_ <= rare )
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

		//==============================

		public void UpdateShow()
		{
			// Only the count and the shortage marker are recomputed. The name, cost label, stars
			// and icon keep what SetUp wrote, and m_Item must already be set.
			cFacilityPharmacy Pharmacy = GameManager.ParamManager.Pharmacy ;
			cPlayer player = GameManager.ParamManager.Player ;

			int count = 0 ;
			cItem i = player.ItemList.find( m_Item.Category, m_Item.ID ) ;
			if( i != null )
			{
				count = i.Count ;
			}
			cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, "Num" ,
				(UILabel text)=>{
					text.text = count.ToString();
				}) ;

			cCompositeMaterials mat = Pharmacy.getMaterials( (eMobileItem)m_Item.ID ) ;
			bool isShortage = false ;
			if( !mat.check() )
			{
				isShortage = true ;
			}

			CSTransform.SetSafeActive( m_Indexer.getGameObject( "Shortage" ), isShortage );
		}

		//==============================
		IEnumerator LoadIcon()
		{
			// An unbound cell loads nothing. The sprite is assigned only after the atlas coroutine
			// completes.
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
		
		public bool PressButton()
		{
			// Returns true if either button fired since the last call, then clears both flags so
			// one press is reported only once.
			bool isPressed = false ;
			if( m_press || m_pressThumb )
			{
				isPressed = true ;
			}

			m_press = false ;
			m_pressThumb = false ;

			return isPressed ;
		}
		

		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent< cMbUIControlIndexer >() ;

			m_Button = m_Indexer.getUIController< cMbUIControlButton >( "Button" ) ;
			m_ThumbButton = m_Indexer.getUIController< cMbUIControlButton >( "ThumbButton" ) ;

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

			// Flags are set on Release and dropped on Prepare, so a press that PressButton never
			// consumes still expires when the button resets.
			if( m_Button.State == eBtnState.Release )
			{
				m_press = true ;
			}
			if( m_Button.State == eBtnState.Prepare )
			{
				m_press = false ;
			}

			if( m_ThumbButton.State == eBtnState.Release )
			{
				m_pressThumb = true ;
			}
			if( m_ThumbButton.State == eBtnState.Prepare )
			{
				m_pressThumb = false ;
			}
		}
	}
}
