/*
 * Drives the multiplayer side of the battle scene: each frame Update_Multi runs a small state
 * machine that initializes the session, takes one server command per frame from m_BattleRemote and
 * sends it to an execute handler, and refreshes targeting UI while the player chooses commands.
 * Long handlers call BlockReception and run coroutines that put the state in MCommandExecute until
 * AcceptReception lets dequeuing resume, so commands are applied strictly one after another.
 * Player slots in m_MultiBattlePointStatus and enemy slots in m_MultiBattlePointStatusEnemy keep
 * the last known HP, so the feedback methods can turn the server's reported HP into per-target
 * damage for m_BattleCalc. Slot 0 is the local player's kunoichi. LoadTowerData and reloadSamurai
 * prepare tower enemies and revive samurai actors.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Samurai.App;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.Network;

namespace Samurai.App.Battle
{
	public partial class cSceneControllerBattleMain : aSceneController
	{
		//----------------------------------------
		// Story…Multi
		//----------------------------------------
		System.Collections.IEnumerator LoadTowerData()
		{
			// Coroutine that builds the enemy party for the current tower wave from saved tower
			// progress, carrying over the damage and MP already dealt to each enemy, and then
			// yields once.
			cTower tower = ParamManager.Tower;
			// The stored wave is zero-based and the count is one-based, so Wave 0 gives
			// m_WaveCount 1 and selects EnemyParty[0] below.
			m_WaveCount = tower.Wave + 1;
			
			// 敵パーティーを作る
			int floorIndex = tower.EnterableFloor;
			cTowerData.cFloor floor = ParamManager.TowerData.getFloorInfo(floorIndex);
			cTowerData.cEnemyParty party = floor.EnemyParty[m_WaveCount - 1];
			// Enemy slots are matched by index, so EnemyDamage[i] and EnemyMP[i] refer to the same
			// enemy as party.Enemy[i].
			for(int iEnemy = 0; iEnemy < cTowerData.ENEMY_MAX; ++iEnemy)
			{
				// 敵がいる場所じゃなければ無視
				if(party.Enemy[iEnemy] == eEnemy.None)
				{
					// Empty slots leave m_BattleCalc.Enemy[iEnemy] unchanged.
					continue;
				}
				// データを取得
				cEnemyData data = m_GameParamManager.getEnemyData(party.Enemy[iEnemy]);
				// データが無ければ無視
				// 死亡していたら無視
				if(
					data == null
				||	data.ID == eEnemy.None
				||	data.HPMax <= tower.EnemyDamage[iEnemy]
				)
				{
					// An enemy whose recorded damage is at least its HPMax is already dead and is
					// not recreated; for example HPMax 500 with 500 damage is skipped.
					continue;
				}
				// The enemy is built at the party's level for that slot; the HP set by the
				// constructor is reduced by the stored damage next, so 500 HP with 200 recorded
				// damage leaves 300.
				cEnemy enemy = new cEnemy(data, party.Level[iEnemy], 1f);
				if(enemy == null)
				{
					continue;
				}
				// 残りHPを設定
				enemy.HP -= tower.EnemyDamage[iEnemy];
				// 残りMPを設定
				enemy.CP = tower.EnemyMP[iEnemy];
				// Only enemies that pass every check above get a slot in the battle calculation.
				m_BattleCalc.Enemy[iEnemy] = enemy;
				Debug.LogInfo(eTTY.Battle, string.Format("Enemy[{0}] ID:{1} Name:{2} Figure:{3} Level:{4}", iEnemy, enemy.ID, enemy.Name, enemy.Figure, enemy.Level));
			}
			// ボス戦フラグをON
			m_BossFlag = true;
			// ランダムエンカウントフラグをOFF
			m_RandomEncountFlag	= false;
			// 逃げられるかフラグをOFF
			m_Escapeable = false;
			// ボスのBGMを保存
			m_BossBGMName = string.Format("BGM_{0:0000}", party.BGM); // フォーマット固定プログラムで使ってるのでそのまま
			// 敵編成数を保存
			m_WaveEnemyCount = floor.EnemyParty.Length;
			// 先手後手情報を初期化
			m_Advantage = Common.cEnemyParty.eAdvantage.None;
			// The advantage is reset to None and passed to the calculation, so neither side starts
			// with a first-strike bonus in a tower fight.
			m_BattleCalc.setAdvantage(m_Advantage);

			// Yields a single frame so callers can run this with StartCoroutine alongside other
			// loading coroutines.
			yield return null;
		}


		//--------------------------------
		//
		//--------------------------------
		void reloadSamurai()
		{
			// Re-initializes every deck samurai actor and brings back any actor that is hidden
			// while its samurai still has HP above zero.
			if( m_BattleDemo!=null ){
				// サムライをリロード
				for (int index = 0; index < Constants.DECK_MAX; index++){
					// Deck indices below the active actor count map to m_BattleDemo.Samurai; the
					// rest map to the reserve actors offset by that count, so with 3 active actors
					// deck index 4 uses ReserveActorSamurai[1].
					cMbActorControllerCommonSamurai samurai_actor = null;
					if( index<m_BattleDemo.Samurai.Length ){
						samurai_actor = m_BattleDemo.Samurai[index];
					}
					else{
						samurai_actor = m_BattleDemo.ReserveActorSamurai[ index - m_BattleDemo.Samurai.Length ];
					}
					cSamurai samurai = m_Player.Deck.getSamurai(index);
					// A slot with no actor or no samurai in the deck is skipped.
					if (samurai_actor == null || samurai == null)
						continue;

					// BattleInit runs on every valid actor, including ones that will not be
					// revived.
					samurai_actor.BattleInit();

					// A hidden actor with HP left is treated as a samurai that died earlier and
					// has since been healed.
					if (samurai_actor.IsShow() == false && samurai.HP > 0){
						// 死亡していたのでもう一度表示(モーションで)
						samurai_actor.Resurrection();
						samurai_actor.Show();

						// Only active party members have order items in the UI, so reserve actors
						// are shown again without any UI refresh.
						if( index<m_BattleDemo.Samurai.Length ){
							// パーティーステータス表示更新
							cPrefabControllerBattleUIOrderItem item_actor   = m_UIMain.GetActorOrder(index);
							cPrefabControllerBattleUIOrderItem item_control = m_UIMain.GetSamuraiTeamOrder(index);
							if (item_actor != null)
								item_actor.UpdateHPMP(false, false);	// トランジションはなしで
							if (item_control != null)
								item_control.UpdateHPMP(false, false);	// トランジションはなしで
							if (item_actor != null)
								item_actor.updateChakra();
							if (item_control != null)
								item_control.updateChakra();
						}
					}
				}
			}
		}



		//----------------------------------------
		// Update…Multi…
		//----------------------------------------
		void Update_Multi()
		{
			// The m_RetireMulti latch makes sure the network controller's Retire is called only
			// once, even though m_Retire stays set across frames.
			if(m_Retire && !m_RetireMulti)
			{
				m_RetireMulti = true;
				if(m_MultiplayController != null)
				{
					m_MultiplayController.Retire();
				}
			}

			// バトル終了後にメニューから「戦略画面に戻る」を押して戻る
			if(m_CheckMenu == false && m_UIMain.MenuButtonPress == true)
			{
				// The menu press is latched here and never cleared in this method, so it is seen
				// even if the button state changes before it is handled.
				m_CheckMenu = true;
			}

			// メインの更新
			bool is_updateUI = false;
			// Initialize runs once and then moves to waiting; MCommandExecute is held by
			// BlockReception and returns to waiting only after AcceptReception clears
			// m_IsBlockReception.
			switch(m_MainState)
			{
			case eMainState.None:
			case eMainState.Initialize:
				Update_MultiInitialize();
				m_MainState	= eMainState.MWaitReception;
				break;
			case eMainState.MWaitReception:
				m_UIMain.setSamuraiItemTouchEnable(true);
				// One queued server command is handled per frame in this state.
				Update_MultiWaitReception();
				is_updateUI = true;
				LoadOftenUsedDemoData();
				break;
			case eMainState.MCommandExecute:
				// An exit request is honored only from MCommandExecute, which ExitBattle handling
				// enters through BlockReception.
				if (m_IsExitMultiBattle == true)
				{
					m_MainState = eMainState.End;
				}
				else if (m_IsBlockReception == false)
				{
					m_MainState	= eMainState.MWaitReception;
				}
				else
				{
					// While blocked, samurai items stay touchable so the player can still inspect
					// the party during playback.
					m_UIMain.setSamuraiItemTouchEnable(true);
				}
				is_updateUI = true;
				break;
			case eMainState.MEscape:
				executeShowRetreat();
				break;

			case eMainState.End:
				GenericUI.CloseYesNoDialog();
				UpdateEnd();
				break;
			
			default:
				// シングルバトル用ステートはスルー
				m_MainState = eMainState.MWaitReception;
				break;
			}

			if (m_BattleDemo != null)
			{
				// The battle demo is updated every frame in every state so animations keep playing
				// while commands are blocked.
				m_BattleDemo.Update();
			}

			// The kunoichi display of each used team slot is refreshed only after the battle start
			// demo has finished.
			if (m_isStartBattleMulti == true)
			{
				//　ステータス差分補填
				for(int i = 0; i < 4; ++i)
				{
					// Four team slots are checked; unused slots have no order item to update.
					if(m_MultiBattlePointStatus[i].m_IsUsed == false)
						continue;

					cPrefabControllerBattleUIOrderItem item = m_UIMain.GetSamuraiTeamOrder(i);
					if(item != null)
					{
						item.UpdateKunoichi();
					}
				}
			}

			//　UIイベント通知
			if (is_updateUI == true)
			{
				// Targeting UI work happens only in the waiting and command-execute states, which
				// set is_updateUI.
				Update_MultiUI (is_updateUI);
			}


			// サムライサムネイル
			if (m_UIMain.isShowableSamuraiThumbnail ()) 
			{
				// Thumbnail index 0 is the local kunoichi, so touching it opens the kunoichi
				// status detail.
				m_IndexShowStatusDetail = m_UIMain.checkTouchSamuraiThumbnail ();
				if (m_IndexShowStatusDetail == 0) 
				{
					m_ShowKunoichiStatusDetail = true;
				}
			}
		}


		//--------------------------------
		//
		//--------------------------------
		void Update_MultiUI( bool is_updateUI )
		{
			// Works out the attack range of the command being chosen, redraws target marks only
			// when that range changes or a refresh is forced, and then lets checkUIMainInputMulti
			// pick the next main state.
			if ((m_UIMain.isShowCommand () == true) && (is_updateUI != false) && (m_isStartBattleMulti == true)) 
			{
				//　コマンド入力状態 ＋ UI更新判定 ＋ 戦闘開始判定
				Common.cCommandActionData		action_command		= m_UIMain.GetActionCommandDirect();
				Common.cKunoichiCommandData		kunoiti_command		= m_UIMain.GetKunoichiCommand();
				int								samurai_index		= m_UIMain.GetSamuraiIndexDirect();
				Common.eAttackRange				attack_range		= m_AttackRangeMulti;

				if (action_command != null) 
				{
					// Action commands with IDs from No2001 upward always target a single enemy,
					// whatever Range they declare.
					if (action_command.ID >= eCommandAction.No2001) 
					{
						attack_range = eAttackRange.EnemySingle;
					} 
					else 
					{
						attack_range = action_command.Range;
					}
				} else if (kunoiti_command != null) {
					// Kunoichi command No001 always targets the kunoichi herself; other kunoichi
					// commands use their own Range.
					if (kunoiti_command.ID == eKunoichiCommand.No001) 
					{
						attack_range = eAttackRange.Myself;
					} 
					else 
					{
						attack_range = kunoiti_command.Range;
					}
				}

				// Only single-target ranges need assignTargetMultiplay below, because they let the
				// player move the target.
				bool is_find_target = (attack_range == eAttackRange.EnemySingle || attack_range == eAttackRange.PartySingle) ? true : false;
			
				// Comparing with the last applied range avoids redrawing targets every frame;
				// m_isUpdateAttackRangeMulti forces a redraw after setup, sync or enemy removal.
				if (m_AttackRangeMulti != attack_range || m_isUpdateAttackRangeMulti == true)
				{
					m_UIMain.HideTarget(m_BattleDemo);

					bool algo_find_target = true;

					switch (attack_range)
					{
					default:
						DisplayEnemyStatus (false);
					break;

					//　単体処理
					case eAttackRange.EnemySingle:
						{
							if (algo_find_target)
							{
								// The saved enemy target index is restored so the mark comes back
								// on the same enemy after the range changes.
								m_UIMain.TargetIndex = m_TargetIndexForEnemy;	// ターゲットマークを表示するパーティーインデックスの保存
								ShowEnemyTarget (action_command);
							}
							DisplayEnemyStatus (true);
						}
					break;
						
					//　全体処理
					case eAttackRange.EnemyAll:
						{
							if (algo_find_target) 
							{
								m_UIMain.TargetAll (0, 0, true, m_BattleDemo);
							}
							DisplayEnemyStatus (true);
						}
					break;

					//　メンバー単体　処理
					case eAttackRange.PartySingle:
						{
							if (algo_find_target)
							{
								m_UIMain.TargetIndex = m_TargetIndexForEnemy;	// ターゲットマークを表示するパーティーインデックスの保存
								ShowKunoichiTargetMulti();
							}
							// Party-targeting ranges turn the camera to the player side and hide
							// enemy status panels.
							changeTargetCamera (false, false, eActorSide.Player);
							DisplayEnemyStatus (false);
						}
					break;

					//　メンバー全員　処理
					case eAttackRange.PartyAll:
						{
							if (algo_find_target) 
							{
								m_UIMain.TargetAll (0, 0, false, m_BattleDemo);
							}
							changeTargetCamera (false, false, eActorSide.Player);
							DisplayEnemyStatus (false);
						}
					break;

					//　くノ一　処理
					case eAttackRange.Myself:
						{
							if (algo_find_target)
							{
								// Myself always marks team slot 0, the local kunoichi.
								ShowKunoichiTargetMulti (0);
							}
							changeSamuraiMyselfCamera (0, false);
							DisplayEnemyStatus (false);
						}
					break;
					}

					// Remembering the range and clearing the force flag stops the redraw until
					// something changes again.
					m_AttackRangeMulti = attack_range;
					m_isUpdateAttackRangeMulti = false;
				}

				//　ターゲット切り替え
				if (is_find_target == true)
				{
					assignTargetMultiplay ();
				}


				//　UI入力チェック
				m_MainState = checkUIMainInputMulti (action_command, kunoiti_command, samurai_index);

			}
			else
			{
				//　戦闘開始前

				m_UIMain.HideTarget(m_BattleDemo);
				// Resetting to None ensures the range differs next time commands appear, which
				// redraws targets.
				m_AttackRangeMulti = eAttackRange.None;
				m_isUpdateAttackRangeMulti = false;
			}
				
		}

		/// <summary>
		/// Marks every used team slot as a possible single target, using each samurai actor's
		/// select-mark node at the same index.
		/// </summary>
		void ShowKunoichiTargetMulti()
		{
			m_UIMain.HideTarget(m_BattleDemo);



			//　くノ一単体処理
			for (int i = 0; i < m_MultiBattlePointStatus.Length; ++i)
			{
				if(m_MultiBattlePointStatus[i].m_IsUsed == false)
					continue;

				GameObject SelectMarkNode = m_BattleDemo.Samurai[i].getSelectMarkNode();
				m_UIMain.TargetOne(i, SelectMarkNode, m_BattleDemo.Samurai[i].getTargetMark(), false, false);
			}
			
		}

		/// <summary>
		/// Shows a single target mark on team slot i after hiding all others.
		/// </summary>
		void ShowKunoichiTargetMulti( int i )
		{
			GameObject SelectMarkNode = m_BattleDemo.Samurai[i].getSelectMarkNode();

			m_UIMain.HideTarget(m_BattleDemo);

			m_UIMain.TargetOne(i, SelectMarkNode, m_BattleDemo.Samurai[i].getTargetMark(), false, false);
		}

		//--------------------------------
		// 状態変更メソッド…Multi…
		//--------------------------------
		void Update_MultiInitialize()
		{
			// Sets up all multiplayer state before the first server command; Update_Multi calls it
			// once and then switches to waiting.
			GenericUI.ShowLoading(true);
			
			// オンライン対戦用しゃべりインスタンス生成
			GameObject	so	= new GameObject();
			// A new GameObject holds the multi battle controller, which gets the remote command
			// source, this scene controller and the chat manager.
			m_MultiBattleController = so.AddComponent<cMbMultiBattleController>();
			
			// クラスポインタ受け渡し
			m_MultiBattleController.BattleRemote = m_BattleRemote;
			m_MultiBattleController.BattleMain = this;
			m_MultiBattleController.GenerateChat(m_UIMain.ChatManager);
			
			// 名前変更
			so.name = "MultiBattleController";
			
			// ポインタの配列を初期化
			for( int i=0; i<m_MultiBattlePointStatus.Length; i++ ){
				// Every player slot gets a fresh status object bound to the main UI, so slot
				// lookups never find a leftover from an earlier battle.
				m_MultiBattlePointStatus[i] = new cMultiBattlePointStatus();
				m_MultiBattlePointStatus[i].m_UIMain = m_UIMain;
			}
			for( int i=0; i<m_MultiBattlePointStatusEnemy.Length; i++ ){
				// Enemy slots are always created, but only slots with an enemy in the calculation
				// get a starting HP for the damage difference in feedbackToBattleCalcForEnemy.
				m_MultiBattlePointStatusEnemy[i] = new cMultiBattlePointStatusEnemy();
				
				// 敵がいない場合もあるのでここで初期値入れておく
				if(m_BattleCalc.Enemy[i] == null)
					continue;
				
				m_MultiBattlePointStatusEnemy[i].m_HpCalc = m_BattleCalc.Enemy[i].HP;
			}
			
			m_IsBlockReception = false;
			m_IsExitMultiBattle = false;

			// These two resources stay loaded for the whole session; ExitMultiBattle unloads them,
			// so it must follow this method.
			m_ShadowABMulti = ResourceManager.Load("Actor/Public/shadow/shadow", false);
			m_TargetABMulti = ResourceManager.Load("Actor/Public/Target/Target", false);
			DestroyActorSamuraiMulti();

			m_isSetupBattle = false;
			m_isStartBattleMulti = false;
			m_isReserveCommandMulti = false;
			
			// 通信コントローラー取得
			cMultiplayBattleController	multiplay_controller = cMultiplayBattleController.GetInstance();
			// Without a network controller the battle still initializes, but retiring cannot be
			// reported in Update_Multi.
			if( multiplay_controller!=null ){
				// 取得できたらプロパティに保存
				m_MultiplayController = multiplay_controller;
				
				// イベント登録
				m_MultiplayController.Initialize();
			}

			
			// The parallel checker is used by setup and sync to hold demo playback while they
			// rebuild the scene.
			m_BattleDemoParallelChecker	= new cBattleDemoParallelChecker();

			// Kunoichi の BattleS を m_MultiBattlePointStatus[0].m_Status と共有
			m_Player.Kunoichi.BattleStatusMulti = m_MultiBattlePointStatus[0].m_Status;
			
			// コマンド表示
			m_UIMain.ShowCommand(false,false);
			m_UIMain.ShowOrderCursor(false);
			// The kunoichi command list is built from the local player, and team order item 0 is
			// shown at once.
			m_UIMain.SetKunoichiCommandMulti(m_Player.Kunoichi,true);
			m_UIMain.GetSamuraiTeamOrder (0).Show (0f);
			// ターゲット表示
			m_UIMain.HideTarget(m_BattleDemo);
			
			m_AttackRangeMulti = eAttackRange.None;
			m_isUpdateAttackRangeMulti = false;
			
			// FirstAction is cleared so the calculation does not treat the first multiplayer
			// command as an opening action.
			m_BattleCalc.FirstAction = false;
			m_UIMain.setSamuraiItemTouchEnable(true);
		}

		/// <summary>
		/// Removes at most one command from the remote queue and sends it to its handler; an empty
		/// queue does nothing this frame.
		/// </summary>
		void Update_MultiWaitReception(){
			// Action parameters are reset before every handler so values from the last command
			// cannot leak into this one.
			cBattleRemote.cCommand	command = m_BattleRemote.DequeueCommand ();
			if( command!=null ){
				// コールの前にIdleで初期化しておく
				m_BattleCalc.resetActionParam(false);

				// コマンド解析
				switch (command.m_Command) {
				case cBattleRemote.eCommand.SetupBattle:		// 戦闘準備
					executeSetupBattle (command);
					break;
				case cBattleRemote.eCommand.SyncBattle:			// 戦闘準備更新
					executeSyncBattle (command);
					break;
				case cBattleRemote.eCommand.PlayKunoichiAttack:	// 忍法攻撃命令
					executePlayKunoichiAttack (command);
					break;
				case cBattleRemote.eCommand.PlaySamuraiCommand:	// サムライコマンド命令
					executePlaySamuraiCommand(command);
					break;
				case cBattleRemote.eCommand.PlayEnemyCommand:	// 敵実行コマンド命令
					executePlayEnemyCommand (command);
					break;
				case cBattleRemote.eCommand.AddKunoichi:		// くノ一加入通知
					executeAddKunoichi (command);
					break;
				case cBattleRemote.eCommand.DeleteKunoichi:		// くノ一脱退通知
					executeDeleteKunoichi (command);
					break;
				case cBattleRemote.eCommand.ChangeTarget:		// ターゲット変更通知
					executeChangeTarget( command );
					break;
				case cBattleRemote.eCommand.ShowContinue:		// 戦闘終了時、誰かが継続を選択した通知
					executeShowContinue( command );
					break;
				case cBattleRemote.eCommand.ExitBattle:			// 戦闘終了命令
					executeExitBattle (command);
					break;
				case cBattleRemote.eCommand.Idle:				// 待機（何もしない） 
					executeIdle (command);
					break;
				}
			}
		}

		//--------------------------------
		// 公開メソッド…Multi…
		//--------------------------------
		void BlockReception()
		{
			// Moving to MCommandExecute stops Update_Multi from dequeuing, so a running coroutine
			// finishes before the next command is read.
			m_MainState	= eMainState.MCommandExecute;
			m_IsBlockReception = true;
		}

		void AcceptReception()
		{
			// Clearing the flag lets the next MCommandExecute frame return to MWaitReception.
			m_IsBlockReception = false;
		}

		/// <summary>
		/// Tears down multiplayer resources and flags the exit, which Update_Multi turns into the
		/// End state.
		/// </summary>
		void ExitMultiBattle()
		{
			// Kunoichi の BattleS を解放
			m_Player.Kunoichi.BattleStatusMulti = null;

			// サムライのリリース
			for( int i=0; i<m_MultiBattlePointStatus.Length; i++ ){
				// Only slots that still hold a samurai have their atlases released and their UI
				// link cleared.
				if( m_MultiBattlePointStatus[i].m_Samurai!=null ){
					// マルチ戦闘終了時に念のためキャッシュを開放しておく
					m_MultiBattlePointStatus[i].m_Samurai.releaseThumbAtlas();
					m_MultiBattlePointStatus[i].m_Samurai.releaseAtlas();
					m_MultiBattlePointStatus[i].m_Samurai = null;
					m_MultiBattlePointStatus[i].m_UIMain = null;
				}
			}
			
			m_ShadowABMulti.Unload(false);
			m_TargetABMulti.Unload(false);


			// フィールドのBattleDemoにセットしてあるアニメをリリース
			{
				// Battle demo animations kept in the shared field asset cache are released here as
				// well.
				cFieldAssetCache	cache = cFieldAssetCache.get();
				cache.BattleDemo.release( false );
			}

			// マルチ戦闘を終了する
			m_IsExitMultiBattle = true;
		}

		//--------------------------------
		// 非公開メソッド
		//--------------------------------
		int getBattlePointStatusIndexFromClientID( int id ){
			// Linear search over used player slots for a matching user ID; the first match wins
			// and -1 means no used slot has that ID.
			for (int i = 0; i < m_MultiBattlePointStatus.Length; i++) {
				if(m_MultiBattlePointStatus[i].m_IsUsed == false)
					continue;
				
				if(m_MultiBattlePointStatus[i].m_UserID == id) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Enemy slots map one-to-one to indices, so this only checks that the index is in range
		/// and that both the calculation enemy and its actor exist, returning -1 otherwise.
		/// </summary>
		int getBattlePointStatusIndexForEnemy( int id ){
			if( id<0 || Constants.ENEMY_MAX<=id ){
				return -1;
			}
			if( m_BattleCalc.Enemy[id]==null ){
				return -1;
			}
			if( m_BattleDemo.Enemy[id]==null ){
				return -1;
			}
			return id;
		}


		/// <summary>
		/// Destroys the extra samurai actor object, if any, and clears the reference so repeated
		/// calls do nothing.
		/// </summary>
		void DestroyActorSamuraiMulti()
		{
			if (m_ActorSamuraiMulti != null)
			{
				GameObject.Destroy(m_ActorSamuraiMulti.gameObject);
				m_ActorSamuraiMulti = null;
			}
		}

		/// <summary>
		/// Ends demo playback: reopens command reception, shows the player side again and removes
		/// the extra actor.
		/// </summary>
		void finalizePlayDemoMulti()
		{
			m_IsBlockReception = false;
			showPlayerSideAll();
			DestroyActorSamuraiMulti();
		}

		/// <summary>
		/// Polls every frame until the battle demo reports it has finished, then finalizes
		/// playback.
		/// </summary>
		IEnumerator	waitPlayDemoEndMulti_coroutine()
		{
			while (!m_BattleDemo.battleDemoIsEnd())
			{
				yield return null;
			}
			finalizePlayDemoMulti();
		}


		/// <summary>
		/// Handles the first SetupBattle; a later one is handled as a sync, so the scene is never
		/// built twice.
		/// </summary>
		void executeSetupBattle( cBattleRemote.cCommand	command )
		{
			Debug.LogInfo(eTTY.Battle, string.Format(DBG_LOG_COMMAND_RECEIVED_HEADER, command.m_Command.ToString()));
	
			if( m_isSetupBattle )	// 再準備
			{
				executeSyncBattle( command );
				return;
			}
			
			// Blocking before the coroutine starts keeps further commands in the queue until setup
			// completes.
			BlockReception();
			cGameManager.StartCoroutine( executeSetupBattle_coroutine(command) );
		}

		/// <summary>
		/// Builds the battle in a fixed order: reserve demo playback, load enemies, add players,
		/// reset the timer and target mark, play the start demo, then check that an enemy remains.
		/// </summary>
		IEnumerator	executeSetupBattle_coroutine( cBattleRemote.cCommand	command )
		{
			m_UIMain.ShowCommand(false,true);
			
			// 先行ロード再生開始の前に予約
			yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlayAll());
			
			// フィールドフラグメントUIにフィールドフラグメントを設定
			m_UIMain.Field = m_BattleDemo.Field;
			
			//　敵の設定
			yield return cGameManager.StartCoroutine(executeLoadEnemyParty_coroutine(command.m_SetupInfo.m_ExistEnemy,command.m_SetupInfo.m_Enemys));
			
			//　自分側の設定
			yield return cGameManager.StartCoroutine( executeSetPlayerInfo_coroutine( command.m_SetupInfo ) );
			
			//　残り時間の初期化
			m_UIMain.SetTimeLimit();
			
			// ターゲットマークを初期化
			m_UIMain.changeIndexTargetMark( m_UIMain.TargetEnemyIndex );
			
			//　バトル開始の処理
			yield return cGameManager.StartCoroutine( executePlayBattleStart_coroutine() );
			
			//　敵がいるかどうかの最終チェック
			bool	exist_enemy = false;
			// Any slot with both a calculation enemy and an actor counts, so one surviving enemy
			// is enough to continue.
			for (int index = 0; index < Constants.ENEMY_MAX; index++)
			{
				if (getBattlePointStatusIndexForEnemy(index) != -1)
				{
					exist_enemy = true;
				}
			}
			if (!exist_enemy)
			{
				// When the battle has already ended, the player is told, and after the dialog
				// closes an ExitBattle draw is queued and handled once reception reopens.
				GenericUI.ShowCloseDialog(Text.Get("MultiBattleDlgTitleAlreadyEnd"), Text.Get("MultiBattleDlgTextAlreadyEnd"));
				while (GenericUI.IsShowDialog)
				{
					yield return null;
				}
				m_MultiBattleController.BattleRemote.CommandQueue.Enqueue(cBattleRemote.cCommand.createExitBattle(eBattleResult.Draw,null));
			}
			
			// The setup flag is set only at the end, after reception reopens, so executeSyncBattle
			// ignores syncs until the scene is complete.
			AcceptReception();
			m_isSetupBattle		= true;
			
			m_BattleDemoParallelChecker.ReleasePlayAll();
			// ここから戦闘中、予約状態で通知を受け取れるようになる
		}
		
		/// <summary>
		/// Copies the server's view of one enemy into the calculation and its status panel, and
		/// records its HP as the start point for later damage differences.
		/// </summary>
		void setupEnemyStatusMulti( int index, cBattleRemote.cCommand.cEnemyInfo enemy_info )
		{
			cMbActorControllerCommonEnemy	enemy_actor	= m_BattleDemo.Enemy[index];
			// Slots without an actor get no status.
			if( enemy_actor==null ){
				return;
			}
			cPrefabControllerBattleUIEnemyStatus	status		= m_UIMain.GetEnemyStatus(index);
			status.Target = enemy_actor.getCenterNode();
			
			cEnemy	enemy = m_BattleCalc.Enemy[index];
			enemy.HP = enemy_info.m_Hp;
			enemy.Down = enemy_info.m_isDown;
			if( enemy.Down ){
				m_BattleDemo.DownEnemy(index);
			}
			// HP above HPMax is only logged and still applied as received.
			if( enemy_info.m_Hp > enemy.HPMax  ){
				Debug.LogWarning("enemy_info.m_Hp > enemy.HPMax");
			}
			
			enemy.BattleStatus = enemy_info.m_BattleStatus;
			
			status.SetHP(enemy.HP, enemy.HPMax);
			status.SetDown( enemy );
			status.SetElement( enemy.Element );
			status.SetName(enemy.Name);
			status.SetLevel(enemy.Level);
			status.SetEnemyStatus( enemy );
			
			m_MultiBattlePointStatusEnemy[index].m_HpCalc = enemy.HP;
		}
		
		/// <summary>
		/// Loads actors for the slots set in the enemy bit mask, one after another, then applies
		/// the status of each enemy info entry at the slot named by its m_point.
		/// </summary>
		IEnumerator	executeLoadEnemyParty_coroutine( uint enemy, cBattleRemote.cCommand.cEnemyInfo[] enemy_info ){
			// ENEMY1, ENEMY2 and ENEMY3 map to slots 0, 1 and 2; a mask with only ENEMY1 and
			// ENEMY3 loads slots 0 and 2.
			if( (enemy & cBattleRemote.cCommand.ENEMY1)>0 ){
				yield return cGameManager.StartCoroutine(Load_EnemyActorMulti(0, m_TargetABMulti));
			}
			if( (enemy & cBattleRemote.cCommand.ENEMY2)>0 ){
				yield return cGameManager.StartCoroutine(Load_EnemyActorMulti(1, m_TargetABMulti));
			}
			if( (enemy & cBattleRemote.cCommand.ENEMY3)>0 ){
				yield return cGameManager.StartCoroutine(Load_EnemyActorMulti(2, m_TargetABMulti));
			}
			for( int i=0; i<enemy_info.Length; i++ ){
				setupEnemyStatusMulti( enemy_info[i].m_point, enemy_info[i] );
			}

			// 鎖でつなぐ必要があるかどうかをチェック
			yield return cGameManager.StartCoroutine( BindKusariEnemy() );	// エネミーのしぐさで鎖が変更されるかもしれないので再度
		}
		
		void	showEnemyStatusMulti(){
			DisplayEnemyStatus( true );
		}

		/// <summary>
		/// Adds each player from the setup info in order, waiting for each add to finish before the
		/// next starts.
		/// </summary>
		IEnumerator	executeSetPlayerInfo_coroutine( cBattleRemote.cCommand.cSetupInfo info ){
			//　流れ的に作る時は配列でできた情報を流す
			for (int i = 0; i < info.m_Players.Length; i++)
			{
				yield return cGameManager.StartCoroutine( executeAddKunoichi_coroutine( info.m_Players[i],false,false ) );
			}
		}

		/// <summary>
		/// Sync commands received before the first setup finishes are ignored.
		/// </summary>
		void executeSyncBattle( cBattleRemote.cCommand	command )
		{
			Debug.LogInfo(eTTY.Battle, string.Format(DBG_LOG_COMMAND_RECEIVED_HEADER, command.m_Command.ToString()));
	
			if( m_isSetupBattle==false )	// 再準備
			{
				return;
			}
			
			BlockReception();
			cGameManager.StartCoroutine( executeSyncBattle_coroutine(command) );
		}

		/// <summary>
		/// Matches the scene to the server's current player and enemy lists: removes players that
		/// are gone, adds players that came back, then removes enemies missing from the list.
		/// </summary>
		IEnumerator executeSyncBattle_coroutine( cBattleRemote.cCommand	command )
		{
			// 最初にプレイヤーと敵の同期処理を行う事で戦闘から離脱しているのをわかりやすくする

			// 準備が終わってないのに再度初期化をすると復帰で2回初期化が走るのでキューを確認
			yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlayAll());
			
			// プレイヤー数が増減していたら、いずれかが離脱しているので同期させる
			//　プレイヤー陣営　離脱の確認
			// とりあえず多重で離脱の処理が動かないように1度配列ごとでループで離脱しているメンバーを作る
			System.Collections.ArrayList	exist = new System.Collections.ArrayList();
			// A used slot whose user ID is not in the server's player list is removed through the
			// normal delete coroutine with a built DeleteKunoichi command.
			foreach( cMultiBattlePointStatus status in m_MultiBattlePointStatus ){
				if( status.m_IsUsed==false ){
					continue;
				}
				bool	isExist = false;
				foreach( cBattleRemote.cCommand.cPlayerInfo player in command.m_SetupInfo.m_Players ){
					if (status.m_UserID == player.m_UserID) {
						isExist = true;
						break;
					}
				}
				if( !isExist ){
					// 配列にいないから削除する必要あり
					cBattleRemote.cCommand		deleteCommand = cBattleRemote.cCommand.createDeleteKunoichi( status.m_UserID );
					yield return cGameManager.StartCoroutine(executeDeleteKunoichi_coroutine (deleteCommand,false));
				}
			}

			// プレイヤー陣営　復帰の確認
			foreach( cBattleRemote.cCommand.cPlayerInfo player in command.m_SetupInfo.m_Players ){
				bool isExist = false;
				foreach( cMultiBattlePointStatus status in m_MultiBattlePointStatus ){
					if( status.m_IsUsed==false ){
						continue;
					}
					if (status.m_UserID == player.m_UserID) {
						isExist = true;
						break;
					}
				}

				if (!isExist) {
					// 誰かが戻ってきた処理
					yield return  cGameManager.StartCoroutine(executeAddKunoichi_coroutine (player,false,true));
				}
			}
			
			//　エネミー陣営　離脱の確認
			// とりあえず多重で離脱の処理が動かないように1度配列でループで離脱しているメンバーを作る
			exist.Clear();
			// 離脱してないメンバーを作る
			foreach( cBattleRemote.cCommand.cEnemyInfo enemy in command.m_SetupInfo.m_Enemys ){
				// Null enemy entries are skipped, so their slots count as gone.
				if( enemy==null ){
					continue;
				}
				exist.Add( enemy.m_point );
			}

			// 今いる敵で配列にいないのが離脱したメンバー
			for( int i=0; i<Constants.ENEMY_MAX; i++ ){
				// A slot that still has an enemy but is not in the server list is removed; for
				// example, if the server lists points 0 and 2 while slot 1 is occupied, slot 1 is
				// killed, cleared and hidden.
				if( !exist.Contains(i) ){
					if( 0<=getBattlePointStatusIndexForEnemy(i) ){
						// そのポイントに敵がいるのに配列で取れなかったのは
						// いないので削除リストに追加する
						// まず3Dで消しておく
						m_BattleDemo.Enemy[i].SetDead(false, 0.5f);
						// バトルキャルクに情報がいつまでも残っているのはダメなので削除
						m_BattleCalc.Enemy[i] = null;
						
						// UIで消しておく
						cPrefabControllerBattleUIEnemyStatus	enemyStatus	= m_UIMain.GetEnemyStatus(i);
						if( enemyStatus!=null ){
							enemyStatus.Hide( 0f );
						}
						// 敵がいないとターゲットの設定できないので戦闘リセット
						m_isUpdateAttackRangeMulti = true;
					}
				}
			}

			AcceptReception();
			
			// 予約再生解除
			m_BattleDemoParallelChecker.ReleasePlayAll();
		}

		//　バトル開始
		IEnumerator executePlayBattleStart_coroutine()
		{
			// Preloads and plays the battle start demo, then waits for it to end before allowing
			// commands and starting chat.
			cFieldAssetCache	cache	= cFieldAssetCache.get();

			// 戦闘開始の演出を再生する
			string	demoName = m_BattleDemo.getBattleStartDemoName( 0, false );
			yield return cGameManager.StartCoroutine(cache.BattleDemo.loadDemoData( demoName ));// バトル開始先行ロード

			GenericUI.SetFadeDuration(0.25f);
			// Fade and loading screen change only after the demo data is loaded, so the start demo
			// is visible as soon as the screen clears.
			GenericUI.FadeIn( 0f );
			
			m_BattleDemo.battleStartDemo(demoName, 0, null);
			
			GenericUI.ShowLoading(false);
			
			//　スタート音声
			playKunoichiVoice (Constants.KUNOICHI_VOICE_START_R, eKunoichi.None);
			SoundManager.PlaySE ("Battle", "se433", false, string.Empty, string.Empty);
			
			m_UIMain.ShowBattleStart();
			
			// 戦闘開始の演出の再生終了を待つ
			yield return cGameManager.StartCoroutine(waitPlayDemoEndMulti_coroutine());
			
			// From here Update_Multi refreshes kunoichi displays and Update_MultiUI processes
			// command input.
			m_isStartBattleMulti	= true;
			
			// コマンド表示
			m_UIMain.ShowCommand(true,true);
			m_isUpdateAttackRangeMulti = true;
			
			// チャット
			cGameManager.StartCoroutine (m_UIMain.ChatManager.Execute());

			// バトルデモで使用するアニメーションリソースのリリース
			cache.BattleDemo.release(false);
		}

		//--------------------------------
		// くノ一　ダウンの立ちの処理
		//--------------------------------
		public void setDownKunoichiMulti (int target, bool isDown)
		{
			// Stores whether the kunoichi in the given team slot is down.
			m_MultiBattlePointStatus[target].m_IsDown = isDown;
		}
		
		// くノ一のダウン判定を行います
		public bool isDownKunoichiMulti(int target)
		{
			return m_MultiBattlePointStatus[target].m_IsDown;
		}

		//　くノ一のHP表示を更新
		public void updateUIHPKunoichiMulti(int target, int hp)
		{
			// The value is subtracted from the displayed HP, so 300 shown with 50 passed leaves
			// 250, and the order item shows the new value.
			m_MultiBattlePointStatus[target].m_HpDisp -= hp;
			cPrefabControllerBattleUIOrderItem item = m_UIMain.GetSamuraiTeamOrder(target);
			if( item!=null ){
				item.Kunoichi_HP = m_MultiBattlePointStatus[target].m_HpDisp;
			}
		}

		//　くノ一データの取得
		public cKunoichiData getKunoichiDataMulti(int index)
		{
			// Returns null for unused slots; otherwise looks up the kunoichi data for the slot's
			// kunoichi ID.
			if(m_MultiBattlePointStatus[index].m_IsUsed == false )
			{
				return null;
			}
			
			return m_GameParamManager.getKunoichiData (m_MultiBattlePointStatus[index].m_Kunoichi);
		}


		//バトルステータスの再上書き
		public void addBattleStatusKunoichiMulti(int index, cBattleStatus status)
		{
			// Null statuses and unused slots are ignored.
			if(status == null)
				return;
			
			if(m_MultiBattlePointStatus[index].m_IsUsed == false)
				return;
			
			int	duplicate	= -1;
			for (int i = 0; i < m_MultiBattlePointStatus[index].m_Status.Count; i++)
			{
				cBattleStatus	existing = m_MultiBattlePointStatus[index].m_Status[i] as cBattleStatus;
				if( existing==null ){
					continue;
				}
				// Statuses are matched by Name: a match replaces the existing entry in place,
				// keeping its position, and a new name is appended at the end.
				if (existing.Name == status.Name){//同じor上書き効果
					duplicate = i;
					break;
				}
			}
			
			if (duplicate >= 0) {//上書き
				m_MultiBattlePointStatus[index].m_Status[duplicate] = status;
			} else {
				m_MultiBattlePointStatus[index].m_Status.Add(status);//上書きしないなら新規であり順番も最後になる
			}
			
			// 通知する。
			if( index==0 ){
				// For the local kunoichi the command list is rebuilt, since the new status can
				// change which commands are usable.
				m_UIMain.SetKunoichiCommandMulti(m_Player.Kunoichi, false );
				// 予約中ならチェックする
				if( m_isReserveCommandMulti ){
					// 強制解除状態をチェック
					cCommandActionData	reservedCommand	= cGameManager.GetInstance().ParamManager.getCommandActionData(m_ReserveCommandDataMulti.ID);
					// A reserved command is cancelled if the status is Incapacitate, Confuse or
					// Angry, or if it bans the reserved command's attack type, physical or magic.
					if( status.ID==eBattleStatus.Incapacitate
					||	status.ID==eBattleStatus.Confuse
					||	status.ID==eBattleStatus.Angry
					||	(status.ID==eBattleStatus.Ban_Physical && reservedCommand.AttackType==eAttackType.Physical)
					||	(status.ID==eBattleStatus.Ban_Magic && reservedCommand.AttackType==eAttackType.Magic)
					){
						cancelReservedCommand();
					}
				}
			}
		}


		/// <summary>
		/// Turns one player-side feedback from the server into per-slot hit, critical and damage
		/// values in the calculation, and sets its target slot.
		/// </summary>
		void feedbackToBattleCalcForPlayer( cBattleRemote.cCommand command, int target_id, eAttackRange range, int executor_id )
		{
			// Four entries match the four team slots; is_executed makes a slot that appears twice
			// in the feedback count only once.
			bool[]	is_executed		= new bool[4];
			bool[]	support_hit		= new bool[4];
			for( int i=0; i<4; i++ ){
				if( !command.m_Feedback.m_Enable[i] ){
					continue;
				}
				int		target_status_index;
				// A self-targeted command always applies to the executor's slot; otherwise the
				// client ID in the feedback is mapped to a slot.
				if( range==eAttackRange.Myself ){
					target_status_index = executor_id;
				}else{
					target_status_index	= getBattlePointStatusIndexFromClientID( command.m_Feedback.m_Target[i] );
				}
				if( target_status_index<0 ){
					continue;
				}
				if( is_executed[target_status_index] ){
					continue;
				}
				m_BattleCalc.Hit			[target_status_index] = command.m_Feedback.m_Hit			[i];
				m_BattleCalc.ElementCritical[target_status_index] = command.m_Feedback.m_ElementCritical[i];
				m_BattleCalc.Critical		[target_status_index] = command.m_Feedback.m_Critical		[i];
				support_hit					[target_status_index] = command.m_Feedback.m_SupportHit		[i];
				if( command.m_Feedback.m_Counter ){
					// カウンターだったら自分のダメージを反映する
					int enemy_status_index = getBattlePointStatusIndexForEnemy(executor_id);
					// On a counter, InterruptDamage gets the executing enemy's current HP minus
					// the value reported in the feedback.
					m_BattleCalc.InterruptDamage = m_BattleCalc.Enemy[enemy_status_index].HP - command.m_Feedback.m_Damage[i];
				}
				else if( m_BattleCalc.Hit			[target_status_index] ){
					// 前回のHPと比較して今回のダメージを取る
					m_BattleCalc.Damage[target_status_index] = m_MultiBattlePointStatus[target_status_index].m_HpCalc - command.m_Feedback.m_Damage[i];
					
					// 次回もチェックするために残ってるHPを保存しておく
					m_MultiBattlePointStatus[target_status_index].m_HpCalc = command.m_Feedback.m_Damage[i];
				}
				else{
					// HITしていなければダメージ０
					m_BattleCalc.Damage[target_status_index] = 0;
				}
				is_executed[target_status_index] = true;
			}
			m_BattleCalc.FeedbackSupportHit(support_hit);
			// The target index comes from the client ID passed in, not from the feedback entries.
			m_BattleCalc.TargetIndex	= getBattlePointStatusIndexFromClientID( target_id );
		}
			
		/// <summary>
		/// Same conversion as for players, but for enemy slots, reading up to five feedback entries
		/// and picking the target from the last entry applied.
		/// </summary>
		void feedbackToBattleCalcForEnemy( cBattleRemote.cCommand command, int target_id, eAttackRange range ){
			bool[]	is_executed		= new bool[4];
			bool[]	support_hit		= new bool[4];
			for( int i=0; i<5; i++ ){
				// カウンターの場合はenableの数が足りないので繰り返し回数を短縮する
				if ( i >= command.m_Feedback.m_Enable.Length ) {
					continue;
				}
				if( !command.m_Feedback.m_Enable[i] ){
					continue;
				}
				int	target_status_index	= getBattlePointStatusIndexForEnemy( command.m_Feedback.m_Target[i] );
				if( target_status_index<0 ){
					continue;
				}
				if( is_executed[target_status_index] ){
					continue;
				}
				// Enemies already removed from the calculation, for example by a sync, are
				// skipped.
				if( m_BattleCalc.Enemy[target_status_index]==null ){
					continue;
				}
				m_BattleCalc.Hit			[target_status_index] = command.m_Feedback.m_Hit			[i];
				m_BattleCalc.ElementCritical[target_status_index] = command.m_Feedback.m_ElementCritical[i];
				m_BattleCalc.Critical		[target_status_index] = command.m_Feedback.m_Critical		[i];
				support_hit					[target_status_index] = command.m_Feedback.m_SupportHit		[i];
				if( m_BattleCalc.Hit			[target_status_index] ){
					// 前回のHPと比較して今回のダメージを取る
					m_BattleCalc.Damage[target_status_index] = m_MultiBattlePointStatusEnemy[target_status_index].m_HpCalc - command.m_Feedback.m_Damage[i];

					// 次回もチェックするために残ってるHPを保存しておく
					m_MultiBattlePointStatusEnemy[target_status_index].m_HpCalc = command.m_Feedback.m_Damage[i];
				}
				else{
					// HITしていなければダメージ０
					m_BattleCalc.Damage[target_status_index] = 0;
				}
				is_executed[target_status_index] = true;

				// target_id is overwritten with each applied slot, so the last applied slot
				// becomes the target; if no entry is applied, the passed ID is validated and used.
				target_id = target_status_index;
			}
			m_BattleCalc.FeedbackSupportHit(support_hit);
			m_BattleCalc.TargetIndex	= getBattlePointStatusIndexForEnemy( target_id );
		}
	}
}
