/*
 * Builds and runs the character quest picker. create loads the stamina gauge, the main, menu and
 * extra prefabs, then makes one samurai thumbnail and one cleared label per entry of the top quest
 * list, placing them in the scroll grid. execute shows everything and polls each frame until a
 * thumbnail is pressed or the generic menu or Back ends the loop, then fades out and hides.
 * Callers read Result, NextScene, Quest and QuestList afterwards. create must finish before
 * execute, and getLastQuest and QuestList depend on the full quest list loaded in create.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.App.Common;
using Samurai.UI;

/** クエスト選択UI */
namespace Samurai.App.Home
{
	// キャラクエスト選択UI
	public class cPrefabControllerHomeUICharaQuestSelect : aPrefabController
	{
		private cPrefabControllerHomeUICharaQuestMenu m_Menu;
		private App.Common.cPrefabControllerCommonSamuraiThumb[] m_Thumb;
		private cPrefabControllerHomeUIQuestLabel[] m_Label;
		private cPrefabControllerHomeUIEventQuestExtra m_Extra;

		private Samurai.App.Common.cThumbAtlasManager m_ThumbManager;
		private List<Samurai.App.Common.cQuestInfomation> m_QuestTopList;
		private List<Samurai.App.Common.cQuestInfomation> m_QuestList;

		private UIGrid m_Grid;
		private UIScrollView m_ScrollView;
		private BoxCollider m_Collider;

		private Samurai.App.Common.cQuestInfomation m_Quest;
		private eQuestCommonResult m_Result;
		private string m_NextScene;

		private Samurai.App.Common.cPrefabControllerCommonUIStaminaGauge	m_UIStaminaGauge;
	
		/** コンストラクタ */
		public cPrefabControllerHomeUICharaQuestSelect( aSceneController parentScene ) : base( parentScene )
		{
		}

		/** プロパティ：選択結果 */
		public eQuestCommonResult	Result		{	get{ return( m_Result );	}	}
		/** プロパティ：次のシーン名 */
		public string				NextScene	{	get{ return( m_NextScene );	}	}

		/* ================================================================ */
		/* IEnumerator                                                      */
		/* ================================================================ */
		/** 構築：武将ごとの先頭クエストにサムネイルと達成ラベルを一つずつ */
		public IEnumerator create()
		{
			m_UIStaminaGauge = new cPrefabControllerCommonUIStaminaGauge( ParentScene );
			// The gauge must exist before the menu is built, because the menu adopts it below.
			yield return cGameManager.StartCoroutine( m_UIStaminaGauge.Create( false, false, eLayer.UI_Over ) );

			cQuestTable table = GameManager.ParamManager.QuestTable;
			m_QuestList = table.listCharaAll();
			// m_QuestTopList holds one entry per thumbnail and shares its indexes with m_Thumb and
			// m_Label; m_QuestList holds every character quest and is used for clear checks and
			// lookups.
			m_QuestTopList = table.listChara().Cast<cQuestInfomation>().ToList();

			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UICharaQuestSelect" );
			while( ab.IsLoading ){ yield return null; }
			// m_Grid, m_ScrollView and m_Collider are assigned only in Awake, so this prefab must
			// be awake before the thumbnail loop and the atlas manager use them.
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );
			ab.Unload();

			ab = rm.Load( "UI/Home/UICharaQuestMenu" );
			while( ab.IsLoading ){ yield return null; }
			m_Menu = new cPrefabControllerHomeUICharaQuestMenu( ParentScene );
			rm.InstantiatePrefabUI( ab.Object, m_Menu, eLayer.UI_Over );
			AddChildPrefabController( m_Menu );
			ab.Unload();
			// Relies on the menu's Awake having found its StaminaParent anchor.
			m_Menu.SetStaminaGaugeParent( m_UIStaminaGauge );

			ab = rm.Load( "UI/Home/UIEventQuestExtra" );
			while( ab.IsLoading ){ yield return null; }
			m_Extra = new cPrefabControllerHomeUIEventQuestExtra( ParentScene, cPrefabControllerHomeUIEventQuestExtra.Type.Chara );
			rm.InstantiatePrefabUI( ab.Object, m_Extra, eLayer.UI );
			ab.Unload();

