/*
 * Backs a test screen that picks a character model, a weapon and an actor mode through popup lists
 * and numeric text fields, and hands the choices to its caller. Awake fills the character and
 * weapon popups from the built-in tables and caches the listener component under each selector.
 * Each getter prefers a changed popup, then a changed typed number that builds paths for a
 * numbered asset, then the last number-built item, then the first table entry. The caller polls
 * isChanged and clears it with resetChangedFlag after applying a choice. modeChoice shows or hides
 * the weapon and enemy selectors from the chosen actor's mode flags.
 */
using System;
using UnityEngine;
using Samurai.App.Common;

/////////////////////////////////////////////////////////////////////////////
//
//	Project名前空間
//	（下層となるライブラリでは、必ず"Samurai." + Project名 を名前空間とする）

namespace Samurai.App.Test
{
	/// <summary>
	/// QuestTopの2D実装サンプル
	/// </summary>
	public class cPrefabControllerTestTestWeaponSelect : aPrefabController
	{
		#region －－プロパティ－－
		#endregion

		#region －－メンバ変数－－

		/// キャラクター情報
		private cCharacterItem[] CHARACTER_LIST = new cCharacterItem[]{
			// 素体
			new cCharacterItem( "素体 手足長", "Test/CommonPlayerSotaiL/CommonPlayerSotaiL" ),
			new cCharacterItem( "素体 ノーマル", "Test/CommonPlayerSotaiModif/CommonPlayerSotaiModif" ),
			
			// 正規のサムライ
			new cCharacterItem( "テストコジロウ", "Test/CommonPlayerKojirou/CommonPlayerKojirou" ),
			new cCharacterItem( "テストノブナガ", "Test/CommonPlayerNobunaga/CommonPlayerNobunaga" ),
			new cCharacterItem( "テスト素体", "Test/CommonPlayerSotai/CommonPlayerSotai" )
		};	

		/// 武器情報
		private cWeaponItem[] WEAPON_LIST = new cWeaponItem[]{
			// 槍
			new cWeaponItem( "弓テスト７", "Test/BowTest0007/BowTest0007", null, eWeaponType.Bow ),
			
			new cWeaponItem( "槍テスト１", "Test/SpearTest0001/SpearTest0001", null, eWeaponType.Spear ),
			
			// 刀
			new cWeaponItem( "刀＋ポット アニメ", "Test/SwordTest0007/SwordTest0007", "Test/SwordTest0007", eWeaponType.Sword ),
			new cWeaponItem( "クノイチ", "Test/SwordTestKunoichi/SwordTestKunoichi", null, eWeaponType.Sword ),

			// 弓
			new cWeaponItem( "弓テスト６ アニメ", "Test/BowTest0006/BowTest0006", "Test/BowTest0006", eWeaponType.Bow ),
			new cWeaponItem( "刀＋ポット 静止", "Test/SwordTest0007/SwordTest0007", null, eWeaponType.Sword ),
			
			new cWeaponItem( "弓テスト６ 静止", "Test/BowTest0006/BowTest0006", null, eWeaponType.Bow ),
		};

		// モード情報
		private cActorItem[] ACTOR_LIST = new cActorItem[]{
			new cActorItem( "Samurai", cActorItem.Mode_WithWeapon ),
			new cActorItem( "Kunoichi", cActorItem.Mode_Normal ),
			new cActorItem( "KunoichiBattle", cActorItem.Mode_Normal ),
			new cActorItem( "Enemy", cActorItem.Mode_Enemy ),
			new cActorItem( "EnemyBattle", cActorItem.Mode_Enemy )
		};

		/// <summary>
		/// Returned by getEnemyType by popup index; index 0 is the default.
		/// </summary>
		private string[] ENEMY_TYPE = new string[]{
			"dark",
			"fire",
			"light",
			"thunder",
			"water",
			"wind"
		};
		
		/// <summary>
		/// Returned by getEnemySize by popup index; index 0 is the default.
		/// </summary>
		private string[] ENEMY_SIZE = new string[]{
			"N",
			"H"
		};


		/// <summary>
		/// Last item built from a typed number, kept so the getters still return it after the text
		/// listener's change flag is reset.
		/// </summary>
		private cCharacterItem m_CharacterItemBackup = null;
		private cWeaponItem m_WeaponItemBackup = null;

		/// <summary>
		/// Mode flags of the actor seen by the last modeChoice call; starts at 0, the same value as
		/// Mode_Normal.
		/// </summary>
		private uint m_actorMode = 0;

		// リスナー
		private cMbPopupListListenerTest m_listenerCharacter = null;
		private cMbPopupListListenerTest m_listenerWeapon = null;
		private cMbTextAreaListenerTest m_listenerNumberWeapon = null;
		private cMbTextAreaListenerTest m_listenerNumberCharacter = null;

