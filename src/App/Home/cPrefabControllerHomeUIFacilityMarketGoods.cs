/*
 * Drives a single market goods tile: item name, owned count, price with its currency icon, an
 * equipment badge, a sold-out mark and the tile's button. createArray builds many tiles from one
 * loaded prefab. SetUp fills a tile for an item and market slot and ends with SetPossible, which
 * sets the button mode and recolors the price. Awake caches the indexer, button and market state,
 * and Update samples the button each frame into PressButton.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFacilityMarketGoods : aPrefabController
	{
		cMbUIControlIndexer m_Indexer = null;
		
		cMbUIControlButton m_PressGoods = null;
		bool               m_pressGoods = false;
		cItem              m_Item       = null;
		/// <summary>
		/// Market slot the tile sells from; price, currency and sold-out state are all looked up by
		/// it.
		/// </summary>
		int                m_Slot       = 0;
		int                m_Price      = 0;
		bool               m_isGemCost  = false;
		
		cFacilityMarket   m_FacilityMarket = null;
		
		public cPrefabControllerHomeUIFacilityMarketGoods( aSceneController parentScene ) : base( parentScene ){}
		
		
		public static IEnumerator createArray( aSceneController parentScene, cPrefabControllerHomeUIFacilityMarketGoods[] array )
		{
			if( array == null )
			{
				yield break;
			}
			if( array.Length == 0 )
			{
				yield break;
			}
			
			cResourceManager rm = parentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilityMarketGoods" );
			while( ab.IsLoading ){ yield return null; }
			
			
			// One inactive copy is made from the bundle and cloned for every tile, so the bundle
			// is unloaded and the copy destroyed only after all tiles exist.
			GameObject baseObj = (GameObject)GameObject.Instantiate( ab.Object );
			CSTransform.SetSafeActive( baseObj, false );
			
			for( int i=0; i<array.Length; ++i )
			{
				array[i] = new cPrefabControllerHomeUIFacilityMarketGoods( parentScene );
				rm.InstantiatePrefabUI( baseObj, array[i], eLayer.UI );
			}
			
			ab.Unload( false );
			GameObject.Destroy( baseObj );
		}
		
		
		public void SetChild( aPrefabController prefab )
		{
			GameObject thumbnail = m_Indexer.getGameObject( "Thumbnail" );
			
			AddChildPrefabController( prefab );
			prefab.Object.transform.parent     = thumbnail.transform;
			prefab.Object.transform.localPosition = Vector3.zero;
			prefab.Object.transform.localScale    = Vector3.one;
		}
		
		public void SetUp( cItem item, int slot )
		{
			m_Item  = item;
			m_Slot  = slot;
			m_Price = 0;
			int money = GameManager.ParamManager.Player.Money;
			int gem   = GameManager.ParamManager.Player.Gem;
			
			// All three texts default to the no-arrival string, which is what an empty tile shows.
			string itemName = Text.Get( "HomeFacilityNoArrival" );
			string itemHaveCount = Text.Get( "HomeFacilityNoArrival" );
			string price = Text.Get( "HomeFacilityNoArrival" );
			m_isGemCost = false;
			bool isShortage = false;
			
			if( m_Item != null )
			{
				itemName = m_Item.Name.ToString();
				itemHaveCount = GameManager.ParamManager.Player.GetHaveCount( m_Item ).ToString() ;
				// Example: a gem-priced slot costing 50 while the player holds 30 gems sets
				// isShortage, so the price label gets the pink format.
				m_isGemCost	  = m_FacilityMarket.isGemItem( m_Slot );
				m_Price       = m_FacilityMarket.GetPrice( m_Slot );
				if( m_isGemCost )
				{
					price       = m_Price.ToString();
					isShortage  = (gem < m_Price);
				}
				else
				{
					price       = m_Price.ToString();
					isShortage	= money < m_Price;
				}
				
				// 装備バッジ表示
				bool needIs = m_Item.Category == eItemCategory.Equip && ParamManager.Player.SamuraiList.Any( x => x.isNeedEquipItem((eEquipItem)m_Item.ID) );
				// The badge appears when an equipment item is needed by any samurai in the
				// player's list.
				CSTransform.SetSafeActive( m_Indexer.getGameObject( "Badge" ), needIs );
			}
			
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Name", 
				delegate( UILabel text )
				{
					text.text = itemName;
				}
			);
			
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Num", 
				delegate( UILabel text )
				{
					text.text = itemHaveCount;
				}
			);
			
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Money", 
				delegate( UILabel text )
				{
					if( isShortage )
					{
						text.text = string.Format( Text.Get("HomePharmacyNumPink"), price );
					}
					else
					{
						text.text = price;
					}
				}
			);
			
			cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "CostIcon", 
				delegate( UISprite spr )
				{
					spr.spriteName = m_isGemCost ? "co_i_moneystone" : "co_i_money";
				}
			);
			
			
			GameObject soldOut = m_Indexer.getGameObject( "SoldOut" );
			// Sold-out state comes from the market by slot, even for an empty tile.
			CSTransform.SetSafeActive( soldOut, m_FacilityMarket.isSoldOut( m_Slot ) );
			
			if( m_Item != null )
			{
				// UpdateShow reads the owned count of m_Item, so it runs only when an item is set.
				UpdateShow();
			}
			
			SetPossible();
		}
		
		public void UpdateShow()
		{
			int haveCount = GameManager.ParamManager.Player.GetHaveCount( m_Item );

			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Num", 
				delegate( UILabel text )
				{
					text.text = haveCount.ToString() ;
				}
			);
		}
		
		
		public bool PressButton
		{
			get{ return m_pressGoods; }
		}
		
		/// <summary>
		/// An empty tile gets a disabled button, a sold-out tile gets one that takes no input and
		/// shows no effect, and any other tile gets normal input.
		/// </summary>
		public void SetPossible()
		{
			bool isPossible = true;
			
			if( m_Item == null )
			{
				m_PressGoods.Mode  = eBtnInputMode.Disable;
			}
			else
			{
				if( m_FacilityMarket.isSoldOut( m_Slot ) )
				{
					isPossible = false;
				}
				

				m_PressGoods.Mode  = isPossible ? eBtnInputMode.Input : eBtnInputMode.NoInput_NoEffect;
			}
			
			// Rewrites the Money label from m_Price and the current balances, so this text, using
			// the HomeFacilityMarketNumPink key, replaces the one SetUp just wrote.
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Money", 
				delegate( UILabel text )
				{
					if( m_isGemCost )
					{
						if( GameManager.ParamManager.Player.Gem < m_Price )
						{
							text.text = string.Format( Text.Get("HomeFacilityMarketNumPink"), m_Price );
						}
						else
						{
							text.text = m_Price.ToString();
						}
					}
					else
					{
						if( GameManager.ParamManager.Player.Money < m_Price )
						{
							text.text = string.Format( Text.Get("HomeFacilityMarketNumPink"), m_Price );
						}
						else
						{
							text.text = m_Price.ToString();
						}
					}
				}
			);
		}
		
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_PressGoods = m_Indexer.getUIController<cMbUIControlButton>( "Button" );
			
			m_FacilityMarket = GameManager.ParamManager.Market;
			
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
			
			// True only on the frame the button reports Release; TapGoods in the market screen
			// polls this value.
			m_pressGoods = m_PressGoods.State == eBtnState.Release;
		}
	}
}