			// Sized to the top list so that thumbnail i shows the samurai of m_QuestTopList[i].
			m_Thumb = new App.Common.cPrefabControllerCommonSamuraiThumb[ m_QuestTopList.Count ];
			yield return cGameManager.StartCoroutine( App.Common.cPrefabControllerCommonSamuraiThumb.createArray( ParentScene, m_Thumb, eLayer.UI_Over ) );

			ab = rm.Load( "UI/Home/UIQuestLabel" );
			while( ab.IsLoading ){ yield return null; }
			m_Label = new cPrefabControllerHomeUIQuestLabel[ m_QuestTopList.Count ];
			for( int i = 0; i < m_QuestTopList.Count; i++ )
			{
				cQuestInfomation info = m_QuestTopList[ i ];
				m_Thumb[ i ].setSamurai( new cSamurai( ParamManager.getSamuraiData( info.TermSamurai ) ) );
				m_Thumb[ i ].addTo( m_ScrollView, m_Grid );

				m_Label[ i ] = new cPrefabControllerHomeUIQuestLabel( ParentScene );
				rm.InstantiatePrefabUI( ab.Object, m_Label[ i ], eLayer.UI_Over );
				m_Label[ i ].setRootObject( m_Thumb[ i ].Object, true );
				m_Thumb[ i ].AddChildPrefabController( m_Label[ i ] );
				// A label is Clear only when every quest for that samurai is cleared; with three
				// quests and two cleared it shows None. All returns true for an empty sequence, so
				// a samurai with no entries in m_QuestList would also be labelled Clear.
				bool clear = m_QuestList.Where( x => x.TermSamurai == info.TermSamurai ).All( x => x.checkQuestClear() );
				m_Label[ i ].set( clear ? cPrefabControllerHomeUIQuestLabel.eLabel.Clear : cPrefabControllerHomeUIQuestLabel.eLabel.None );
			}
			ab.Unload();

			m_ThumbManager = new Samurai.App.Common.cThumbAtlasManager();
			m_ThumbManager.add( m_Thumb, m_Collider );
			// Repositioning and resetting the scroll view run after all thumbnails are added to
			// the grid, so the layout covers the full list.
			m_Grid.Reposition();
			m_ScrollView.ResetPosition();
		}

		/** クエスト選択 */
		public IEnumerator execute()
		{
			// Started without waiting, so the atlas manager runs alongside the selection loop
			// until finish is awaited at the end.
			cGameManager.StartCoroutine( m_ThumbManager.execute() );
			
			foreach( App.Common.cPrefabControllerCommonSamuraiThumb thumb in m_Thumb )
			{
				thumb.Show( 0.0f );
			}
			m_Extra.Show( 0.0f );
			Show( 0.0f );
			GenericUI.FadeIn( 0.0f );

			// 最初のフレームで、サムネイルサイズを調整し、Playerなどの参照を可能にする。
			yield return( null );
			
			// Each run starts with no selection and Next as the default result; breaking out for
			// any other reason leaves m_Quest null.
			m_Quest = null;
			m_Result = eQuestCommonResult.Next;
			while( m_Quest == null )
			{
				yield return( null );
				// The generic menu takes priority, so the screen's own buttons and thumbnails are
				// ignored while it is open.
				if( GenericUI.IsGenericMenuShow )
				{
					// 汎用メニュー操作中
					m_NextScene = GenericUI.GetNextSceneName();
					if( GenericUI.NextIsKunoichiDetail == true )
					{
						m_Result = eQuestCommonResult.SafeSceneChange;
						break;
					}
					else if( m_NextScene != string.Empty )
					{
						m_Result = eQuestCommonResult.Exit;
						break;
					}
					// ParentScene must be a cSceneControllerHomeQuestSelect here; any other scene
					// type makes this cast throw.
					cSceneControllerHomeQuestSelect parent = (cSceneControllerHomeQuestSelect)ParentScene;
					// くのいち切替処理
					if( parent.CheckChangeKunoichi() == true )
					{
						// The loop waits for the kunoichi change to finish before polling again.
						yield return( cGameManager.StartCoroutine( parent.ChangeKunoichi( true, false ) ) );
					}
				}
				else if( m_Menu != null )
				{
					// メニュー操作
					if( m_Menu.BackPress || BackButton )
					{
						// 戻る
						m_Result = eQuestCommonResult.Prev;
						break;
					}
					else if( m_Menu.KunoichiPress )
					{
						// くのいち一覧
						GenericUI.ShowGenericMenu_OpenKunoichiList();
					}
					else if( m_Menu.MenuPress )
					{
						// 汎用メニュー
						GenericUI.ShowGenericMenu();
					}
					else
					{
						// index walks m_Thumb in step with m_QuestTopList, so the first pressed
						// thumbnail picks the quest at the same position and ends the scan.
						int index = 0;
						foreach( App.Common.cPrefabControllerCommonSamuraiThumb thumb in m_Thumb )
						{
							if( thumb.Press == true )
							{
								cQuestInfomation info = m_QuestTopList[ index ];
								m_Quest = info;
								m_Result = eQuestCommonResult.Next;
								break;
							}
							index ++;
						}
					}
				}
			}
			// Reached on every exit, whether by selection, Back, scene change or exit, so the
			// screen always fades out and hides before returning.
			GenericUI.FadeOut( 0.0f );
			while( GenericUI.IsFadePlaying )
			{
				yield return( null );
			}
			m_Extra.Hide( 0.0f );
			Hide( 0.0f );
			foreach( App.Common.cPrefabControllerCommonSamuraiThumb thumb in m_Thumb )
			{
				thumb.Hide( 0.0f );
			}
			// Waits for the atlas manager to finish after the thumbnails are hidden.
			yield return( cGameManager.StartCoroutine( m_ThumbManager.finish() ) );
		}

