/*
 * Runs a PvP battle as a per-frame state machine over a queue of precomputed actions, and loads
 * the two decks' samurai actors it plays them on. Load_Pvp builds m_PvpMain, and both actor
 * loaders poll until it exists before placing models on battle point nodes. Update_Pvp moves
 * m_PvpState from the opening fade and demo through a Dequeue loop of turn, action and status
 * states to the judgement and the closing fade. The last dequeued item is kept in m_PopItem, which
 * later states and requestSkillEffectPvp read. A separate path writes battle status lists from
 * remote command feedback into samurai slots, enemies and the order UI.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Battle {

	/**
	*	BATTLE画面←→BATTLE_DEMO画面
	*	遷移の管理と、実際の戦闘を行うPresentクラスのラッパークラス
	*	
	*/
	public partial class cSceneControllerBattleMain : aSceneController {

		/// <summary>
		/// Samuraiにかかっている状態を解除する
		/// </summary>
		private void clearBattleStatusPlayer(int ActorIndex , Samurai.App.Common.eBattleStatus target_status) {
			// The list is walked from the end so that RemoveAt never shifts an entry that has not
			// been checked yet. For example, [A, B, C] with A and B matching: i=2 keeps C, i=1
			// removes B, i=0 removes A, leaving [C]. A forward loop would skip B after A was
			// removed.
			ArrayList statusList = m_MultiBattlePointStatus[ActorIndex].m_Status;
			if ( statusList != null ) {
				for ( int i = statusList.Count - 1; i >= 0; --i ) {
					Common.cBattleStatus cur_status = statusList[i] as Common.cBattleStatus;
					if ( cur_status != null && cur_status.ID == target_status ) {
						statusList.RemoveAt( i );
					}
				}
			}
			// Slot 0 is tied to the player's own Kunoichi command UI, so it is refreshed even when
			// the status list was null and nothing was removed.
			if ( ActorIndex == 0 ) {
				m_UIMain.SetKunoichiCommandMulti( m_Player.Kunoichi, false );
			}
		}

		/// <summary>
		/// Enemyにかかっている状態を解除する
		/// </summary>
		private void clearBattleStatusEnemy(int ActorIndex , Samurai.App.Common.eBattleStatus target_status) {
			// ActorIndex is used directly as the enemy slot, and an empty slot is silently
			// skipped.
			cEnemy enemy = m_BattleCalc.Enemy[ActorIndex];
			if ( enemy != null ) {
				enemy.clearBattleStatus( target_status , string.Empty );
			}
		}

		/**
		 * 状態異常を書き換える
		 */
		private void UpdateBattleStatus(bool is_playerExector, cBattleCalc battle_calc, cBattleRemote.cCommand command) {
			// The executor flag decides which side the executor's own status list belongs to and
			// how Range maps onto targets. For a player action, Enemy ranges write to enemies and
			// Party ranges write to samurai slots. For an enemy action the mapping is mirrored.
			if (is_playerExector) {
				// プレイヤーサムライの行動
				this.m_MultiBattlePointStatus[battle_calc.ActorIndex].m_Status = command.m_Feedback.m_ExecutorBattleStatus;
				cPrefabControllerBattleUIOrderItem order_item = this.m_UIMain.GetSamuraiTeamOrder(battle_calc.ActorIndex);
				order_item.SetKunoichiStatus(this.m_MultiBattlePointStatus[battle_calc.ActorIndex].m_Status);
				if (battle_calc.ActorIndex == 0) {
					// Slot 0 is mirrored into Kunoichi.BattleStatusMulti so the player's own
					// status stays in step with the PvP slot table.
					m_Player.Kunoichi.BattleStatusMulti = this.m_MultiBattlePointStatus[0].m_Status;
				}

				// For player actions, the range comes from the action id carried in m_Int. Enemy
				// actions below use battle_calc.EnemyActionData instead.
				Samurai.App.Common.eCommandAction action = (Samurai.App.Common.eCommandAction)command.m_Int;
				Samurai.App.Common.cCommandActionData data = GameManager.ParamManager.getCommandActionData(action);
				// If the action has no data, only the executor's status has been written.
				if (data != null) {
					// 攻撃者が自分以外の場合は命令対象も更新する
					switch (data.Range) {
					case Samurai.App.Common.eAttackRange.EnemySingle:
					case Samurai.App.Common.eAttackRange.EnemyAll:
						//Enemy
						for (int j = 0; j < command.m_Feedback.m_BattleStatus.Count; j++) {
							// m_BattleStatus[j] pairs with m_Target[j]. A negative slot index
							// means the target id was not found, and that entry is skipped.
							int battlePointStatusIndex = this.getBattlePointStatusIndexForEnemy(command.m_Feedback.m_Target[j]);
							if (battlePointStatusIndex < 0) continue;

							if (battle_calc.Enemy[battlePointStatusIndex] != null) {
								// The explicit cast throws InvalidCastException if the element is
								// not an ArrayList; a null element passes through as null.
								battle_calc.Enemy[battlePointStatusIndex].BattleStatus = (System.Collections.ArrayList)command.m_Feedback.m_BattleStatus[j];
							}
						}
						break;
					case Samurai.App.Common.eAttackRange.PartySingle:
					case Samurai.App.Common.eAttackRange.PartyAll:
						//サムライ
						for (int j = 0; j < command.m_Feedback.m_BattleStatus.Count; j++) {
							// Samurai targets are looked up by client id rather than by the enemy
							// lookup used for the enemy side.
							int battlePointStatusIndex = this.getBattlePointStatusIndexFromClientID(command.m_Feedback.m_Target[j]);
							if (battlePointStatusIndex < 0) continue;

							if (this.m_MultiBattlePointStatus[battlePointStatusIndex] != null) {
								this.m_MultiBattlePointStatus[battlePointStatusIndex].m_Status = (System.Collections.ArrayList)command.m_Feedback.m_BattleStatus[j];
								cPrefabControllerBattleUIOrderItem target_item = this.m_UIMain.GetSamuraiTeamOrder(battlePointStatusIndex);
								target_item.SetKunoichiStatus(this.m_MultiBattlePointStatus[battlePointStatusIndex].m_Status);
								if (battlePointStatusIndex == 0) {
									m_Player.Kunoichi.BattleStatusMulti = this.m_MultiBattlePointStatus[0].m_Status;
								}
							}
						}
						break;
					}
				}
			}
			else{
				//Enemy
				battle_calc.Enemy[battle_calc.ActorIndex].BattleStatus = command.m_Feedback.m_ExecutorBattleStatus;

				// With no enemy action data, only the executor enemy's status is written.
				if( battle_calc.EnemyActionData != null ) {
					switch( battle_calc.EnemyActionData.Range ) {
						case eAttackRange.EnemySingle:
						// Seen from the enemy's side, its Enemy ranges hit the player's samurai,
						// so these write samurai slots and the order UI.
						case eAttackRange.EnemyAll:
							//サムライ
							for( int i = 0 ; i < command.m_Feedback.m_BattleStatus.Count ; ++i ) {
								int battlePointStatusIndex = this.getBattlePointStatusIndexFromClientID(command.m_Feedback.m_Target[i] );
								if( battlePointStatusIndex < 0 ) continue;

								if( this.m_MultiBattlePointStatus[battlePointStatusIndex] != null ) {
									this.m_MultiBattlePointStatus[battlePointStatusIndex].m_Status = (System.Collections.ArrayList)command.m_Feedback.m_BattleStatus[i];
									cPrefabControllerBattleUIOrderItem order_item = this.m_UIMain.GetSamuraiTeamOrder( battlePointStatusIndex );
									order_item.SetKunoichiStatus(this.m_MultiBattlePointStatus[battlePointStatusIndex].m_Status);
									if( battlePointStatusIndex == 0 ) {
										m_Player.Kunoichi.BattleStatusMulti = this.m_MultiBattlePointStatus[0].m_Status;
									}
								}
							}
							break;
						case Common.eAttackRange.PartySingle:
						// Party ranges for an enemy action hit the enemy's own side.
						case Common.eAttackRange.PartyAll:
							//Enemy
							for( int i = 0 ; i < command.m_Feedback.m_BattleStatus.Count ; ++i ) {
								int battlePointStatusIndex = this.getBattlePointStatusIndexForEnemy( command.m_Feedback.m_Target[i] );
								if( battlePointStatusIndex < 0 ) continue;

								if( battle_calc.Enemy[battlePointStatusIndex] != null ) {
									battle_calc.Enemy[battlePointStatusIndex].BattleStatus = (System.Collections.ArrayList)command.m_Feedback.m_BattleStatus[i];
								}
							}
							break;
					}
				}
			}
		}

		//--- PVP ---//

		public cBattlePvpMain PvpMain { get { return this.m_PvpMain; } }

		/// <summary>
		/// Called every frame. A case that breaks before changing m_PvpState simply retries on the
		/// next frame, while a case that completes moves to the next state. Main order: None,
		/// BattleStart, LeaderSkill, then Dequeue. Dequeue branches to TurnAnnounce, EndTurn or
		/// MoveCamera→PlayDemo→[AbsorptionAndReflex]→AfterAction→[PoisonDisplay]→EndAction, each
		/// returning to Dequeue. An empty queue leads to Judge.
		/// </summary>
		private void Update_Pvp() {
			ePvpState state = this.m_PvpState;
			switch( state ) {
				case ePvpState.None:
					// The start demo and fade-in begin only after any fade still running has
					// finished.
					if( GenericUI.IsFadePlaying ) break;
					this.m_BattleDemo.battleStartDemoPvp();
					GenericUI.FadeIn( 0f );
					this.m_PvpState = ePvpState.BattleStart;
					this.m_BattleCalc.FirstAction = false;
					break;
				case ePvpState.BattleStart:
					if( GenericUI.IsFadePlaying ) break;
					// This waits for both the fade-in and the start demo before the cut-in and the
					// PvP UI appear.
					if( !this.BattleDemo.battleDemoIsEnd() ) break;
					this.battleStartCutinPvp();
					this.m_UIMain.ShowPVP();
					this.m_BattleCamera.changeFreeCamera( 0f );
					// If no first player samurai entry exists, the camera stays on the free camera
					// set just above.
					cPvpActionQueue first_q = this.m_PvpMain.GetQueueFirstPlayerSamurai();
					if( first_q != null ) {
						m_BattleCamera.moveGlobalCameraToSamuraiEntire( first_q.ActorIndex, 0f, 0f, false, false );

					}
					this.m_PvpState = ePvpState.LeaderSkill;
					break;
				// LeaderSkill does nothing here and only passes through to Dequeue on the next
				// frame.
				case ePvpState.LeaderSkill:
					this.m_PvpState = ePvpState.Dequeue;
					break;
				case ePvpState.Dequeue:
						//Demo破棄
					this.m_BattleDemo.ClearOneShotDemo();
					//まだDemoがLoad中だったら処理しない
					if( !this.isLoadBattleDemoMainSamuraiEnded && !this.BattleDemo.ExistsDemoPvp( m_PvpMain ) ) break;

					// Fast-forward runs on every frame that reaches this point, even when the
					// effect-buffer check below then holds the queue.
					this.FastForwardPvp();
					if( this.BattleCalc.isPlayingEffectBuffer() ) break;

					// m_PopItem must be set before any requestSkillEffectPvp call, because that
					// method reads its actor, conditions and support skills.
					cPvpActionQueue action = m_PvpMain.Dequeue();
					m_PopItem = action;
					if( action == null ) {
						//全てのキューが終了
						this.m_PvpState = ePvpState.Judge;
					} else if( action.QueueType == cPvpActionQueue.eQueueType.StartBattleSamuraiSkill ) {
						//開始時サムライスキル
						this.m_PvpMain.FeedbackSamuraiSkillAllActor();
						m_BattleCamera.changeFreeCamera( 0f );
						eSkillTiming[] timing = { eSkillTiming.StartBattle };
						this.requestSkillEffectPvp( timing );
					} else if( action.QueueType == cPvpActionQueue.eQueueType.AnnounceTurn ) {
						//ターン開始告知
						this.UIMain.ProgressTurn( action.Num, ParamManager.BattleConstantsData.PvpTurnMax );
						m_PvpMain.FeedbackSamuraiSkillStartTurn();
						m_BattleCamera.changeFreeCamera( 0f );
						eSkillTiming[] timing = { eSkillTiming.StartTurn };
						this.requestSkillEffectPvp( timing );
						this.m_PvpState = ePvpState.TurnAnnounce;
					} else if( action.QueueType == cPvpActionQueue.eQueueType.EndTurn ) {
						//ターン終了告知
						m_PvpMain.UpdateBattleStatusAll( eTimingSkillEffectEnd.EndTurn, null );
						m_PvpMain.FeedbackSamuraiSkillEndTurn();
						eSkillTiming[] timing = { eSkillTiming.EndTurn };
						this.requestSkillEffectPvp( timing );
						this.m_PvpState = ePvpState.EndTurn;
					} else if( action.QueueType == cPvpActionQueue.eQueueType.ActionUnit ) {
						//戦闘
						//実行前にバトル計算の状態を、Actionに適用するように再定義
						this.m_PvpMain.SetParamFromQueue( m_BattleCalc );
						// The over-kill flag is read after SetParamFromQueue, since that call
						// loads the CommandActionData used here.
						this.m_PvpMain.setOverKill( this.m_BattleCalc.CommandActionData.AttackSeriesOverKill );
						// A count of 1 or less is the first hit of a series. With count 1 the
						// running damage is reset and StartAction, CalcAction and ShowDirection
						// skills are requested. With counts 2 and 3 only ShowDirection skills
						// fire, and the running damage keeps adding up.
						if( this.m_BattleCalc.AttackSeriesCount <= 1 ) {
							//９連の１回目なら、相殺してないダメージをリセットする
							if( this.m_BattleCalc.AttackSeriesCount == 1 ) {
								this.m_PvpMain.resetTotalDamage();
							}
							this.m_BattlePoint.isCancelMoveGlobalCameraToEnemyEntire = false;
							//戦闘前スキル発動
							if( action.ActorSide == eActorSide.Player ) {
								this.hidePlayerSideOthers();
								// The last acting samurai of each side is remembered for the
								// victory voice in playJudgeVoicePvp.
								this.m_LastSamuraiPlayerPvp = this.m_PvpMain.PlayerDeck.getSamurai( action.ActorIndex );
								this.m_LastSamuraiPlayerPvpIndex = action.ActorIndex;
							} else {
								// Non-target player samurai are hidden only when the rival action
								// has a target index.
								if( action.TargetIndex >= 0 ) {
									this.hidePlayerSideNotarget();
								}
								this.m_LastSamuraiRivalPvp = this.m_PvpMain.RivalDeck.getSamurai( action.ActorIndex );
							}
							eSkillTiming[] timing = { eSkillTiming.StartAction, eSkillTiming.CalcAction, eSkillTiming.ShowDirection };
							this.requestSkillEffectPvp( timing );
						} else {
							//２回目以降の連続攻撃は、方向演出スキルのみ発動
							eSkillTiming[] timing = { eSkillTiming.ShowDirection };
							this.requestSkillEffectPvp( timing );
						}

						// Damage is added for every hit, after the possible reset above, so it
						// totals the whole series.
						m_PvpMain.addTotalDamage( m_BattleCalc );

						m_BattleCamera.changeFreeCamera( 0f );	//カメラリセット
						this.m_PvpState = ePvpState.MoveCamera;
						// The one-shot demo is loaded as a coroutine and not awaited here.
						// MoveCamera waits until ExistsDemoPvp reports it ready.
						this.m_BattleDemo.ClearOneShotDemo();
						if( !this.m_BattleDemo.ExistsDemoPvp( m_PvpMain ) ) {
							cGameManager.StartCoroutine( this.m_BattleDemo.LoadOneShotDemoPvp( m_PvpMain ) );
						}
					}
					break;
				case ePvpState.EndTurn:
					// This waits for the EndTurn skill cut-ins requested in Dequeue before
					// turn-based statuses are updated and their buffered effects played.
					if( m_UIMain.isPlayingSamuraiSkillCutInPvp() ) break;

					m_PvpMain.updateBattleStatusTurnBase( m_BattleDemo, m_BattleCalc.BattleEffectBuffer );
					playEffectBufferAll();
					this.m_PvpState = ePvpState.Dequeue;
					break;
				case ePvpState.TurnAnnounce:
					if( m_UIMain.isPlayingSamuraiSkillCutInPvp() ) break;

					m_PvpMain.updateBattleStatusTurnBase( m_BattleDemo, m_BattleCalc.BattleEffectBuffer );
					playEffectBufferAll();
					// TurnAnnounce additionally clears the shading on the PvP order items.
					this.UIMain.ClearShadeOrderItemPvp();
					this.m_PvpState = ePvpState.Dequeue;
					break;
				case ePvpState.MoveCamera:
					// The camera and cut-in waits apply only to the first hit; follow-up hits go
					// straight to the demo check.
					if( this.m_BattleCalc.AttackSeriesCount <= 1 ) {
						//２回目以降のカメラワークは待たない
						if( m_BattlePoint.MoveGlobalCamera ) break;

						//カメラワーク待ち中にスキル発動(発動時はカメラをリセットする)
						if( m_UIMain.isPlayingSamuraiSkillCutInPvp() ) break;
					}

					//演出の取得処理はブロック無し
					if( !this.m_BattleDemo.ExistsDemoPvp( m_PvpMain ) ) break;
					// The demo choice is made before preprocessPlayDemoPvp, which sets visibility
					// and can raise m_PvpCommandCutIn.
					this.m_BattleDemo.battleDemoDecisionPvp( m_PvpMain );
					this.preprocessPlayDemoPvp();
					this.m_PvpState = ePvpState.PlayDemo;
					break;
				case ePvpState.PlayDemo:
					// Full-screen touch is enabled only while the active camera is not the free
					// camera, and a touch skips every playing demo.
					this.m_UIMain.SetEnabledTouchFullscreen( !this.BattlePoint.ActiveCameraIsFreeCamera );
					if( this.m_UIMain.IsTouchFullscreen ) {
						this.m_BattleDemo.skipAllDemo();
					}

					if( !this.m_BattleDemo.battleDemoIsEnd() ) break;

					// Outside an approved series, this also waits on the command cut-in flag and
					// on any samurai skill cut-in.
					if( !this.m_BattleCalc.isApprovedAttackSeries ) {
						//演出終了後の攻撃中スキル演出
						if( m_PvpCommandCutIn ) break;

						//カットイン演出再生中は待つ
						if( m_UIMain.isPlayingSamuraiSkillCutInPvp() ) break;
					}

					//演出終了後の処理
					this.m_BattleCalc.actionFeedback();
					m_BattleCalc.actionFeedbackTotalDamage();

					if( !this.m_BattleCalc.isApprovedAttackSeries ) {
						//バトルメインのステータス表示
						this.m_UIMain.ShowPVP();
					}
					this.m_UIMain.SetEnabledTouchFullscreen( false );

					this.m_BattleDemo.Release();
					this.m_BattleCamera.changeFreeCamera(0f);
					if( !this.m_BattleCalc.isApprovedAttackSeries ) {
						this.resetBattlePointPosition();
					}

					// Absorption or reflection first goes through an extra state that applies
					// those results after one second.
					if( m_PopItem.Absorption || m_PopItem.Reflex ) {
						m_PvpState = ePvpState.AbsorptionAndReflex;
					} else {
						// For every living samurai on either side with PickReflexWall set, the
						// positive-effect display is erased and the flag cleared. BattleDemo
						// samurai arrays share the deck slot index, as the loaders store them.
						m_PvpMain.UpdateActorStatus();
						for( int i = 0, imax = this.m_PvpMain.PlayerDeck.SamuraiMax; i < imax; ++i ) {
							Common.cSamurai samurai = this.m_PvpMain.PlayerDeck.Samurai[i];
							if( samurai == null ) continue;
							if( samurai.IsDead ) continue;
							if( !samurai.PickReflexWall ) continue;

							this.BattleDemo.Samurai[i].DisplayErasePositiveStatusEffect();
							samurai.PickReflexWall = false;
						}
						for( int i = 0, imax = this.m_PvpMain.RivalDeck.SamuraiMax; i < imax; ++i ) {
							Common.cSamurai samurai = this.m_PvpMain.RivalDeck.Samurai[i];
							if( samurai == null ) continue;
							if( samurai.IsDead ) continue;
							if( !samurai.PickReflexWall ) continue;

							this.BattleDemo.RivalSamurai[i].DisplayErasePositiveStatusEffect();
							samurai.PickReflexWall = false;
						}
						// An approved series goes straight back to Dequeue for its next hit,
						// skipping AfterAction with its MP gain, poison and EndAction skills.
						if( m_BattleCalc.isApprovedAttackSeries ) {
							this.m_PvpState = ePvpState.Dequeue;
						} else {
							this.m_PvpState = ePvpState.AfterAction;
						}
					}
					break;
				case ePvpState.AbsorptionAndReflex:
					// This stays here for as long as wait(1f) returns true, then applies
					// absorption and reflection.
					if( wait( 1f ) ) break;

					m_PvpMain.FeedbackAbsorptionAndReflex( m_BattleDemo, m_BattleCalc.BattleEffectBuffer );
					this.playEffectBufferAll();
					if( m_BattleCalc.isApprovedAttackSeries ) {
						this.m_PvpState = ePvpState.Dequeue;
					} else {
						this.m_PvpState = ePvpState.AfterAction;
					}
					break;
				case ePvpState.AfterAction:
					if( wait( 1f ) ) break;

					// Order matters: one-shot statuses and interrupts are cleared and MP is added
					// before the OneMore check.
					m_PvpMain.ClearOneShotStatus();
					m_PvpMain.resetSamuraiInterruptAll( m_BattleDemo );
					m_PvpMain.AddMpByAction();
					// An extra action skips the EndAction skills and the poison/debility damage
					// and returns to Dequeue.
					if( m_PopItem.OneMore ) {
						m_UIMain.ShowOneMore( m_PopItem.ActorSide );
						SoundManager.PlaySE( "se503", false, string.Empty, string.Empty );
						this.m_PvpState = ePvpState.Dequeue;
					} else {
						//行動終了スキル発動
						eSkillTiming[] timing = { eSkillTiming.EndAction };
						this.requestSkillEffectPvp( timing );

						// Both updates are separate statements, so debility damage is applied even
						// when poison damage already occurred.
						bool poison = m_PvpMain.updatePoisonDamage( m_BattleCalc );
						bool debility = m_PvpMain.updateDebilityDamage( m_BattleCalc );
						if( poison || debility ) {
							this.UIMain.updateOrderItemPvp();
							this.m_PvpState = ePvpState.PoisonDisplay;
						} else {
							this.m_PvpState = ePvpState.EndAction;
						}
					}
					break;
				case ePvpState.PoisonDisplay:
					if( wait( 1f ) ) break;
					this.m_PvpState = ePvpState.EndAction;
					break;
				case ePvpState.EndAction:
					if( m_UIMain.isPlayingSamuraiSkillCutInPvp() ) break;

					this.m_PvpState = ePvpState.Dequeue;
					break;
				case ePvpState.Judge:
					{
						// Judge runs once and picks TimeOver or JudgeWait from the time-over
						// check.
						m_ShowPVPJudgement = true;
						this.nonApplyFFMode();
						bool isTimeOver = m_PvpMain.checkTimeOver();
						this.m_PvpState = isTimeOver ? ePvpState.TimeOver : ePvpState.JudgeWait;
					}
					break;
				case ePvpState.JudgeWait:
					if( wait( 2f ) ) break;

					this.m_PvpState = ePvpState.JudgeVoice;
					break;
				case ePvpState.JudgeVoice:
					this.playJudgeVoicePvp();
					this.m_PvpState = ePvpState.Finalize;
					break;
				case ePvpState.Finalize:
					// This waits for the judgement display to finish, then fades from clear to
					// black over 0.5 seconds.
					if( this.m_UIMain.IsPlayingPvpJudgement() ) break;
					GenericUI.SetFadeProperty( Color.clear, Color.black, 0.5f );
					GenericUI.FadeOut( 0f );
					this.m_PvpState = ePvpState.End;
					break;
				// m_PvpState is not changed here, so UpdateEnd runs again on any later frame that
				// reaches this case.
				case ePvpState.End:
					if( GenericUI.IsFadePlaying ) break;
					UpdateEnd();
					GenericUI.SetFadeDefaultProperty();
					break;
			}
		}

		/// <summary>
		/// This waits for the game manager to initialize and for initializeRegister to finish, then
		/// creates m_PvpMain from the PvP data. The actor loaders block until that assignment.
		/// </summary>
		private System.Collections.IEnumerator Load_Pvp( Samurai.App.Field.cFieldAssetCache cache ) {
			Debug.LogInfo( eTTY.Battle, "Load_Pvp" );
			while( !cGameManager.GetInstance().IsInitialize ) {
				yield return null;
			}
			yield return cGameManager.StartCoroutine( cGameManager.GetInstance().initializeRegister() );
			Common.cPvPData pvp_data = cGameManager.GetInstance().ParamManager.PvPData;
			this.m_PvpMain = new cBattlePvpMain( pvp_data );
		}

		/// <summary>
		/// For each player deck slot, empty ones skipped, this clears the samurai's statuses, loads
		/// its model and places it on its battle point node. It then stores the actor in
		/// BattleDemo.Samurai[i], sets that slot's entire-camera position and creates a look-at
		/// dummy.
		/// </summary>
		private System.Collections.IEnumerator Load_PvpSamuraiActor( cAssetBundle shadow_ab, cAssetBundle target_ab, Samurai.App.Field.cFieldAssetCache cache ) {
			cSamuraiResourceLoader loader = new cSamuraiResourceLoader( this, eLayer.Action3D );
			while( m_PvpMain == null ) {
				yield return null;
			}

			Common.cPvpDeck deck = m_PvpMain.PlayerDeck;
			for( int i = 0, imax = cPvpDeck.MAX_SAMURAI_NUM; i < imax; ++i ) {
				float scale = 1f;
				float uki = 0.2f;
				Common.cSamurai samurai = deck.getSamurai(i);
				if( samurai == null) continue;

				samurai.ClearBattleStatus( false, true );
				samurai.Getaway = false;
				scale = samurai.Scale;
				uki = samurai.Uki;

				// Each samurai gets its own coroutine list, and the load is advanced one frame at
				// a time until cCoroutine.Run returns false.
				ArrayList corList = new ArrayList();
				cCoroutine.Pool( loader.Load( samurai, i, cache, 1f ), corList, false );
				while( cCoroutine.Run( corList, 50 ) ) {
					yield return null;
				}

				// The actor is read only after the loop above has finished, so the last loaded
				// actor is this samurai's.
				cMbActorControllerCommonSamurai actor = loader.getLastLoadSamuraiActor();
				actor.createShadow( shadow_ab );
				actor.createTarget( target_ab );
				actor.InterceptDemoName = "SamuraiInterceptHit001";
				ThreeD.cMbBattlePointNode Node = m_BattlePoint.GetTargetNode( m_BattleDemo.getPvpSamuraiNodeName( deck, i ) );
				Node.AttachActor( actor );
				// The start pose is captured from the node after attaching, so later position
				// resets return to the node.
				actor.StartPosition = Node.transform.position;
				actor.StartRotation = Node.transform.rotation;
				actor.SetLocalHeight( uki );
				actor.AttachAppearanceComponent();
				actor.setRimLightParam(m_BattleEnvironment.QuestEnvironment.RimColor, m_BattleEnvironment.QuestEnvironment.RimPower);
				actor.setOutlineParam(m_BattleEnvironment.QuestEnvironment.OutlineColor, m_BattleEnvironment.QuestEnvironment.OutlinePower);

				actor.IndexBattleMain = i;

				// Samurai already dead enter the scene in their dead pose.
				if( samurai.IsDead) {
					actor.Dead(false);
				}

				m_BattleDemo.Samurai[i] = actor;
				m_BattlePoint.SetSamuraiEntireCameraPosition( m_BattleDemo.getPvpSamuraiNodeIndex( deck, i ), scale, uki );
				
				//Target管理用のダミーオブジェクトを生成
				m_LookatDummyObject[i] = createLookatDummyObject( Node, actor );
			}
			loader.Release();
			loader = null;
		}

		/// <summary>
		/// Mirrors the player loader for the rival deck, but stores into BattleDemo.RivalSamurai
		/// and sets neither a camera position, a scale nor a look-at dummy.
		/// </summary>
		private System.Collections.IEnumerator Load_PvpRivalSamuraiActor( cAssetBundle shadow_ab, cAssetBundle target_ab, Samurai.App.Field.cFieldAssetCache cache ) {
			cSamuraiResourceLoader loader = new cSamuraiResourceLoader( this, eLayer.Action3D );
			while( m_PvpMain == null ) {
				yield return null;
			}

			Common.cPvpDeck deck = m_PvpMain.RivalDeck;
			for( int i = 0, imax = cPvpDeck.MAX_SAMURAI_NUM; i < imax; ++i ) {
				float uki = 0.2f;
				Common.cSamurai samurai = deck.getSamurai( i );
				if( samurai == null) continue;

				samurai.ClearBattleStatus( false, true );
				samurai.Getaway = false;
				uki = samurai.Uki;

				ArrayList corList = new ArrayList();
				cCoroutine.Pool( loader.Load( samurai, i, cache, 1f ), corList, false );
				while( cCoroutine.Run( corList, 50 ) ) {
					yield return null;
				}

				cMbActorControllerCommonSamurai actor = loader.getLastLoadSamuraiActor();
				actor.createShadow( shadow_ab );
				actor.createTarget( target_ab );
				actor.InterceptDemoName = "SamuraiInterceptHit001";
				// The node path is built from the node index; index 2 gives "Enemy0/Samurai2".
				ThreeD.cMbBattlePointNode Node = m_BattlePoint.GetTargetNode( "Enemy0/Samurai" + m_BattleDemo.getPvpSamuraiNodeIndex( deck, i ) );
				Node.AttachActor( actor );
				actor.StartPosition = Node.transform.position;
				actor.StartRotation = Node.transform.rotation;
				actor.SetLocalHeight( uki );
				actor.AttachAppearanceComponent();
				actor.setRimLightParam(m_BattleEnvironment.QuestEnvironment.RimColor, m_BattleEnvironment.QuestEnvironment.RimPower);
				actor.setOutlineParam(m_BattleEnvironment.QuestEnvironment.OutlineColor, m_BattleEnvironment.QuestEnvironment.OutlinePower);

				actor.IndexBattleMain = i;

				if( samurai.IsDead) {
					actor.Dead(false);
				}

				m_BattleDemo.RivalSamurai[i] = actor;
			}
			loader.Release();
			loader = null;
		}

		/// <summary>
		/// UI slots below c_PvpSamuraiMax take player samurai, and the rest take rival samurai at i
		/// - c_PvpSamuraiMax. If that constant were 5, slot 7 would show rival slot 2 with Order 2.
		/// Empty deck slots leave their UI item untouched.
		/// </summary>
		private void SetOrderItemForPvp() {
			for( int i = 0, imax = Constants.c_PvpActorMax; i < imax; ++i ) {
				cPrefabControllerBattleUIOrderItem UIOrderItem = null;
				UIOrderItem = m_UIMain.GetSamuraiOrderPvp( i );
				if( UIOrderItem != null ) {
					if( i < Constants.c_PvpSamuraiMax) {
						Common.cSamurai samurai = m_PvpMain.PlayerDeck.getSamurai(i);
						if( samurai != null ) {
							UIOrderItem.SetSamurai(samurai);
							UIOrderItem.Order = i;
							UIOrderItem.SetElement( samurai.Element );
						}
					} else {
						int rivalIndex = i - Constants.c_PvpSamuraiMax;

						Common.cSamurai samurai = m_PvpMain.RivalDeck.getSamurai( rivalIndex );
						if( samurai != null ) {
							UIOrderItem.SetSamurai( samurai );
							UIOrderItem.Order = rivalIndex;
							UIOrderItem.SetElement( samurai.Element );
						}
					}
				}
			}
			updateOrderItemPvp();
		}
		private void updateOrderItemPvp() {
			m_UIMain.updateOrderItemPvp();
		}

		/// <summary>
		/// Before the demo plays, this sets player-side and PvP UI visibility from the acting side,
		/// the action icon and the range. It then shows confusion or fury effects on the actor and,
		/// on the first hit only, requests CheckStatus skills.
		/// </summary>
		private void preprocessPlayDemoPvp() {
			// For a rival actor, typical attacks show the player side and hide the PvP UI. The
			// other listed icons show the player side only for enemy ranges.
			if( m_BattleCalc.ActorSide == eActorSide.Enemy ) {
				switch( m_BattleCalc.CommandActionData.Icon ) {
					case eCommandActionIcon.Typical:	//通常攻撃
					case eCommandActionIcon.Typical2:	//通常攻撃
						this.showPlayerSideAll();
						m_UIMain.HidePVP();
						break;
					case eCommandActionIcon.Magic:		//魔法
					case eCommandActionIcon.Heal:		//回復
					case eCommandActionIcon.Positive:	//強化
					case eCommandActionIcon.Negative:	//弱体
					case eCommandActionIcon.Physical2:	//物理コマンド
						switch( m_BattleCalc.CommandActionData.Range ) {
							case eAttackRange.EnemySingle:	//EX攻撃単体
								this.showPlayerSideAll();
								break;
							case eAttackRange.EnemyAll:		//EX攻撃全て
								this.showPlayerSideAll();
								break;
						}
						break;
				}
			} else {
				// For a player actor, typical attacks hide the PvP UI; any other icon shows the
				// player side only for PartyAll.
				switch( m_BattleCalc.CommandActionData.Icon ) {
					case eCommandActionIcon.Typical:	//通常攻撃
					case eCommandActionIcon.Typical2:	//通常攻撃
						m_UIMain.HidePVP();
						break;
					default:
						switch( m_BattleCalc.CommandActionData.Range ) {
							case eAttackRange.PartyAll:
								this.showPlayerSideAll();
								break;
						}
						break;
				}
			}

			int actorIndex = m_BattleCalc.ActorIndex;
			if( m_BattleCalc.ActorSide == eActorSide.Enemy ) {
				Common.cSamurai samurai = m_PvpMain.RivalDeck.getSamurai(actorIndex);
				// The acting slot's samurai is used without a null check.
				if( samurai.checkBattleStatusConfuse() ) {
					m_BattleDemo.RivalSamurai[actorIndex].DisplayConfusionEffect();
				}
			} else {
				Common.cSamurai samurai = m_PvpMain.PlayerDeck.getSamurai(actorIndex);
				if( samurai.checkBattleStatusConfuse() ) {
					m_BattleDemo.Samurai[actorIndex].DisplayConfusionEffect();
				}
			}
			if( m_BattleCalc.ActorSide == eActorSide.Enemy ) {
				Common.cSamurai samurai = m_PvpMain.RivalDeck.getSamurai(actorIndex);
				if( samurai.checkBattleStatusAngry() ) {
					m_BattleDemo.RivalSamurai[actorIndex].DisplayFuryEffect();
				}
			} else {
				Common.cSamurai samurai = m_PvpMain.PlayerDeck.getSamurai(actorIndex);
				if( samurai.checkBattleStatusAngry() ) {
					m_BattleDemo.Samurai[actorIndex].DisplayFuryEffect();
				}
			}
			// Setting this flag makes PlayDemo wait on it after the demo ends.
			if( m_BattleCalc.AttackSeriesCount == 1 ) {
				this.m_PvpCommandCutIn = true;
				eSkillTiming[] timing = { eSkillTiming.CheckStatus };
				this.requestSkillEffectPvp( timing );
			}
		}

		private void battleStartCutinPvp() {
			m_UIMain.ShowBattleStart();
			playSamuraiVoiceRandom( Constants.SAMURAI_VOICE_START );
			SoundManager.PlaySE( "se433", false, string.Empty, string.Empty );
		}

		/// <summary>
		/// When m_PopItem is null this does nothing. Otherwise it checks the actor's skills, each
		/// player and rival condition, and the support skill queue. Any skill that is not
		/// SimpleCutIn and whose trigger is in timing gets an effect request, and the buffer is
		/// played once at the end.
		/// </summary>
		private void requestSkillEffectPvp( eSkillTiming[] timing ) {
			int Variation = 0;
			if( m_PopItem != null ) {
				bool is_player = m_PopItem.ActorSide == eActorSide.Player;

				//行動者
				if( m_PopItem.ActorCondition != null ) {
					foreach( eSamuraiSkill ID in m_PopItem.ActorCondition.SamuraiSkillList ) {
						// Only in the actor's own list does None still advance Variation.
						// SimpleCutIn skills never do. For example, actor skills [None, X,
						// Y(SimpleCutIn)] give X Variation 1 and leave the counter at 2.
						if( ID == eSamuraiSkill.None ) {
							++Variation;
							continue;
						}
						cSamuraiSkillData data = ParamManager.getSamuraiSkillData( ID );
						if( data.SimpleCutIn ) continue;

						foreach( eSkillTiming skillTiming in timing ) {
							if( data.TimingTrigger == skillTiming ) {
								// For the actor's own skills the owner side and the acting side
								// are both the actor's side.
								this.RequestSamuraiSkillEffectPvP( Variation, m_PopItem.ActorIndex, m_PopItem.ActorIndex, m_PopItem.TargetIndex, data, is_player, is_player );
								break;
							}
						}

						++Variation;
					}
				}

				//プレイヤー側
				for( int i = 0; i < Constants.c_PvpSamuraiMax; ++i ) {
					cSamuraiActionCondition condition = m_PopItem.PlayerCondition[i];
					if( condition == null ) continue;
					foreach( eSamuraiSkill ID in condition.SamuraiSkillList ) {
						if( ID == eSamuraiSkill.None ) {
							continue;
						}
						cSamuraiSkillData data = ParamManager.getSamuraiSkillData( ID );
						if( data.SimpleCutIn ) continue;

						foreach( eSkillTiming skillTiming in timing ) {
							if( data.TimingTrigger == skillTiming ) {
								// The index here is the player slot, while ActorIndex and
								// TargetIndex still describe the acting item.
								this.RequestSamuraiSkillEffectPvP( Variation, i, m_PopItem.ActorIndex, m_PopItem.TargetIndex, data, true, is_player );
								break;
							}
						}

						++Variation;
					}
				}

				//エネミー側
				for( int i = 0; i < Constants.c_PvpEnemyMax; ++i ) {
					cSamuraiActionCondition condition = m_PopItem.RivalCondition[i];
					if( condition == null ) continue;
					foreach( eSamuraiSkill ID in condition.SamuraiSkillList ) {
						if( ID == eSamuraiSkill.None ) {
							continue;
						}
						cSamuraiSkillData data = ParamManager.getSamuraiSkillData( ID );
						if( data.SimpleCutIn ) continue;

						foreach( eSkillTiming skillTiming in timing ) {
							if( data.TimingTrigger == skillTiming ) {
								// Rival conditions pass false as the owner side.
								this.RequestSamuraiSkillEffectPvP( Variation, i, m_PopItem.ActorIndex, m_PopItem.TargetIndex, data, false, is_player );
								break;
							}
						}

						++Variation;
					}
				}

				//援護スキル（ターゲットスキル）
				for( int i = 0, imax = m_PopItem.PvpSupportSkillQueueList.Count; i < imax; ++i ) {
					cPvpSupportSkillQueue supportSkill = (cPvpSupportSkillQueue)m_PopItem.PvpSupportSkillQueueList[i];
					cSamuraiSkillData data = ParamManager.getSamuraiSkillData( supportSkill.SamuraiSkill );
					if( data.SimpleCutIn ) continue;

					foreach( eSkillTiming skillTiming in timing ) {
						if( data.TimingTrigger == skillTiming ) {
							this.RequestSamuraiSkillEffectPvP( Variation, supportSkill.ActorIndex, m_PopItem.ActorIndex, m_PopItem.TargetIndex, data, (supportSkill.ActorSide == eActorSide.Player), is_player );
						}
					}
				}

				// All requests above are buffered first and then played here in one go.
				this.playEffectBufferAll();
			}
			return;
		}

		/// <summary>
		/// On victory the player's last acting samurai speaks; otherwise the rival's last actor
		/// does. Both use the victory voice.
		/// </summary>
		private void playJudgeVoicePvp() {
			if( this.m_PvpMain.DstInfo.Victory ) {
				playSamuraiVoice( Constants.SAMURAI_VOICE_VICTORY, this.m_LastSamuraiPlayerPvp );
			} else {
				playSamuraiVoice( Constants.SAMURAI_VOICE_VICTORY, this.m_LastSamuraiRivalPvp );
			}
		}
	}
}