		private cMbPopupListListenerTest m_listenerActor= null;
		private cMbPopupListListenerTest m_listenerEnemyType = null;
		private cMbPopupListListenerTest m_listenerEnemySize = null;

		/// <summary>
		/// Popup whose zero-based index gives the character count.
		/// </summary>
		private cMbPopupListListenerTest m_listnerCount = null;
		
		// 武器データテーブル
		cGameParamManager m_GameParamManager = null;

		#endregion

		#region －－処理－－－


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cPrefabControllerTestTestWeaponSelect( aSceneController parentScene ) : base (parentScene)
		{
		}
		
		#region 親クラスオーバーライド


		/// <summary>
		/// 初期化開始
		/// </summary>
		public override void Awake() 
		{
			// getWeaponItem uses this to look up weapon data for typed weapon numbers.
			m_GameParamManager = cGameManager.GetInstance().ParamManager;
			
			//
			// キャラクターの選択
			//
			{
				GameObject obj = SearchObjectFromName( "SelectCharacter" );
				if( obj != null )
				{
					UIPopupList list = obj.GetComponent<UIPopupList>();
					if( list != null ) 
					{
						foreach( var i in CHARACTER_LIST ) 
						{
							// Labels are appended in table order, and the getters use the listener
							// value as the table index, so popup order must match the table.
							list.items.Add( i.m_label ); 
						}
					}
					
					// Each selector keeps its listener on a child named Listener; if the selector
					// or child is missing, the field stays null and the null-checking getters fall
					// back to defaults.
					GameObject listener = CSTransform.SearchObjectFromName( obj, "Listener" );
					if( listener != null ) 
					{
						m_listenerCharacter = listener.GetComponent<cMbPopupListListenerTest>();
					}
				}
			}
					
			//
			// 武器の選択
			//
			{
				GameObject obj = SearchObjectFromName( "SelectWeapon" );
				if( obj != null )
				{
					UIPopupList list = obj.GetComponent<UIPopupList>();
					if( list != null ) 
					{
						foreach( var i in WEAPON_LIST ) 
						{
							list.items.Add( i.m_label ); 
						}
					}
					
					GameObject listener = CSTransform.SearchObjectFromName( obj, "Listener" );
					if( listener != null ) 
					{
						m_listenerWeapon = listener.GetComponent<cMbPopupListListenerTest>();
					}
				}
			}
			
			//
			// 武器の番号の入力を受け付け
			//
			{
				// The numeric fields have no items to fill, so only their listeners are cached.
				GameObject obj = SearchObjectFromName( "SelectNumberWeapon" );
				if( obj != null )
				{					
					GameObject listener = CSTransform.SearchObjectFromName( obj, "Listener" );
					if( listener != null ) 
					{
						m_listenerNumberWeapon = listener.GetComponent<cMbTextAreaListenerTest>();
					}
				}
			}
			
			//
			// キャラクターの番号の入力を受け付け
			//
			{
				GameObject obj = SearchObjectFromName( "SelectNumberActor" );
				if( obj != null )
				{					
					GameObject listener = CSTransform.SearchObjectFromName( obj, "Listener" );
					if( listener != null ) 
					{
						m_listenerNumberCharacter = listener.GetComponent<cMbTextAreaListenerTest>();
					}
				}
			}
			
			//
			// アクターの選択
			//
			{
				GameObject obj = SearchObjectFromName( "SelectActor" );
				if( obj != null )
				{					
					GameObject listener = CSTransform.SearchObjectFromName( obj, "Listener" );
					if( listener != null ) 
					{
						m_listenerActor = listener.GetComponent<cMbPopupListListenerTest>();
					}
				}
			}
			
			//
			// 敵のタイプの選択
			//
			{
				GameObject obj = SearchObjectFromName( "SelectType" );
				if( obj != null )
				{					
					GameObject listener = CSTransform.SearchObjectFromName( obj, "Listener" );
					if( listener != null ) 
					{
						m_listenerEnemyType = listener.GetComponent<cMbPopupListListenerTest>();
					}
				}
			}
			
			//
			// 敵の大きさの選択
			//
			{
				GameObject obj = SearchObjectFromName( "SelectSize" );
				if( obj != null )
				{					
					GameObject listener = CSTransform.SearchObjectFromName( obj, "Listener" );
					if( listener != null ) 
					{
						m_listenerEnemySize = listener.GetComponent<cMbPopupListListenerTest>();
					}
				}
			}
			
			//
			// キャラクター数の選択
			//
			{
				GameObject obj = SearchObjectFromName( "SelectCount" );
				if( obj != null )
				{					
					GameObject listener = CSTransform.SearchObjectFromName( obj, "Listener" );
					if( listener != null ) 
					{
						m_listnerCount = listener.GetComponent<cMbPopupListListenerTest>();
					}
				}
			}
			
			ShowInit();
		}