		/** 最後に開催したクエスト情報を取得する */
		public cQuestInfomation getLastQuest( Samurai.App.Common.eSamurai samID )
		{
			// Returns the last playable quest for the samurai in list order, checked at Normal
			// difficulty with no extra and no kunoichi. With none playable it returns the first.
			// For quests A, B, C where A and B are playable, B is returned. First throws if the
			// samurai has no quests.
			List<cQuestInfomation> list = m_QuestList.Where( x => x.TermSamurai == samID ).ToList();
			cQuestInfomation first = list.First();
			foreach( cQuestInfomation info in list )
			{
				if( info.checkPlayable(
						Samurai.App.Common.eQuestDifficulty.Normal
						, /* exEnabled */false
						, Samurai.App.Common.eKunoichi.None ) == true )
				{
					first = info;
				}
			}
			return( first );
		}

		/**
		 * 削除前処理
		 */
		public override void OnDestroy()
		{
			// テクスチャの開放
			foreach( App.Common.cPrefabControllerCommonSamuraiThumb thumb in m_Thumb )
			{
				thumb.Destroy( true );
			}
		}

		/* ================================================================ */
		/* aPrefabController                                                */
		/* ================================================================ */
		/**
		 * 初期化直後の系統に依存しない処理
		 */
		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Grid = indexer.getGameObject( "Grid" ).GetComponent<UIGrid>();
			m_ScrollView = indexer.getGameObject( "ScrollView" ).GetComponent<UIScrollView>();
			m_Collider = indexer.getGameObject( "List" ).GetComponent<BoxCollider>();
			ShowInit();
		}
		/** 初期化 */
		public override void Start()
		{
			InitializeEnd();
		}
		/** 更新 */
		public override void Update()
		{
			// 初期化まち
			if( IsInitialize == false ){	return;	}
			// 待機中か調べる
			if( IsPlaying == true )
			{
				return;
			}
		}

		/** プロパティ：クエスト情報	*/
		public Samurai.App.Common.cQuestInfomation Quest { get{ return( m_Quest ); } }
		/** プロパティ：選択中クエストと同じ武将のクエスト一覧 */
		public List<Samurai.App.Common.cQuestInfomation> QuestList
		{
			get
			{
				// Null until a quest has been chosen in execute; after that, each read builds a
				// new list of every quest sharing the chosen quest's samurai.
				if( m_Quest == null || m_QuestList == null )
				{
					return( null );
				}
				return( m_QuestList.Where( x => x.TermSamurai == m_Quest.TermSamurai ).ToList() );
			}
		}
	}
}
