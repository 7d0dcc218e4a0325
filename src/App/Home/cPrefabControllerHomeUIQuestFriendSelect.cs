/*
 * Runs the helper selection screen for a quest, listing up to FriendMax friends plus a "no guest"
 * entry in a scroll grid. create builds the item controllers from one template and loads the
 * screen prefab; the Samurai thumbnails are created in parallel. execute fetches the friend list
 * once and caches it, shows the items, and polls input until the user picks a friend or no guest,
 * goes back, or leaves through the generic menu; the outcome lands in Result and Friend. Input is
 * read only once Menu has been set. Shutdown runs as a pooled coroutine that callers wait on
 * through IsFinishPlaying or WaitFinish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home
{
	/// <summary>
	/// ホーム画面UI [クエスト入口]の協力者選択画面.
	/// </summary>
	public class cPrefabControllerHomeUIQuestFriendSelect : aPrefabController
	{
		/// <summary>
		/// 協力者の最大数.
		/// </summary>
		private const int FriendMax = 10;

		private cPrefabControllerHomeUIQuestFriendItem[]	m_Item;			///< 表示アイテム.
		private cPrefabControllerCommonSamuraiThumb[]		m_SamuraiThumb;	///< サムネイル.
		private cPrefabControllerHomeUIQuestFriendItem		m_NoGuestItem;	///< 未参加アイテム.

		private BoxCollider		m_DragScrollView;	///< スクロールビュー.
		private UIGrid			m_Grid;				///< 格子設定.
		private UIScrollView	m_ScrollView;		///< スクロールビュー.
		
		/// <summary>
		/// Stays null both while waiting and when "no guest" is chosen; Result tells these cases
		/// apart.
		/// </summary>
		private cFriend			m_Friend;					///< 協力者が選択された時返ってくる値.
		/// <summary>
		/// Fetched on the first execute only; later runs reuse the cached list.
		/// </summary>
		private List<cFriend>	m_FriendList;				///< 協力者情報リスト.
		private cPrefabControllerHomeUICommonQuestMenu	m_Menu;		///< メニュー.
		/// <summary>
		/// Prev, Next, Exit or SafeSceneChange, set just before the input loop ends.
		/// </summary>
		private eQuestCommonResult						m_Result;	///< クエスト共通結果.
		
		private cMbUIControlButton	m_ChangeButton;					///< 情報・好感度 切り替え.

		private bool				m_NoGuestPress;					///< 未参加が押されたかどうか.
		private bool				m_ChangePress;					///< 情報・好感度が押されたかどうか.

		/// <summary>
		/// Flipped by the change button and pushed to every item.
		/// </summary>
		private bool				m_IsCommentMode;				///< コメントモードかどうか.

		private cThumbAtlasManager	m_ThumbManager;					///< サムネイルマネージャ.

		private ArrayList			m_CoroutineFinish = new ArrayList();		///< 終了処理用.

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parentScene">親シーンコントローラ.</param>
		public cPrefabControllerHomeUIQuestFriendSelect( aSceneController parentScene ) : base(parentScene)
		{
			m_Item = new cPrefabControllerHomeUIQuestFriendItem[FriendMax];
			m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb[FriendMax];
		}


		/// <summary>
		/// くの一チェックのハンドラ.
		/// </summary>
		public Func<bool> CheckChangeKunoichiFunc
		{
			// Read only inside execute; it is used only when ChangeKunoichiFunc is set too.
			private get;
			set;
		}

		/// <summary>
		/// くの一変更のハンドラ.
		/// </summary>
		public Func<bool, bool, IEnumerator> ChangeKunoichiFunc
		{
			private get;
			set;
		}

		/// <summary>
		/// ユニット詳細のハンドラ.
		/// </summary>
		public Func<List<aPrefabController>, cSamurai, IEnumerator> UnitDetailFunc
		{
			// Skipped when null, so tapping a helper's Samurai then does nothing beyond the
			// optional re-fetch.
			get;
			set;
		}

		/// <summary>
		/// リザルトを取得する.
		/// </summary>
		public eQuestCommonResult Result
		{
			get
			{
				return m_Result;
			}
		}

		/// <summary>
		/// 協力選択の作成.
		/// </summary>
		public IEnumerator create()
		{
			// Thumbnail creation below is started but not awaited, so it runs alongside the prefab
			// loading.
			cResourceManager rm = ParentScene.ResourceManager;

			// リソースの先読み開始.
			cGameManager.StartCoroutine(
				cPrefabControllerCommonSamuraiThumb.createArray( ParentScene, m_SamuraiThumb, eLayer.UI_Over, 1.0f, true ) );

			// プレハブを生成する
			cAssetBundleBinder binder = rm.LoadBinder( "UI/Home", new string[]{ "UIQuestFriendItem", "UIQuestFriendSelect" } );
			while( binder.IsLoading ) yield return null;
			cAssetBundle ab = rm.Load( "UI/Home/UIQuestFriendItem" );
			while( ab.IsLoading ) yield return null;
			// One inactive template instance is cloned into all FriendMax items and the no-guest
			// item, then destroyed.
			GameObject gb = (GameObject)UnityEngine.Object.Instantiate( ab.Object );
			CSTransform.SetSafeActive( gb, false );
			
			// 協力者のアイテム.
			for ( int i = 0; i < FriendMax; i++ )
			{
				m_Item[i] = new cPrefabControllerHomeUIQuestFriendItem( ParentScene );
				rm.InstantiatePrefabUI( gb, m_Item[i], eLayer.UI_Over );
			}
			// 未参加のアイテム.
			m_NoGuestItem = new cPrefabControllerHomeUIQuestFriendItem( ParentScene );
			rm.InstantiatePrefabUI( gb, m_NoGuestItem, eLayer.UI_Over );
			ab.Unload( false );
			UnityEngine.Object.Destroy( gb );
			ab = rm.Load( "UI/Home/UIQuestFriendSelect" );
			while( ab.IsLoading ) yield return null;
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );
			ab.Unload( false );
			// The binder is released only after both prefabs it covers have been loaded.
			binder.Release();

			// アイテムのリソース配置待ち.
			for ( int i = 0; i < FriendMax; i++ )
			{
				// Item i is paired with thumbnail i; the no-guest item has no thumbnail.
				m_Item[i].setSamuraiThumb( m_SamuraiThumb[i] );
				m_Item[i].addTo( m_ScrollView, m_Grid );
			}
			m_NoGuestItem.setSamuraiThumb( null );
			m_NoGuestItem.addTo( m_ScrollView, m_Grid );

			yield return null;
		}

		/// <summary>
		/// 破棄.
		/// </summary>
		public override void OnDestroy()
		{
			// Destroys every item and thumbnail built by create.
			for ( int i = 0; i < FriendMax; i++ )
			{
				m_Item[i].Destroy( true );
				m_SamuraiThumb[i].Destroy( true );
			}
			m_NoGuestItem.Destroy( true );
		}

		/// <summary>
		/// 協力者選択の実施.
		/// </summary>
		public IEnumerator execute()
		{
			// 終了処理が終わっていない.
			while ( IsFinishPlaying == true )
			{
				yield return null;
			}

			if ( m_FriendList == null )
			{
				// 協力リスト情報の取得.
				m_FriendList = new List<cFriend>();
				cGameServer server = GameManager.ParamManager.GameServer;
				yield return cGameManager.StartCoroutine( server.getFriendList( eFriendList.Quest, m_FriendList ) );
			}

			// 表示設定.
			for ( int i = 0; i < m_FriendList.Count; i++ )
			{
				// Caps the display at FriendMax; for example, with 15 friends only the first 10
				// are shown.
				if ( i >= FriendMax )
				{
					break;
				}
				m_Item[i].setFriend( m_FriendList[i] );
				m_SamuraiThumb[i].setSamurai( m_FriendList[i].Samurai, eSamuraiThumbType.None );
				m_Item[i].Show();
			}
			m_NoGuestItem.Show();

			Show();

			// Layout and scroll bounds are reset after the items become visible.
			m_Grid.Reposition();
			m_ScrollView.ResetPosition();
			m_ScrollView.InitScrollBounds( false, true );

			if ( ParentScene.GenericUI.IsFadeShow() == true )
			{
				ParentScene.GenericUI.FadeIn();
			}

			// サムネイル管理.
			m_ThumbManager = new cThumbAtlasManager();
			// A new thumbnail manager is built each run over all thumbnails and the drag area, and
			// finish shuts it down.
			m_ThumbManager.add( m_SamuraiThumb, m_DragScrollView );
			cGameManager.StartCoroutine( m_ThumbManager.execute() );
			
			// サムネイル描画.
			for ( int i = 0; i < m_FriendList.Count; i++ )
			{
				if ( i >= FriendMax )
				{
					break;
				}
				m_SamuraiThumb[i].Show();
			}
			
			// ユーザー入力待ち.
			m_Friend = null;
			// The loop ends either by a break or, after a helper is picked, through m_Friend no
			// longer being null.
			while( m_Friend == null )
			{
				yield return null;

				// Without a menu assigned, input is not read.
				if ( m_Menu == null )
				{
					continue;
				}

				// ジェネリックメニューが表示されている.
				if ( GenericUI.IsGenericMenuShow == true )
				{
					// ジェネリックメニューの結果情報を参照する.
					m_Menu.NextScene = GenericUI.GetNextSceneName();
					// Opening a Kunoichi detail from the menu ends the selection with
					// SafeSceneChange.
					if ( GenericUI.NextIsKunoichiDetail == true )
					{
						// くの一詳細を開く.
						m_Result = eQuestCommonResult.SafeSceneChange;
						break;
					}
					// Any other scene picked from the menu ends the selection with Exit.
					if ( m_Menu.NextScene != string.Empty )
					{
						// 終了.
						m_Result = eQuestCommonResult.Exit;
						break;
					}
					
					// メニュー表示処理でくの一一覧が表示された時(と同時に非表示になっている時).
					if ( CheckChangeKunoichiFunc != null && ChangeKunoichiFunc != null )
					{
						if ( CheckChangeKunoichiFunc() == true )
						{
							yield return ChangeKunoichiFunc( true, false );
						}
					}
					
					continue;
				}

				// Order of checks: back, then Kunoichi list, then menu, then the items.
				if ( m_Menu.BackPress == true )
				{
					// 戻る.
					m_Result = eQuestCommonResult.Prev;
					break;
				}
				else if ( m_Menu.KunoichiPress == true )
				{
					// くの一一覧アイコンが押された.
					if ( GenericUI.IsNotExistGenericMenu == true )
					{
						// The generic menu is loaded on first use before it is opened.
						yield return GenericUI.LoadGenericMenu();
					}
					GenericUI.ShowGenericMenu_OpenKunoichiList();
					continue;
				}
				else if ( m_Menu.MenuPress == true )
				{
					// メニューアイコンが押された.
					GenericUI.ShowGenericMenu();
					continue;
				}
				else
				{
					// index follows the m_Item position, which matches the position in
					// m_FriendList.
					int index = 0;
					foreach ( cPrefabControllerHomeUIQuestFriendItem item in m_Item )
					{
						if ( item.Press == true )
						{
							// 協力者アイテムを押した.
							m_Friend = m_FriendList[index];
							m_Result = eQuestCommonResult.Next;
							break;
						}
						if ( item.SamuraiPress == true )
						{
							// 協力くの一を押した.
							if ( m_FriendList[index].Samurai.SamuraiType == eSamuraiType.QUEST )
							{
								// クエスト経由のサムライの時NPCのサムライがそのまま来るので、サムライ情報を取得し直す.
								List<cFriend> list = new List<cFriend>();
								cGameServer server = GameManager.ParamManager.GameServer;
								// Replaces both the cached entry and the item's friend with the
								// first server result.
								yield return cGameManager.StartCoroutine( server.getFriend( m_FriendList[index].ID, list ) );
								m_FriendList[index] = item.Friend = list[0];
							}
							List<aPrefabController> caller = new List<aPrefabController>();
							caller.Add(this);
							if(UnitDetailFunc != null)
							{
								// Passes this screen as the caller of the unit detail view.
								yield return UnitDetailFunc( caller, item.Samurai );
							}
							break;
						}
						index++;
					}
					// Picking no guest ends selection with Next and a null Friend.
					if ( m_NoGuestItem.Press == true )
					{
						// 未参加を押した.
						m_Friend = null;
						m_Result = eQuestCommonResult.Next;
						break;
					}
					// The change button toggles every item between its two display modes; the loop
					// keeps waiting afterwards.
					if ( m_ChangePress == true )
					{
						// 切り替えボタンが押された時.
						m_IsCommentMode = !m_IsCommentMode;
						foreach ( cPrefabControllerHomeUIQuestFriendItem item in m_Item )
						{
							item.change( m_IsCommentMode );
						}
					}
				}
			}
			// 終了.
			cCoroutine.Pool( finish(), m_CoroutineFinish );
			// Run once here to start the shutdown; callers keep it going through IsFinishPlaying.
			cCoroutine.Run( m_CoroutineFinish );
		}
		
		/// <summary>
		/// 終了処理.
		/// </summary>
		private IEnumerator finish()
		{
			// Exit and SafeSceneChange fade the whole screen out before hiding; Prev and Next
			// instead wait for the hide animation.
			if ( m_Result != eQuestCommonResult.Prev && m_Result != eQuestCommonResult.Next )
			{
				GenericUI.FadeOut();
				while ( GenericUI.IsFadePlaying == true )
				{
					yield return null;
				}
				Hide();
			}
			else
			{
				Hide();
				while ( IsPlaying == true )
				{
					yield return null;
				}
			}

			m_NoGuestItem.Hide();
			// The thumbnail manager is finished before the items and thumbnails are hidden.
			yield return cGameManager.StartCoroutine( m_ThumbManager.finish() );
			for ( int i = 0; i < m_FriendList.Count; i++ )
			{
				if ( i >= FriendMax )
				{
					break;
				}
				m_Item[i].Hide();
				m_SamuraiThumb[i].Hide();
			}
		}

		/// <summary>
		/// 終了中かどうか.
		/// </summary>
		public bool IsFinishPlaying
		{
			get
			{
				return cCoroutine.Run( m_CoroutineFinish );
			}
		}

		/// <summary>
		/// 終了待ち.
		/// </summary>
		/// <returns></returns>
		public IEnumerator WaitFinish()
		{
			while ( IsFinishPlaying == true )
			{
				yield return null;
			}
		}


		/// <summary>
		/// スタート前のレイヤー関係の初期化.
		/// </summary>
		public override void Awake()
		{
			//UI取得.
			cMbUIControlIndexer mbUIIndexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Grid				= mbUIIndexer.getGameObject( "Grid" ).GetComponent<UIGrid>();
			m_ScrollView		= mbUIIndexer.getGameObject( "ScrollView" ).GetComponent<UIScrollView>();
			m_ChangeButton		= mbUIIndexer.getGameObject( "Change" ).GetComponent<cMbUIControlButton>();
			m_DragScrollView	= mbUIIndexer.getGameObject( "DragScrollView" ).GetComponent<BoxCollider>();
			
			ShowInit();
		}

		/// <summary>
		/// スタート後初回更新前のレイヤーの初期化.
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// 毎フレーム、ユーザーの操作以外の定期的な処理を実行する.
		/// </summary>
		public override void Update()
		{
			if ( IsInitialize == false )
			{
				return;
			}

			if ( IsPlaying == true )
			{
				return;
			}

			// Refreshed every frame from the change button's release state and read by execute's
			// loop.
			m_ChangePress = (m_ChangeButton.State == eBtnState.Release);
		}
		
		/// <summary>
		/// 協力者情報.
		/// </summary>
		public cFriend Friend
		{
			get { return m_Friend; }
		}

		/// <summary>
		/// クエストメニュー.
		/// </summary>
		public cPrefabControllerHomeUICommonQuestMenu Menu
		{
			get { return m_Menu; }
			// Must be set before execute's loop reads any input.
			set { m_Menu = value; }
		}
	}
}
