/*
 * Runs one actor's turn in battle as a resumable state machine. Each call to UpdateTurnAction
 * jumps to the label named by m_ActionState and runs forward through the labels until a step must
 * wait, then leaves with the state saved so the next call resumes there. The main path selects an
 * actor and runs start-action and check-status skill checks. It then picks a command, computes
 * damage, plays the attack demo, applies feedback, checks cooperation and end-of-action skills,
 * and finishes with end-of-turn bookkeeping before returning to Start. Side branches handle
 * getaway, absorption and reflection feedback, the all-attack and kunoichi pursuit sequences with
 * their confirmation dialogs, and dead-member replacement. m_BattleCalc holds the combat values,
 * m_BattleDemo and m_BattleCamera the visuals, m_UIMain the screens, and several boolean fields
 * set true here hold a wait state until they read false again.
 */
using System;
using Samurai;
using Samurai.App;
using Samurai.App.Common;
using Samurai.ThreeD;

namespace Samurai.App.Battle
{
	public partial class cSceneControllerBattleMain : aSceneController
	{
	    /// <summary>
	    /// Each call resumes at the label that matches m_ActionState and keeps running through the
	    /// following labels until a return or a goto JP_Term. JP_Term is the end of the method, so
	    /// both exits leave the stored state unchanged, and a step that is still waiting runs again
	    /// on the next call. A label that ends without a goto continues into the next label in the
	    /// same call.
	    /// </summary>
	    private void UpdateTurnAction()
		{
			// Runs on every call, whatever the state, so the auto button stays visible through the
			// whole turn.
			m_UIMain.ShowAutoButtonOnly(true);
			
			switch (m_ActionState)
			{
			// None, like any value not listed, does nothing and leaves through JP_Term.
			case eActionState.None:               break;
			case eActionState.Start:              goto JP_Start;
			case eActionState.SelectCharactor:    goto JP_SelectCharactor;
			case eActionState.LeaderSkill_StartAction:    goto JP_LeaderSkill_StartAction;
			case eActionState.SamuraiSkill_StartAction:   goto JP_SamuraiSkill_StartAction;
			case eActionState.EnemySkill_StartAction:     goto JP_EnemySkill_StartAction;
			case eActionState.CheckCharactor:     goto JP_CheckCharactor;
			case eActionState.CheckCharactor2:    goto JP_CheckCharactor2;
			case eActionState.WaitGetaway:       goto JP_WaitGetaway;
			case eActionState.Wait:               goto JP_Wait;
			case eActionState.LeaderSkill_CheckStatus:    goto JP_LeaderSkill_CheckStatus;
			case eActionState.SamuraiSkill_CheckStatus:   goto JP_SamuraiSkill_CheckStatus;
			case eActionState.EnemySkill_CheckStatus:     goto JP_EnemySkill_CheckStatus;
			case eActionState.SelectCommand:      goto JP_SelectCommand;
			case eActionState.Decision:           goto JP_Decision;
			case eActionState.LeaderSkill_CalcAction:     goto JP_LeaderSkill_CalcAction;
			case eActionState.SamuraiSkill_CalcAction:    goto JP_SamuraiSkill_CalcAction;
			case eActionState.EnemySkill_CalcAction:      goto JP_EnemySkill_CalcAction;
			case eActionState.CalcAction:         goto JP_CalcAction;
			case eActionState.LeaderSkill_ShowDirection:  goto JP_LeaderSkill_ShowDirection;
			case eActionState.SamuraiSkill_ShowDirection: goto JP_SamuraiSkill_ShowDirection;
			case eActionState.EnemySkill_ShowDirection:   goto JP_EnemySkill_ShowDirection;
			case eActionState.PreShowDirection:   goto JP_PreShowDirection;
			case eActionState.PreShowDirectionWait:   goto JP_PreShowDirectionWait;
			case eActionState.ShowCutInMoveCamera:goto JP_ShowCutInMoveCamera;
			case eActionState.ShowCutIn:          goto JP_ShowCutIn;
			case eActionState.ShowCutIn2:         goto JP_ShowCutIn2;
			case eActionState.ShowDirection:      goto JP_ShowDirection;
			case eActionState.ShowDirection2:     goto JP_ShowDirection2;
			case eActionState.CooperationStart:   goto JP_CooperationStart;
			case eActionState.CooperationWait:    goto JP_CooperationWait;
			case eActionState.Report:             goto JP_Report;
			case eActionState.Report2:            goto JP_Report2;
			case eActionState.DisplayAnnounce:    goto JP_DisplayAnnounce;
			case eActionState.LeaderSkill_EndAction:      goto JP_LeaderSkill_EndAction;
			case eActionState.SamuraiSkill_EndAction:     goto JP_SamuraiSkill_EndAction;
			case eActionState.EnemySkill_EndAction:       goto JP_EnemySkill_EndAction;
			case eActionState.AllAttackPreload:   goto JP_AllAttackPreload;
			case eActionState.AllAttackMoveCamera:goto JP_AllAttackMoveCamera;
			case eActionState.AllAttackCutIn:     goto JP_AllAttackCutIn;
			case eActionState.AllAttackDemo:      goto JP_AllAttackDemo;
			case eActionState.AllAttack:          goto JP_AllAttack;
			case eActionState.AllAttackEndWait:   goto JP_AllAttackEndWait;
			case eActionState.AllAttackAfterBonus: goto JP_AllAttackAfterBonus; 
			case eActionState.PursuitPreload:     goto JP_PursuitPreload;
			case eActionState.PursuitMoveCamera:  goto JP_PursuitMoveCamera;
			case eActionState.PursuitMoveCamera2: goto JP_PursuitMoveCamera2;
			case eActionState.PursuitEndWait:     goto JP_PursuitEndWait;
			case eActionState.End:                goto JP_End;
			case eActionState.FeedbackAbsorptionAndReflex: goto JP_FeedbackAbsorptionAndReflex;
			case eActionState.EndCameraMoveWait:  goto JP_EndCameraMoveWait;
			case eActionState.PoisonFeedback:     goto JP_PoisonFeedback;
			case eActionState.BattleEndCheck:     goto JP_BattleEndCheck;
			case eActionState.ShowDialogAllAttack:goto JP_ShowDialogAllAttack;
			case eActionState.ShowDialogKunoichiPursuit:	goto JP_ShowDialogKunoichiPursuit;
			case eActionState.DeadSamuraiAdvent:  goto JP_DeadSamuraiAdvent;
			case eActionState.DeadSamuraiAdventWait:  goto JP_DeadSamuraiAdventWait;
			}
			goto JP_Term;
		


		JP_Start:
			
			// バトル変数初期化
			resetActionParam();
			// Resets the per-action values and shows the team order, then falls straight into
			// actor selection in the same call.
			m_UIMain.ShowTeamOrder(true);
			
			setEnemyWeak(null, null);
			
			m_ActionState = eActionState.SelectCharactor;


		// ------------

		JP_SelectCharactor:
			
			// 行動するキャラ選択(戻り値：選択されたならtrue、全員選択されたならfalse)
			if(m_BattleCalc.selectActor(false))
			{
				// 自由視点カメラへ
				m_BattleCamera.changeFreeCamera(0f);
				
				// selectActor returned true, so an actor exists. Player actors reach the
				// leader-skill check by falling through below. Enemy actors jump there after also
				// computing enemy start-action skills.
				if(m_BattleCalc.ActorSide == eActorSide.Player)
				{
					// 侍
					int ActorIndex = m_BattleCalc.ActorIndex;
					// Remembered as the last samurai to act; JP_Decision sets it again once a
					// command has been chosen.
					m_LastSamurai = ActorIndex;
					
					cSamurai Samurai = m_Player.Deck.getSamurai(ActorIndex);
					if(Samurai != null)
					{
						// A stun not yet recorded in AlreadyStun logs a message, clears the flex
						// wait and hides the order cursor, but the turn still continues to the
						// start-action skill checks. A stunned samurai with AlreadyStun set takes
						// the normal branch.
						if(Samurai.Stun == true && Samurai.AlreadyStun == false)
						{
							Debug.LogInfo(Samurai.Name + "は気絶していて動けない！");
							
							clearFlexWaitTime();
							m_UIMain.ShowOrderCursor(false);
						}
						else
						{
							// 次の方Displayをするのでここにある
							m_UIMain.ShowOrderCursor(true);
							lookatTargetAllEnemy(ActorIndex);
						}
					}
				}
				// 敵
				else
				{
					m_UIMain.ShowOrderCursor(false);
					
					// Enemy turns hide the command panel and compute start-action skills for both
					// sides before jumping ahead, so the player-only call below is skipped.
					m_UIMain.ShowCommand(false, true);
					
					m_BattleCalcSamuraiSkill.calcActivateSkillStartAction();
					m_BattleCalcEnemySkill.calcActivateSkillStartAction();
					
					m_ActionState = eActionState.LeaderSkill_StartAction;
					goto JP_LeaderSkill_StartAction;
				}
				

				// アバター発動可能状態チェック
				m_BattleCalcSamuraiSkill.calcActivateSkillStartAction();

				// Falls through to the leader-skill check in the same call.
				m_ActionState = eActionState.LeaderSkill_StartAction;
			}
			// 全員侍側が選択を終えた場合
			else
			{
				// selectActor returned false, so no actor is left to pick and the turn goes to the
				// end-of-battle check in this call.
				m_ActionState = eActionState.BattleEndCheck;
				goto JP_BattleEndCheck;
			}


		// ------------

		JP_LeaderSkill_StartAction:
			
			if( m_BattleCamera.isGlobalCameraMoving() )
			{
				// Waits for the global camera to stop before any start-action skill runs.
				return;
			}
			
			// アバターアビリティ使用チェック
			if(UpdateLeaderSkill(eSkillTiming.StartAction))
			{
				// Each skill timing runs the same three-stage chain: UpdateLeaderSkill,
				// UpdateSamuraiSkill and UpdateEnemySkill, each given the same eSkillTiming. A
				// true result moves to the next stage. A false result leaves through JP_Term with
				// the state unchanged, so that stage is polled again on the next call. The chain
				// repeats for StartAction, CheckStatus, CalcAction, ShowDirection and EndAction.
				m_ActionState = eActionState.SamuraiSkill_StartAction;
			}
			else
			{
				goto JP_Term;
			}

		// ------------

		JP_SamuraiSkill_StartAction:
			
			// 侍スキル使用チェック
			if(UpdateSamuraiSkill(eSkillTiming.StartAction))
			{

				m_ActionState = eActionState.EnemySkill_StartAction;
			}
			else
			{
				goto JP_Term;
			}

		// ------------

		JP_EnemySkill_StartAction:
			
			// 敵スキル使用チェック
			if( m_BattleCamera.isGlobalCameraMoving() )
			{
				// Unlike the samurai stage, the enemy stage first waits again for the global
				// camera to stop.
				return;
			}
			
			if(UpdateEnemySkill(eSkillTiming.StartAction))
			{
				m_ActionState = eActionState.CheckCharactor;
			}
			else
			{
				goto JP_Term;
			}

		// ------------

		JP_CheckCharactor:
			
			// 状態異常のチェック
			m_waitCheckStatus = m_BattleCalc.checkStatus();
			
			// DOWN状態のフラグを一時的に戻す(攻撃系のコマンドが選ばれている場合は再度DOWNのフラグを立てる)
			m_BattleCalc.clearDownThisAction();
			
			// m_waitCheckStatus, stored just above from checkStatus, later decides whether the
			// wait(1f) pause in JP_Wait comes before command selection.
			m_ActionState = eActionState.CheckCharactor2;

		// ------------

		JP_CheckCharactor2:
			
			if(isPlayingGauge())
			{
				// Holds here while a gauge animation plays, so incapacity is judged only after it
				// finishes.
				goto JP_Term;
			}
			
			// An incapacitated actor never selects a command. Buffered effects are flushed and the
			// other player-side displays are hidden. If the actor is marked to flee, the flee demo
			// plays; otherwise the action ends.
			if(m_BattleCalc.checkActorIncapacitate())
			{
				playEffectBufferAll();
				hidePlayerSideOthers();
				
				m_UIMain.SetCommand3SelectedIndex(-1);

				if(m_BattleCalc.ActorSide == eActorSide.Player)
				{
					if(m_Player.Deck.getSamurai(m_BattleCalc.ActorIndex).Getaway == true)
					{
						DisplayEnemyStatus(false);
						
						m_BattleDemo.GetawayByFearSamurai();
						
						m_ActionState = eActionState.WaitGetaway;
						goto JP_WaitGetaway;
					}
				}
				else
				{
					// Enemy slots can be null, for example after JP_WaitGetaway has cleared one,
					// so the entry is checked before Getaway is read.
					cEnemy Enemy = m_BattleCalc.Enemy[m_BattleCalc.ActorIndex];
					if(Enemy != null && Enemy.Getaway == true)
					{
						// Enemies with the Samurai figure use their own flee demo.
						if(Enemy.Figure == eEnemyFigure.Samurai)
						{
							m_BattleDemo.GetawayByFearEnemyTypeSamurai();
						}
						else
						{
							m_BattleDemo.GetawayByFearEnemy();
						}
						
						DisplayEnemyStatus(false);
						
						m_ActionState = eActionState.WaitGetaway;
						goto JP_WaitGetaway;
					}
				}
				
				m_ActionState = eActionState.End;
				goto JP_End;
			}
			
			if(m_BattleCalc.ActorSide == eActorSide.Player)
			{
				// リプレイズ処理
				if (checkRePreloadAllAttack()) {
					// When checkRePreloadAllAttack reports true, m_RePreLoadAllAttack is raised;
					// the same check runs again after a reflection in JP_ShowDirection.
					m_RePreLoadAllAttack = true;
				}
				
				// 侍ステータスチェック系アバターアビリティ抽出
				cSamurai Samurai = m_BattleCalc.getActorSamurai();
				if(Samurai != null)
				{
					m_BattleCalcSamuraiSkill.calcActivateSkillCheckStatus(Samurai);
					// With an actor samurai present, check-status skills are computed and the
					// leader check comes next. When there is none, the ternary always yields End,
					// because Samurai is null in that branch.
					m_ActionState = eActionState.LeaderSkill_CheckStatus;
				}
				else
				{
					m_ActionState = (Samurai != null) ? eActionState.SelectCommand : eActionState.End;
				}
				
				if(m_waitCheckStatus == true && Samurai != null)
				{
					// A pending status wait overrides the leader check. JP_Wait pauses, then
					// recomputes the check-status skills and resumes the chain.
					m_ActionState = eActionState.Wait;
				}
			}
			else if(m_BattleCalc.ActorSide == eActorSide.Enemy)
			{
				// 敵ステータスチェック系アバターアビリティ抽出
				cEnemy Enemy = m_BattleCalc.getActorEnemy();
				if(Enemy != null)
				{
					m_BattleCalcEnemySkill.calcActivateSkillCheckStatus(Enemy);
					m_ActionState = eActionState.EnemySkill_CheckStatus;
					
				}
				else
				{
					m_ActionState = (Enemy != null) ? eActionState.SelectCommand : eActionState.End;
				}
			}
			else
			{
				m_ActionState = eActionState.SelectCommand;
			}

			
			// At this point the state is SelectCommand only when the actor side was neither Player
			// nor Enemy; a pending status wait still routes through JP_Wait.
			if(m_ActionState == eActionState.SelectCommand)
			{
				if(m_waitCheckStatus == true)
				{
					m_ActionState = eActionState.Wait;
				}
				else if(m_BattleCalc.ActorSide == eActorSide.Player)
				{
					changeTargetCamera(true, true, eActorSide.Player);
					DisplayEnemyStatus(false);
				}
			}
			// Every outcome here waits for the next call before starting the chosen state.
			goto JP_Term;

		// ------------

		JP_WaitGetaway:
			
			// 逃げて行くまで待つ
			if( m_BattleDemo.battleDemoIsEnd() == false )
			{
				// Polls the flee demo on every call until it ends.
				goto JP_Term;
			}

			// A fleeing samurai stays in the deck with Getaway set. A fleeing enemy has its slot
			// in m_BattleCalc.Enemy set to null, and the loop in JP_ShowDirection later hides the
			// status panel for that slot.
			if(m_BattleCalc.ActorSide == eActorSide.Player)
			{
				m_BattleDemo.Samurai[m_BattleCalc.ActorIndex].SetDead(true, 0.5f);
				ParamManager.Player.Deck.getSamurai(m_BattleCalc.ActorIndex).Getaway = true;
			}
			else
			{
				m_BattleDemo.Enemy[m_BattleCalc.ActorIndex].SetDead(true, 0.5f);
				m_BattleCalc.Enemy[m_BattleCalc.ActorIndex] = null;
			}
			
			// ターン終了へ
			m_ActionState = eActionState.End;
			goto JP_End;
			
		// ------------

		JP_Wait:
			
			// 待機モード
			if (wait(1f))
			{ return; }
			
			// wait(1f) returning true keeps this state for another call. Once it returns false,
			// check-status skills are computed for the actor. Player actors then fall through into
			// the leader check. Any other side jumps straight to the enemy-skill stage, skipping
			// the leader and samurai stages, so the SelectCommand assignment here is always
			// overwritten.
			m_ActionState = eActionState.SelectCommand;
			// カメラの移動
			if(m_BattleCalc.ActorSide == eActorSide.Player)
			{
				changeTargetCamera(true, true, eActorSide.Player);
				
				// 侍ステータスチェック系アバターアビリティ抽出
				m_BattleCalcSamuraiSkill.calcActivateSkillCheckStatus(m_BattleCalc.getActorSamurai());
				
				m_ActionState = eActionState.LeaderSkill_CheckStatus;
			}
			else
			{
				// 敵ステータスチェック系アバターアビリティ抽出
				m_BattleCalcEnemySkill.calcActivateSkillCheckStatus(m_BattleCalc.getActorEnemy());
				
				m_ActionState = eActionState.EnemySkill_CheckStatus;
				goto JP_EnemySkill_CheckStatus;
			}
		
		// ------------

		JP_LeaderSkill_CheckStatus:
			
			// アバターアビリティ使用チェック
			if(UpdateLeaderSkill(eSkillTiming.CheckStatus))
			{
				m_ActionState = eActionState.SamuraiSkill_CheckStatus;
			}
			else
			{
				goto JP_Term;
			}

		// ------------

		JP_SamuraiSkill_CheckStatus:
			
			// 侍スキル使用チェック
			if(UpdateSamuraiSkill(eSkillTiming.CheckStatus))
			{
				m_ActionState = eActionState.SelectCommand;
				// The samurai stage jumps straight to command selection. Enemy actors never pass
				// this stage: they reach the enemy check-status stage directly from
				// JP_CheckCharactor2 or JP_Wait.
				goto JP_SelectCommand;
			}
			else
			{
				goto JP_Term;
			}

		// ------------

		JP_EnemySkill_CheckStatus:
			
			// 敵スキル使用チェック
			if(UpdateEnemySkill(eSkillTiming.CheckStatus))
			{
				m_ActionState = eActionState.SelectCommand;
			}
			else
			{
				goto JP_Term;
			}
		
		// ------------

		JP_SelectCommand:
			
			// プレイヤー・エネミー選択へ
			if(m_BattleCalc.ActorSide == eActorSide.Player)
			{
				// Player turns reopen the buttons, the item order and the auto button before
				// choosing between an automatic and a manual command.
				m_UIMain.ShowButtons(true);
				

				nonApplyFFMode();
				
				m_UIMain.ShowOrderItem(true);
				m_UIMain.setSamuraiItemTouchEnable(true);
				execAutoButton();

				
				// プレイヤー・コマンド選択へ
				if( (m_AutoBattle == true) ||
					(m_BattleCalc.checkStatusConfuse() == true) ||
					(m_BattleCalc.checkStatusAngry() == true) )
				{
					// Auto battle, confusion or anger each pick the command automatically using
					// the UI's AutoCommandMode. If the result is null, buffered effects are
					// flushed and the action ends.
					m_BattleCalc.playerCommandAutoSelect(m_UIMain.AutoCommandMode);
					
					if(m_BattleCalc.CommandActionData == null)
					{
						playEffectBufferAll();
						hidePlayerSideOthers();
						
						m_ActionState = eActionState.End;
						goto JP_End;
					}
					
					// When the chosen command asks for the affinity display, it is set from the
					// action and from the actor's samurai read out of ParamManager's deck;
					// otherwise it is hidden.
					if(m_BattleCalc.CommandActionData.checkDisplayWeak() == true)
					{
						cSamurai samuraiData = ParamManager.Player.Deck.getSamurai(m_BattleCalc.ActorIndex);
						
						// 相性情報表示
						setEnemyWeak(m_BattleCalc.CommandActionData, samuraiData);
					}
					else
					{
						hideEnemyWeak();
					}
					
					// The command's cost is charged as soon as it is chosen, before the UI is
					// hidden and the decision step runs.
					UseCommandActionCost(m_BattleCalc.ActorIndex, m_BattleCalc.CommandActionData);
					

					m_UIMain.ShowCommandOnlyEtc(true, true);
					m_UIMain.HideTarget(m_BattleDemo);


					m_UIMain.ShowAutoButton(false);
					
					DisplayStatus(false);

					resetBattlePointPosition();
					


					if(m_BattleCalc.CommandActionData == null)
					{
						m_ActionState = eActionState.End;
						goto JP_End;
					}
					

					// Kunoichi commands and member change are locked only for a plain auto-battle
					// pick; a confused or angry actor leaves both flags as they were.
					if (!m_BattleCalc.checkStatusConfuse() && !m_BattleCalc.checkStatusAngry())
					{
						KunoichiCommandEnable = false;
						MemberChangeEnable = false;
					}
					
					m_ActionState = eActionState.Decision;
					goto JP_Decision;
				}
				else
				{
					// 敵を選択
					if(playerCommandSelect())
					{
						SoundManager.PlaySE("se165");
						
						// バトル情報一時非表示
						DisplayStatus(false);
						

						m_UIMain.ShowCommand(false, true);
						

						KunoichiCommandEnable = false;
						MemberChangeEnable = false;


						//戦闘画面へ
						resetBattlePointPosition();
						m_ActionState = eActionState.Decision;
						goto JP_Decision;
					}
				}
			}
			else
			{
				// Enemy turns hide the weakness display and let m_BattleCalc choose the action; a
				// null EnemyActionData ends the action.
				hideEnemyWeak();
				
				// 敵選択
				m_BattleCalc.enemyCommandSelect();
				
				if(m_BattleCalc.EnemyActionData == null)
				{
					m_ActionState = eActionState.End;
					goto JP_End;
				}
				

				// Only EnemySingle hides the player-side members that are not targeted; every
				// other range, including any unlisted one, shows the whole player side.
				switch(m_BattleCalc.EnemyActionData.Range)
				{
					case eAttackRange.PartySingle:
					case eAttackRange.PartyAll:
					case eAttackRange.Myself:
						showPlayerSideAll();
						break;
						
					case eAttackRange.EnemySingle:
						hidePlayerSideNotarget();
						break;
							
					case eAttackRange.EnemyAll:default:
						showPlayerSideAll();
						break;
				}
				
				DisplayStatus(false);
				
				m_ActionState = eActionState.Decision;
				// The camera aims using the target index, and JP_Decision then waits for that
				// camera to stop.
				lookatTargetAllEnemy(m_BattleCalc.TargetIndex);
				goto JP_Decision;
			}
			goto JP_Term;

		// ------------

		JP_Decision:
			
			// カメラの移動が終了したら、決定へ(演出開始)
			if( m_BattleCamera.isGlobalCameraMoving() )
			{
				// The decision starts only after the global camera has settled.
				return;
			}
			
			m_UIMain.ShowButtons(false);


			// 通り魔チェック
			m_BattleCalc.checkCutIn();
			

			// checkCutIn just above sets m_BattleCalc.CutIn. That flag later sends the flow to the
			// cut-in states instead of the direct demo.
			applyFFMode();
			
			if(m_BattleCalc.checkStatusConfuse() == true)
			{
				// A confused actor shows a fixed text entry through the enemy-skill caption.
				showEnemySkill(Text.Get("BattleSAMURAI_DEBUG-2344"));
			}
			
			if(m_BattleCalc.ActorSide == eActorSide.Player)
			{
				// Both action-data reads assume a non-null action; the auto-select and enemy paths
				// end the action earlier when it is null.
				setOverKill(m_BattleCalc.CommandActionData.AttackSeriesOverKill);
			}
			else
			{
				setOverKill(m_BattleCalc.EnemyActionData.AttackSeriesOverKill);
			}
			
			
			// Decision-time skills are gathered for the actor and for the side being hit. A
			// single-target range adds only the target's skills, an all range adds the whole
			// opposing side, and Myself adds none.
			if(m_BattleCalc.ActorSide == eActorSide.Player)
			{
				// アバターアビリティ抽出
				m_LastSamurai = m_BattleCalc.ActorIndex;
				m_BattleCalcSamuraiSkill.calcActivateSkillCalcAction(m_BattleCalc.getActorSamurai());
				
				// 通常時使用チェック
				if(m_BattleCalc.CommandActionData.Range == eAttackRange.PartySingle || m_BattleCalc.CommandActionData.Range == eAttackRange.EnemySingle)
				{
					cEnemy Enemy = m_BattleCalc.getTargetEnemy();
					if(Enemy != null) m_BattleCalcEnemySkill.calcActivateSkillCalcAction(Enemy);
				}
				else if(m_BattleCalc.CommandActionData.Range == eAttackRange.PartyAll || m_BattleCalc.CommandActionData.Range == eAttackRange.EnemyAll)
				{
					m_BattleCalcEnemySkill.calcActivateSkillForAll(eSkillTiming.CalcAction);
				}
				
				
				if(m_BattleCalc.CutIn == true)
				{
					m_UIMain.ShowCommand(false, false);
				}

				
				m_ActionState = eActionState.LeaderSkill_CalcAction;
			}
			else
			{
				// アバターアビリティ抽出
				m_BattleCalcEnemySkill.calcActivateSkillCalcAction(m_BattleCalc.getActorEnemy());

				// 通常時使用チェック
				if(m_BattleCalc.EnemyActionData.Range == eAttackRange.PartySingle || m_BattleCalc.EnemyActionData.Range == eAttackRange.EnemySingle)
				{
					cSamurai Samurai = m_BattleCalc.getTargetSamurai();
					if(Samurai != null) m_BattleCalcSamuraiSkill.calcActivateSkillCalcAction(Samurai);
				}
				else if(m_BattleCalc.EnemyActionData.Range == eAttackRange.PartyAll || m_BattleCalc.EnemyActionData.Range == eAttackRange.EnemyAll)
				{
					m_BattleCalcSamuraiSkill.calcActivateSkillForAll(eSkillTiming.CalcAction);
				}
				
				m_ActionState = eActionState.LeaderSkill_CalcAction;
				goto JP_LeaderSkill_CalcAction;
			}
			
			// Player actors start the CalcAction skill chain on the next call; enemy actors start
			// it in this same call.
			goto JP_Term;
		
		// ------------

		JP_LeaderSkill_CalcAction:
			
			// アバターアビリティ使用チェック
			if(UpdateLeaderSkill(eSkillTiming.CalcAction))
			{
				m_ActionState = eActionState.SamuraiSkill_CalcAction;
			}
			else
			{
				goto JP_Term;
			}

		// ------------

		JP_SamuraiSkill_CalcAction:
			
			// 侍スキル使用チェック
			if(UpdateSamuraiSkill(eSkillTiming.CalcAction))
			{
				m_ActionState = eActionState.EnemySkill_CalcAction;
			}
			else
			{
				goto JP_Term;
			}

		// ------------

		JP_EnemySkill_CalcAction:
			
			// 敵スキル使用チェック
			if(UpdateEnemySkill(eSkillTiming.CalcAction))
			{
				m_ActionState = eActionState.CalcAction;
			}
			else
			{
				goto JP_Term;
			}

		// ------------

		JP_CalcAction:

			// ダメージ計算
			m_BattleCalc.calcAction();
			
			// After calcAction computes the damage, ShowDirection-timing skills are gathered for
			// the actor and the side being hit, using the same range rules as JP_Decision. The
			// flow then falls through into the ShowDirection chain. This label is also re-entered
			// for each further attack set.
			if(m_BattleCalc.ActorSide == eActorSide.Player)
			{
				// アバターアビリティ抽出
				m_BattleCalcSamuraiSkill.calcActivateSkillShowDirection(m_BattleCalc.getActorSamurai());
				
				// 通常時使用チェック
				if(m_BattleCalc.CommandActionData.Range == eAttackRange.PartySingle || m_BattleCalc.CommandActionData.Range == eAttackRange.EnemySingle)
				{
					cEnemy Enemy = m_BattleCalc.getTargetEnemy();
					if(Enemy != null) m_BattleCalcEnemySkill.calcActivateSkillShowDirection(Enemy);
				}
				else if(m_BattleCalc.CommandActionData.Range == eAttackRange.PartyAll || m_BattleCalc.CommandActionData.Range == eAttackRange.EnemyAll)
				{
					m_BattleCalcEnemySkill.calcActivateSkillForAll(eSkillTiming.ShowDirection);
				}
				
				m_ActionState = eActionState.LeaderSkill_ShowDirection;
			}
			else
			{
				// アバターアビリティ抽出
				m_BattleCalcEnemySkill.calcActivateSkillShowDirection(m_BattleCalc.getActorEnemy());
				
				// 通常時使用チェック
				if(m_BattleCalc.EnemyActionData.Range == eAttackRange.PartySingle || m_BattleCalc.EnemyActionData.Range == eAttackRange.EnemySingle)
				{
					cSamurai Samurai = m_BattleCalc.getTargetSamurai();
					if(Samurai != null) m_BattleCalcSamuraiSkill.calcActivateSkillShowDirection(Samurai);
				}
				else if(m_BattleCalc.EnemyActionData.Range == eAttackRange.PartyAll || m_BattleCalc.EnemyActionData.Range == eAttackRange.EnemyAll)
				{
					m_BattleCalcSamuraiSkill.calcActivateSkillForAll(eSkillTiming.ShowDirection);
				}
				
				m_ActionState = eActionState.LeaderSkill_ShowDirection;
			}
			
			// ------------|
			// ------------v

		JP_LeaderSkill_ShowDirection:
			
			// アバターアビリティ使用チェック
			if(UpdateLeaderSkill(eSkillTiming.ShowDirection))
			{
				m_ActionState = eActionState.SamuraiSkill_ShowDirection;
			}
			else
			{
				goto JP_Term;
			}

		// ------------

		JP_SamuraiSkill_ShowDirection:
			
			// 侍スキル使用チェック
			if(UpdateSamuraiSkill(eSkillTiming.ShowDirection))
			{
				m_ActionState = eActionState.EnemySkill_ShowDirection;
			}
			else
			{
				goto JP_Term;
			}

		// ------------

		JP_EnemySkill_ShowDirection:
			
			// 敵スキル使用チェック
			if(UpdateEnemySkill(eSkillTiming.ShowDirection))
			{
				m_ActionState = eActionState.PreShowDirection;
			}
			else
			{
				goto JP_Term;
			}
		
		// ------------

		JP_PreShowDirection:

			// ReflexWallのフィードバックがありフラグの立て直しがあった時は直前の攻撃を終わらせに行く
			if( m_BattleCalc.CooperationD)
			{
				// When CooperationD is set, m_PreShowDirection is raised, and
				// JP_PreShowDirectionWait holds until it reads false again.
				m_PreShowDirection = true;
			}
			// ClearOneShotDemo runs on every pass, including the retries made while waiting for
			// the main demo to load.
			m_BattleDemo.ClearOneShotDemo();
			// While the main samurai demo has not finished loading and no solo demo exists, this
			// state is retried. After that, a missing solo demo is loaded by a coroutine, and the
			// wait state below holds until ExistsDemoSolo turns true.
			if( (false == isLoadBattleDemoMainSamuraiEnded) && (BattleDemo.ExistsDemoSolo() == false) )
			{
				goto JP_Term;
			}
			if(m_BattleDemo.ExistsDemoSolo() == false)
			{
				cGameManager.StartCoroutine( m_BattleDemo.LoadOneShotDemoSolo() );
			}

			m_ActionState = eActionState.PreShowDirectionWait;
			goto JP_PreShowDirectionWait;

		// ------------

		JP_PreShowDirectionWait:

			// 一つ前のデモが終わるまで待つ
			if(m_PreShowDirection == true)
			{
				goto JP_Term;
			}
			// Also holds while m_playEffectBufferAll is set.
			if(m_playEffectBufferAll == true)
			{
				goto JP_Term;
			}
			if(m_BattleDemo.ExistsDemoSolo() == false)
			{
				goto JP_Term;
			}

			// ダメージ計算(積み上げのみ)
			m_BattleCalc.calcActionTotalDamage();


			// 通り魔なら
			if(m_BattleCalc.CutIn == true)
			{
				// With a cut-in, the camera parameters are set and execution falls into
				// JP_ShowCutInMoveCamera in this call. Without one, the saved demo starts and the
				// flow jumps to JP_ShowDirection.
				setShowCutInMoveCameraParameters();
			}
			else
			{
				// 演出開始(２回目なので保存されているやつを使う)
				m_BattleDemo.battleDemoDecision();

				// Fullscreen touch is enabled only when the active camera is not the free camera.
				m_UIMain.SetEnabledTouchFullscreen(!BattlePoint.ActiveCameraIsFreeCamera);

				// 敵
				if(m_BattleCalc.ActorSide == eActorSide.Enemy)
				{
					showEnemySkill(m_BattleCalc.EnemyActionData.Name);

					// For enemy actions the player side is shown unless the last demo used the
					// Global camera type; for player actions only a PartyAll range shows it.
					if(m_BattleDemo.getCamTypeLastDemo() != eBattleDemoCamType.Global)
					{
						showPlayerSideAll();
					}
				}
				else
				{
					switch(m_BattleCalc.CommandActionData.Range)
					{
						case eAttackRange.PartyAll:
							showPlayerSideAll();
							break;
					}
				}

				m_ActionState = eActionState.ShowDirection;
				
				// 演出中
				goto JP_ShowDirection;
			}

		// ------------

		JP_ShowCutInMoveCamera:
			
			m_BattleDemo.Kunoichi.setMotionKunoichiCutin();
			
			// setMotionKunoichiCutin is called on every pass, even while waiting on the cut-in
			// preload, a moving load or the camera.
			if(m_PreloadCutInAssetBundles == true)
			{
				return;
			}

			if(m_isMovingLoad == true)
			{
				return;
			}
			
			if( m_BattleCamera.isGlobalCameraMoving() )
			{
				return;
			}
			
			m_ActionState = eActionState.ShowCutIn;

		// ------------

		JP_ShowCutIn:
			
			// DeckReviewSamurai カットインに戻る要求が来るまでウェイト
			if( m_UIMain.waitSamuraiSpecialCutInBack )
			{
				return;
			}
			// m_SamuraiSpecialCutIn is raised, and the next call moves on to ShowCutIn2, which
			// holds while the UI reports a cut-in playing.
			m_SamuraiSpecialCutIn = true;
			
			m_ActionState = eActionState.ShowCutIn2;
			goto JP_Term;

		// ------------

		JP_ShowCutIn2:
			
			// カットイン再生
			if(m_UIMain.IsCutIn == true)
			{
				// カットイン再生中はカメラ変更
				return;
			}

			// 切り札発動中に自由視点カメラに変更→グロ祠カットインの演出のため処理順を変更
			m_BattleCamera.changeFreeCamera(0f);
			// 切り札のキャンセルを自由視点で正しく行うためGlobalCameraをFreeCameraのコピーをする
			m_BattleCamera.copyFreeCameraToGlobalCamera();

			// The camera switch and copy above repeat on each call until the solo demo exists.
			// Only then are the cut-in flags cleared and the saved demo restarted.
			if (m_BattleDemo.ExistsDemoSolo() == false)
			{
				return;
			}
			
			//カットインフラグをクリア
			m_BattleCalc.CutIn = false;
			m_SamuraiSpecialCutIn = false;
			m_BattleDemo.Release();
			
			m_UIMain.SetEnabledTouchFullscreen(true);
			disableLookatTargetAllEnemy();
			
			// 演出開始(２回目なので保存されているやつを使う)
			m_BattleDemo.battleDemoDecision();
			
			// 自分
			if(m_BattleCalc.ActorSide != eActorSide.Enemy)
			{
				switch(m_BattleCalc.CommandActionData.Range)
				{
					case eAttackRange.PartyAll:
						showPlayerSideAll();
						break;
				}
			}
			
			// 次の戦闘開始時くノ一にIdleが当てられていないため手動で設定する
			m_BattleDemo.Kunoichi.Anim.SetInteger("State", 0);
			m_BattleDemo.Kunoichi.Anim.Play("Idle");
			m_ActionState = eActionState.ShowDirection;

		// ------------

		JP_ShowDirection:
			
			// フレックス表示待ち時間更新
			updateFlexWaitTime();

			// 終了
			if(m_BattleDemo.battleDemoIsEnd() == false || BattleCalc.isPlayingEffectBuffer() == true)
			{
				// updateFlexWaitTime runs on every pass while the demo or buffered effects are
				// still playing.
				goto JP_Term;
			}

			if(m_AutoBattle == false)
			{
				m_UIMain.SetEnabledTouchFullscreen(false);
			}
			m_BattleDemo.Release();

			// From here the action's results are applied in one pass. The demo is released,
			// FirstAction is cleared, and a counter command starts the actor's color blink.
			m_BattleCalc.FirstAction = false;

			// 侍
			if(m_BattleCalc.ActorSide == eActorSide.Player)
			{
				cCommandActionData CommandActionData = m_BattleCalc.CommandActionData;
				
				if(CommandActionData != null)
				{
					if(CommandActionData.isCounterCommand == true)
					{
						m_BattleDemo.Samurai[m_BattleCalc.ActorIndex].startBlinkColor(true);
					}
				}
			}
			
			// スリップ落とし
			m_BattleCalc.feedbackSlipDown();
			
			// ダウンチェック
			bool ApprovedAttackSeries = m_BattleCalc.actionFeedback();
			
			// 累積ダメージ反映
			m_BattleCalc.actionFeedbackTotalDamage();
			
			playEffectBufferAll();
			
			
			// リフレクトウォールダメージ更新(反射による)
			m_BattleCalc.updateBattleStatusReflexWallAll();
			
			// When absorption or reflection feedback occurs, normal flow stops here. The
			// all-attack reload check runs again, and if ReflexDamage is above zero the actor
			// plays a reflect hit in its action's element. JP_FeedbackAbsorptionAndReflex takes
			// over on the next call.
			if(m_BattleCalc.FeedbackAbsorptionAndReflex() == true)
			{
				m_ActionState = eActionState.FeedbackAbsorptionAndReflex;
				
				// リフレクトで相手が吹っ飛んだ場合、次の攻撃で相手が戻って来てしまうためチェック
				if (checkRePreloadAllAttack()) {
					m_RePreLoadAllAttack = true;
				}
				
				if(m_BattleCalc.ReflexDamage > 0)
				{
					if(m_BattleCalc.ActorSide == eActorSide.Player)
					{
						m_BattleDemo.Samurai[m_BattleCalc.ActorIndex].playReflectDamage(m_BattleCalc.CommandActionData.Element);
					}
					else
					{
						m_BattleDemo.Enemy[m_BattleCalc.ActorIndex].playReflectDamage(m_BattleCalc.EnemyActionData.Element);
					}
				}
				
				goto JP_Term;
			}

			
			// 死亡時の処理
			for(int i = 0; i < m_BattleCalc.Enemy.Length; i++)
			{
				// Every null or dead enemy slot has its status panel hidden, including slots set
				// to null by a getaway.
				cEnemy Enemy = m_BattleCalc.Enemy[i];
				if(Enemy == null || Enemy.IsDead == true)
				{
					cPrefabControllerBattleUIEnemyStatus enemyStatus = m_UIMain.GetEnemyStatus(i);
					enemyStatus.Hide();
				}
			}
			
			
			// 次セットへ
			if(m_BattleCalc.isApprovedAttackSeries == true)
			{
				// If isApprovedAttackSeries still reads true, per-series values are reset, buffs
				// are refreshed and the flow jumps back to JP_CalcAction. Damage, the demo and
				// this feedback then repeat for the next set.
				m_BattleCalc.resetActionParamAtAttackSeries();
				reserveUpdateBuffValueAll();
				
				m_ActionState = eActionState.CalcAction;
				goto JP_CalcAction;
			}
			
			m_BattleDemo.resetSkip();

			// The value returned earlier by actionFeedback only decides whether JP_ShowDirection2
			// grants chakra first; both paths update the gauges and reach the cooperation check.
			if ( ApprovedAttackSeries )
			{
				m_ActionState = eActionState.ShowDirection2;
				goto JP_ShowDirection2;
			}
			else
			{
				// 気合ゲージ更新
				m_UIMain.UpdateMPHP();
				
				// 連携技判定！
				m_ActionState = eActionState.CooperationStart;
				
				goto JP_CooperationStart;
			}

		// ------------

		JP_ShowDirection2:
			m_BattleCalc.ActionFeedbackShowChakraGet();

			// 気合ゲージ更新
			m_UIMain.UpdateMPHP();
			
			// 連携技判定！
			m_ActionState = eActionState.CooperationStart;
			
		// ------------

		JP_CooperationStart:

			// 連携技チェック
			m_CooperationState = m_BattleCalc.calcCooperation();
			
			
			// calcCooperation's result is kept in m_CooperationState, and the wait below blocks
			// while it stays true.
			m_ActionState = eActionState.CooperationWait;

		// ------------

		JP_CooperationWait:

			// 連携演出が終了するまでブロック
			if(m_CooperationState == true )
			{
				goto JP_Term;
			}

			m_ActionState = eActionState.Report;
			
		// ------------

		JP_Report:
			// フレックス表示待ち時間更新
			updateFlexWaitTime();
			// 終了
			if(BattleCalc.isPlayingEffectBuffer() == true)
			{
				// Once buffered effects finish, EndAction skills are gathered for the actor's side
				// with null passed for the other side, and the EndAction chain runs in this call.
				return;
			}
			// アバターアビリティ抽出
			if(m_BattleCalc.ActorSide == eActorSide.Player)
			{
				m_BattleCalcSamuraiSkill.calcActivateSkillEndAction(m_BattleCalc.getActorSamurai());
				m_BattleCalcEnemySkill.calcActivateSkillEndAction(null);
			}
			else
			{
				m_BattleCalcEnemySkill.calcActivateSkillEndAction(m_BattleCalc.getActorEnemy());
				m_BattleCalcSamuraiSkill.calcActivateSkillEndAction(null);
			}
			
			m_ActionState = eActionState.LeaderSkill_EndAction;
			goto JP_LeaderSkill_EndAction;		

		// ------------

		JP_Report2:
			if(BattleCalc.isPlayingEffectBuffer())
			{
				return;
			}
			
			// After the EndAction chain, the battle-end check decides the turn. A defeat sets Lose
			// and stops here; in tower mode without retiring, enemy damage and local tower data
			// are saved first. Any other end goes to JP_End.
			m_BattleEnd = m_BattleCalc.checkBattleEnd();
			
			// 負けた時の演出をする
			if(m_BattleEnd == true)
			{
				if(m_DefeatedFlag == true)
				{
					updateBattleStatusForEndTurn();
					
					if ( m_isTower && !m_Retire )
					{
						SaveTowerEnemyDamage();
						ParamManager.Tower.SaveLocalStrage( false , true );
					}

					m_TurnState = eTurnState.Lose;
					return;
				}
				else
				{
					m_ActionState = eActionState.End;
					goto JP_End;
				}
			}

			// Without an end, the options are tried in order: the all-attack dialog, the kunoichi
			// pursuit dialog, a ready pursuit that goes straight to the announcement, or else End.
			// Whichever is chosen starts on the next call.
			m_BattleDemo.ResetActorPosition();
			
			if(m_BattleCalc.enableAllAttack())
			{
				m_ShowDialogAllAttack = true;
				m_ActionState = eActionState.ShowDialogAllAttack;
				goto JP_Term;
			}
			
			if(m_BattleCalc.enableKunoichiPursuit())
			{
				m_ShowDialogKunoichiPursuit = true;
				m_ActionState = eActionState.ShowDialogKunoichiPursuit;
				goto JP_Term;
			}
			else if(m_BattleCalc.readyPursuit())
			{
				m_PreloadKunoichiPursuit = true;
				
				clearFlexWaitTime();
				DisplayStatus(false);
				m_BattleCalc.clearDownThisAction();
				m_BattleCalc.clearAllOneShotBattleStatus();
				m_ActionState = eActionState.DisplayAnnounce;
			}
			else m_ActionState = eActionState.End;
			goto JP_Term;


		// ------------

		JP_DisplayAnnounce:
			
			if(m_BattleCalc.checkAllAttack() == true)
			{
				// An active all-attack waits out wait(0.8f), starts the all-out demo, marks the
				// field as having used it and drops any pending pursuit before moving to
				// AllAttack. Otherwise a ready pursuit moves to PursuitPreload. If neither holds,
				// the state stays and is checked again on the next call.
				if ( wait( 0.8f ))
				{ return; }
				
				m_AllAttackFinish = checkDisplayableAllAttackFinishCutIn();
				m_BattleDemo.attackAllOutStart( ParamManager.Player.Kunoichi.ID , m_AllAttackFinish );
				
				if(m_FieldData != null) m_FieldData.UseAllAttack = true;
				
				// 終了ペナ引き継がない
				m_BattleCalc.clearPursuit();
				
				// Announceデモが終わるまで
				m_ActionState = eActionState.AllAttack;
				
				m_BattleDemo.ResetKunoichiPosition();
			}
			else if(m_BattleCalc.readyPursuit())
			{
				setEnemyWeak(null, null);
				
				m_ActionState = eActionState.PursuitPreload;

				m_BattleDemo.ResetKunoichiPosition();

				// The pursuit path copies the free camera into the global camera before the
				// preload.
				m_BattleCamera.copyFreeCameraToGlobalCamera();
			}
			goto JP_Term;


		// ------------

		JP_LeaderSkill_EndAction:
			
			// アバターアビリティ使用チェック
			if(UpdateLeaderSkill(eSkillTiming.EndAction))
			{
				m_ActionState = eActionState.SamuraiSkill_EndAction;
			}
			else
			{
				goto JP_Term;
			}

		// ------------

		JP_SamuraiSkill_EndAction:
			
			// 侍スキル使用チェック
			if(UpdateSamuraiSkill(eSkillTiming.EndAction))
			{
				m_ActionState = eActionState.EnemySkill_EndAction;
			}
			else
			{
				goto JP_Term;
			}

		// ------------

		JP_EnemySkill_EndAction:
			
			// 敵スキル使用チェック
			if(UpdateEnemySkill(eSkillTiming.EndAction))
			{
				m_ActionState = eActionState.Report2;
				// The EndAction chain ends in JP_Report2 in the same call.
				goto JP_Report2;      // <----------
			}
			else
			{
				goto JP_Term;
			}

		// ------------

		JP_AllAttackPreload:

			if(m_isMovingLoad)
			{
				// The all-attack sequence moves at most one step per call: preload, camera move,
				// cut-in, demo, attack, end wait, after-bonus, then End.
				return;
			}
			
			m_UIMain.ShowTeamOrder(false);
			
			
			m_ActionState = eActionState.AllAttackMoveCamera;
			
			m_BattleDemo.Kunoichi.setMotionKunoichiCutin();
			
			goto JP_Term;

		// ------------

		JP_AllAttackMoveCamera:
			
			if( m_BattleCamera.isGlobalCameraMoving() )
			{
				return;
			}
			
			m_ActionState = eActionState.AllAttackCutIn;
			goto JP_Term;

		// ------------

		JP_AllAttackCutIn:
			
			startAllAttackCutIn();
			
			showPlayerSideAll();
			
			m_ActionState = eActionState.AllAttackDemo;
			
			// m_AllAttackFinish is recomputed here. When it is true, the finish cut-in is created
			// by a coroutine, and JP_AllAttackDemo waits for it to finish loading.
			m_AllAttackFinish = checkDisplayableAllAttackFinishCutIn();
			
			if(m_AllAttackFinish)
			{
				cGameManager.StartCoroutine(m_UIMain.CreateAllAttackFinishCutIn());
			}
			goto JP_Term;

		// ------------

		JP_AllAttackDemo:
		
			// カットイン終了待ち
			if(m_UIMain.IsCutIn == true)
			{
				return;
			}

			if( m_AllAttackFinish && m_UIMain.checkAllAttackFinishCutInLoading())
			{
				return;
			}

			// 自由視点カメラへ
			m_BattleCamera.changeFreeCamera(0f);
			// 切り札のキャンセルを自由視点で正しく行うためGlobalCameraをFreeCameraのコピーをする
			m_BattleCamera.copyFreeCameraToGlobalCamera();
			
			m_BattleDemo.attackAllOutStart( ParamManager.Player.Kunoichi.ID , m_AllAttackFinish );
			
			m_BattlePoint.AllAttackFinishCutIn = false;
			
			if(m_FieldData != null) m_FieldData.UseAllAttack = true;
			
			// 暗転がカットイン終了でフェードインされるのでタイミングがずれて暗転⇒黒⇒ヒカリが発生
			// 予め暗いフェードインされているので最大値に設定して黒⇒光ができる様にする
			GenericUI.SetFadeDuration(0);
			GenericUI.FadeIn(0);
			
			m_UIMain.SetEnabledTouchFullscreen(true);
			
			m_ActionState = eActionState.AllAttack;
			goto JP_Term;
			
		// ------------

		JP_AllAttack:
		
			checkAllAttackFinishCutIn();
			
			// The demo end is awaited only while an all-attack is active and the battle has not
			// ended; otherwise the flow goes straight to the end wait.
			if(m_BattleCalc.checkAllAttack() == true && m_BattleEnd == false)
			{
				if(m_BattleDemo.allAttackBattleDemoIsEnd() == false)
				{
					goto JP_Term;
				}
				m_BattleDemo.ReleaseAllAttack();
				
				m_UIMain.ShowTeamOrder(true);
				m_UIMain.SetEnabledTouchFullscreen(false);
				
				// リフレクトウォールダメージ更新(反射による)
				m_BattleCalc.updateBattleStatusReflexWallAll();
			}
			
			m_ActionState = eActionState.AllAttackEndWait;
			goto JP_Term;

		// ------------

		JP_AllAttackEndWait:
			
			checkAllAttackFinishCutIn();
			
			if( wait( 0.3f ))
			{ return; }

			// After the wait(0.3f) pause, the all-attack results are applied and every enemy's
			// down and stun states are cleared before the return demos start.
			m_BattleCalc.actionFeedbackAllAttack();
			
			m_BattleCalc.clearDownAndStunAllEnemy();
			
			// 戻ってくる演出
			m_BattleDemo.backToSamuraiInterrupt();
			// ガードしていたら戻ってくる演出
			m_BattleDemo.backToSamuraiGuard();
			
			m_ActionState = eActionState.AllAttackAfterBonus;
			goto JP_Term;
			
			// ------------
			
		JP_AllAttackAfterBonus:
			
			if(m_BattleCamera.isGlobalCameraMoving()) return;

			// Post-all-attack healing is applied only after the camera settles, and its effects
			// are flushed before the action ends.
			m_BattleCalc.cureAfterAllAttack();
			
			playEffectBufferAll();
			
			// 侍が行動を終了した時の処理へ
			m_ActionState = eActionState.End;
			goto JP_Term;

		// ------------

		JP_PursuitPreload:

			if(m_isMovingLoad == true)
			{
				return;
			}
			
			// ロックされていたら解除する
			m_BattlePoint.stopCameraTransform();
			// Preload and the camera move each end the call; the pursuit attack starts in the same
			// call that finds the camera settled.
			m_ActionState = eActionState.PursuitMoveCamera;
			
			goto JP_Term;

		// ------------

		JP_PursuitMoveCamera:
			
			if( m_BattleCamera.isGlobalCameraMoving() )
			{
				return;
			}
			
			m_ActionState = eActionState.PursuitMoveCamera2;

		// ------------

		JP_PursuitMoveCamera2:
			
			m_ActionState = eActionState.PursuitEndWait;
			
			// m_KunoichiPursuitCutIn is raised as the attack starts, and JP_PursuitEndWait holds
			// until it reads false and the demo ends.
			m_KunoichiPursuitCutIn = true;
			m_BattleDemo.attackKunoichiPursuit(ParamManager.Player.Kunoichi.ID, null );
			goto JP_Term;

		// ------------

		JP_PursuitEndWait:
			
			if(m_BattleCalc.readyPursuit() == true)
			{
				if(m_KunoichiPursuitCutIn == true)
				{
					goto JP_Term;
				}
				
				if(m_BattleDemo.battleDemoIsEnd() == false)
				{
					goto JP_Term;
				}
				
				m_BattleDemo.Release();
				

				// Pursuit results are applied and the pursuit is cleared. An all-attack is offered
				// if it has become available; otherwise downs are cleared and the cameras reset.
				m_BattleCalc.actionFeedbackKunoichiPursuit();
			
				m_BattleCalc.clearPursuit();
				
				
				m_BattleCamera.changeFreeCamera(0f);
				
				
				// リフレクトウォールダメージ更新(反射による)
				m_BattleCalc.updateBattleStatusReflexWallAll();
				
				if(m_BattleCalc.enableAllAttack())
				{
					m_ShowDialogAllAttack = true;
					m_BattleCalc.clearDownThisAction();
					m_ActionState = eActionState.ShowDialogAllAttack;
					goto JP_Term;
				}
				
				m_BattleCalc.clearDownThisAction();
			}
			
			// 自由視点カメラをデフォに戻す
			m_BattleCamera.changeFreeCamera(0f);
			// FreeCameraがデフォに戻った状態でGlobalCameraへコピーをして終了へ
			m_BattleCamera.copyFreeCameraToGlobalCamera();
			
			// If no pursuit was ready on arrival, only the camera reset runs before End.
			m_ActionState = eActionState.End;
			goto JP_Term;

		// ------------

		JP_End:
			
			// 立てなくさせていた敵を立たせる
			ResetActorPositionAll();
			
			// 気絶表示フレックスを表示する都合上、終了は表示が終わるまで待機
			if (BattleCalc.isPlayingEffectBuffer()) { return; }
			// ResetActorPositionAll above runs on every pass while buffered effects or damage
			// numbers are still showing; the steps below run only once both have finished.
			if (UIMain.isDisplayDamage()) { return; }

			// フレックス表示待ち時間クリア
			resetFlexWaitTime();

			// 攻撃には成功した場合は気合回復
			addMpByAction();

			// 気合ゲージ更新
			m_UIMain.UpdateMPHP();


			// 死んだ味方の表示をする
			m_DeadMemberChange = true;

			// 死んだ味方の表示処理へ
			m_ActionState = eActionState.DeadSamuraiAdvent;
			// m_DeadMemberChange was just set, so JP_DeadSamuraiAdvent returns at once and keeps
			// waiting on later calls until the flag reads false.
			goto JP_DeadSamuraiAdvent;
		 // ------------

		JP_FeedbackAbsorptionAndReflex:
			
			// ちょっと待ち
			if (wait(0.5f))
			{ return; }
			
			// 改めて待つ（吸収を待つため）
			if(BattleCalc.isPlayingEffectBuffer()) { return; }
			
			// AttackSeriesが始まっていた時は
			if(m_BattleCalc.checkApprovedAttackSeries() == true)
			{
				// After the wait(0.5f) pause and the buffered effects, an approved attack series
				// resumes damage calculation. Otherwise the flow goes straight to JP_Report2,
				// without passing through JP_Report and its EndAction skill chain.
				m_BattleCalc.resetActionParamAtAttackSeries();
				
				m_ActionState = eActionState.CalcAction;
				goto JP_CalcAction;
			}
			else
			{
				m_ActionState = eActionState.Report2;
				goto JP_Report2;
			}

		// ------------

		JP_DeadSamuraiAdvent:
			
			// 死んだ味方の表示が終わるまでブロック
			if(m_DeadMemberChange == true)
			{
				return;
			}
			
			if(m_ExecuteDeadMemberChange == true)
			{
				// m_ExecuteDeadMemberChange is consumed here. When it was set, a wait(0.5f) pause
				// comes before the end step.
				m_ExecuteDeadMemberChange = false;
				
				m_ActionState = eActionState.DeadSamuraiAdventWait;
			}
			else
			{
				m_ActionState = eActionState.EndCameraMoveWait;
				goto JP_EndCameraMoveWait;
			}

		// ------------

		JP_DeadSamuraiAdventWait:

			if( wait( 0.5f ) )
			{
				return;
			}			

			m_ActionState = eActionState.EndCameraMoveWait;

			// ------------

		JP_EndCameraMoveWait:
			
			// 行動回数、フィールド状態異常残りターン数更新_状態異常計算
			m_BattleCalc.updateBattleStatusActor(eTimingSkillEffectEnd.EndAction);
			
			m_BattleCalc.clearAllOneShotBattleStatus();

			// おまけover越え対応
			m_BattleEnd = m_BattleCalc.checkBattleEnd();

			// 次の人へ
			int actCycle = m_BattleCalc.ActCycle;
			
			// ActCycle is captured before checkActCycle runs. If the actor is not incapacitated,
			// checkActCycle returns true and the battle has not ended, the same actor acts again
			// from SelectCommand on the next call. Example: a captured value of 1 with ActCycle
			// reading 2 afterwards shows the one-more banner and sound; an unchanged count shows
			// nothing.
			if (!m_BattleCalc.checkActorIncapacitate() && m_BattleCalc.checkActCycle() && !m_BattleEnd)
			{
				// おかわり表示
				if (actCycle < m_BattleCalc.ActCycle)
				{
					m_UIMain.ShowOneMore(m_BattleCalc.ActorSide);
					
					SoundManager.PlaySE("se503");
				}
				
				// 行動が決まったら自由視点カメラへ
				m_BattleCamera.changeFreeCamera(0f);
				
				m_ActionState = eActionState.SelectCommand;
				goto JP_Term;
			}

			// 味方側のみ毒のフィードバックを行う
			if(m_BattleCalc.performedFeedback())
			{
				// When performedFeedback reports true, a PoisonFeedback pause of wait(1f) comes
				// before the battle-end check; otherwise the command panel is hidden and the check
				// runs in this call.
				m_ActionState = eActionState.PoisonFeedback;
				goto JP_Term;
			}

			m_UIMain.ShowCommand(false, true);
			
			// 戦闘終了チェックへ
			m_ActionState = eActionState.BattleEndCheck;
			goto JP_BattleEndCheck;
			
		// ------------

		JP_PoisonFeedback:

			// ちょっと待ち
			if(wait(1f)) return;
			
			// 戦闘終了チェックへ
			m_ActionState = eActionState.BattleEndCheck;


		// ------------

		JP_BattleEndCheck:
			
			m_BattleEnd = m_BattleCalc.checkBattleEnd();

			// 終了
			if(m_BattleCalc.LastActionHero == true || m_BattleEnd == true)
			{
				// 負けた時の演出をする
				if(m_DefeatedFlag == true)
				{
					// LastActionHero or a battle end closes the turn. A defeat sets Lose and
					// returns with the state left at BattleEndCheck; any other case sets
					// eTurnState.End. In every non-defeat case the action state goes back to Start
					// for the next call.
					updateBattleStatusForEndTurn();
					m_TurnState = eTurnState.Lose;
					return;
				}
				
				m_TurnState = eTurnState.End;
			}
			
			// 次の人へ
			m_ActionState = eActionState.Start;
			goto JP_Term;


		// ------------

		JP_ShowDialogAllAttack:
		
			if(m_ShowDialogAllAttack == true)
			{
				// Holds until m_ShowDialogAllAttack reads false and the all-attack cut-in preload
				// is done, then reads the dialog result.
				return;
			}
			
			if(m_UIMain.isPreloadAllAttackCutIn)
			{
				return;
			}
			
			if(m_UIMain.getResultAllAttackConfirmDialog() == true)
			{
				// Accepting sets up the all-attack. The weakness display is reset, one-shot
				// statuses and the flex wait are cleared, the all-attack is flagged and computed,
				// and the pursuit is dropped. AllAttackPreload then runs from the next call.
				setEnemyWeak(null, null);
				
				m_BattleCalc.clearAllOneShotBattleStatus();
				
				// フレックス表示待ち時間クリア
				resetFlexWaitTime();

				// 切り札を使用
				m_BattleCalc.setAllAttack();
				m_BattleCalc.clearDownThisAction();
				
				DisplayStatus(false);
				
				// 終了ペナ引き継がない
				m_BattleCalc.clearPursuit();
				
				m_BattleCalc.calcAllAttack();

				m_BattleDemo.ResetKunoichiPosition();
				
				m_ActionState = eActionState.AllAttackPreload;
				
				m_UIMain.ShowCommand(false, false);
				
				goto JP_Term;
			}
			else
			{
				// Declining offers the kunoichi pursuit dialog in the same call when it is
				// enabled, and otherwise ends the action.
				if(m_BattleCalc.enableKunoichiPursuit())
				{
					m_ShowDialogKunoichiPursuit = true;
					m_ActionState = eActionState.ShowDialogKunoichiPursuit;
					goto JP_ShowDialogKunoichiPursuit;
				}
				else
				{
					m_ActionState = eActionState.End;
				}
			}
			goto JP_Term;

		// ------------

		JP_ShowDialogKunoichiPursuit:
			
			if(m_ShowDialogKunoichiPursuit == true)
			{
				// Holds until m_ShowDialogKunoichiPursuit reads false. Accepting computes the
				// pursuit and moves to DisplayAnnounce; declining ends the action. Both take
				// effect on the next call.
				return;
			}
			
			if(m_UIMain.getResultKunoichiPursuitConfirmDialog() == true)
			{
				clearFlexWaitTime();

				DisplayStatus(false);
				
				m_BattleCalc.clearDownThisAction();
				
				m_BattleCalc.clearAllOneShotBattleStatus();
				
				m_BattleCalc.calcKunoichiPursuit();
				
				m_ActionState = eActionState.DisplayAnnounce;
			}
			else
			{
				m_ActionState = eActionState.End;
			}
		
		// ------------

		JP_Term: ;
		
		}
	}
}
