/*
 * Runs the quest entry detail dialog, which shows a quest's entry condition, clear reward,
 * missions, treasures, enemies and power. create builds the item thumbnails and the dialog prefab,
 * then spreads the thumbnails over the treasure grid, the clear reward icon and the mission icons.
 * create and SetUp use fields that Awake fills from the prefab's indexer, so those must be set
 * once the prefab is instantiated. execute waits for initialization, fills the dialog through
 * SetUp, then polls each frame for popups and for the exit flag that Update sets. On exit, finish
 * hides the dialog and clear hides the thumbnails and releases their atlases and the enemy party
 * atlas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Home
{
	/// <summary>
	/// ホーム画面UI [クエスト入口]の詳細ダイアログ.
	/// </summary>
	public class cPrefabControllerHomeUIQuestEntryDetail : aPrefabController
	{
		/// <summary>
		/// Scale passed to createArray for every prize thumbnail, including the clear reward and
		/// mission ones.
		/// </summary>
		private const float THUMB_SCALE = 0.65f;	///< サムネイルサイズ.
		
		/// <summary>
		/// 報酬情報.
		/// </summary>
		private class cRewardInfo
		{
			/// <summary>
			/// Root shown when the slot has a reward; None is shown in its place otherwise.
			/// </summary>
			public GameObject						Base;		///< 基本情報.
			public GameObject						Icon;		///< アイコン.
			/// <summary>
			/// Set only for missions, from the mission's clear state; Awake leaves it unset for the
			/// clear reward.
			/// </summary>
			public UISprite							Comp;		///< 達成.
			public GameObject						None;		///< 報酬なし.
			/// <summary>
			/// Not created separately: create points this at one entry of m_PrizeThumb.
			/// </summary>
			public cPrefabControllerCommonItemThumb	Thumb;		///< サムネイル.
			public UILabel							Name;		///< 名前.
			/// <summary>
			/// Mission description; Awake leaves it unset for the clear reward.
			/// </summary>
			public UILabel							Text;		///< テキスト.
		}

		/// <summary>
		/// お宝の最大数.
		/// </summary>
		private int					TreasureMax				= 10;
		/// <summary>
		/// ミッションの最大数.
		/// </summary>
		private int					MissionMax				= 3;
		/// <summary>
		/// サムネイルの最大数.
		/// </summary>
		private int					PrizeMax				= 14;

		/// <summary>
		/// Sized MissionMax in the constructor; slot i uses the indexer names ending in i + 1.
		/// </summary>
		private cRewardInfo[]		m_Mission;				///< ミッション.
		private cRewardInfo			m_ClearReward;			///< クリア報酬.

		private cQuestInfomation	m_Quest;				///< クエスト.
		private eQuestDifficulty	m_Difficulty;			///< 難易度.
		private	cFieldData			m_FieldData;			///< フィールド情報.

		/// <summary>
		/// Indices 0 to TreasureMax - 1 are treasures, TreasureMax is the clear reward, and the
		/// rest are missions; with the current values 10 + 1 + 3 = 14 = PrizeMax.
		/// </summary>
		private cPrefabControllerCommonItemThumb[] m_PrizeThumb;	///< サムネイル.

		private	UIGrid					m_TresureGrid;				///< お宝格子.
		private	GameObject				m_NoPrize;					///< 報酬のなし.

		private cMbUIControlButton		m_CloseButton;				///< 閉じる.

		private	cMbUIControlButton		m_BackFilter;				///< 背景フィルタ.
		/// <summary>
		/// Holds the atlas that HideBackFilter detached, so ShowBackFilter can put it back.
		/// </summary>
		private UIAtlas					m_BackFilterAtlas;			///< 背景フィルタ用アトラス.
		private UISprite				m_BackFilterSprite;			///< 背景フィルタ用スプライト.

		private UILabel					m_ConditionText;			///< 挑戦条件の説明.
		private GameObject				m_NoCondition;				///< 挑戦条件の説明が無い.
		
		private GameObject				m_MissionRoot;				///< ミッション部分のルート.

		private cMbHomeUIQuestSelectEnemyInfo			m_mbEnemyInfo;			///< 敵情報の描画.
		private cMbHomeUIQuestSelectEnemyPartyInfo		m_mbEnemyPartyInfo;		///< 敵部隊情報の描画.
		private	UILabel							m_Power;				///< 戦力.
		
		/// <summary>
		/// Set by Update from button or back key input, read by the execute loop, and cleared again
		/// by finish.
		/// </summary>
		private	bool					m_Exit;					///< 終了フラグ.

		private ArrayList				m_CoroutineFinish = new ArrayList();		///< 終了処理用.

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parentScene">親シーンコントローラ.</param>
		public cPrefabControllerHomeUIQuestEntryDetail(aSceneController parentScene) : base(parentScene)
		{
			// The reward containers must exist before Awake, which writes the UI parts into them.
			m_ClearReward = new cRewardInfo();

			m_Mission = new cRewardInfo[MissionMax];
			for ( int i = 0; i < MissionMax; i++ )
			{
				m_Mission[i] = new cRewardInfo();
			}
		}

		/// <summary>
		/// 作成.
		/// </summary>
		public IEnumerator create()
		{
			// 報酬用のサムネと報酬情報.
			m_PrizeThumb = new cPrefabControllerCommonItemThumb[PrizeMax];
			// The thumbnails are created and awaited before the dialog prefab loads, so they can
			// be reparented into it afterwards.
			yield return cGameManager.StartCoroutine( cPrefabControllerCommonItemThumb.createArray(
				ParentScene, m_PrizeThumb, eLayer.UI_Over, THUMB_SCALE, 0, true ) );

			cResourceManager rm = ParentScene.ResourceManager;

			// プレハブ読み込み.
			cAssetBundle ab = rm.Load( "UI/Home/UIQuestEntryDetail" );
			while ( ab.IsLoading ) yield return null;

			// Prefab配置
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );
			ab.Unload( false );
			
			// 敵リソースの配置.
			yield return m_mbEnemyPartyInfo.CreatePrefabs( this, eLayer.UI_Over );

			// お宝リスト.
			for ( int i = 0; i < TreasureMax; i++ )
			{
				// Parenting under the grid lets UIGrid.Reposition lay out the treasure thumbnails.
				m_PrizeThumb[i].Object.transform.parent = m_TresureGrid.transform;
			}
			// クリア報酬.
			m_ClearReward.Thumb = m_PrizeThumb[TreasureMax];
			// The entry right after the treasures, index 10 with TreasureMax = 10, becomes the
			// clear reward thumbnail.
			m_ClearReward.Thumb.Object.transform.parent = m_ClearReward.Icon.transform;
			m_ClearReward.Thumb.Object.transform.localPosition = Vector3.zero;
			// ミッションリスト.
			for ( int i = 0; i < MissionMax; i++ )
			{
				// Mission i takes index TreasureMax + i + 1; for example, mission 0 gets 11 and
				// mission 2 gets 13.
				m_Mission[i].Thumb = m_PrizeThumb[TreasureMax + i + 1];
				m_Mission[i].Thumb.Object.transform.parent = m_Mission[i].Icon.transform;
				m_Mission[i].Thumb.Object.transform.localPosition = Vector3.zero;
			}
		}

		/// <summary>
		/// 破棄.
		/// </summary>
		public override void OnDestroy()
		{
			// Destroys each thumbnail that createArray left in the array and skips null entries.
			for ( int i = 0; i < PrizeMax; i++ )
			{
				if ( m_PrizeThumb[i] != null )
				{
					m_PrizeThumb[i].Destroy( true );
				}
			}
		}


		/// <summary>
		/// 実施.
		/// </summary>
		/// <param name="quest_id">クエストID.</param>
		/// <param name="difficulty">クエスト難易度レベル.</param>
		public IEnumerator execute( int quest_id, eQuestDifficulty difficulty )
		{
			// Each run starts with exit cleared, so earlier input cannot close the dialog at once.
			m_Exit = false;

			while ( IsInitialize == false )
			{
				yield return null;
			}

			// Waits for an earlier run's shutdown before filling the dialog again.
			while ( IsFinishPlaying == true )
			{
				yield return null;
			}

			yield return cGameManager.StartCoroutine( SetUp( quest_id, difficulty ) );
			Show();

			SoundManager.PlaySE( "se009" );

			// Lays out the treasure grid again now that the dialog is shown.
			m_TresureGrid.Reposition();
			while ( true )
			{
				// Yielding first lets Update refresh m_Exit before this pass checks it.
				yield return null;

				if ( m_Exit == true )
				{
					yield return cGameManager.StartCoroutine( finish() );
					break;
				}

				// A press on an enemy's resistance display takes priority over thumbnail presses
				// in the same pass.
				if ( m_mbEnemyPartyInfo.getPressResistEnemy != null )
				{
					yield return cPrefabControllerCommonUIResistance.ExecuteResistancePopup(
						ParentScene,
						m_mbEnemyPartyInfo.getPressResistEnemy,
						eLayer.UI_Over );
				}
				else
				{
					// Checks all PrizeMax thumbnails, so clear reward and mission items open
					// popups too; only the first held or pressed one is handled per pass.
					foreach ( cPrefabControllerCommonItemThumb thumb in m_PrizeThumb )
					{
						if ( thumb.Hold == true || thumb.Press == true )
						{
							yield return cPrefabControllerCommonUIItemInfoPopup.ExecItemThumbInfoPopup(
								thumb, eLayer.UI_Over, false );
							break;
						}
					}
				}
			}
		}


		/// <summary>
		/// 背景フィルタを隠す.
		/// </summary>
		public void HideBackFilter()
		{
			// Only stashes a non-null atlas, so a second hide does not overwrite the saved atlas
			// with null.
			UIAtlas atlas = m_BackFilterSprite.atlas;
			if ( atlas != null )
			{
				m_BackFilterSprite.atlas = null;
				m_BackFilterAtlas = atlas;
			}
		}

		/// <summary>
		/// 背景フィルタを見せる.
		/// </summary>
		public void ShowBackFilter()
		{
			// Does nothing if the filter was never hidden, because the stash is still null.
			UIAtlas atlas = m_BackFilterAtlas;
			if ( atlas != null )
			{
				m_BackFilterSprite.atlas = atlas;
			}
		}

		/// <summary>
		/// 終了処理.
		/// </summary>
		private IEnumerator finish()
		{
			m_Exit = false;

			Hide();
			// Waits for the hide animation to end before releasing resources.
			while ( IsPlaying == true )
			{
				yield return null;
			}

			yield return cGameManager.StartCoroutine( clear() );
		}


		/// <summary>
		/// 終了中かどうか.
		/// </summary>
		public bool IsFinishPlaying
		{
			get
			{
				// execute and WaitFinish keep yielding while this returns true.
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
		/// クリア.
		/// </summary>
		private IEnumerator clear()
		{
			// サムネイル関係の情報をクリア.
			for ( int i = 0; i < PrizeMax; i++ )
			{
				// Thumbnails are hidden before their atlases are released.
				m_PrizeThumb[i].Hide();
			}
			ArrayList coroutineList = new ArrayList();
			for ( int i = 0; i < PrizeMax; i++ )
			{
				// Only thumbnails whose checkState is true release their atlas; the releases are
				// pooled and advanced together until none are running.
				if ( m_PrizeThumb[i].checkState() == true )
				{
					cCoroutine.Pool( m_PrizeThumb[i].releaseAtlas(), coroutineList );
				}
			}
			while ( cCoroutine.Run( coroutineList ) == true )
			{
				yield return null;
			}
			
			// 敵情報のアトラス解放.
			yield return m_mbEnemyPartyInfo.ReleaseAtlas();
		}

		/// <summary>
		/// セットアップ.
		/// </summary>
		/// <param name="quest_id">クエストID.</param>
		/// <param name="difficulty">クエスト難易度レベル.</param>
		private IEnumerator SetUp( int quest_id, eQuestDifficulty difficulty)
		{
			// Quest table entry, used later for the entry text and mission clear checks.
			cQuestInfomation info = GameManager.ParamManager.QuestTable.get( quest_id );
			m_Difficulty	= difficulty;

			// フィールドデータの読み込み.
			m_FieldData = new cFieldData();
			yield return cGameManager.StartCoroutine( GameManager.ParamManager.loadFieldData( m_FieldData, quest_id ) );
			// The difficulty is stored on the field data after loading; getMissionText later reads
			// it back from there.
			m_FieldData.Difficulty = m_Difficulty;

			// チャレンジ条件.
			m_ConditionText.text = info.getEntryText();
			// The "no condition" marker is shown exactly when the entry text is empty.
			CSTransform.SetSafeActive( m_NoCondition, m_ConditionText.text == string.Empty );

			// クリア報酬.
			cQuestData.sDifficultyParam param = m_FieldData.QuestData.getDifficultyParam( (int)m_Difficulty );
			if ( param.Trophy != null )
			{
				cItem item = param.Trophy;
				bool existPopup = cPrefabControllerCommonUIItemInfoPopup.CanExecItemThumbInfoPopup( item );
				// Tapping a thumbnail opens a popup only if one exists for the item; otherwise the
				// thumbnail acts as no button.
				eBtnInputMode btnMode = !existPopup ? eBtnInputMode.NoButton : eBtnInputMode.AlwaysButton;

				m_ClearReward.Thumb.setItem( item, eItemThumbType.Simple );
				m_ClearReward.Thumb.setButtonMode( btnMode );

				// Mark items show their mark name with no count suffix; all other categories get
				// the counter suffix.
				if ( item.Category == eItemCategory.Mark )
				{
					m_ClearReward.Name.text = item.MarkItem.Name;
				}
				else
				{
					m_ClearReward.Name.text = Utility.getItemNameWithCounterSuffix( item.Category, item.Name, item.ID, item.Count );
				}

				CSTransform.SetSafeActive( m_ClearReward.Base, true );
				CSTransform.SetSafeActive( m_ClearReward.None, false );
				
				m_ClearReward.Thumb.Show();
				// The atlas load is started but not awaited, so the dialog can appear before the
				// image arrives.
				cGameManager.StartCoroutine( m_ClearReward.Thumb.loadAtlas() );
			}
			else
			{
				CSTransform.SetSafeActive( m_ClearReward.None, true );
				CSTransform.SetSafeActive( m_ClearReward.Base, false );
			}


			// 敵リスト.
			m_mbEnemyInfo.SetFieldData( m_FieldData );
			// Enemy info is set directly, but enemy party setup is awaited.
			yield return m_mbEnemyPartyInfo.SetFieldData( m_FieldData );

			// クエスト戦力.
			uint power = m_FieldData.QuestData.getDifficultyParam( (int)m_Difficulty ).Power;
			m_Power.text = power.ToString();


			// ミッション.
			bool no_mission = true;
			for ( int i = 0; i < MissionMax; i++ )
			{
				cQuestData quest_data = m_FieldData.QuestData;
				// A mission with no term shows the None marker instead of its reward.
				if( quest_data.getMissionParam( (int)m_Difficulty, i ).Term == eMissionTerm.None )
				{
					// ミッションタームが設定されていない.
					CSTransform.SetSafeActive( m_Mission[i].None, true );
					CSTransform.SetSafeActive( m_Mission[i].Base, false );
					continue;
				}

				cItem item = quest_data.getMissionReward( (int)m_Difficulty, i );
				// A missing reward, a NONE category or an ID of 0 is treated the same as no
				// mission.
				if ( item == null || item.Category == eItemCategory.NONE || item.ID == 0 )
				{
					// 報酬マスタが設定されていない.
					CSTransform.SetSafeActive( m_Mission[i].None, true );
					CSTransform.SetSafeActive( m_Mission[i].Base, false );
					continue;
				}
				
				bool existPopup = cPrefabControllerCommonUIItemInfoPopup.CanExecItemThumbInfoPopup( item );
				eBtnInputMode btnMode = !existPopup ? eBtnInputMode.NoButton : eBtnInputMode.AlwaysButton;
				bool cleared = info.checkMissionClear( m_Difficulty, i );
				
				// Sprite shows the mission as attained or not completed, from the quest's stored
				// clear state.
				m_Mission[i].Comp.spriteName = !cleared ? "st_mnp_notcomp" : "st_mnp_attain";
				m_Mission[i].Thumb.setItem( item, eItemThumbType.Simple );
				m_Mission[i].Thumb.setButtonMode( btnMode );
				m_Mission[i].Name.text = Utility.getItemNameWithCounterSuffix( item.Category, item.Name, item.ID, item.Count );
				m_Mission[i].Text.text = m_FieldData.QuestData.getMissionText( (int)m_FieldData.Difficulty, i, cleared );
		
				CSTransform.SetSafeActive( m_Mission[i].Base, true );
				CSTransform.SetSafeActive( m_Mission[i].None, false );
				
				m_Mission[i].Thumb.Show();
				cGameManager.StartCoroutine( m_Mission[i].Thumb.loadAtlas() );
				
				no_mission = false;
			}
			// The mission block shows only if at least one slot was filled; if all three have no
			// term, it is hidden.
			CSTransform.SetSafeActive( m_MissionRoot, no_mission == false );

			// お宝.
			bool isNoPrize = true;

			// The grid is kept inactive while it is filled and is turned back on only if a
			// treasure exists.
			CSTransform.SetSafeActive( m_TresureGrid.gameObject, false );

			cRewardList list = m_FieldData.TreasureList;

			for ( int i = 0; i < TreasureMax; i++ )
			{
				// Slots past the list end stay empty; for example, 4 treasures fill slots 0 to 3
				// and hide 4 to 9, and any items beyond TreasureMax are not shown.
				cItem item = i < list.Count ? list.GetItem( i ) : null;
				if ( item == null )
				{
					m_PrizeThumb[i].Hide();
					continue;
				}
				
				bool existPopup = cPrefabControllerCommonUIItemInfoPopup.CanExecItemThumbInfoPopup( item );
				eBtnInputMode btnMode = !existPopup ? eBtnInputMode.NoButton : eBtnInputMode.AlwaysButton;

				isNoPrize = false;
				m_PrizeThumb[i].setItem( item, eItemThumbType.Simple );
				cGameManager.StartCoroutine( m_PrizeThumb[i].loadAtlas() );
				m_PrizeThumb[i].setButtonMode( btnMode );
				m_PrizeThumb[i].Show();
			}
			CSTransform.SetSafeActive( m_NoPrize, isNoPrize );
			
			if ( isNoPrize == false )
			{
				CSTransform.SetSafeActive( m_TresureGrid.gameObject, true );
				m_TresureGrid.Reposition();
			}

			// Every thumbnail repositions its stars, including hidden ones.
			for ( int i = 0; i < PrizeMax; i++ )
			{
				m_PrizeThumb[i].RepositionStar();
			}
		}

		/// <summary>
		/// スタート前のレイヤー関係の初期化.
		/// </summary>
		public override void Awake()
		{
			//UI取得.
			cMbUIControlIndexer mbUIIndexer = this.Object.GetComponent<cMbUIControlIndexer>();
			
			// Index 0 names belong to the clear reward.
			m_TresureGrid		= mbUIIndexer.getComponent<UIGrid>( "TresureGrid" );
			m_ClearReward.Base	= mbUIIndexer.getGameObject( "Item0" );
			m_ClearReward.Icon	= mbUIIndexer.getGameObject( "Icon0" );
			m_ClearReward.None	= mbUIIndexer.getGameObject( "None0" );
			m_ClearReward.Name	= mbUIIndexer.getComponent<UILabel>( "Name0" );

			for ( int i = 0; i < MissionMax; i++ )
			{
				// Mission names start at 1 because 0 is taken by the clear reward; for example,
				// mission 0 reads "Item1" and "Icon1".
				int number = i + 1;
				m_Mission[i].Base	= mbUIIndexer.getGameObject( "Item" + number );
				m_Mission[i].Icon	= mbUIIndexer.getGameObject( "Icon" + number );
				m_Mission[i].Comp	= mbUIIndexer.getComponent<UISprite>( "Comp" + number );
				m_Mission[i].None	= mbUIIndexer.getGameObject( "None" + number );
				m_Mission[i].Name	= mbUIIndexer.getComponent<UILabel>( "Name" + number );
				m_Mission[i].Text	= mbUIIndexer.getComponent<UILabel>( "Text" + number );
			}

			m_NoPrize			= mbUIIndexer.getGameObject( "NoPrize" );
			m_mbEnemyInfo		= mbUIIndexer.getComponent<cMbHomeUIQuestSelectEnemyInfo>( "mbEnemyInfo" );
			m_mbEnemyPartyInfo	= mbUIIndexer.getComponent<cMbHomeUIQuestSelectEnemyPartyInfo>( "mbEnemyPartyInfo" );

			m_CloseButton		= mbUIIndexer.getComponent<cMbUIControlButton>( "CloseButton" );

			m_BackFilter		= mbUIIndexer.getComponent<cMbUIControlButton>( "BackFilter" );
			m_BackFilterSprite	= mbUIIndexer.getComponent<UISprite>( "BackFilterSprite" );

			m_ConditionText		= mbUIIndexer.getComponent<UILabel>( "ConditionText" );
			m_NoCondition		= mbUIIndexer.getGameObject( "NoCondition" );
			
			m_MissionRoot		= mbUIIndexer.getGameObject( "MissionRoot" );
			
			m_Power				= mbUIIndexer.getComponent<UILabel>( "Power" );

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
			// Input is ignored until initialization ends and while a show or hide animation plays.
			if ( IsInitialize == false )
			{
				return;
			}

			if ( IsPlaying == true )
			{
				return;
			}

			// 戻る.
			m_Exit = (m_CloseButton.State == eBtnState.Release) || (m_BackFilter.State == eBtnState.Release);
			if ( m_Exit == false )
			{
				// ハードウェアキーによる終了処理.
				if ( base.BackButton == true )
				{
					// Only the hardware back key plays a sound here; button exits play none in
					// this method.
					m_Exit = true;
					SoundManager.PlaySE( "se003" );
				}
			}
		}
	}
}
