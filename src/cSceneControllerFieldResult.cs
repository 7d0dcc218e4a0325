/*
 * Builds and runs the quest result screen for a normal field quest or a tower run, chosen by the
 * scene's "Tower" value. Load syncs quest flags, loads sound and kunoichi mark resources, then
 * creates the background, stamina gauge, result UI and reward UI in pooled batches, each run to
 * completion before the next starts. Exec waits for those controllers, plays the result sequence,
 * releases the loaded resources and moves on to an event demo, a quest retry or the scene chosen
 * during the result. Tower mode skips the field data, stamina gauge and reward UI throughout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.App.Home;

using Samurai.Network;
using Samurai.App;
using Samurai.App.Generic;

namespace Samurai
{
	namespace App
	{
		namespace Field
		{
	        /// <summary>
	        /// クエストリザルト画面
	        /// </summary>
	        public class cSceneControllerFieldResult : aSceneController
	        {
        		
        		private const string BgmName = "BGM_0048";
        		private const string SoundField = "Field";
	            private const string SoundKunoichi = "VO_KUNOICHI_{0:000}";
	
	            cPrefabControllerCommonBackground			m_BG;
	            cPrefabControllerCommonUIStaminaGauge    	m_Stamina;
	            cPrefabControllerFieldUIResult           	m_Main;
	            cPrefabControllerFieldUIResultReward		m_Reward;
				cFieldData									m_FieldData;
	
				string 										m_KunoichiVoice;

				/// <summary>
				/// Set by executeResult: HomeMain by default, TowerMain for a tower, otherwise the
				/// scene picked in the reward UI.
				/// </summary>
				string										m_NextScene;

				bool										m_IsTower;

				/// <summary>
				/// Copied from the reward UI; when true, Exec re-enters the quest instead of going
				/// to m_NextScene. Tower runs leave it false.
				/// </summary>
				bool										m_IsSelectedRetry;

	
	//====================================================================================================
	//== メソッド　コンストラクタ・デストラクタ
	//====================================================================================================
	            /// <summary>
	            /// コンストラクタ
	            /// </summary>
	            public cSceneControllerFieldResult() : base()
	            {
	            }
	
				public override void Awake ()
				{
					base.Awake ();
				}

	//====================================================================================================
	//== メソッド　MonoBehaviour継承
	//====================================================================================================
	
	            /// <summary>
	            /// 更新
	            /// </summary>
	            public override void Update()
	            {
	                if ( !ExecWait ) { return; }
	
	                base.Update();
	            }
	
	//====================================================================================================
	//== メソッド 内部処理
	//====================================================================================================
	
	            /// <summary>
	            /// ロード
	            /// </summary>
	            public override System.Collections.IEnumerator Load()
	            {
	            	int normalCount;
					int rareCount;
                	
	            
					// ロード待ち
					while (!LoadWait) {
						yield return null;
					}
                   
					// A "Tower" value above zero selects tower mode. That swaps in the tower deck
					// before deck parameters are initialized and leaves m_FieldData null.
					m_IsTower = SceneManager.GetValueInt("Tower", false) > 0;
					if ( m_IsTower )
					{
			            ParamManager.Player.setTowerDeck();
					}
                    // デッキパラメータの初期化
                    ParamManager.Player.Deck.initializeParam(true);					

					// The loading screen may still be open from the previous scene, so it is
					// opened only when hidden.
					if (!GenericUI.IsLoadingShow()) {
						GenericUI.ShowLoading(true);
					}

					m_FieldData = ( !m_IsTower ) ?  ParamManager.FieldData : null;

					if ( (m_FieldData != null))
					{
						cQuestInfomation info = ParamManager.QuestTable.get(m_FieldData.ID);

						// Quest flags for the quest's genre are synced before any UI is built, and
						// only for field quests.
						yield return cGameManager.StartCoroutine(ParamManager.QuestTable.syncQuestFlag(info.Genre));
					}

					ArrayList corList = new ArrayList();
					
					// パーティクルホルダの作成
					if (cUtility.GetRoot(eLayer.UI_Over, true) == null) {
						cCoroutine.Pool(cUtility.CreateRoot(eLayer.UI_Over), corList, false);
					}
					
					cKunoichi kunoichi = GameManager.ParamManager.Player.Kunoichi;

					m_KunoichiVoice = string.Format(SoundKunoichi, (int)kunoichi.ID);
					
					cCoroutine.Pool(SoundManager.LoadCueSheet(SoundField), corList, false);
					cCoroutine.Pool(SoundManager.LoadCueSheet(m_KunoichiVoice), corList, false);
					cCoroutine.Pool(kunoichi.loadMarkAtlas(), corList, false);

					// Each batch runs until cCoroutine.Run reports nothing left. The list is then
					// cleared so the next batch does not rerun finished coroutines.
					while (cCoroutine.Run(corList, 50)) {
						yield return null;
					}
					
					corList.Clear();

	                // 背景を作成
		            m_BG = new cPrefabControllerCommonBackground(this);
					cCoroutine.Pool(m_BG.create(), corList, false);
	
					// 最奥 スタミナゲージ
					if ( !m_IsTower )
					{
						m_Stamina = new cPrefabControllerCommonUIStaminaGauge(this);
						cCoroutine.Pool(m_Stamina.Create(true, false, eLayer.UI), corList, false);
					}
					
					while (cCoroutine.Run(corList, 50)) {
						yield return null;
					}

					corList.Clear();
					
	
		            // リソースを読み込む
		            cAssetBundle ab = ResourceManager.LoadDirectory("UI/Field", false, false);
		            // The "UI/Field" bundle must finish loading before the result UIs are created
		            // from it, and it is unloaded with false once they exist.
		            while (ab.IsLoading)
		            {
		                yield return null;
		            }
                
		            // リザルト画面に表示する UI
		            m_Main = new cPrefabControllerFieldUIResult(this, m_FieldData);
	
					// Tower results are built from the tower data and get no reward UI, so
					// m_Reward stays null.
					if ( m_IsTower )
					{
						cTower tower = ParamManager.Tower;
						
						cCoroutine.Pool(m_Main.Create(ab,tower), corList, false);
					}
					else
					{
			            cCoroutine.Pool(m_Main.Create(ab, m_FieldData), corList, false);
			            
		 				// リザルト画面に表示する報酬 UI
		            	m_Reward = new cPrefabControllerFieldUIResultReward(this, m_FieldData);
						cCoroutine.Pool(m_Reward.create(ab), corList, false);
					}
					
					while (cCoroutine.Run(corList, 50)) {
						yield return null;
					}
					
					corList.Clear();
					
					
		            // Without a reward UI both treasure counts are zero.
		            if ( m_Reward != null )
		            {
		                m_Reward.CalcTreasureCount(out normalCount, out rareCount);
		            }
		            else
		            {
			            rareCount = 0;
			            normalCount = 0;
		            }

		            m_Main.SetTreasureCount(normalCount,rareCount);
		
					// キャンペーン情報取得
					cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
					
					// Campaign information is fetched only when the management data reports that
					// it needs updating.
					if(GameManager.ParamManager.ManagementData.CheckUpdateCampaignInfomation(true))
					{
						yield return server.getCampaignInfomation();
					}

		            ab.Unload(false);


					GenericUI.ShowLoading(false);
	
					
		            // ローディング完了
		            LoadEnd();
	            }
	
	            /// <summary>
	            /// 実行
	            /// </summary>
	            public override System.Collections.IEnumerator Exec()
	            {
		
		            while (!ExecWait) {
		                yield return null;
		            }
		
	              	// Tower mode waits only for the background and the result UI, since the
	              	// stamina gauge and reward UI were never created.
	              	if ( m_IsTower )
		   	   	  	{
		   	   	  		// タワーはステータス画面の取得が無いので省略
		   	   	  		while (!m_BG.IsInitialize || !m_Main.IsInitialize) {
		   	   	  		    yield return null;
		   	   	  		}
		   	   	  	}
		   	   	  	else
		   	   	  	{
		            	while (!m_BG.IsInitialize || !m_Main.IsInitialize || !m_Reward.IsInitialize || !m_Stamina.IsInitialize) {
		   	       	    	yield return null;
		            	}
			
		            	// The reward UI gets the stamina gauge only after both are initialized.
		            	m_Reward.addApPrefab(m_Stamina);
		            }
					
		            while (IsFirstShowWait()) {
		                yield return null;
		            }
		
		
		            // リザルト演出
		            yield return cGameManager.StartCoroutine(executeResult());
		
		            while (IsLastHideWait()) {
		                yield return null;
		            }
		
		            // Restores the deck that Load swapped for the tower deck.
		            if ( m_IsTower )
		            {
			            ParamManager.Player.resetTowerDeck();
			        }
     	
				
					SoundManager.ReleaseCueSheet(m_KunoichiVoice);
		            SoundManager.ReleaseCueSheet(SoundField);
		            GameManager.ParamManager.Player.Kunoichi.releaseMarkAtlas();
                    // Resources are released before this branch, because a pending quest sequence
                    // ends Exec here without a scene change from this method.
                    if (ParamManager.changeQuestSequence())
                    {
                        // リザルト → イベントイベントデモ
                        yield break;
                    }
		
					// A retry re-enters the field with the quest, difficulty, friend and wave mode
					// recorded in the quest entry result, then clears GotoQuest.
					if ( m_IsSelectedRetry )
					{
						cQuestEntryResultParam param = ParamManager.QuestEntryResult;

						yield return cQuestEntryUtil.GotoField(param.QuestID, param.Difficulty, param.Friend, param.WaveMode);

						param.GotoQuest = false;
					}
					else
					{
			            SceneManager.NextScene(m_NextScene);
					}

	            }
			
			
	            /// <summary>
	            /// 表示開始待機
	            /// </summary>
	            protected override bool IsFirstShowWait()
	            {
					// Both waits return false, so Exec never pauses for show or hide here.
					return false;
	            }
	
	            /// <summary>
	            /// 非表示終了待機
	            /// </summary>
	            protected override bool IsLastHideWait()
	            {
					return false;
	            }
        
	            /// <summary>
	            /// リザルト演出
	            /// </summary>
	            protected System.Collections.IEnumerator executeResult() {
		            // m_NextScene defaults to HomeMain in case neither branch overrides it; the
		            // result BGM cue sheet is loaded before it plays.
		            m_NextScene = "HomeMain";
		            yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(BgmName));
					
		            SoundManager.PlayBGM(BgmName);
					
		            m_BG.Show(0.0f);
					
					if ( m_IsTower )
					{
						yield return cGameManager.StartCoroutine(m_Main.execute());
						m_Main.clearNewFlag();
						
			            m_NextScene = "TowerMain";
		            }
		            else
		            {
		             	yield return cGameManager.StartCoroutine(m_Main.execute());
		             	
						yield return cGameManager.StartCoroutine(m_Reward.execute());

						m_NextScene = m_Reward.NextScene;
						m_IsSelectedRetry = m_Reward.IsSelectedRetry;
					}
					
					// 通知
					if (GameManager.Notice.Check()) {
						yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
					}
					
		            m_BG.Hide(0.0f);
		            SoundManager.StopBGM();
		            // The BGM cue sheet is released only after the last BGM has stopped. Then the
		            // quest friend is cleared from the deck and the player.
		            while (SoundManager.IsPlayLastBGM) {
		                yield return null;
		            }
		            SoundManager.ReleaseCueSheet(BgmName);

					ParamManager.Player.Deck.clearFriendSamurai();
					ParamManager.Player.QuestFriend = null;
	            }
	        }
	    }
	}
}
