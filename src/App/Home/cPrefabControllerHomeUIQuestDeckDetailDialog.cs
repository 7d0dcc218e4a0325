/*
 * Shows a popup that lists a quest deck: one kunoichi item, up to seven samurai slots with role
 * icons, and a button that switches between the main and sub member groups. create first makes
 * sure the UI_Over root exists, then loads the prefab and instantiates it with this controller.
 * Awake then binds every child by name. SetData needs those bindings: it compacts the deck into
 * m_Samurais, fills each slot, sets the role icons from that same array, and enables the change
 * button. execute shows the popup and polls the buttons each frame until the user closes it, then
 * waits for the hide animation to finish.
 */
using UnityEngine;
using Samurai.UI;
using System;
using System.Collections;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIQuestDeckDetailDialog : aPrefabController
	{
		// **************************************************
		//		Data
		// **************************************************



		private cMbHomeUIQuestDeckDetailDialogItem		m_ItemKunoichi;
		/// <summary>
		/// Seven slots, bound from the children Samurai0 to Samurai6. Slot 6 is visible only when
		/// SetData is called with guest set to true.
		/// </summary>
		private cMbHomeUIQuestDeckDetailDialogItem[]	m_ItemSamurais;
		
		private UISprite[]				m_RoleIcons;

		
		//ボタン
		private cMbUIControlButton		m_BGButton;
		private cMbUIControlButton		m_BackButton;
		private cMbUIControlButton		m_ChangeButton;
		private cMbUISimpleFade			m_MainMemberFade;
		private cMbUISimpleFade			m_SubMemberFade;
		
		private UIAtlas					m_BackFilterAtlas;
		private UISprite				m_BackFilterSprite;
		
		private GameObject				m_FriendEnableBg;
		private GameObject				m_FriendDesableBg;

		/// <summary>
		/// Tracks which member group is visible. ChangeShowMember flips it, and execute resets it
		/// to true each time the popup opens.
		/// </summary>
		private bool					m_isShowMain = true;
		
		/// <summary>
		/// Deck copy with the null entries removed and the rest packed to the front. Unused
		/// trailing entries stay null, and SetData and SetRoleIcon read it by slot index.
		/// </summary>
		private cSamurai[]				m_Samurais;
		
		public cPrefabControllerHomeUIQuestDeckDetailDialog( aSceneController parentScene ) : base( parentScene )
		{
		}







		// **************************************************
		//		POP_UP
		// **************************************************



		
		/// <summary>
		/// クローズ判定
		/// </summary>
		private bool PressClose
		{
			// True on any frame where the background button or the back button reports Release.
			get{ return m_BGButton.State == eBtnState.Release || m_BackButton.State == eBtnState.Release; }
		}




		// **************************************************
		//		実装関数
		// **************************************************


		
		/// <summary>
		/// 初期化
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer m = Object.GetComponent<cMbUIControlIndexer>();
			
			// This count sizes the item slots, the role icons and the samurai buffer. The prefab
			// must therefore contain children Samurai0..Samurai6 and RoleIcon0..RoleIcon6.
			int max_count = 7;
			
			m_ItemSamurais = new cMbHomeUIQuestDeckDetailDialogItem[max_count];
			
			m_ItemKunoichi = m.getComponent<cMbHomeUIQuestDeckDetailDialogItem>( "ItemKunoichi" );
			for (int i = 0; i < m_ItemSamurais.Length; i++)
			{
				m_ItemSamurais[i] = m.getComponent<cMbHomeUIQuestDeckDetailDialogItem>( "Samurai" + i );
			}
			m_BGButton	= m.getComponent<cMbUIControlButton>( "BGButton" );
			m_BackButton = m.getComponent<cMbUIControlButton>( "BackButton" );
			m_ChangeButton = m.getComponent<cMbUIControlButton>( "ChangeButton" );
			m_MainMemberFade = m.getComponent<cMbUISimpleFade>( "MainMemberRoot" );
			m_SubMemberFade = m.getComponent<cMbUISimpleFade>( "SubMemberRoot" );
			
			m_BackFilterSprite = m.getComponent<UISprite>( "BackFilterSprite" );
			
			m_RoleIcons = new UISprite[max_count];
			for (int i = 0; i < m_RoleIcons.Length; i++)
			{
				m_RoleIcons[i] = m.getComponent<UISprite>( "RoleIcon" + i );
			}			
			m_FriendEnableBg = m.getGameObject( "FriendEnableBg" );
			m_FriendDesableBg = m.getGameObject( "FriendDesableBg" );
			
			m_Samurais = new cSamurai[max_count];
			
			ShowInit ();		// 初期描画を消す
		}
		
		/// <summary>
		/// 初期化終了
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}
		
		/// <summary>
		/// アップデート
		/// </summary>
		public override void Update()
		{
			if( !IsInitialize ) { return; }		// 初期化中は帰る.
			
			if( IsPlaying ) { return; }
	
		}
		
		
		
		// **************************************************
		//		処理関数
		// **************************************************
		
		
		public IEnumerator create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			
			// もし、UI_OVERのRootがなければ生成.
			if( cUtility.GetRoot( eLayer.UI_Over ) == null )
			{
				// The prefab is instantiated into the UI_Over layer, so that root must exist
				// before the load starts.
				yield return cGameManager.StartCoroutine( cUtility.CreateRoot( eLayer.UI_Over ) );
			}
			cAssetBundle ab = rm.Load( "UI/Home/UIQuestDeckDetailDialog", false );
			while( ab.IsLoading )
			{
				// ロード終了待ち.
				yield return ab;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );			
			ab.Unload( false );
		}


		public IEnumerator SetData( cKunoichi kunoichi , cSamurai[] Deck , bool guest = true)
		{
			m_ItemKunoichi.SetKunoichi(kunoichi);
			
			//侍クリア
			for( int i = 0; i < m_Samurais.Length; i++ )
			{
				m_Samurais[ i ] = null;
			}
			
			int count = 0;	// 実際に格納した数
			
			//渡された侍データを格納
			for( int i = 0; i < Deck.Length; i++ )
			{
				if( Deck[i] == null ){ continue; }
				
				m_Samurais[ count++ ] = Deck[ i ];
			}
			
			// The guest flag shows or hides the seventh slot and chooses which friend background
			// is visible.
			CSTransform.SetSafeActive( m_ItemSamurais[6].gameObject , guest );
			CSTransform.SetSafeActive( m_FriendEnableBg , guest );
			CSTransform.SetSafeActive( m_FriendDesableBg , !guest );
			
			for( int i = 0; i < m_Samurais.Length; i++ )
			{
				cSamurai samurai = m_Samurais[i];
				cMbHomeUIQuestDeckDetailDialogItem item = m_ItemSamurais[i];
				
				if( samurai == null )
				{
					// An empty slot is still passed to the item, so the item can reset itself for
					// a null samurai.
					yield return cGameManager.StartCoroutine( item.SetSamurai( samurai , ParentScene , i ));
				}
				else
				{
					//侍はいる
					CSTransform.SetSafeActive( item.gameObject , true );
					
					// クノイチ・スキル強化率による計算データにする
					samurai.setKunoichi( kunoichi );
					samurai.ForceInQuestParam = true;
				
					yield return cGameManager.StartCoroutine( item.SetSamurai( samurai ,  ParentScene , i ));
					// 元に戻しておく
					samurai.ForceInQuestParam = false;
					samurai.setKunoichi( null );
				}
			}
			
			//ロールアイコンをセット
			SetRoleIcon(m_Samurais);
			
			
			// Counts the non-null deck entries again, which gives the same number as count above.
			// With 5 members the change button accepts input; with 4 or fewer it is set to
			// NoInput.
			int member_count = 0; // 実際に編成した数
			
			//渡された侍データを格納
			for( int i = 0; i < Deck.Length; i++ )
			{
				if( Deck[i] == null ){ continue; }
				member_count++;
			}
			
			m_ChangeButton.Mode = member_count > 4 ? eBtnInputMode.Normal : eBtnInputMode.NoInput;
		}
		
		
		/// <summary>
		/// バックフィルター追加＆非表示
		/// </summary>
		public void HideBackFilter()
		{
			// Removing the atlas hides the filter sprite, and the atlas is kept so ShowBackFilter
			// can restore it. A second call finds the atlas already null and keeps the stored one.
			UIAtlas atlas = m_BackFilterSprite.atlas;
			if( atlas != null )
			{
				m_BackFilterSprite.atlas = null;
				m_BackFilterAtlas = atlas;
			}
		}
		
		
		
		/// <summary>
		/// バックフィルターアタッチ＆表示
		/// </summary>
		public void ShowBackFilter()
		{
			// Does nothing if HideBackFilter has never stored an atlas.
			UIAtlas atlas = m_BackFilterAtlas;
			if( atlas != null )
			{
				m_BackFilterSprite.atlas = atlas;
			}
		}
		
		
		/// <summary>
		/// ロールアイコンの設定
		/// </summary>
		private void SetRoleIcon( cSamurai[] m_Samurais)
		{
			for(int i=0; i<m_RoleIcons.Length; i++)
			{
				cSamurai sam = m_Samurais[i];
				if( sam != null)
				{
					CSTransform.SetSafeActive(m_RoleIcons[i].gameObject, true);
				
					if(i == 0)	// 0は絶対リーダー
					{
						m_RoleIcons[i].spriteName = "ic_leader";
					}
				
					else if (sam.Friend)	// friend
					{
						if(sam.Guest) // guest
						{
							m_RoleIcons[i].spriteName = "ic_guest";
						}
						else
						{
							m_RoleIcons[i].spriteName = "ic_friend";
						}
					}
					else // mine
					{
						CSTransform.SetSafeActive(m_RoleIcons[i].gameObject, false);
					}
				}
				
				else
				{
					CSTransform.SetSafeActive(m_RoleIcons[i].gameObject, false);
				}
			}
		}
		
		
		/// <summary>
		/// メンバーの表示切り替え
		/// </summary>
		private void ChangeShowMember()
		{
			// Fades one member group out and the other in, and records the result in m_isShowMain.
			if(m_isShowMain)
			{
				m_MainMemberFade.Hide();
				m_SubMemberFade.Show();
				m_isShowMain = false;
			}
			else
			{
				m_MainMemberFade.Show();
				m_SubMemberFade.Hide();
				m_isShowMain = true;
			}
		}
		
		
		
		/// <summary>
		/// 処理プロトタイプ
		/// </summary>
		public IEnumerator execute()
		{
			// Opens with the main group already visible without a fade, whatever state the
			// previous run left behind.
			ShowInit();	// てきとう
			// 初期化終了まで待機.
			while( !IsInitialize )
			{
				yield return null;
			}
			
			m_MainMemberFade.ShowForce();
			m_SubMemberFade.HideForce();
			m_isShowMain = true;
			Show(0);
			SoundManager.PlaySE("se009");
			
			// Sets the thumbnails to NoInput, so tapping a samurai in this popup does nothing.
			// Slots without a thumbnail are skipped.
			foreach(cMbHomeUIQuestDeckDetailDialogItem item in m_ItemSamurais)
			{
				if(item.SamuraiThumb == null)
				{
					continue;
				}
				item.SamuraiThumb.setButtonMode(eBtnInputMode.NoInput);
				item.SamuraiThumb.Show(0);
			}
			// pop待機
			while( IsPlaying )
			{
				yield return null;
			}

			//もどるボタン＆クローズ待機
			while(true)
			{
				
				if( BackButton || PressClose ){	break;	}
				
				//メンバー切り替え待機
				if(m_ChangeButton.State == eBtnState.Release)
				{
					SoundManager.PlaySE("se002");
					ChangeShowMember();
				}
				// 毎フレーム待機
				yield return null;
			}
			
			//PopDown!
			Hide(0);
			SoundManager.PlaySE("se003");
			// popout待機
			while( IsPlaying )
			{ 
				yield return null; 
			}

		}
		
	}
}
