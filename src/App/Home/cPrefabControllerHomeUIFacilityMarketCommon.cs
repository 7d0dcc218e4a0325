/*
 * Shows the market's shared header with money, gem and market level, and turns its back, menu and
 * town buttons into per-frame flags. Awake caches the buttons, fetches the market state and fills
 * the labels once. UpdateShow can be called again whenever those values change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFacilityMarketCommon : aPrefabController
	{
		cMbUIControlIndexer m_Indexer = null;
		
		cMbUIControlButton m_BackButton = null;
		bool m_PressBack = false;
		
		cMbUIControlButton m_MenuButton = null;
		bool m_PressMenu = false;
		
		cMbUIControlButton m_TownButton = null;
		bool m_PressTown = false;
		
		cFacilityMarket    m_Market = null;
		
		public cPrefabControllerHomeUIFacilityMarketCommon( aSceneController parentScene ) : base( parentScene ){}
		
		
		/// <summary>
		/// Back also counts the base class's back input, so it reacts even when the on-screen
		/// button is untouched.
		/// </summary>
		public bool PressBack{ get { return m_PressBack || BackButton; } }
		public bool PressMenu{ get { return m_PressMenu; } }
		public bool PressTown{ get { return m_PressTown; } }
		
		
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilityMarketCommon" );
			while( ab.IsLoading ){ yield return null; }
			
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload( false );
		}
		
		public void UpdateShow()
		{
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Money/num", 
				delegate( UILabel text )
				{
					text.text = GameManager.ParamManager.Player.Money.ToString();
				}
			);
			
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Gem", 
				delegate( UILabel text )
				{
					text.text = GameManager.ParamManager.Player.Gem.ToString();
				}
			);
			
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "MarketLv", 
				delegate( UILabel text )
				{
					// Levels below 20 print as a number; 20 and above show the MAX text instead.
					text.text = (m_Market.Level < 20) ? m_Market.Level.ToString() : Text.Get( "CommonTextAnimMAX" );
				}
			);
		}
		
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_BackButton = m_Indexer.getUIController<cMbUIControlButton>( "BackButton" );
			m_MenuButton = m_Indexer.getUIController<cMbUIControlButton>( "MenuButton" );
			m_TownButton = m_Indexer.getUIController<cMbUIControlButton>( "TownButton" );

			// Must be read before UpdateShow, whose MarketLv label reads m_Market.
			m_Market = GameManager.ParamManager.Market;
			
			this.UpdateShow();
			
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
			
	
			// Each flag is true only on the frame its button reports Release, and keeps its last
			// value while the screen is animating or not yet initialized.
			m_PressBack = m_BackButton.State == eBtnState.Release;
			m_PressMenu = m_MenuButton.State == eBtnState.Release;
			m_PressTown = m_TownButton.State == eBtnState.Release;
		}
	}
}