		/// <summary>
		/// 初期化開始
		/// </summary>
		public override void Start() 
		{
			InitializeEnd();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{  
			if ( !IsInitialize )	{ return; }
			if ( IsPlaying )		{ return; }
		}

		/// <summary>
		/// 表示モードの変更
		/// </summary>
		public void modeChoice()
		{
			// getActor returns ACTOR_LIST[0] until the actor popup reports a change, so the mode
			// is that entry's Mode_WithWeapon until then.
			cActorItem actorItem = getActor();
			var beforeFlag = m_actorMode;
			m_actorMode = actorItem.m_modeFlag;
			

			// Returns early when the flags equal the previous call's; since m_actorMode starts at
			// 0, a Mode_Normal actor on the first call leaves visibility unchanged.
			if( beforeFlag == m_actorMode )
			{
				return;
			}
			
			// 武器選択UIの確認
			bool isWithWeapon = actorItem.isWithWeapon;
			
			// The parent of each listener object is toggled, so the whole selector is shown or
			// hidden. These calls use the listener fields directly, so Awake must have found them.
			CSTransform.SetSafeActive( CSTransform.GetParent( m_listenerCharacter.gameObject ), isWithWeapon );
			CSTransform.SetSafeActive( CSTransform.GetParent( m_listenerWeapon.gameObject ), isWithWeapon );
			CSTransform.SetSafeActive( CSTransform.GetParent( m_listenerNumberWeapon.gameObject ), isWithWeapon );

			// The enemy type and size selectors follow the Mode_Enemy bit instead of the weapon
			// bit.
			CSTransform.SetSafeActive( CSTransform.GetParent( m_listenerEnemyType.gameObject ), actorItem.isEnemy );
			CSTransform.SetSafeActive( CSTransform.GetParent( m_listenerEnemySize.gameObject ), actorItem.isEnemy );
		}

		// モード情報の取得
		private cActorItem getActor()
		{
			// The popup index is used only once the listener reports a change; otherwise the first
			// actor is returned.
			if( m_listenerActor != null && m_listenerActor.isChanged() )
			{
				return ACTOR_LIST[ m_listenerActor.value ];
			}
			
			return ACTOR_LIST[ 0 ];
		}

		// アクターの情報を取得する
		public string getActorName()
		{
			return getActor().m_label;
		}
		
		// キャラクターの番号
		public int getCharacterId()
		{
			// Returns the typed value only while its change flag is set; otherwise 1.
			if( m_listenerNumberCharacter != null && m_listenerNumberCharacter.isChanged() )
			{
				return m_listenerNumberCharacter.value;
			}
			
			return 1;
		}
		
		// 敵のタイプ
		public string getEnemyType()
		{
			if( m_listenerEnemyType != null && m_listenerEnemyType.isChanged() )
			{
				return ENEMY_TYPE[ m_listenerEnemyType.value ];
			}
			
			return ENEMY_TYPE[ 0 ];
		}
		
		// 敵の大きさ
		public string getEnemySize()
		{
			if( m_listenerEnemySize != null && m_listenerEnemySize.isChanged() )
			{
				return ENEMY_SIZE[ m_listenerEnemySize.value ];
			}
			
			return ENEMY_SIZE[ 0 ];
		}

		// キャラクターの管理数
		public int getCharacterCount()
		{
			if( m_listnerCount != null )
			{
				// No change check here; popup index 0 means one character, e.g. index 2 gives 3.
				return m_listnerCount.value + 1;
			}
			
			return 1;
		}

		// キャラクター情報の取得
		public cCharacterItem getCharacterItem()
		{
			// A changed popup takes priority over a changed typed number when both are flagged.
			if( m_listenerCharacter != null && m_listenerCharacter.isChanged() )
			{
				return CHARACTER_LIST[ m_listenerCharacter.value ];
			}

			if( m_listenerNumberCharacter != null && m_listenerNumberCharacter.isChanged() )
			{
				int characterNumber = m_listenerNumberCharacter.value;
				// Only 1 to 999 is accepted. Example: 12 gives id samurai_0012, actor path
				// Samurai/samurai_0012/samurai_0012 and action path Samurai/samurai_0012.
				// Out-of-range input falls through to the saved item or the first entry.
				if( 0 < characterNumber && characterNumber < 1000 )
				{
					string id = string.Format( "samurai_{0:D4}", characterNumber );
					m_CharacterItemBackup = new cCharacterItem( 
						"正規Actor",
						"Samurai/" + id + "/" + id,
						"Samurai/" + id );
						
					return m_CharacterItemBackup;
				}
			}

			// After the change flags are reset, this keeps the last number-built item in use
			// instead of the table's first entry.
			if( m_CharacterItemBackup != null )
			{
				return m_CharacterItemBackup;
			}
			return CHARACTER_LIST[ 0 ];
		}
		
		// 武器情報の取得
		public cWeaponItem getWeaponItem()
		{
			if( m_listenerWeapon != null && m_listenerWeapon.isChanged() )
			{
				return WEAPON_LIST[ m_listenerWeapon.value ];
			}
			
			if( m_listenerNumberWeapon != null && m_listenerNumberWeapon.isChanged() )
			{
				int weaponNumber = m_listenerNumberWeapon.value;
				// Accepts 1 to 2000. Example: 35 gives id weapon_0035 and model path
				// Weapon/weapon_0035/weapon_0035.
				if( 0 < weaponNumber && weaponNumber < 2001 )
				{
					string id = string.Format( "weapon_{0:D4}", weaponNumber );
					string action = null;
					
					// The number is cast to eWeapon to fetch its data. The item's type comes from
					// that data, and an action path is set only when Motion is true; otherwise it
					// stays null, as in the static entries without animation.
					cWeaponData wdata = m_GameParamManager.getWeaponData( (eWeapon)weaponNumber );
					if( wdata.Motion == true )
					{
						action = "Weapon/" + id;
					}
					m_WeaponItemBackup = new cWeaponItem(
						"正規武器",
						"Weapon/" + id + "/" + id,
						action, wdata.Type );
						
					return m_WeaponItemBackup;
				}
			}
			
			if( m_WeaponItemBackup != null )
			{
				return m_WeaponItemBackup;
			}
			
			return WEAPON_LIST[ 0 ];
		}
		
		// キャラクターの変更
		public bool isChangedCharacter()
		{
			// Calls both listeners directly, so both must have been found in Awake; pairs with
			// resetChangedFlagCharacter for poll-then-clear use.
			return m_listenerCharacter.isChanged() || m_listenerNumberCharacter.isChanged();
		}
		
		// 武器の変更
		public bool isChangedWeapon()
		{
			return m_listenerWeapon.isChanged() || m_listenerNumberWeapon.isChanged();
		}
		
		// キャラクターの反映をfalseにする
		public void resetChangedFlagCharacter()
		{
			// After this, getCharacterItem returns the last number-built item or
			// CHARACTER_LIST[0], even if a popup entry had been chosen before.
			m_listenerCharacter.resetChangedFlag();
			m_listenerNumberCharacter.resetChangedFlag();
		}

		// 武器の反映をfalseにする
		public void resetChangedFlagWeapon()
		{
			m_listenerWeapon.resetChangedFlag();
			m_listenerNumberWeapon.resetChangedFlag();
		}
		#endregion	
		#endregion

		// キャラクター情報
		public class cCharacterItem
		{
			public string m_label;	// ラベル
			public string m_actor;	// アクター
			/// <summary>
			/// Motion path; empty unless given, and set by getCharacterItem for number-built
			/// characters.
			/// </summary>
			public string m_action;
			
			// コンストラクタ
			public cCharacterItem( string label, string actor, string action = "" )
			{
				m_label  = label;
				m_actor  = actor;
				m_action  = action;
			}
		}
		
		// 選択肢リストの情報
		public class cWeaponItem
		{
			public string m_label;	// ラベル
			public string m_actor;	// アクター
			/// <summary>
			/// Motion path, null for entries without animation.
			/// </summary>
			public string m_action;
			public eWeaponType m_type; // 武器のタイプ

			// コンストラクタ
			public cWeaponItem( string label, string actor, string action, eWeaponType type )
			{
				m_label  = label;
				m_actor  = actor;
				m_action = action;
				m_type   = type;
			}
		}
		
		// アクター情報
		public class cActorItem
		{
			/// <summary>
			/// Bit values stored in m_modeFlag; Mode_Normal is zero and so sets no bit.
			/// </summary>
			public const uint Mode_Normal = 0x00000000;
			public const uint Mode_WithWeapon = 0x00000001;
			public const uint Mode_Enemy = 0x00000002;
			public const uint Mode_ValueStringEnabled = 0x00000004;
			
			public string m_label;	// ラベル
			public uint m_modeFlag; // 格納していた情報
			
			// コンストラクタ
			public cActorItem( string label, uint modeFlag )
			{
				m_label = label;
				m_modeFlag = modeFlag;
			}
			
			// 武器選択を行っている
			public bool isWithWeapon
			{
				// Each property tests a single bit, so a flag value holding both bits would count
				// as both weapon and enemy.
				get{ return ( m_modeFlag & Mode_WithWeapon ) != 0x00;  }
			}
			
			// 敵制御を行っている
			public bool isEnemy
			{
				get{ return ( m_modeFlag & Mode_Enemy ) != 0x00; }
			}
		}
	}
}
