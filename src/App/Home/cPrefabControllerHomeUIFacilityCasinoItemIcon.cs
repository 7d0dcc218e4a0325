/*
 * Renders one prize slot. SetUp picks a win, miss or chance-up marker from the item's casino type
 * and toggles the drum-up marker. For ordinary prizes it also starts loading the item's thumbnail
 * atlas and lights one star per rarity step. releaseIcon frees the current item's atlas, and Init
 * calls it so the previous atlas is released before SetUp replaces the item.
 */
using Samurai.App;
using Samurai.App.Common;
using Samurai.UI;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Home
{
	//! 施設:カジノ
	//	カジノ-アイテムアイコンクラス
	public class cPrefabControllerHomeUIFacilityCasinoItemIcon : aPrefabController {
		private cMbUIControlIndexer	m_Indexer;
		// 表示アイテム
		private cItem m_Item;

		//! コンストラクタ
		public cPrefabControllerHomeUIFacilityCasinoItemIcon( aSceneController parentScene ) : base ( parentScene ) {
		}

		//! 初期化
		public void Init()
		{
			releaseIcon();
		}

		//! 設定
		public void SetUp( cItem item, bool drumUp )
		{
			m_Item = item;

			// A non-null CasinoItem marks a special slot such as Miss or Up, while a null one
			// means an ordinary prize item.
			if ( m_Item.CasinoItem != null )
			{
				if ( m_Item.CasinoItem.ID == eCasinoItem.Miss )
				{
					// ミスマーク
					CSTransform.SetSafeActive( m_Indexer.getGameObject( "Win" ), false );
					CSTransform.SetSafeActive( m_Indexer.getGameObject( "Lose" ), true );
					CSTransform.SetSafeActive( m_Indexer.getGameObject( "ChanceUp" ), false );
				}
				else if ( m_Item.CasinoItem.ID == eCasinoItem.Up )
				{
					// ブースト表示
					CSTransform.SetSafeActive( m_Indexer.getGameObject( "Win" ), false );
					CSTransform.SetSafeActive( m_Indexer.getGameObject( "Lose" ), false );
					CSTransform.SetSafeActive( m_Indexer.getGameObject( "ChanceUp" ), true );
				}
				// ChangeChanceUp follows the drumUp argument in both branches.
				CSTransform.SetSafeActive( m_Indexer.getGameObject( "ChangeChanceUp" ), drumUp );
			}else{
				// 商品
				CSTransform.SetSafeActive( m_Indexer.getGameObject( "Win" ), true );
				CSTransform.SetSafeActive( m_Indexer.getGameObject( "Lose" ), false );
				CSTransform.SetSafeActive( m_Indexer.getGameObject( "ChanceUp" ), false );

				CSTransform.SetSafeActive( m_Indexer.getGameObject( "ChangeChanceUp" ), drumUp );

				// アトラス変えます
				cGameManager.StartCoroutine( LoadIcon() );

				// Stars 0 up to rare are shown and the rest of the eight are hidden; for example,
				// rare 2 lights star0, star1 and star2. StarGrid is repositioned after the stars
				// change.
				int rare = (int)m_Item.Rare;
				Debug.Log( eRare.Max );
				for ( int i = 0 ; i < 8 ; i++ )
				{
					GameObject star = m_Indexer.getGameObject( "star"+i );
					if ( i <= rare )
					{
						CSTransform.SetSafeActive( star, true );
					}else{
						CSTransform.SetSafeActive( star, false );
					}
				}
				UIGrid grid = m_Indexer.getComponent<UIGrid>( "StarGrid" );
				grid.Reposition();

			}
		}
		//! サムネアトラス読み込み
		private IEnumerator LoadIcon()
		{
			// The Icon sprite is assigned only after the atlas-loading coroutine finishes; with no
			// item nothing is loaded.
			if ( m_Item != null )
			{
				yield return cGameManager.StartCoroutine ( m_Item.ItemData.loadThumbAtlas( false ) );

				cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "Icon" , delegate(UISprite uisprite)
					{
						uisprite.atlas = m_Item.ItemData.getThumbAtlas();
						uisprite.spriteName = "thumbnail";
					}
				);
			}
		}

		//! サムネアトラスリリース
		public void releaseIcon()
		{
			// Releases the atlas only when an item has been set, so calling this before any SetUp
			// does nothing.
			if ( m_Item != null )
			{
				m_Item.ItemData.releaseThumbAtlas();
			}
		}

	//#############################################################
	// aPrefabController
	//#############################################################
		//! 始動
		public override void Awake() {
			m_Indexer =			Object.GetComponent<cMbUIControlIndexer>();

			ShowInit();
		}

		//! 時間のかかる初期化処理の終了報告
		public override void Start() {
			InitializeEnd();
		}

		//! 更新
		public override void Update() {
			if ( !IsInitialize )
			{
				return;
			}
			if ( IsPlaying )
			{
				return;
			}
		}
	}
}
