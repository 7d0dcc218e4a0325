/*
 * Builds and runs the result screen shown after a field quest, a tower floor or a skip-ticket
 * clear, and every Create overload and execute read the reward data held in m_ResultParam. Create
 * loads the prefab set from the asset bundle, runs the child controllers' creation coroutines
 * together (per-samurai rows, mission rows, reward thumbnails), then instantiates the main prefab
 * and attaches the children to it. execute then plays the presentation stage by stage, each in
 * turn: title, fade-in, point result, cleared rewards, player experience, money, missions, samurai
 * experience, skill unlocks and quest opening. After that it waits for a tap or the close button,
 * syncs with the server and tears down. Update turns button releases into the m_Skip and m_Close
 * flags that the running coroutines poll. Awake's lookups (m_Grid, m_TreasureGrid) are used inside
 * Create just after the prefab is instantiated, so they must be filled by then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Home;

namespace Samurai.App.Field
{
	// 結果表示クラス.
	public class cPrefabControllerFieldUIResult : aPrefabController
	{
		#region 定義.
		/// <summary>
		/// Sizes of the mission and samurai-slot arrays; the window height and Y position are
		/// applied only by SetResultWindowNoMission.
		/// </summary>
		private const int MissionCount = 3;
		private const int SamuraiMax = 6;
		private const int ResultWinHight = 266;
		private const int ResultWinPositionY = 124;
		#endregion
		#region 変数群.
		private cPlayer m_Player;
		private cMbUIControlButton m_TouchScreen;
		private UIGrid m_Grid;
		private cMbUIParallelogramSprite m_ExpGauge;
		private UILabel m_Title;
		private UILabel m_LevelPoint;
		private UILabel m_ExpPoint;
		private UILabel m_NextExpPoint;
		private UILabel m_MoneyPoint;
		private GameObject m_MissionRoot;
		private UIWidget m_LeftWin;
		/// <summary>
		/// Set by executePlayerExp on any level gain; after closing, execute reads it to choose a
		/// full or a single kunoichi sync.
		/// </summary>
		private bool m_PlayerLevelUp;
		/// <summary>
		/// Set by Update on a tap release; each stage clears it before polling, so one tap skips
		/// only the stage then running.
		/// </summary>
		private bool m_Skip;
		/// <summary>
		/// Set by the close button and never cleared, so it ends the final wait loop once.
		/// </summary>
		private bool m_Close;
		#endregion
		#region 変数群.
		/// <summary>
		/// Filled by the constructor, SetSkipTicketResult or a Create overload before Create(ab)
		/// reads it.
		/// </summary>
		private cFieldUIResultParam m_ResultParam = new cFieldUIResultParam();
		#endregion
		#region スクリプト.
		/// <summary>
		/// Indexed by deck slot; empty and friend slots stay null, and every later loop checks for
		/// that.
		/// </summary>
		private cPrefabControllerFieldUIResultSamurai[] m_SamuraiItem;
		private cPrefabControllerFieldUIResultMission[] m_Mission;
		/// <summary>
		/// Allocated only for a skip ticket with collected rewards; a null value later means there
		/// are no item thumbnails to enable.
		/// </summary>
		private cPrefabControllerCommonItemThumb[] m_RewardThumb;
		#endregion
		#region 変数群.
		private GameObject m_TreasureRoot;
		private UILabel m_TreasureNumNormal;
		private UILabel m_TreasureNumRare;
		private UIGrid m_TreasureGrid;
		#endregion
		#region 変数群.
		private cMbUIControlButton m_CloseBtn;
		private GameObject m_CloseBtnObj;
		#endregion
		#region 変数群.
		private GameObject m_TapToNext;
		#endregion

		#region フィールド背景用.
		private cPrefabControllerHomeUIQuestField m_FieldBack;
		/// <summary>
		/// True while createFieldBack runs; it blocks a second start and makes execute wait before
		/// destroying the background.
		/// </summary>
		private bool m_IsLoadingFieldBack;
		#endregion

		#region 変数群.
		private UIAtlas[] m_MissionRewardThumb;
		/// <summary>
		/// Level of each slot's samurai before experience is added, recorded in Create.
		/// </summary>
		private int[] m_SamuraiLevel;
		private cSamurai[] m_OldSamurai;
		#endregion

		#region プロパティ群.
		/// <summary>
		/// A null data leaves the quest parameters unset, so one of the Create overloads has to
		/// supply them.
		/// </summary>
		public cPrefabControllerFieldUIResult( aSceneController parentScene, cFieldData data ) : base( parentScene )
		{
			m_Player = GameManager.ParamManager.Player;

			if( data != null )
			{// フィールドクエストでした.
				m_ResultParam.SetNormalQuest( data );
			}
			
			// 一応最大人数分の配列を確保しておく.
			m_SamuraiItem	= new cPrefabControllerFieldUIResultSamurai[ SamuraiMax ];
			m_SamuraiLevel = new int[ SamuraiMax ];
			m_OldSamurai = new cSamurai[SamuraiMax];
			m_Mission		= new cPrefabControllerFieldUIResultMission[MissionCount];
		}
		public bool PlayerLevelUp {
			get{ return m_PlayerLevelUp;}
		}


		/// <summary>
		/// スキップチケット結果でパラメータを上書き.
		/// </summary>
		/// <param name="param"></param>
		public void SetSkipTicketResult(cSkipTicketResultParam param)
		{
			// Replaces the stored parameters; it must be called before Create for the skip-ticket
			// prefabs to be chosen.
			m_ResultParam.SetSkipTicketResult(param);
		}
		#endregion

		#region 生成/破棄シーケンス群.
		
		/// <summary>
		/// 生成.
		/// </summary>
		public IEnumerator Create( cAssetBundle ab, cFieldData data )
		{
			// Stores the quest parameters, then waits for the shared Create(ab) to finish.
			m_ResultParam.SetNormalQuest(data);
			yield return cGameManager.StartCoroutine(Create(ab));
		}
		
		/// <summary>
		/// 生成.
		/// </summary>
		public IEnumerator Create(cAssetBundle ab, cSkipTicketResultParam data)
		{
			m_ResultParam.SetSkipTicketResult(data);
			yield return cGameManager.StartCoroutine(Create(ab));
		}

		/// <summary>
		/// 生成.
		/// </summary>
		public IEnumerator Create( cAssetBundle ab, cTower tower )
		{
			m_ResultParam.SetTower(tower);
			yield return cGameManager.StartCoroutine(Create(ab));
		}

		/// <summary>
		/// 生成.
		/// </summary>
		public IEnumerator Create( cAssetBundle ab )
		{
			cResourceManager rm = ParentScene.ResourceManager;

			// 読み込み.
			// アセットバンドルから.

			if (m_ResultParam.IsSkipTicket)
			{// スキップチケット.
				// The skip-ticket set uses its own row and window prefabs; the normal set adds the
				// mission row prefab.
				ab.LoadAssetAsync(new string[] { "UIResultSamurai_SkipTicket", "UIResult_SkipTicket" });
			}
			else
			{
				ab.LoadAssetAsync(new string[] { "UIResultSamurai", "UIResultMission", "UIResult" });
			}

			// Poll once per frame until the asynchronous load is done, since GetObjectFromName
			// below needs the loaded assets.
			while( ab.IsLoadingAssets )
			{
				yield return null;
			}

			

			// Collects the children's creation coroutines so they all run together in the loop
			// below instead of one after another.
			ArrayList corList = new ArrayList();
			try
			{
				cDeck deck = GameManager.ParamManager.Player.Deck;
				
				// リーダースキルチェック.
				eLeaderSkill skill = deck.getLeaderSamurai().getLeaderSkill();
				int bonus = 0;
				// Only these three leader skills grant a bonus, taken from their data's Param; any
				// other skill passes 0 to every row.
				if(skill == eLeaderSkill.No048 || skill == eLeaderSkill.No049 || skill == eLeaderSkill.No073)
				{
					cLeaderSkillData data = GameManager.ParamManager.getLeaderSkillData( skill );
					bonus = data.Param;
				}
				
				// Slot i also indexes SamuraiExp, so a row's experience always matches its deck
				// position.
				for(int i = 0; i < SamuraiMax; ++i)
				{
					// 武将のデータ取得.
					cSamurai samurai = deck.getSamurai(i);
					if( samurai == null)
					{
						continue;
					}
					if(samurai.Friend)
					{// フレンド武将は入らない.
						continue;
					}
					
					// 経験値.
					int exp = m_ResultParam.SamuraiExp[i];

					m_SamuraiItem[i] = new cPrefabControllerFieldUIResultSamurai( ParentScene, samurai, bonus, exp, null );
					// The row's creation coroutine is queued in corList and is driven later by
					// cCoroutine.Run.
					cCoroutine.Pool(m_SamuraiItem[i].create(ab, m_ResultParam.IsSkipTicket), corList, false);

					// 経験値アップ前のレベルを記憶.
					m_SamuraiLevel[i] = samurai.Level;
				}
				
				if (m_ResultParam.FieldData != null)
				{
					for (int i = 0; i < MissionCount; ++i )
					{
						m_Mission[i] = new cPrefabControllerFieldUIResultMission( ParentScene );
						cCoroutine.Pool(m_Mission[i].create(ab, m_ResultParam.FieldData, i), corList, false);
					}
				}

				if (m_ResultParam.IsSkipTicket && m_ResultParam.RewardAll_Collect.Count > 0)
				{// スキップチケット譲歩がある.
					// アイテムサムネイル
					m_RewardThumb = new cPrefabControllerCommonItemThumb[m_ResultParam.RewardAll_Collect.Count];
					for (int i = 0; i < m_RewardThumb.Length; ++i )
					{
						m_RewardThumb[i] = new cPrefabControllerCommonItemThumb(ParentScene);
						cCoroutine.Pool(m_RewardThumb[i].create(eLayer.UI_Over, 0.7f), corList, false);
					}
				}

			}
			catch( Exception e )
			{
				// An exception is logged and loading goes on with whatever was queued, so some
				// rows may stay null.
				Debug.LogException(e);
			}

			// Steps the pooled coroutines each frame until Run reports that none remain.
			while(cCoroutine.Run(corList, 50))
			{
				yield return null;
			}

			// 生成.
			if (m_ResultParam.IsSkipTicket)
			{// スキップチケット.
				// The skip-ticket window goes on the UI_Over layer, the normal one on UI.
				rm.InstantiatePrefabUI(ab.GetObjectFromName("UIResult_SkipTicket"), this, eLayer.UI_Over, string.Empty);
			}
			else
			{
				rm.InstantiatePrefabUI(ab.GetObjectFromName("UIResult"), this, eLayer.UI, string.Empty);
			}


			// 設定.
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

			for(int i = 0; i < SamuraiMax; ++i)
			{
				if(m_SamuraiItem[i] == null)
				{// 没.
					continue;
				}

				GameObject parent = indexer.getGameObject( "Samurai" + i );
				m_SamuraiItem[i].Object.transform.parent = parent.transform;
				m_SamuraiItem[i].Object.transform.localPosition = Vector3.zero;
				AddChildPrefabController( m_SamuraiItem[i] );	
				
				// Only slot 0 gets a role set on its thumbnail.
				if(i==0){
					m_SamuraiItem[i].Thumb.SetRole(i);
				}
			}
			
			// Missions are added to the grid in index order; the grid is laid out when execute
			// calls Reposition.
			if(m_ResultParam.FieldData != null)
			{
				for(int i = 0; i < MissionCount; ++i){
					m_Mission[i].Object.transform.localPosition = Vector3.zero;
					m_Grid.AddChild( m_Mission[i].Object.transform );
					AddChildPrefabController( m_Mission[i] );
				}
			}

			// Thumbnails take no input during the presentation; execute switches them on after all
			// stages end.
			if (m_ResultParam.IsSkipTicket && m_RewardThumb != null)
			{// スキップチケット譲歩がある.
				// アイテムサムネイル
				for (int i = 0; i < m_RewardThumb.Length; ++i)
				{
					m_RewardThumb[i].setItem(m_ResultParam.RewardAll_Collect[i], eItemThumbType.Simple);
					m_RewardThumb[i].setStock(true, m_RewardThumb[i].getCount_Category(), cPrefabControllerCommonItemThumb.StockPosition.TopRight);
					m_RewardThumb[i].setButtonMode(eBtnInputMode.NoInput);
					m_TreasureGrid.AddChild(m_RewardThumb[i].Object.transform);
					AddChildPrefabController(m_RewardThumb[i]);
					m_RewardThumb[i].Object.transform.localPosition = Vector3.zero;
					// Atlas loads reuse corList, which the first Run loop has emptied, and are
					// finished by the loop below.
					cCoroutine.Pool(m_RewardThumb[i].loadAtlas(), corList, false);
				}
				m_TreasureGrid.repositionNow = true;
			}

			while(cCoroutine.Run(corList, 50))
			{
				yield return null;
			}
		}

		/// <summary>
		/// 背景の生成.
		/// </summary>
		/// <returns></returns>
		private IEnumerator createFieldBack()
		{
			// A second call while loading returns at once and does not build a second background.
			if (m_IsLoadingFieldBack)
			{
				yield break;
			}

			m_IsLoadingFieldBack = true;

			if (m_ResultParam.FieldData != null)
			{
				m_FieldBack = new cPrefabControllerHomeUIQuestField(ParentScene);
				yield return cGameManager.StartCoroutine(m_FieldBack.create(m_ResultParam.FieldData.Fore));
				// Waits past create's own completion until the controller reports initialization,
				// before its panel is read.
				while (!m_FieldBack.IsInitialize)
				{
					yield return null;
				}
				UIPanel panel1 = Object.GetComponent<UIPanel>();
				UIPanel panel2 = m_FieldBack.Object.GetComponent<UIPanel>();
				if (panel1 != null && panel2 != null)
				{
					// One depth below the result panel makes the background draw behind it, e.g.
					// result depth 10 gives 9.
					panel2.depth = panel1.depth - 1;
				}
				m_FieldBack.Show(0f);
			}

			// Cleared even when there is no field data, so execute's wait at the end does not
			// hang.
			m_IsLoadingFieldBack = false;
		}

		/// <summary>
		/// 背景の破棄.
		/// </summary>
		private void destroyFieldBack()
		{
			if (m_FieldBack != null)
			{
				// Destroys the background and nulls the reference so a second call does nothing.
				m_FieldBack.Destroy(true);
				m_FieldBack = null;
			}
		}


		/// <summary>
		/// ミッションなし表示をセットする
		/// </summary>
		private void SetResultWindowNoMission()
		{
			// Shrinks and moves the left window and hides the mission area when no missions are
			// shown.
			m_LeftWin.height = ResultWinHight;
			CSTransform.SetLocalY(m_LeftWin.cachedGameObject.transform, ResultWinPositionY);
			CSTransform.SetSafeActive(m_MissionRoot, false);
		}
		#endregion
		#region 起動シーケンス.
		/// <summary>
		/// ミッションを表示させる.
		/// </summary>
		public IEnumerator execute()
		{
			// Tower floors have no missions, so the window is always shrunk.
			if (m_ResultParam.IsTower)
			{// 塔.
				// タイトル.
				m_Title.text = string.Format(Text.Get("FieldTowerFloorTitle"), m_ResultParam.Tower.EnterableFloor);
				// ミッションがないので、結果ウィンドウを縮小.
				SetResultWindowNoMission();
			}
			else
			{
				// Stays true unless some mission has a term other than None and a reward with a
				// category other than None and a non-zero ID.
				bool no_mission = true;

				// クエスト.
				cQuestInfomation Quest = GameManager.ParamManager.QuestTable.@get(m_ResultParam.ID);

				// タイトル.
				m_Title.text = string.Format(Text.Get("FieldResultStageNameFormat"), Quest.Title);

				// 達成しているかのチェック.
				if (m_ResultParam.FieldData != null)
				{
					cQuestData quest_data = m_ResultParam.FieldData.QuestData;
					for (int i = 0; i < MissionCount; i++)
					{
						if (quest_data.getMissionParam((int)m_ResultParam.FieldData.Difficulty, i).Term != eMissionTerm.None)
						{
							cItem item = quest_data.getMissionReward((int)m_ResultParam.FieldData.Difficulty, i);
							if (item != null && item.Category != eItemCategory.None && item.ID != 0)
							{// ご褒美有り.
								no_mission = false;
							}
						}
					}
				}

				// Skip-ticket results keep the full window even when no mission has a reward.
				if (!m_ResultParam.IsSkipTicket)
				{
					if (no_mission)
					{// ミッションなし.
						// ミッションがないので、結果ウィンドウを縮小.
						SetResultWindowNoMission();
					}
				}
			}

			Show(0.0f);
			m_Grid.Reposition();

			// The background loads without being awaited here; execute waits for it only at
			// teardown.
			cGameManager.StartCoroutine(createFieldBack());

			// フェードイン.
			GenericUI.FadeIn( 0.0f );
			// Waits for both the fade and this controller's show animation, since Update ignores
			// taps while IsPlaying.
			while( GenericUI.IsFadePlaying ||
			       this.IsPlaying )
			{
				yield return null;
			}

			
			// リザルトポイント.
			if ( m_ResultParam.FieldData != null && m_ResultParam.FieldData.PointQuestResultParam != null)
			{
				// 実記録
				cPrefabControllerFieldUIPointResult PointResult = new cPrefabControllerFieldUIPointResult(this.ParentScene);
				yield return PointResult.Create(m_ResultParam.FieldData.PointQuestResultParam);
				yield return PointResult.Execute();
				PointResult.Destroy(true);
			}
			

			// スキップクエストクリア報酬ウィンドウ.

			m_Skip = false;
			// Each reward window runs to completion before the next stage begins.
			if(m_ResultParam.FieldData!=null&&m_ResultParam.FieldData.QuestRewardResult!=null)
			{ // スキップクエストクリア.

				yield return cGameManager.StartCoroutine( cPrefabControllerFieldUIClearedReward.Got( ParentScene, m_ResultParam.FieldData.QuestRewardResult ) );

				yield return null;
			}

			if (m_ResultParam.IsTower && m_ResultParam.Tower.QuestRewardResult != null)
			{ // 塔クリア.
				// Tower rewards are shown one window per item.
				foreach (cItem item in m_ResultParam.Tower.QuestRewardResult)
				{
					yield return cGameManager.StartCoroutine( cPrefabControllerFieldUIClearedReward.Got( ParentScene, item));
				}

				yield return null;
			}


			// プレイヤー経験値.
			if(m_ResultParam.PlayerExp > 0)
			{
				yield return cGameManager.StartCoroutine( executePlayerExp( m_ResultParam.PlayerExp ) );
			}

			//	所持金獲得表示略.
			int money = m_ResultParam.Money;
			
			// Counts the label up over about 50 frames: the step is money/50, at least 1. E.g. 120
			// uses steps of 2 for 60 frames, and 30 uses steps of 1 for 30 frames; a tap adds the
			// rest at once.
			if(money > 0)
			{
				int total = money;
				m_Skip = false;
				int diffMoney = money/50;
				if(diffMoney < 1){
					diffMoney = 1;
				}
				SoundManager.PlaySE("se319");
				while(money>0)
				{
					int addMoney = (money<=diffMoney)? money : diffMoney;
					if(m_Skip){
						addMoney = money;
					}
					money -= addMoney;
					m_MoneyPoint.text = (total-money).ToString();
					yield return null;
				}
			}
			

			m_Skip = false;
			// Each achieved mission is cleared, then waits about one second. m_Skip is not reset
			// between missions, so after one skip the rest run without waiting.
			for(int i=0; i<MissionCount; ++i)
			{
				if(m_ResultParam.FieldData!=null&&m_ResultParam.FieldData.MissionResult[i])
				{
					m_Mission[i].clear();

					//	スキップ可能な待ち時間.
					for( float t=0.0f; t<1.0f; t+=Time.deltaTime )
					{
						if(m_Skip){
							break;
						}
						yield return null;
					}
				}
			}

			// 経験値アップ前の武将を記憶.
			for (int i = 0; i < m_OldSamurai.Length; i++)
			{
				if (m_SamuraiItem[i] != null)
				{
					m_OldSamurai[i] = new cSamurai(m_SamuraiItem[i].Samurai, false, false);
				}
			}

			if(m_ResultParam.SamuraiExp != null)
			{

				// 武将経験値.
				foreach(cPrefabControllerFieldUIResultSamurai item in m_SamuraiItem)
				{
					m_Skip = false;
					if(item != null)
					{

						cGameManager.StartCoroutine(item.up());

					}
				}

				// 最大経験値の分待つ.
				m_Skip = false;
				// Loops until no row reports Wait; a tap sets Skip on every row and leaves the
				// loop early.
				while(true)
				{

					bool wait = false;
					foreach(cPrefabControllerFieldUIResultSamurai item in m_SamuraiItem)
					{
						if(item != null)
						{
							wait |= item.Wait;
							if(m_Skip){
								item.Skip = true;
							}
						}
					}

					if(m_Skip || !wait)
					{
						break;
					}
					
					yield return null;
				}
			}
			// Also waits out rows that were still finishing after a skip, or that were never
			// waited on when SamuraiExp was null.
			for (int i = 0;i < m_SamuraiItem.Length;++i )
			{
			   if (m_SamuraiItem[i] != null)
			     while (m_SamuraiItem[i].Wait)
			       yield return null;
			}

			// セリフ+コマンドスキルチェック
			cQuestTable questtable = ParamManager.QuestTable;
			// Runs only for character-genre quests: the first owned samurai tied to this quest by
			// special command, then by collaboration command, gets an unlock screen.
			if (m_ResultParam.FieldData != null && questtable.get(m_ResultParam.FieldData.ID).Genre == eQuestGenre.Chara)
			{
				cSamurai SpecialCommandSamurai = m_Player.SamuraiList.FirstOrDefault(x => x.Data.SpecialCommandQuest == m_ResultParam.FieldData.ID);

				if (SpecialCommandSamurai != null)
				{
					if (SpecialCommandSamurai.checkSpecialCommandExist() || SpecialCommandSamurai.checkSpecialSkillExist())
					{
						cPrefabControllerFieldUICommandSkillGet commandSkillGet = new cPrefabControllerFieldUICommandSkillGet(ParentScene);
						yield return cGameManager.StartCoroutine(commandSkillGet.create(SpecialCommandSamurai,false));
						yield return cGameManager.StartCoroutine(commandSkillGet.execute());
					}
				}

				SpecialCommandSamurai = m_Player.SamuraiList.FirstOrDefault(x => x.Data.ColloboCommandQuest == m_ResultParam.FieldData.ID);
				if (SpecialCommandSamurai != null && SpecialCommandSamurai.checkCollaboCommandExist())
				{
					cPrefabControllerFieldUICommandSkillGet commandSkillGet = new cPrefabControllerFieldUICommandSkillGet(ParentScene);
					yield return cGameManager.StartCoroutine(commandSkillGet.create(SpecialCommandSamurai, true));
					yield return cGameManager.StartCoroutine(commandSkillGet.execute());
				}
			}

			// 親密度レベルアップチェック.
			yield return cGameManager.StartCoroutine( ParamManager.CheckIntimateLvUP(ParentScene, -1));

			// 次回クエスト開放.
			yield return cGameManager.StartCoroutine( GameManager.ParamManager.QuestOpenExec(this.ParentScene) );

			// Skip-ticket clears also show any pending notices here and hide the tap prompt.
			if (m_ResultParam.IsSkipTicket)
			{// スキップチケットなど最初の一回きり開放処理.
				if (GameManager.Notice.Check())
				{
					yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
				}
				hideTapToNext();
			}

			// 閉じるボタンを可能にする.
			if (m_CloseBtnObj != null)
			{
				CSTransform.SetSafeActive(m_CloseBtnObj, true);
			}
			// The full-screen tap button is disabled. Thumbnails that can open an item info popup
			// take Release input; the others stay NoInput with Hold.
			if (m_RewardThumb != null)
			{// アイテム詳細可能.
				m_TouchScreen.Mode = eBtnInputMode.Disable;

				for(int i = 0; i < m_RewardThumb.Length; ++i)
				{
					bool enable = cPrefabControllerCommonUIItemInfoPopup.CanExecItemThumbInfoPopup(m_RewardThumb[i]);
					m_RewardThumb[i].setButtonMode(enable ? eBtnInputMode.Release : eBtnInputMode.NoInput | eBtnInputMode.Hold);
				}
			}

			m_Skip = false;
			// The skip-ticket screen closes only with the close button and opens a popup for any
			// thumbnail held or pressed. Other screens end on a tap or close.
			if (m_ResultParam.IsSkipTicket)
			{// 閉じるまでループ.
				while (!m_Close)
				{
					if (m_RewardThumb != null)
					{
						for (int i = 0; i < m_RewardThumb.Length; ++i)
						{
							cPrefabControllerCommonItemThumb thumb = m_RewardThumb[i];
							if (thumb.Hold || thumb.Press)
							{
								yield return cPrefabControllerCommonUIItemInfoPopup.ExecItemThumbInfoPopup(thumb, eLayer.UI_Over, false);
							}
						}
					}

					yield return null;
				}
			}
			else
			{
				while (!m_Skip && !m_Close)
				{
					yield return null;
				}
			}



			// レベルが上がっていたら、くノ一のレベルチェック
			if ( PlayerLevelUp )
			{// レベル更新があるので、武将、くノ一両方チェックをしておく.
				// A level-up syncs the whole kunoichi list; otherwise only the current kunoichi is
				// synced.
				yield return cGameManager.StartCoroutine(ParamManager.GameServer.syncKunoichiList(m_Player.KunoichiList));
			}
			else
			{// 必要最小限.
				yield return cGameManager.StartCoroutine(ParamManager.GameServer.syncKunoichi(m_Player.Kunoichi));
			}


			// Hides the background only if it finished loading; one still loading is handled by
			// the wait below.
			if (!m_IsLoadingFieldBack && m_FieldBack != null && m_FieldBack.IsInitialize)
			{
				m_FieldBack.Hide(0f);
			}
			
			// Only the normal result fades out; the skip-ticket window closes without a fade.
			if (!m_ResultParam.IsSkipTicket)
			{
				// フェードアウト.
				GenericUI.FadeOut(0.0f);
				while (GenericUI.IsFadePlaying)
				{
					yield return null;
				}
			}

			// 表示を消す.
			Hide(0f);

			// Destroying the background mid-load would leave createFieldBack working on a released
			// object, so wait for it first.
			while (m_IsLoadingFieldBack)
			{
				yield return null;
			}
			destroyFieldBack();
		}
		#endregion


		#region 終了シーケンス.

		/// <summary>
		/// new表示を消す.
		/// </summary>
		public void clearNewFlag()
		{
			// Only tower rewards are processed; any other result returns at once.
			cItem[] itemList = null;
			if (m_ResultParam.IsTower)
			{
				itemList = m_ResultParam.Tower.QuestRewardResult;
			}

			if (itemList == null)
			{
				return;
			}
			
			foreach (cItem item in itemList)
			{
				if(item.Category == eItemCategory.Samurai)
				{
					// For samurai rewards the item's Count is passed as the lookup id. If none is
					// found, a new instance is built from the data so IsNew can still be cleared
					// on its Data.
					cSamurai samurai = m_Player.findSamurai((uint)item.Count);
					if(samurai == null)
					{
						cSamuraiData samuraidata = GameManager.ParamManager.getSamuraiData( (eSamurai)item.ID );
						samurai = new cSamurai(samuraidata, 0u);
					}
					if(samurai.Data.IsNew){
						samurai.Data.IsNew = false;
					}
					samurai = null;
				}
				else if (item.Category == eItemCategory.Weapon)
				{
					// A new weapon is built only to reach its Data and clear IsNew.
					cWeapon weapon = new cWeapon((eWeapon)item.ID, 0u);
					if (weapon.Data.IsNew)
					{
						weapon.Data.IsNew = false;
					}
					weapon = null;
				}

			}
		}

		/// <summary>
		/// プレイヤーの経験値付与.
		/// </summary>
		/// <returns></returns>
		public IEnumerator executePlayerExp(int playerExp)
		{
			// Adds the experience over about 50 frames with a step of playerExp/50, at least 1:
			// e.g. 500 uses steps of 10 and 75 uses steps of 1. Each frame updates the gauge, the
			// gained count and the remaining-to-next value, clamped at 0.
			if (playerExp > 0)
			{
				m_Skip = false;

				// The level before any gain, passed to the level-up screen as the starting level.
				int		level	= m_Player.Level;
				int		exp		= playerExp;
				
				int		diffExp		= exp/50;

				if(diffExp<1)
				{
					diffExp = 1;
				}
				
				SoundManager.PlaySE("se316");
				while(exp>0)
				{
					int		addExp	= (exp<=diffExp)? exp : diffExp;

					if(m_Skip){
						addExp = exp;
					}
					exp		-= addExp;
					// addExp returns the number of levels gained; any positive value marks a
					// level-up and refreshes the level label.
					int		up		= m_Player.addExp( addExp );
					m_ExpGauge.power 	= m_Player.ExpRatio;
					m_ExpPoint.text		= (playerExp - exp).ToString();
					int		next		= m_Player.ExpNext-m_Player.Exp;
					if(next<0)
					{
						next		= 0;
					}
					m_NextExpPoint.text = next.ToString();

					if( up > 0 )
					{//レベルアップ.
						// フラグを立てておく.
						m_PlayerLevelUp = true;

						m_LevelPoint.text	= m_Player.Level.ToString();
						SoundManager.PlaySE("se317");
					}

					yield return null;
				}

				SoundManager.PlaySE("se316_stop");

				if( m_PlayerLevelUp )
				{
					// フィールドUIレベルアップ
					cPrefabControllerFieldUIPlayerLevelUp lvup = new cPrefabControllerFieldUIPlayerLevelUp( ParentScene );
					yield return cGameManager.StartCoroutine( lvup.create( eLayer.UI_Over ) );

					if (m_ResultParam.IsSkipTicket)
					{// スキップチケットのときだけ、深度を上げて表示する.
						UIPanel panel = lvup.Object.GetComponent<UIPanel>();
						if (panel != null)
						{
							// Only for skip tickets is the level-up panel lifted 300 depth levels,
							// so it draws over the UI_Over result window.
							panel.depth += 300;
						}
					}

					yield return cGameManager.StartCoroutine(lvup.execute( m_Player.Name, level, m_Player.Level ) );

					lvup.Destroy( true );
					lvup = null;

					// AP回復させる.
					m_Player.setAp( m_Player.Ap + m_Player.ApMax );
				}
				
				//	リーダーボードに提出

				// 現在値を送る.
				cUtility.RequestLeaderboardExp( m_Player.Exp );
				yield return null;
			}
		}

		#endregion

		/// <summary>
		/// Looks up widgets by name. The labels start from the player's current level, 0
		/// experience, the remaining experience clamped at 0, and 0 money, and the execute counters
		/// later overwrite them.
		/// </summary>
		public override void Awake() {
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			
			m_TouchScreen= indexer.getComponent< cMbUIControlButton >( "TapScreenButton" );
			if (m_TouchScreen == null)
			{
				// Without a named tap button, the button component on the root object is used
				// instead.
				m_TouchScreen = CSTransform.GetSafeComponent<cMbUIControlButton>(Object);
			}

			GameObject obj = indexer.getGameObject( "Grid" );
			m_Grid			= obj.GetComponent< UIGrid >();

			obj			= indexer.getGameObject( "Title" );
			m_Title		= obj.GetComponent< UILabel >();

			obj			= indexer.getGameObject( "LevelPoint" );
			m_LevelPoint	= obj.GetComponent< UILabel >();
			m_LevelPoint.text	= m_Player.Level.ToString();
			obj			= indexer.getGameObject( "ExpPoint" );
			m_ExpPoint	= obj.GetComponent< UILabel >();
			m_ExpPoint.text	= ( 0 ).ToString();

			obj			= indexer.getGameObject( "ExpNextPoint" );
			int			next= m_Player.ExpNext-m_Player.Exp;
			if(next<0){
				next = 0;
			}
			m_NextExpPoint		= obj.GetComponent< UILabel >();
			m_NextExpPoint.text	= next.ToString();
			
			obj			= indexer.getGameObject( "ExpGauge" );
			m_ExpGauge	= obj.GetComponent< cMbUIParallelogramSprite >();
			m_ExpGauge.power	= m_Player.ExpRatio;

			obj			= indexer.getGameObject( "MoneyPoint" );
			m_MoneyPoint		= obj.GetComponent< UILabel >();
			m_MoneyPoint.text	= ( 0 ).ToString();

			// 宝箱オブジェクト.
			m_TreasureRoot			= indexer.getGameObject("TreasureRoot");
			m_TreasureNumNormal		= indexer.getComponent<UILabel>("TreasureNumNormal");
			m_TreasureNumRare		= indexer.getComponent<UILabel>("TreasureNumRare");
			m_TreasureGrid			= indexer.getComponent<UIGrid>("TreasureGrid");


			m_TapToNext = indexer.getGameObject("TapToNext");


			m_CloseBtn = indexer.getComponent<cMbUIControlButton>("CloseBtn");
			m_CloseBtnObj = indexer.getGameObject("CloseBtnObj");
			// The close button stays hidden until execute enables it after all stages.
			if (m_CloseBtnObj != null)
			{// 最初は非表示.
				CSTransform.SetSafeActive(m_CloseBtnObj, false);
			}


			// The treasure counts are shown only when field data exists.
			if (m_ResultParam.FieldData != null)
			{// 家宝クエスト.
				CSTransform.SetSafeActive(m_TreasureRoot, true);
			}
			else
			{// 家宝クエストじゃないので、非表示.
				CSTransform.SetSafeActive(m_TreasureRoot, false);
			}


			// ミッションがないときに結果ウィンドウを小さくするため保存
			m_LeftWin = indexer.getComponent<UIWidget>("LeftWin");
			m_MissionRoot = indexer.getGameObject("MissionRoot");

			ShowInit();
		}

		/// <summary>
		/// 報酬獲得数表示のセットアップ.
		/// </summary>
		public void SetTreasureCount(int normal, int rare)
		{
			// Writes the normal and rare treasure counts into their labels.
			m_TreasureNumNormal.text = normal.ToString();
			m_TreasureNumRare.text = rare.ToString();
		}


		/// <summary>
		/// タップして進むの表示.
		/// </summary>
		private void showTapToNext()
		{
			// Shows the tap-to-continue prompt when that object exists.
			if (m_TapToNext != null)
			{
				CSTransform.SetSafeActive(m_TapToNext, true);
			}
		}

		/// <summary>
		/// タップして進むの非表示.
		/// </summary>
		private void hideTapToNext()
		{
			if (m_TapToNext != null)
			{
				CSTransform.SetSafeActive(m_TapToNext, false);
			}
		}
		
		public override void Start(){
			// Marks initialization done; Update ignores input until then.
			InitializeEnd();
		}
		
		/// <summary>
		/// Input counts only after initialization and while no show or hide animation plays; a
		/// release, not a press, sets the flags.
		/// </summary>
		public override void Update(){
			if(IsInitialize == false){
				return;
			}
			if (IsPlaying)
			{
				return;
			}

			if (m_TouchScreen.State == eBtnState.Release)
			{
				m_Skip = true;
			}

			if (m_CloseBtn != null && m_CloseBtn.State == eBtnState.Release)
			{
				m_Close = true;
			}
		}
	}
}
