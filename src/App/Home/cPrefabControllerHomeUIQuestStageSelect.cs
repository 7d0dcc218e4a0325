/*
 * Runs the quest stage-select screen. create loads the asset bundles, builds StageMax stage items
 * and this panel, and makes one shared pool of PrizeMax item thumbnails: the first TreasureMax go
 * to the treasure grid, the next one to the clear reward, and the rest to the mission rewards.
 * execute fills the items through setQuest and waits for the pooled field-data loads and server
 * requests. It then shows the screen, centres a chosen stage and checks input once per frame until
 * a result is set. Update records button presses and advances the refresh timer. OnCenter, hooked
 * to UICenterOnChild in Awake, tracks the centred stage, and finish/clear tear the screen down
 * once the loop ends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Samurai.UI;

using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.Network;

//*************************************************************************
//	アプリ別[Home]プレハブコントローラ：クエスト[UIQuestStageSelect]
//*************************************************************************
namespace Samurai.App.Home
{
	//*************************************************************************
	//	クラス cPrefabControllerHomeUIQuestStageSelect
	//*************************************************************************
	public class cPrefabControllerHomeUIQuestStageSelect : aPrefabController
	{
        /// <summary>
        /// THUMB_SCALE is the scale passed when the thumbnail pool is created. UPDATE_WAIT_SEC is
        /// how long the centred stage must stay put before the reward panels are rebuilt.
        /// </summary>
        const float THUMB_SCALE = 0.6f;
        const float UPDATE_WAIT_SEC = 0.3f;

        /// <summary>
        /// Must be set before the selection loop refreshes its panels, because that refresh calls
        /// IsShow on it without a null check.
        /// </summary>
        public cMbActorControllerHomeKunoichi KunoichiActor
        {
            set { m_KunoichiActor = value; }
            get { return m_KunoichiActor; }
        }

		/// <summary>
		/// Cleared when a stage is pressed, then filled from the point-quest bonus entry whose
		/// StageID matches the chosen quest.
		/// </summary>
		public int[] BonusUnits { get; set; }

		/// <summary>
		/// Set just before execute's loop breaks: Next, Prev, Exit or SafeSceneChange.
		/// </summary>
		public eQuestCommonResult Result
		{
			get { return m_Result; }
		}

		/// <summary>
		/// Read when execute applies field data, and cycled by the difficulty button.
		/// </summary>
		public eQuestDifficulty Difficulty
		{
			set { m_Difficulty = value; }
			get { return m_Difficulty; }
		}

		/// <summary>
		/// These capacities must stay consistent: PrizeMax 14 = TreasureMax 10 + 1 clear reward +
		/// MissionMax 3, because create hands out m_PrizeThumb indices 0 to 13.
		/// </summary>
		int	StageMax = 20;
		int	TreasureMax = 10;
		int	MissionMax = 3;
		int	PrizeMax = 14;

		/// <summary>
		/// Groups the widgets of one reward slot. Base, Icon, Comp and None come from Awake, and
		/// Thumb is taken from the shared pool in create.
		/// </summary>
		class cRewardInfo
		{
			public GameObject Base = null;
			public GameObject Icon = null;
			public GameObject Comp = null;
			public GameObject None = null;
			public cPrefabControllerCommonItemThumb Thumb = null;
		};

		/// <summary>
		/// Fixed length StageMax. Only the first m_StageCount entries hold quests, and the rest
		/// have a null Quest.
		/// </summary>
		cPrefabControllerHomeUIQuestStageItem[]	m_Item = null;
		cPrefabControllerHomeUIPointQuest m_PointQuest = null;
		cPrefabControllerHomeUIPointQuestRewards m_PointQuestRewards = null;

		UICenterOnChild	m_CenterOnChild = null;
		UIScrollView	m_ScrollView = null;
		UIGrid			m_Grid = null;
		cMbUIControlButton	m_ButtonR = null;
		cMbUIControlButton	m_ButtonL = null;
		cMbUIControlButton	m_ButtonDetail = null;
		/// <summary>
		/// Set each frame by Update from the button states, and read by the selection loop.
		/// </summary>
		bool		m_PressButtonR = false;
		bool		m_PressButtonL = false;
		bool		m_PressButtonDetail = false;

		/// <summary>
		/// Upper bound for difficulty cycling. setQuest recomputes it only for scenario quests, so
		/// other genres keep the previous value.
		/// </summary>
		eQuestDifficulty	m_DifficultyMax = eQuestDifficulty.Hard;
		cRewardInfo[]	m_Mission = null;
		cRewardInfo	m_ClearReward = null;
		GameObject	m_Term = null;
		UILabel		m_TermTitle = null;
		UILabel		m_TermText = null;
		GameObject	m_Continuous = null;
    	GameObject	m_PlayLimit = null;
    	UILabel		m_PlayLimitCount = null;
        GameObject  m_NoContinue = null;

		/// <summary>
		/// Index in m_Item of the centred stage, set by setCenter and OnCenter.
		/// </summary>
		int		m_Current = 0;
		int		m_StageCount = 0;
		/// <summary>
		/// Quest chosen by centring. It is cleared when the loop starts and on Back, and read
		/// through the Quest property after execute.
		/// </summary>
		cQuestInfomation	m_Quest = null;
		/// <summary>
		/// -1 means idle: Update only advances values from 0 to UPDATE_WAIT_SEC, so the refresh
		/// fires once and then stops until the centred stage changes.
		/// </summary>
		float	m_UpdateWaitTimer = 0f;
		cPrefabControllerHomeUIQuestEntryDetail m_QuestDetail = null;
		cPrefabControllerHomeUICommonQuestMenu	m_Menu = null;
		eQuestCommonResult	m_Result = eQuestCommonResult.Next;
		eQuestDifficulty	m_Difficulty = eQuestDifficulty.Normal;

		cPrefabControllerCommonItemThumb[]	m_PrizeThumb = null;
		UIGrid			m_TresureGrid = null;
		cMbHomeUIQuestSelectEnemyInfo	m_mbEnemyInfo = null;
		UILabel			m_Power = null;
		GameObject		m_NoPrize = null;

		/// <summary>
		/// Makes the next loop pass rebuild the reward panels without waiting for the timer.
		/// </summary>
		bool	m_ForceUpdate = false;

		/// <summary>
		/// Latches true once the centred item sits within 1 unit of the scroll origin. Each stage
		/// item reads it through the delegate given in create.
		/// </summary>
		bool		m_IsInitScrollEnd = false;

		/// <summary>
		/// Together with m_CheckDay, lets execute request play counts only when the quest ID or the
		/// server day differs from the last request.
		/// </summary>
		int			m_CheckQuestID = 0;
		int			m_CheckDay = 0;
		/// <summary>
		/// Distinct AP campaign IDs that apply to the current stages. checkEndApCampaign uses it.
		/// </summary>
		uint[]		m_ApCampaignIDList = null;

		/// <summary>
		/// Allocates the item array and the reward slot holders here, because Awake writes widgets
		/// into m_ClearReward and m_Mission.
		/// </summary>
		public cPrefabControllerHomeUIQuestStageSelect( aSceneController parentScene )
		: base( parentScene )
		{
			m_Item = new cPrefabControllerHomeUIQuestStageItem[StageMax];
			m_ClearReward = new cRewardInfo();
			m_Mission = new cRewardInfo[MissionMax];

			for ( int i=0; i<MissionMax; i++ ){
				m_Mission[i] = new cRewardInfo();
			}
		}

		//*************************************************************************
		//	生成から実行までの流れ
		//*************************************************************************
		public IEnumerator create()
		{
			//サムネイルイメージを使い回しなので、最大分を先に作っておく
			m_PrizeThumb = new cPrefabControllerCommonItemThumb[PrizeMax];
			// Fills the whole pool. The loops below then move the thumbnails into their slots.
			yield return cGameManager.StartCoroutine(
				cPrefabControllerCommonItemThumb.createArray(ParentScene, m_PrizeThumb, eLayer.UI, THUMB_SCALE, 0, true));

			cResourceManager	rm = ParentScene.ResourceManager;

			// アセットバンドルのロード
			cAssetBundleBinder binder = rm.LoadBinder("UI/Home",
			                                new string[] {
			                                    "UIQuestStageItem",
			                                    "UIQuestStageSelect",
												"UIPointQuest", });
			while (binder.IsLoading) yield return null;

			m_PointQuest = new cPrefabControllerHomeUIPointQuest(ParentScene);
			yield return m_PointQuest.Create();

			cAssetBundle	ab;

			ab = rm.Load( "UI/Home/UIQuestStageItem", false );
			while( ab.IsLoading ) yield return null;
			for( int i=0; i<StageMax; i++ ){
				// Each item gets a closure over this instance, so it always reads the current
				// value of m_IsInitScrollEnd.
				m_Item[i] = new cPrefabControllerHomeUIQuestStageItem(ParentScene, delegate(){return m_IsInitScrollEnd; });
				rm.InstantiatePrefabUI( ab.Object, m_Item[i], eLayer.UI, string.Empty );
			}
			ab.Unload( false );

			ab = rm.Load( "UI/Home/UIQuestStageSelect", false );
			while( ab.IsLoading ) yield return null;
			// m_ScrollView, m_Grid, m_TresureGrid and the reward Icon objects used below are
			// assigned only in Awake.
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );

			binder.Release();

			for( int i=0; i<StageMax; i++ ){
				m_Item[i].Entry( m_ScrollView, m_Grid );
			}

			for( int i=0; i<TreasureMax; i++ ){
				m_PrizeThumb[i].Object.transform.parent = m_TresureGrid.transform;
			}

			// Pool index TreasureMax (10) becomes the clear-reward thumbnail, zeroed to sit on its
			// icon.
			m_ClearReward.Thumb = m_PrizeThumb[TreasureMax];
			m_ClearReward.Thumb.Object.transform.parent = m_ClearReward.Icon.transform;
			m_ClearReward.Thumb.Object.transform.localPosition = Vector3.zero;

			for( int i=0; i<MissionMax; i++ ){
				// Mission i takes pool index TreasureMax+1+i, so missions 0 to 2 use indices 11 to
				// 13.
				m_Mission[i].Thumb = m_PrizeThumb[TreasureMax+1+i];
				m_Mission[i].Thumb.Object.transform.parent = m_Mission[i].Icon.transform;
				m_Mission[i].Thumb.Object.transform.localPosition = Vector3.zero;
			}
			// Resetting these makes the first execute always request play counts.
			m_CheckQuestID = 0;
			m_CheckDay = 0;
		}

		/// <summary>
		/// Destroys every pooled thumbnail and stage item, plus any detail or point-quest panels
		/// still alive. m_PointQuestRewards is nulled after normal use, so it is only destroyed
		/// here if a rewards popup was interrupted.
		/// </summary>
		public override void OnDestroy()
		{
			for( int i=0; i<PrizeMax; i++ ){
				if( m_PrizeThumb[i] != null ){
					m_PrizeThumb[i].Destroy( true );
				}
			}

			for (int i = 0; i < StageMax; i++)
			{
			    if (m_Item[i] != null)
			    {
			        m_Item[i].Destroy(true);
			    }
			}

			if(m_QuestDetail != null)
			{
				m_QuestDetail.Destroy( true );
			}

			if (m_PointQuest != null) { m_PointQuest.Destroy( true ); }
			if (m_PointQuestRewards != null) { m_PointQuestRewards.Destroy( true ); }
		}

		/// <summary>
		/// Holds the pending finish coroutine. IsFinishPlaying steps it.
		/// </summary>
		ArrayList		m_CoroutineFinish = new ArrayList();

		/// <summary>
		/// With QuestList, the listed quests become the stages. Otherwise setQuest collects
		/// consecutive IDs from QuestID. direct means leave with Next at once, without showing the
		/// screen, when StageID is centred and enabled.
		/// </summary>
		public IEnumerator execute( int QuestID, int StageID, bool direct, System.Collections.Generic.List<cQuestInfomation> QuestList = null )
		{
			//まず初期化待ち
			while( ! IsInitialize ){
				yield return null;
			}

			//終了済み可能性で安全策
			while( IsFinishPlaying ){
				yield return null;
			}

			// Starting at -1 guarantees the first pass sees a change of m_Current, which refreshes
			// the arrows and restarts the timer.
			int current = -1;
			m_ForceUpdate = true;
			m_IsInitScrollEnd = false;
			// setQuest picks the start index, but the loop below overrides it if an item holds the
			// quest kept from a previous run.
			int top = (QuestList != null) ? setQuest( QuestList, StageID ) : setQuest( QuestID, StageID );

			ArrayList limitList = new ArrayList();	//アイテム進行に必要なクエストのリスト
			ArrayList corList = new ArrayList();
			List<cFieldData> fieldDataList = new List<cFieldData>();
			// One cFieldData is created per item with a quest, in item order. The apply loop below
			// consumes them in the same order using the same null check.
			for( int i=0; i<m_StageCount; i++ ){
				if( m_Item[i].Quest == null ){
					continue;
				}
				cFieldData fieldData = new cFieldData();
				fieldDataList.Add( fieldData );
				cCoroutine.Pool( GameManager.ParamManager.loadFieldData( fieldData, m_Item[i].Quest.ID ), corList, false );
				if( m_Item[i].Quest == m_Quest ){
					top = i;
				}
				// Stages with an entry limit need their play counts from the server.
				if( m_Item[i].Quest.checkEntryLimit() ){
					//対象のクエスト挿入
					limitList.Add( m_Item[i].Quest.ID );
				}
			}

			int day = ParamManager.GameServer.Time.Day;
			if (m_CheckQuestID != QuestID || m_CheckDay != day)
			{
				m_CheckQuestID = QuestID;
				m_CheckDay = day;

				if (limitList.Count > 0)
				{
					// The first limited quest's MultiDifficulty flag chooses which request is used
					// for every ID in the list.
					cQuestInfomation info = ParamManager.QuestTable.get( (int)limitList[0] );
					int[] idlist = (int[])limitList.ToArray(typeof(int));
					if (info.MultiDifficulty)
					{
						cCoroutine.Pool (ParamManager.GameServer.getQuestPlayCount2( idlist ), corList, false);
					}
					else
					{
						cCoroutine.Pool (ParamManager.GameServer.getQuestPlayCount ( idlist ), corList, false);
					}
				}
			}

			//currentのクエストがポイントクエストならUI挿入
			if (m_Item[0].Quest.IsPointQuest) {
				if (m_KunoichiActor.IsShow()) {
					m_KunoichiActor.Hide();
				}
				m_PointQuest.Enable = true;
				cCoroutine.Pool( m_PointQuest.Sync (m_Item[0].Quest.ID), corList, false);
			}
			else
			{
				m_PointQuest.Enable = false;
			}

			//通信に依存するパラメータの反映待ち
			while( cCoroutine.Run( corList, 50 ) ){
				yield return null;
			}

			for( int i=0; i<m_StageCount; i++ ){
				if( m_Item[i].Quest == null ){
					continue;
				}
				// Takes the head of the list and removes it, so each item gets the field data
				// loaded for its own quest.
				cFieldData fieldData = fieldDataList[0];
				fieldData.Difficulty = m_Difficulty;
				m_Item[i].FieldData = fieldData;
				m_Item[i].Apply();
				m_Item[i].isEnabled = m_Item[i].Quest.checkPlayable( m_Difficulty, true, eKunoichi.None );
				fieldDataList.Remove( fieldData );
			}

			m_Menu.setDifficulty( m_Difficulty );

			// direct is cancelled when the chosen stage is disabled or is not StageID, and the
			// screen is shown instead.
			if( direct ){
				if( ! m_Item[top].isEnabled || m_Item[top].Quest.ID != StageID ){
					direct = false;
				}
			}

			if( ! direct ){
				Show();
			}

			m_Grid.Reposition();
			m_TresureGrid.Reposition();

			// The scroll view is reset before centring so setCenter works on the repositioned
			// grid. An out-of-range top is ignored by setCenter.
			m_ScrollView.ResetPosition();
			m_ScrollView.InitScrollBounds(false, true);
			setCenter( top );

			// The fade-in runs only when a fade is currently showing.
			if( ParentScene.GenericUI.IsFadeShow() ){
				ParentScene.GenericUI.FadeIn();
				m_Menu.showField( true );
			}

			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUITutorial.execute(ParentScene, ePartTutorial.No011 ) );

			// お報せ確認
			if ( GameManager.Notice.Check() ){
				yield return cGameManager.StartCoroutine( GameManager.Notice.Execute() );
			}

			// Cleared so that only OnCenter or the direct path can set the chosen quest from here
			// on.
			m_Quest = null;

			while( true ){

				yield return null;

				// The sum is the centred item's offset from the scroll origin. For example, scroll
				// x -300 and item x 300 give 0, which is within ±1, so the flag latches true and
				// stays true.
				m_IsInitScrollEnd |= ( m_ScrollView.transform.localPosition.x + m_Item[m_Current].Object.transform.localPosition.x >= -1.0f
										 && m_ScrollView.transform.localPosition.x + m_Item[m_Current].Object.transform.localPosition.x <= 1.0f
										 );

                // Nothing is handled until a menu is assigned.
                if (m_Menu == null)
                {
                    continue;
                }

				// When an AP campaign has ended, the player is told, the items re-apply their
				// display, and the ID list is rebuilt from the items' current campaigns.
				if (checkEndApCampaign())
				{
					GenericUI.ShowOkDialog(Text.Get("QuestCampaignApIsGoneTitle3"), Text.Get("QuestCampaignApIsGoneMain3") );
					yield return new WaitWhile( () => { return GenericUI.IsShowDialog; } );
					foreach (var item in m_Item)
					{
    					item.Apply();
    				}
    				updateCampaignIDList();
				}
				else if( GenericUI.IsGenericMenuShow ){
					m_Menu.NextScene = GenericUI.GetNextSceneName();
					if( GenericUI.NextIsKunoichiDetail ){
						m_Result = eQuestCommonResult.SafeSceneChange;
						break;
					}
					if( m_Menu.NextScene != string.Empty ){
						m_Result = eQuestCommonResult.Exit;
						break;
					}
					//くのいち変更するか？
                    cSceneControllerHomeQuestSelect parent = (cSceneControllerHomeQuestSelect)ParentScene;
					if( parent.CheckChangeKunoichi() )
                    {
						// After a kunoichi change, the seal for the centred quest is recomputed.
						yield return parent.ChangeKunoichi(!m_PointQuest.Enable);
						updateKunoichiSeal( m_Item[m_Current].Quest );
					}
				}
				else
				{
                    // A held or pressed reward thumbnail opens its info popup, and the rest of
                    // this pass is skipped.
                    bool showItemDetail = false;
					foreach( cPrefabControllerCommonItemThumb thumb in m_PrizeThumb ){
						if( thumb.Hold || thumb.Press ){
							yield return cGameManager.StartCoroutine(
								cPrefabControllerCommonUIItemInfoPopup.ExecItemThumbInfoPopup( thumb, eLayer.UI_Over, false ) );
                            showItemDetail = true;
							break;
						}
					}
					if (showItemDetail ) continue;

					// ポイントクエストのパネル
					if (m_PointQuest.Enable)
					{
						// Each point-quest panel button ends the pass. A help press with HelpID of
						// 0 or less falls through to the normal input checks.
						if (m_PointQuest.HelpPress) {
							if (m_PointQuest.HelpID > 0) {
								yield return cPrefabControllerCommonWebDetailDialog.Execute( ParentScene, (uint)m_PointQuest.HelpID);
								continue;
							}
						} else if (m_PointQuest.KunoichiPress) {
							GenericUI.ShowGenericMenu_OpenKunoichiList();
							continue;
						} else if (m_PointQuest.RewardPress) {
							//ポップアップの表示待機時間が要る
							GenericUI.ShowLoading(true);
							// The loading indicator covers creation. The rewards panel is then
							// run, destroyed and nulled so OnDestroy won't touch it.
							m_PointQuestRewards = new cPrefabControllerHomeUIPointQuestRewards(ParentScene);
							yield return m_PointQuestRewards.Create( m_PointQuest.CurrentParam );
							GenericUI.ShowLoading(false);

							yield return m_PointQuestRewards.Execute();
							yield return m_PointQuestRewards.Destroy();
							m_PointQuestRewards = null;
							continue;
						} else if (m_PointQuest.BonusPress) {
							//ボーナス詳細説明表示
							//テキストはクエストIDに応じてローカライズに配置する
							string	label = string.Format( "PointQuestBonus{0:0000}", m_Item[m_Current].Quest.ID );
							if (Text.Exists( label ) == false)
							{
								label = string.Format( "PointQuestBonus{0:0000}", m_Item[0].Quest.ID );
							}
							if (Text.Exists( label ) == false)
							{
								label = "PointQuestBonusNone";
							}

							cPrefabControllerHomeUIPointQuestBonus	pref = new cPrefabControllerHomeUIPointQuestBonus( ParentScene );
							yield return pref.Create();
							yield return pref.Execute(Text.Get( "PointQuest003" ), Text.Get( label ) );
							pref.Destroy( true );

							continue;
						}
					}

					// Pressing the centred stage confirms it with Next, and BonusUnits is taken
					// from the bonus entry whose StageID matches the chosen quest.
					if( m_Item[m_Current].Press ){
						m_Result = eQuestCommonResult.Next;
						this.BonusUnits = null;
						if (m_PointQuest.Enable && this.Quest != null)
						{
							//表示しているクエストのボーナスを調べる
							foreach( cPointQuestBonusUnitParam p in m_PointQuest.CurrentParam.BonusUnits )
							{
								if (p.StageID != this.Quest.ID) continue;
								this.BonusUnits = p.UnitIDList;
								break;
							}
						}
						break;
					}else if( m_Menu.BackPress ){
						m_Quest = null;
						m_Result = eQuestCommonResult.Prev;
						break;
					}else if( m_Menu.MenuPress ){
						GenericUI.ShowGenericMenu();
					}else if( m_Menu.KunoichiPress ){
						GenericUI.ShowGenericMenu_OpenKunoichiList();
					}else if( m_Menu.DifficultyPress ){
						// Steps to the next difficulty and wraps to default(eQuestDifficulty) once
						// the value passes m_DifficultyMax.
						int	difficulty = (int)m_Difficulty;
						difficulty ++;
						m_Difficulty = (difficulty <= ((int)m_DifficultyMax)) ? (eQuestDifficulty)difficulty : default(eQuestDifficulty);

						// Only a value other than Max is remembered and pushed to the items, the
						// menu and the info panel.
						if( m_Difficulty != eQuestDifficulty.Max ){
							GameManager.ParamManager.UIRemembrance.QuestDifficulty = m_Difficulty;
							for( int i=0; i<m_StageCount; i++ ){
								if( m_Item[i].Quest == null ){
									continue;
								}
								m_Item[i].FieldData.Difficulty = m_Difficulty;
								m_Item[i].Apply();
								m_Item[i].isEnabled = m_Item[i].Quest.checkPlayable( m_Difficulty, true, eKunoichi.None );
							}
							m_Menu.setDifficulty( m_Difficulty );
							m_ForceUpdate = true;
							updateInfomation(m_Item[m_Current].Quest);
						}
					}else if( m_PressButtonR ){
						setCenter( m_Current+1 );
					}else if( m_PressButtonL ){
						setCenter( m_Current-1 );
					}else if( m_PressButtonDetail ){
						SoundManager.PlaySE( "se001" );
						cFieldData fieldData = m_Item[m_Current].FieldData;
						m_QuestDetail = new cPrefabControllerHomeUIQuestEntryDetail( ParentScene );
						yield return cGameManager.StartCoroutine( m_QuestDetail.create() );
						while( ! m_QuestDetail.IsInitialize ){
							yield return null;
						}
						yield return cGameManager.StartCoroutine( m_QuestDetail.execute( fieldData.ID, m_Difficulty ) );
						m_QuestDetail.Destroy( true );
						m_QuestDetail = null;
					}else{
						// Tapping a non-centred item centres it.
						for( int i=0; i<m_StageCount; i++ ){
							if( m_Item[i].Press ){
								setCenter( i );
								break;
							}
						}
					}

					// A new centre restarts the timer at 0, so the panels refresh UPDATE_WAIT_SEC
					// after scrolling settles.
					if( m_Current != current ){
						current = m_Current;
						updateArrow();
						m_UpdateWaitTimer = 0f;
					}

					if( m_UpdateWaitTimer >= UPDATE_WAIT_SEC || m_ForceUpdate ){
						// -1 stops Update advancing the timer until the next change.
						m_UpdateWaitTimer = -1;
						m_ForceUpdate = false;

						// All reward widgets are hidden, and the atlases in use are released,
						// before the new stage's rewards are filled in.
						CSTransform.SetSafeActive( m_ClearReward.None, false );
						for( int i=0; i<MissionMax; i++ ){
							CSTransform.SetSafeActive( m_Mission[i].None, false );
							CSTransform.SetSafeActive( m_Mission[i].Comp, false );
						}
						for( int i=0; i<PrizeMax; i++ ){
							m_PrizeThumb[i].Hide();
						}

						ArrayList	h = new ArrayList();
						for( int i=0; i<PrizeMax; i++ ){
							if( m_PrizeThumb[i].checkState() ){
								cCoroutine.Pool( m_PrizeThumb[i].releaseAtlas(), h, false );
							}
						}

						cCoroutine.Pool( m_ClearReward.Thumb.releaseAtlas(), h, false );

						cPrefabControllerHomeUIQuestStageItem	stage = m_Item[m_Current];

						//詮索
						if (m_Menu != null) {
							// In point-quest mode the menu shows the event image. Otherwise it
							// shows the stage's field foreground and re-shows the kunoichi.
							if (m_Item[0].Quest.IsPointQuest) {
								if (m_KunoichiActor.IsShow()) {
									m_KunoichiActor.Hide();
								}
								//くのいちをポイントイベント画像に差し替え
								cCoroutine.Pool (m_Menu.changeEventImage (m_Item[0].Quest.ID), h, false);
							} else {
								if (! m_KunoichiActor.IsShow()) {
									m_KunoichiActor.Show();
								}
								//くのいちをクエスト前景に差し替え
								cCoroutine.Pool (m_Menu.changeField (stage.FieldData.Fore), h, false);
							}
						}
						while( cCoroutine.Run( h, 50 ) ){
							yield return null;
						}

						cQuestData.sDifficultyParam param = stage.FieldData.QuestData.getDifficultyParam( (int)m_Difficulty );
						// If the trophy can open a popup, its thumbnail answers on release.
						// Otherwise its button is disabled. With no trophy, the None marker is
						// shown.
						if( param.Trophy != null ){
							cItem	item = param.Trophy;
							bool	existPopup = cPrefabControllerCommonUIItemInfoPopup.CanExecItemThumbInfoPopup( item );
							eBtnInputMode btnMode = existPopup ? eBtnInputMode.Release : eBtnInputMode.Disable;
							m_ClearReward.Thumb.setItem( item, eItemThumbType.Simple );
							m_ClearReward.Thumb.setButtonMode( btnMode );
							m_ClearReward.Thumb.Show( 0f );
							cGameManager.StartCoroutine( m_ClearReward.Thumb.loadAtlas() );
						}else{
							CSTransform.SetSafeActive( m_ClearReward.None, true );
						}
						m_mbEnemyInfo.SetFieldData(stage.FieldData);
						uint power = stage.FieldData.QuestData.getDifficultyParam((int)m_Difficulty).Power;
						m_Power.text = power.ToString();

						for( int i=0; i<MissionMax; i++ ){
							// A mission slot shows its reward only when the mission has a term and
							// the reward is a real item: non-null, category not None and ID not 0.
							// Otherwise the None marker is shown. Comp marks a cleared mission.
							if( stage.FieldData.QuestData.getMissionParam( (int)m_Difficulty, i ).Term != eMissionTerm.None ){
								cItem	item = stage.FieldData.QuestData.getMissionReward( (int)m_Difficulty, i );
								if( item != null && item.Category != eItemCategory.None && item.ID != 0 ){
									bool	existPopup = cPrefabControllerCommonUIItemInfoPopup.CanExecItemThumbInfoPopup( item );
									eBtnInputMode btnMode = existPopup ? eBtnInputMode.Release : eBtnInputMode.Disable;
									if( stage.Quest.checkMissionClear( m_Difficulty, i ) ){
										CSTransform.SetSafeActive( m_Mission[i].Comp, true );
									}
									m_Mission[i].Thumb.setItem( item, eItemThumbType.Simple );
									m_Mission[i].Thumb.setButtonMode( btnMode );
									m_Mission[i].Thumb.Show( 0f );
									cGameManager.StartCoroutine( m_Mission[i].Thumb.loadAtlas() );
								}else{
									CSTransform.SetSafeActive( m_Mission[i].None, true );
								}
							}else{
								CSTransform.SetSafeActive( m_Mission[i].None, true );
							}
						}
						// The opening condition takes priority over the entry condition. If
						// neither has text, the term box is hidden.
						string	term = stage.Quest.getPlayableText( m_Difficulty, ParamManager.Player.Kunoichi.ID );
						if( term != string.Empty ){
							m_TermTitle.text = Text.Get("QuestOpenTermTitle");
							m_TermText.text = term;
							CSTransform.SetSafeActive( m_Term, true );
						}else{
							term = stage.Quest.getEntryText();
							if( term != string.Empty ){
								m_TermTitle.text = Text.Get("QuestTermTitle");
								m_TermText.text = term;
								CSTransform.SetSafeActive( m_Term, true );
							}else{
								CSTransform.SetSafeActive( m_Term, false );
							}
						}

						bool	isNoPrize = true;
						// The grid stays hidden while it is filled. With a list of 3 items,
						// thumbnails 0 to 2 are shown and 3 to 9 are hidden.
						CSTransform.SetSafeActive( m_TresureGrid.gameObject, false );
						cRewardList	list = stage.FieldData.TreasureList;
						for( int i=0; i<TreasureMax; i++ ){
							cItem	item = ( i >= list.Count ) ? null : list.GetItem( i );
							if( item == null ){
								m_PrizeThumb[i].Hide();
							}else{
								isNoPrize = false;

								bool	existPopup = cPrefabControllerCommonUIItemInfoPopup.CanExecItemThumbInfoPopup( item );
								eBtnInputMode btnMode = existPopup ? eBtnInputMode.Release : eBtnInputMode.Disable;
								m_PrizeThumb[i].setItem( item, eItemThumbType.Simple );
								cGameManager.StartCoroutine( m_PrizeThumb[i].loadAtlas() );
								m_PrizeThumb[i].setButtonMode( btnMode );
								m_PrizeThumb[i].Show( 0f );
							}
						}

						// NoPrize appears only when no treasure was shown. Otherwise the grid is
						// re-enabled and laid out.
						CSTransform.SetSafeActive( m_NoPrize, isNoPrize );
						if( ! isNoPrize ){
							CSTransform.SetSafeActive( m_TresureGrid.gameObject, true );
							m_TresureGrid.Reposition();
						}
						for( int i=0; i<PrizeMax; i++ ){
							m_PrizeThumb[i].RepositionStar();
						}
					}

					// direct is checked only on the first pass that reaches here. If the centred
					// stage is enabled and is StageID, the loop leaves with Next without any
					// input.
					if( direct ){
						direct = false;
						if( m_Item[m_Current].isEnabled ){
							cQuestInfomation	quest = m_Item[m_Current].Quest;
							if( quest != null && quest.ID == StageID ){
								m_Quest = quest;
								m_Result = eQuestCommonResult.Next;
								break;
							}
						}
					}
				}
			}
			m_Menu.setKunoichiSeal( false );

			// finish is pooled and stepped once here. IsFinishPlaying or WaitFinish run the rest
			// of it.
			cCoroutine.Pool( finish( direct ), m_CoroutineFinish, false);
			cCoroutine.Run(m_CoroutineFinish, 50);		//0で処理完了まで待機できず
		}

		/// <summary>
		/// Steps the pending finish coroutine on each read and returns true while it is still
		/// running, so polling this property is what completes finish.
		/// </summary>
		public bool IsFinishPlaying
		{
			get
			{
				return cCoroutine.Run(m_CoroutineFinish, 50);
			}
		}

		public IEnumerator WaitFinish()
		{
			while (IsFinishPlaying)
			{
				yield return null;
			}
		}

		/// <summary>
		/// For any result other than Next, the field is hidden and a fade-out is awaited. With
		/// Next, only the hide animation is awaited. In both cases the panel is hidden only when
		/// the screen was shown (not direct), and clear runs last.
		/// </summary>
		private IEnumerator finish( bool direct )
		{
			if( m_Result != eQuestCommonResult.Next ){
				m_Menu.showField( false );
				ParentScene.GenericUI.FadeOut();
				while( ParentScene.GenericUI.IsFadePlaying ){
					yield return null;
				}
				if( ! direct ){
					Hide();
				}
			}else{
				if( ! direct ){
					Hide();
					while( IsPlaying ) yield return null;
				}
			}

			yield return cGameManager.StartCoroutine( clear() );
		}

		/// <summary>
		/// Hides the whole pool, waits for the atlas releases, then empties every stage item.
		/// </summary>
		private IEnumerator clear()
		{
			for( int i=0; i<PrizeMax; i++ ){
				m_PrizeThumb[i].Hide();
			}

			ArrayList	coroutineList = new ArrayList();
			for( int i=0; i<PrizeMax; i++ ){
				if( m_PrizeThumb[i].checkState() ){
					cCoroutine.Pool( m_PrizeThumb[i].releaseAtlas(), coroutineList, false );
				}
			}

			while( cCoroutine.Run(coroutineList, 50)){
                yield return null;
            }
			
			for( int i=0; i<StageMax; i++ ){
				m_Item[i].setQuest( null );
			}
		}

		public Samurai.App.Common.cQuestInfomation Quest
		{
			get { return m_Quest; }
		}

		public cPrefabControllerHomeUICommonQuestMenu Menu
		{
			set { m_Menu = value; }
			get { return m_Menu; }
		}

		/// <summary>
		/// UICenterOnChild callback. It finds the item whose object was centred, makes it current
		/// and chooses its quest. The arrows are refreshed even when no item matches.
		/// </summary>
		private void OnCenter( GameObject obj )
		{

			for( int i=0; i<StageMax; i++ ){
				if( m_Item[i] != null && m_Item[i].Object == obj ){
					m_Current = i;
					m_Quest = m_Item[i].Quest;		//メニュー選択のクエストを決定
					updateInfomation( m_Quest );
					break;
				}
			}

			updateArrow();
		}

		/// <summary>
		/// A negative index or an empty item is ignored. m_Current is set right away rather than
		/// waiting for OnCenter.
		/// </summary>
		private void setCenter( int index )
		{
			if( index >= 0 && m_Item[index].Quest != null ){
				m_CenterOnChild.CenterOn( m_Item[index].Object.transform );
				m_Current = index;
			}
		}

		/// <summary>
		/// For example, with m_StageCount 5 and m_Current 4, right is 5, so R is locked and L is
		/// released. At index 0, L is locked.
		/// </summary>
		private void updateArrow()
		{
			int		right = m_Current + 1;
			bool	enabledR = right < m_StageCount;
			bool	enabledL = m_Current > 0;
			m_ButtonR.Mode = enabledR ? eBtnInputMode.Release : eBtnInputMode.Lock;
			m_ButtonL.Mode = enabledL ? eBtnInputMode.Release : eBtnInputMode.Lock;
			m_ButtonR.Reset();
			m_ButtonL.Reset();
		}

		cMbActorControllerHomeKunoichi m_KunoichiActor = null;

		/// <summary>
		/// In point-quest mode Limit takes Limit2's position. Otherwise it goes back to the
		/// position saved in Awake.
		/// </summary>
		private GameObject	m_LimitObject = null;
		private GameObject	m_LimitObject2 = null;
		private Vector3		m_LimitObjectPosition;

		//*************************************************************************
		//	Unity:起動直後に1フレームだけ呼ばれる
		//*************************************************************************
	    public override void Awake()
		{
	     	// Looks up named child objects through the indexer and fills the reward slot holders
	     	// allocated in the constructor. It also hooks OnCenter and starts with PlayLimit and
	     	// NoContinue hidden.
	     	cMbUIControlIndexer	mb = Object.GetComponent<cMbUIControlIndexer>();

			m_Grid = mb.getGameObject( "Grid" ).GetComponent<UIGrid>();
			m_mbEnemyInfo = mb.getComponent<cMbHomeUIQuestSelectEnemyInfo>( "mbEnemyInfo" );
			m_Power = mb.getComponent<UILabel>( "Power" );
			m_CenterOnChild = mb.getGameObject( "Grid" ).GetComponent<UICenterOnChild>();
			m_ScrollView = mb.getGameObject( "ScrollView" ).GetComponent<UIScrollView>();
			m_ButtonR = mb.getGameObject( "ButtonR" ).GetComponent<cMbUIControlButton>();
			m_ButtonL = mb.getGameObject( "ButtonL" ).GetComponent<cMbUIControlButton>();
			m_ButtonDetail = mb.getGameObject( "Detail" ).GetComponent<cMbUIControlButton>();
			m_Term = mb.getGameObject( "Term" );
			m_TermTitle = mb.getGameObject( "Term/Title" ).GetComponent<UILabel>();
			m_TermText = mb.getGameObject( "Term/Text" ).GetComponent<UILabel>();
			m_Continuous = mb.getGameObject( "Continuous" );
			m_TresureGrid = mb.getComponent<UIGrid>( "TresureGrid" );
			m_ClearReward.Base = mb.getGameObject( "Item0" );
			m_ClearReward.Icon = mb.getGameObject( "Icon0" );
			m_ClearReward.None = mb.getGameObject( "None0" );
			for( int i=0; i<MissionMax; i++ ){
				int n = i+1;
				m_Mission[i].Base = mb.getGameObject( "Item" + n );
				m_Mission[i].Icon = mb.getGameObject( "Icon" + n );
				m_Mission[i].Comp = mb.getGameObject( "Comp" + n );
				m_Mission[i].None = mb.getGameObject( "None" + n );
			}
			m_NoPrize = mb.getGameObject( "NoPrize" );
			m_CenterOnChild.onCenter = OnCenter;
			m_PlayLimit = mb.getGameObject( "PlayLimit" );
			m_PlayLimitCount = mb.getGameObject( "PlayLimitCount" ).GetComponent<UILabel>();
			CSTransform.SetSafeActive( m_PlayLimit, false );
            m_NoContinue = mb.getGameObject("NoContinue");
            CSTransform.SetSafeActive(m_NoContinue, false);

			m_LimitObject = mb.getGameObject( "Limit" );
			m_LimitObject2 = mb.getGameObject( "Limit2" );
			m_LimitObjectPosition = m_LimitObject.transform.localPosition;

			ShowInit();
	    }

	    public override void Start()
	    {
			InitializeEnd();
	    }

	    /// <summary>
	    /// The timer advances even while an animation plays. Button flags are sampled only when
	    /// nothing plays, so they keep their last values otherwise.
	    /// </summary>
	    public override void Update()
	    {
            if (!IsInitialize) return;

			if( 0f <= m_UpdateWaitTimer && m_UpdateWaitTimer <= UPDATE_WAIT_SEC ){
				m_UpdateWaitTimer += Time.deltaTime;
			}

			if (IsPlaying) return;

            m_PressButtonR = m_ButtonR.State == eBtnState.Release;
            m_PressButtonL = m_ButtonL.State == eBtnState.Release;
            m_PressButtonDetail = m_ButtonDetail.State == eBtnState.Release;
	    }

		/// <summary>
		/// Caps the stage count at StageMax, so a list of 25 quests gives 20. The title, difficulty
		/// bound and Continuous flag come from the first quest, and a null entry stops filling.
		/// </summary>
		int setQuest( System.Collections.Generic.List<cQuestInfomation> QuestList, int StageID )
		{
			m_StageCount = ( QuestList.Count >= StageMax ) ? StageMax : QuestList.Count;

			cQuestTable	tbl = GameManager.ParamManager.QuestTable;
			cQuestInfomation	info = tbl.get( QuestList[0].ID );

			for( int i=0; i<StageMax; i++ ){
				m_Item[i].setQuest( null );
			}

			if( m_Menu != null ){
				m_Menu.setTitle( info.PartTitle );
			}

		    if (info.Genre == eQuestGenre.Scenario)
		    {
		        m_DifficultyMax = tbl.getPlayableScenarioQuestDifficulty(info.Story, info.Part);
		        CSTransform.SetSafeActive(m_Continuous, info.Continuous);
		    }
		    else
		    {
		        CSTransform.SetSafeActive(m_Continuous, false);
		    }

			for( int i=0; i<m_StageCount; i++ ){
				cQuestInfomation q = QuestList[i];
				if( q == null ){
					break;
				}
				m_Item[i].setQuest( q );
			}
            updateCampaignIDList();
			return getTop( StageID );
		}

		/// <summary>
		/// Gathers each item's effective AP campaign IDs, skipping empty items and duplicates, in
		/// order of first appearance.
		/// </summary>
		void updateCampaignIDList()
		{
			if (m_Item == null)
			{
				m_ApCampaignIDList = null;
				return;
			}
			List<uint> tmp = new List<uint>();
			foreach (cPrefabControllerHomeUIQuestStageItem item in m_Item)
			{
				if (item == null) continue;
				if (item.QuestInfo == null) continue;
				foreach (uint id in item.QuestInfo.getEffectiveApCampaignID())
				{
					if (tmp.Contains(id)) continue;
					tmp.Add(id);
				}
			}
			m_ApCampaignIDList = tmp.ToArray();
		}

		/// <summary>
		/// Collects consecutive quest IDs while genre, story and part match the previous quest. For
		/// example, if 1001 to 1004 share a part and 1005 does not, starting at 1001 gives 4
		/// stages.
		/// </summary>
		int setQuest( int QuestID, int StageID )
		{
			m_StageCount = 0;

			cQuestTable	tbl = GameManager.ParamManager.QuestTable;
			cQuestInfomation	info = tbl.get( QuestID );
			for( int i=0; i<StageMax; i++ ){
				m_Item[i].setQuest( null );
			}

			if( m_Menu != null ){
				m_Menu.setTitle( info.PartTitle );
			}

            if (info.Genre == eQuestGenre.Scenario)
            {
                m_DifficultyMax = tbl.getPlayableScenarioQuestDifficulty(info.Story, info.Part);
                CSTransform.SetSafeActive(m_Continuous, info.Continuous);
            }
            else
            {
                CSTransform.SetSafeActive(m_Continuous, false);
            }

			for( int i=0; i<StageMax; i++ ){
				cQuestInfomation	q = tbl.get( QuestID+i );
				if( q == null ){
					break;
				}

				if( q.Genre != info.Genre || q.Story != info.Story || q.Part != info.Part ){
					break;
				}

				m_Item[i].setQuest( q );
				info = q;

				m_StageCount ++;
			}
			updateCampaignIDList();

			return getTop( StageID );
		}

		/// <summary>
		/// Returns false when there are no tracked campaign IDs.
		/// </summary>
		private bool checkEndApCampaign()
		{
			if (m_ApCampaignIDList == null) return false;
    		return ParamManager.ManagementData.checkEndCampaign(m_ApCampaignIDList);
		}

		/// <summary>
		/// Picks the start index in this order: StageID if it is playable, then the first playable
		/// stage marked new, then the last playable stage after index 0, else 0. For example, with
		/// stages 0 to 2 playable, none new and StageID 0, the result is 2.
		/// </summary>
		int getTop( int StageID )
		{
			if( StageID > 0 ){
				for( int i=0; i<m_StageCount; i++ ){
					if( StageID == m_Item[i].Quest.ID ){
						if( m_Item[i].checkPlayable( m_Difficulty ) ){
							return i;
						}
					}
				}
			}

			for( int i=0; i<m_StageCount; i++ ){
				if( m_Item[i].checkPlayable( m_Difficulty ) && m_Item[i].checkNew(m_Difficulty) ){
					return i;
				}
			}

			int	top = 0;
			for( int i=1; i<m_StageCount; i++ ){
				if( m_Item[i].checkPlayable( m_Difficulty ) ){
					top = i;
				}
			}
			return top;
		}

		public void updateInfomation( cQuestInfomation Quest )
		{
			eQuestDifficulty	Difficulty = m_Difficulty;
			// The play-limit box appears only for quests with an entry limit. The count turns red
			// once it reaches the limit and is blue below it.
			if( Quest != null && Quest.getEntryLimit( Difficulty ) > 0 )
			{
				m_PlayLimitCount.text = string.Format( Text.Get("QuestPlayCount"), Quest.getEntryCount(Difficulty), Quest.getEntryLimit(Difficulty) );

				m_PlayLimitCount.color = Quest.getEntryCount(Difficulty) < Quest.getEntryLimit(Difficulty)
											? new Color( 0.0f, 0.05f, 1.0f, 1.0f )
											: Color.red;

				// activeSelf is checked so the object is toggled only when its state actually
				// changes.
				if( ! m_PlayLimit.activeSelf )
				{
					CSTransform.SetSafeActive( m_PlayLimit, true );
				}
			}else{
				if( m_PlayLimit.activeSelf )
				{
					CSTransform.SetSafeActive( m_PlayLimit, false );
				}
			}

			if (Quest != null && Quest.TermNoContinue) 
			{
				if( ! m_NoContinue.activeSelf )
				{
					CSTransform.SetSafeActive( m_NoContinue, true );
				}
			}else{
				if( m_NoContinue.activeSelf )
				{
					CSTransform.SetSafeActive( m_NoContinue, false );
				}
			}

			updateKunoichiSeal( Quest );
		}

		/// <summary>
		/// Shows the seal when the current kunoichi cannot enter the quest, and clears it when
		/// there is no quest.
		/// </summary>
		void updateKunoichiSeal( cQuestInfomation Quest )
		{
			if( Quest != null ){
				bool isStun = ! ParamManager.QuestTable.checkKunoichiEntry( ParamManager.Player.Kunoichi.ID, Quest.ID );
				m_Menu.setKunoichiSeal( isStun );
			}else{
				m_Menu.setKunoichiSeal( false );
			}
		}

		/// <summary>
		/// In point-quest mode the point panel is shown with the same delay, the kunoichi button is
		/// hidden and Limit moves.
		/// </summary>
		public override void Show(float delay = 0f)
		{
			base.Show(delay);

			if (m_PointQuest.Enable)
			{
				m_PointQuest.Show(delay);

				m_Menu.setKunoichiBtnDisplay( false );

				m_LimitObject.transform.localPosition = m_LimitObject2.transform.localPosition;
			}
			else
			{
				m_Menu.setKunoichiBtnDisplay( true );

				m_LimitObject.transform.localPosition = m_LimitObjectPosition;
			}
		}

		/// <summary>
		/// Hides the point panel too when point-quest mode is on.
		/// </summary>
		public override void Hide(float delay = 0f)
		{
			base.Hide(delay);

			if (m_PointQuest.Enable)
			{
				m_PointQuest.Hide(delay);
			}
		}
    }
}
