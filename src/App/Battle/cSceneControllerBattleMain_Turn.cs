/*
 * Runs one battle turn as a state machine that is called once per frame. UpdateTurn moves
 * m_TurnState forward with goto case while nothing needs to wait, and breaks to resume next frame
 * whenever a tutorial, demo, skill effect or player input has to finish first. A turn runs the
 * start-of-turn cooperation check and status updates, then leader, samurai and enemy skills at
 * StartTurn timing, then either the kunoichi-only command or the actors' actions. After End, the
 * same three skill kinds run at EndTurn timing before the loop returns to Start.
 * UpdateKunoichiCommand is a nested state machine for choosing, targeting and running a kunoichi
 * command, including the escape roll, and the skill helpers share isPlayingSkillEffect and the two
 * target-list builders.
 */
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Battle
{
	public partial class cSceneControllerBattleMain : aSceneController
	{
		/// <summary>
		/// 侍スキル・敵スキルの段階（発動させたら演出の終わりを待つ）
		/// </summary>
		private enum eSkillState
		{
			None,
			Wait,
		}

		/// <summary>
		/// Samurai and enemy skills each have their own field, so each side's wait for its effects
		/// is tracked separately between frames.
		/// </summary>
		private eSkillState m_SamuraiSkillState = eSkillState.None;
		private eSkillState m_EnemySkillState = eSkillState.None;

		/// <summary>
		/// スキルの効果演出を流し終えたか
		/// </summary>
		private bool isPlayingSkillEffect()
		{
			// Returns true while either the whole-buffer playback flag or the calc's effect buffer
			// reports playing, and callers advance only once it returns false.
			return m_playEffectBufferAll || m_BattleCalc.isPlayingEffectBuffer();
		}

		#region ターン

		/// <summary>
		/// 1ターン分の進行（開始処理 → スキル → 各行動 → 終了 / 敗北 → コンティニュー）
		/// </summary>
		private void UpdateTurn()
		{
			// Each case either breaks, so the state is re-entered on the next frame, or sets
			// m_TurnState and jumps with goto case, so several states can complete in a single
			// call.
			switch( m_TurnState )
			{
			case eTurnState.None:
				break;

			case eTurnState.Start:
				// Turn is incremented before any other use in the turn, so the Turn == 1 check in
				// StartNotice sees the value for the turn now starting.
				m_BattleCalc.Turn++;
				// From the second turn on, the first-turn advantage is cleared and the actor order
				// is rebuilt, while turn 1 keeps the order that was set before the first call.
				if( m_BattleCalc.Turn > 1 )
				{
					// 先制・不意打ちは最初のターンだけ
					m_BattleCalc.clearAdvantage();
					m_BattleCalc.setActorTurnArray();
				}
				m_BattleCalc.resetActionParam();
				m_BattleCalc.EscapeFailedFlag = false;
				// Reset every turn and set to false in the kunoichi Decision step, which limits
				// the kunoichi to one command per turn.
				KunoichiCommandEnable = true;
				m_TurnState = eTurnState.CooperationStart;
				goto case eTurnState.CooperationStart;

			case eTurnState.CooperationStart:
				m_CooperationStateTurnStart = m_BattleCalc.calcCooperationTurnStart();
				m_TurnState = eTurnState.CooperationStartWait;
				goto case eTurnState.CooperationStartWait;

			case eTurnState.CooperationStartWait:
				// Waits for as long as m_CooperationStateTurnStart stays true, and this method
				// does not clear the flag itself.
				if( m_CooperationStateTurnStart )
				{
					break;
				}
				m_TurnState = eTurnState.StartLogic;
				goto case eTurnState.StartLogic;

			case eTurnState.StartLogic:
				// 継続回復
				m_BattleCalc.UpdateBattleStatusTurnBase();
				m_BattleCalcSamuraiSkill.calcActivateSkillStartTurn();
				m_BattleCalcEnemySkill.calcActivateSkillStartTurn();
				playEffectBufferAll();
				m_TurnState = eTurnState.MoveAllCamera;
				goto case eTurnState.MoveAllCamera;

			case eTurnState.MoveAllCamera:
				m_BattleCamera.changeFreeCamera( 0f );
				m_TurnState = eTurnState.StartNotice;
				goto case eTurnState.StartNotice;

			case eTurnState.StartNotice:
				m_UIMain.Turn( m_BattleCalc.Turn );
				m_BattleCalc.initActorCursor();
				m_TurnState = eTurnState.Tutorial;
				// A tutorial is flagged only on turn 1 and only if one exists for this wave setup;
				// Tutorial then holds until m_ShowTutorial turns false.
				if( m_BattleCalc.Turn == 1 && m_UIMain.checkTutorialExist( m_isWave, m_WaveCount ) )
				{
					m_ShowTutorial = true;
				}
				goto case eTurnState.Tutorial;

			case eTurnState.Tutorial:
				if( m_ShowTutorial )
				{
					break;
				}
				m_TurnState = eTurnState.LeaderSkill;
				goto case eTurnState.LeaderSkill;

			case eTurnState.LeaderSkill:
				// Each skill stage returns false while its effects play, so the state stays here
				// and calls the stage again next frame, keeping the order leader, samurai, enemy.
				if( !UpdateLeaderSkill( eSkillTiming.StartTurn ) )
				{
					break;
				}
				m_TurnState = eTurnState.SamuraiSkill;
				goto case eTurnState.SamuraiSkill;

			case eTurnState.SamuraiSkill:
				if( !UpdateSamuraiSkill( eSkillTiming.StartTurn ) )
				{
					break;
				}
				m_TurnState = eTurnState.EnemySkill;
				goto case eTurnState.EnemySkill;

			case eTurnState.EnemySkill:
				if( !UpdateEnemySkill( eSkillTiming.StartTurn ) )
				{
					break;
				}
				m_TurnState = eTurnState.ForkAction;
				goto case eTurnState.ForkAction;

			case eTurnState.ForkAction:
				// くノ一が指示を出せるターンなら、くノ一だけが動けるかを先に見る
				if( !KunoichiCommandEnable || m_AutoBattle )
				{
					m_TurnState = eTurnState.WaitAction;
					goto case eTurnState.WaitAction;
				}
				m_TurnState = eTurnState.CheckKunoichiStandAlone;
				goto case eTurnState.CheckKunoichiStandAlone;

			case eTurnState.CheckKunoichiStandAlone:
				// If no samurai can take orders, only the kunoichi command is offered, in skip
				// mode, and m_ActionState is set to Start so the End step of UpdateKunoichiCommand
				// knows to return to WaitAction.
				if( isSamuraiCommandable() )
				{
					m_TurnState = eTurnState.WaitAction;
					goto case eTurnState.WaitAction;
				}
				// 指示を受けられる侍がいない：くノ一のコマンドだけを出す（スキップで侍の行動順へ）
				m_ActionState = eActionState.Start;
				switchKunoichiCommand();
				m_UIMain.SetKunoichiCommandSkipMode( true );
				break;

			case eTurnState.WaitAction:
				m_ActionState = eActionState.Start;
				m_TurnState = eTurnState.Action;
				goto case eTurnState.Action;

			case eTurnState.Action:
				UpdateTurnAction();
				break;

			case eTurnState.KunoichiCommand:
			case eTurnState.ShowKunoichiCommandEffect:
			case eTurnState.ShowKunoichiCommandEffectEnd:
				UpdateKunoichiCommand();
				break;

			// Lose raises the demo flag and then holds in LoseDemo until that flag is cleared.
			case eTurnState.Lose:
				m_LoseDemoFlag = true;
				m_TurnState = eTurnState.LoseDemo;
				break;

			case eTurnState.LoseDemo:
				if( m_LoseDemoFlag )
				{
					break;
				}
				m_TurnState = eTurnState.Continue;
				goto case eTurnState.Continue;

			case eTurnState.Continue:
				// Execute means the continue screen is still running; Continue clears the defeat
				// and end flags and requests the continue effect; GiveUp ends the battle through
				// the main state.
				switch( UpdateContinue() )
				{
				case eUpdateContinueReturn.Execute:
					break;
				case eUpdateContinueReturn.Continue:
					m_DefeatedFlag = false;
					m_BattleEnd = false;
					m_isContinue = true;
					m_loadSamuraiContinueEffect = true;
					m_TurnState = eTurnState.ContinueAction;
					break;
				case eUpdateContinueReturn.GiveUp:
					m_MainState = eMainState.End;
					break;
				}
				break;

			case eTurnState.ContinueAction:
				// Waits until loading has finished and the effect object reports itself loaded;
				// the effect is executed once and then set to null so it cannot run again.
				if( m_loadSamuraiContinueEffect || m_samuraiContinueEffect == null || !m_samuraiContinueEffect.IsLoaded )
				{
					break;
				}
				m_samuraiContinueEffect.Exec( m_BattleCalc );
				m_samuraiContinueEffect = null;
				if( m_UIContinue != null )
				{
					m_UIContinue.Destroy( true );
					m_UIContinue = null;
				}
				m_UIMain.ReleaseFinishResource();
				m_UIMain.UpdateMPHP();
				// With m_BattleEnd and m_DefeatedFlag now false, End sends a continued battle
				// through end-of-turn skills into the next turn.
				m_TurnState = eTurnState.End;
				break;

			case eTurnState.CalcActivateSkill_EndTurn:
				m_BattleCalcSamuraiSkill.calcActivateSkillEndTurn();
				m_BattleCalcEnemySkill.calcActivateSkillEndTurn();
				m_TurnState = eTurnState.LeaderSkill_EndTurn;
				goto case eTurnState.LeaderSkill_EndTurn;

			case eTurnState.LeaderSkill_EndTurn:
				if( !UpdateLeaderSkill( eSkillTiming.EndTurn ) )
				{
					break;
				}
				m_TurnState = eTurnState.SamuraiSkill_EndTurn;
				goto case eTurnState.SamuraiSkill_EndTurn;

			case eTurnState.SamuraiSkill_EndTurn:
				if( !UpdateSamuraiSkill( eSkillTiming.EndTurn ) )
				{
					break;
				}
				m_TurnState = eTurnState.EnemySkill_EndTurn;
				goto case eTurnState.EnemySkill_EndTurn;

			case eTurnState.EnemySkill_EndTurn:
				if( !UpdateEnemySkill( eSkillTiming.EndTurn ) )
				{
					break;
				}
				// Statuses are updated only after all three EndTurn skill stages report done, and
				// Start then increments Turn for the next pass.
				updateBattleStatusForEndTurn();
				m_TurnState = eTurnState.Start;
				break;

			case eTurnState.End:
				// 戦闘が終わっていれば結果へ、続くならターン終了時の処理から次のターンへ
				if( m_BattleEnd && !m_DefeatedFlag )
				{
					m_TurnState = eTurnState.None;
					m_MainState = eMainState.LeaderSkill;
					m_BattleCalcSamuraiSkill.calcActivateSkillBattleResult();
					break;
				}
				m_TurnState = eTurnState.CalcActivateSkill_EndTurn;
				break;
			}
		}

		/// <summary>
		/// くのいちコマンド（選択 → 実行 → 侍のコマンド選択へ戻る）
		/// </summary>
		private void UpdateKunoichiCommand()
		{
			// States that break wait for player input or for a demo, while goto case chains run
			// within the same frame.
			switch( m_KunoichiCommandState )
			{
			case eKunoichiCommandState.None:
				// None builds and shows the command list once, and the selection is read from the
				// next frame on.
				m_UIMain.SetKunoichiCommand( m_Player.Kunoichi, m_Escapeable, m_isTower );
				m_UIMain.ShowCommand( true, true );
				m_KunoichiCommandState = eKunoichiCommandState.SelectCommand;
				break;

			case eKunoichiCommandState.SelectCommand:
				{
					// 侍のコマンドへ戻す・スキップする
					if( m_UIMain.ChangeButtonPress || m_UIMain.isKunoichiCommandSkipButtonPressed() )
					{
						m_KunoichiCommandState = eKunoichiCommandState.End;
						goto case eKunoichiCommandState.End;
					}
					if( !m_UIMain.GetKunoichiCommandEnable() )
					{
						break;
					}
					cKunoichiCommandData data = m_UIMain.GetKunoichiCommand();
					// With no selection, or a command the player cannot afford, the state keeps
					// waiting.
					if( data == null || !CheckKunoichiCommandCost( data ) )
					{
						break;
					}
					// An ID of Max sets m_UseMobileItem and ends the kunoichi step with no cost,
					// target or demo.
					if( data.ID == eKunoichiCommand.Max )
					{
						m_UseMobileItem = true;
						m_KunoichiCommandState = eKunoichiCommandState.End;
						goto case eKunoichiCommandState.End;
					}
					m_BattleCalc.KunoichiCommandData = data;
					// -1 marks that no target has been chosen yet, and Decision replaces it with
					// the actor index if it is still negative.
					m_BattleCalc.TargetIndex = -1;
					// Single-target ranges open target selection at the remembered index for that
					// side, and every other range is decided in the same frame.
					switch( data.Range )
					{
					case eAttackRange.EnemySingle:
						m_UIMain.TargetIndex = m_TargetIndexForEnemy;
						ShowEnemyTarget( null );
						changeTargetCamera( true );
						m_KunoichiCommandState = eKunoichiCommandState.SelectTarget;
						break;
					case eAttackRange.PartySingle:
						m_UIMain.TargetIndex = m_TargetIndexForSamurai;
						ShowSamuraiTarget();
						changeTargetCamera( false );
						m_KunoichiCommandState = eKunoichiCommandState.SelectTarget;
						break;
					default:
						m_KunoichiCommandState = eKunoichiCommandState.Decision;
						goto case eKunoichiCommandState.Decision;
					}
				}
				break;

			case eKunoichiCommandState.SelectTarget:
				{
					if( m_UIMain.ChangeButtonPress || m_UIMain.isKunoichiCommandSkipButtonPressed() )
					{
						m_UIMain.HideTarget( m_BattleDemo );
						m_KunoichiCommandState = eKunoichiCommandState.End;
						goto case eKunoichiCommandState.End;
					}
					// 選んだコマンドが変わったので選び直す
					if( m_UIMain.GetKunoichiCommand() != m_BattleCalc.KunoichiCommandData )
					{
						m_UIMain.HideTarget( m_BattleDemo );
						m_KunoichiCommandState = eKunoichiCommandState.SelectCommand;
						break;
					}
					m_UIMain.UpdateTargetOne();
					int target = m_UIMain.GetTargetOne();
					// A negative value means no target has been confirmed yet.
					if( target < 0 )
					{
						break;
					}
					m_BattleCalc.TargetIndex = target;
					MemorizeTargetIndex( target );
					m_UIMain.HideTarget( m_BattleDemo );
					m_UIMain.hideTargetAll();
					m_BattlePoint.hideTargetAll();
					m_KunoichiCommandState = eKunoichiCommandState.Decision;
				}
				// Reached only after a target has been stored, since every earlier exit breaks out
				// of the case.
				goto case eKunoichiCommandState.Decision;

			case eKunoichiCommandState.Decision:
				{
					cKunoichiCommandData data = m_BattleCalc.KunoichiCommandData;
					// Cost is spent and the per-turn flag cleared only here, once the choice is
					// final.
					UseKunoichiCommandCost( data );
					KunoichiCommandEnable = false;

					// BattleStatus is rebuilt to hold at most the one status created from this
					// command.
					m_BattleCalc.BattleStatus.Clear();
					cBattleStatus status = cBattleCalcCommon.createBattleStatus( data );
					if( status != null )
					{
						m_BattleCalc.BattleStatus.Add( status );
					}
					if( m_BattleCalc.TargetIndex < 0 )
					{
						m_BattleCalc.TargetIndex = m_BattleCalc.ActorIndex;
					}
					m_UIMain.ShowCommand( false, true );
					m_KunoichiCommandState = eKunoichiCommandState.ShowCutIn;
				}
				goto case eKunoichiCommandState.ShowCutIn;

			case eKunoichiCommandState.ShowCutIn:
				setKunoichiCutInParam();
				m_BattleDemo.Kunoichi.setMotionKunoichiCutin();
				m_KunoichiCommandState = eKunoichiCommandState.ShowDirection;
				// The cut-in is started and the state waits a frame, and ShowDirection then waits
				// for the global camera to stop.
				break;

			case eKunoichiCommandState.ShowDirection:
				if( m_BattleCamera.isGlobalCameraMoving() )
				{
					break;
				}
				m_BattleDemo.KunoichiCommandDemoDecision();
				m_KunoichiCommandState = eKunoichiCommandState.ShowDirection2;
				break;

			case eKunoichiCommandState.ShowDirection2:
				if( !m_BattleDemo.battleDemoIsEnd() )
				{
					break;
				}
				m_BattleCalc.FeedbackKunoichiCommand();
				// An Escape effect goes to the escape roll instead of Report, which waits for the
				// skill effects.
				m_KunoichiCommandState = ( m_BattleCalc.KunoichiCommandData.KunoichiCommandEffect == eKunoichiCommandEffect.Escape )
					? eKunoichiCommandState.CheckEscape : eKunoichiCommandState.Report;
				break;

			case eKunoichiCommandState.Report:
				if( isPlayingSkillEffect() )
				{
					break;
				}
				m_UIMain.UpdateMPHP();
				m_BattleDemo.KunoichiCommandDemoEnd();
				m_KunoichiCommandState = eKunoichiCommandState.End;
				goto case eKunoichiCommandState.End;

			case eKunoichiCommandState.CheckEscape:
				// Random.Range with ints excludes the upper bound, so the roll is 0 to 99; for
				// example, EscapeRateSolo 30 succeeds on 0 to 29, which is 30 of 100 outcomes, and
				// a value of 100 or more always succeeds.
				if( UnityEngine.Random.Range( 0, 100 ) < ParamManager.BattleConstantsData.EscapeRateSolo )
				{
					// A successful escape ends the battle through m_MainState directly and does
					// not pass through the End case below.
					m_ResultStatus = eBattleResult.Escape;
					m_BattleEnd = true;
					m_KunoichiCommandState = eKunoichiCommandState.None;
					m_UIMain.SetKunoichiMode( false );
					m_MainState = eMainState.End;
					break;
				}
				m_KunoichiCommandState = eKunoichiCommandState.FailedEscape;
				goto case eKunoichiCommandState.FailedEscape;

			case eKunoichiCommandState.FailedEscape:
				// The flag is cleared again at the next turn's Start.
				m_BattleCalc.EscapeFailedFlag = true;
				m_UIMain.SetOrderCursor( 0, true );
				m_KunoichiCommandState = eKunoichiCommandState.End;
				goto case eKunoichiCommandState.End;

			case eKunoichiCommandState.End:
				m_UIMain.SetKunoichiMode( false );
				m_KunoichiCommandState = eKunoichiCommandState.None;
				m_BattleCalc.KunoichiCommandData = null;
				m_BattleCalc.BattleStatus.Clear();
				m_CommandSelectState = eCommandSelectState.None;
				// くノ一だけの指示からは侍の行動順へ、侍のコマンド選択からはその侍へ戻す
				if( m_ActionState == eActionState.Start )
				{
					m_UIMain.SetKunoichiCommandSkipMode( false );
					m_TurnState = eTurnState.WaitAction;
					break;
				}
				m_TurnState = eTurnState.Action;
				m_ActionState = eActionState.SelectCommand;
				break;
			}
		}

		/// <summary>
		/// このターンにプレイヤーの指示を受けられる侍がいるか
		/// </summary>
		private bool isSamuraiCommandable()
		{
			// Returns true at the first main-deck samurai that is present, alive, not fled, not
			// stunned and free of incapacitate, confuse and angry status, and returns false for an
			// empty deck.
			for( int i = 0; i < Constants.DECK_MAX_MAIN; i++ )
			{
				cSamurai samurai = m_Player.Deck.getSamurai( i );
				if( samurai == null || samurai.IsDead || samurai.Getaway || samurai.Stun )
				{
					continue;
				}
				if( !samurai.checkBattleStatusIncapacitate() && !samurai.checkBattleStatusConfuse() && !samurai.checkBattleStatusAngry() )
				{
					return true;
				}
			}
			return false;
		}

		#endregion

		#region スキル

		/// <summary>
		/// 侍側のスキルの効果範囲にいる侍
		/// </summary>
		private List<cSamurai> getSkillTargetSamurai( eAttackRange range, cSamurai owner, bool ownerIsSamurai )
		{
			// Always returns a list, which may be empty. ownerIsSamurai changes what the ranges
			// mean: Party ranges reach samurai for a samurai owner, and Enemy ranges reach samurai
			// for an enemy owner.
			List<cSamurai> targets = new List<cSamurai>();
			switch( range )
			{
			case eAttackRange.PartySingle:
				if( ownerIsSamurai )
				{
					// The single target is the acting samurai when the player side is acting, and
					// otherwise the samurai currently targeted.
					cSamurai single = ( m_BattleCalc.ActorSide == eActorSide.Player ) ? m_BattleCalc.getActorSamurai() : m_BattleCalc.getTargetSamurai();
					if( single != null ) targets.Add( single );
				}
				break;
			case eAttackRange.EnemySingle:
				if( !ownerIsSamurai )
				{
					cSamurai single = ( m_BattleCalc.ActorSide == eActorSide.Player ) ? m_BattleCalc.getActorSamurai() : m_BattleCalc.getTargetSamurai();
					if( single != null ) targets.Add( single );
				}
				break;
			case eAttackRange.Myself:
				if( ownerIsSamurai && owner != null ) targets.Add( owner );
				break;
			case eAttackRange.PartyAll:
			case eAttackRange.PartyWithoutMyself:
				// Takes every non-null main-deck slot without checking whether that samurai is
				// alive.
				if( !ownerIsSamurai ) break;
				for( int i = 0; i < Constants.DECK_MAX_MAIN; i++ )
				{
					cSamurai samurai = m_Player.Deck.getSamurai( i );
					if( samurai == null ) continue;
					// The owner is excluded by reference equality.
					if( range == eAttackRange.PartyWithoutMyself && samurai == owner ) continue;
					targets.Add( samurai );
				}
				break;
			case eAttackRange.EnemyAll:
				if( ownerIsSamurai ) break;
				for( int i = 0; i < Constants.DECK_MAX_MAIN; i++ )
				{
					cSamurai samurai = m_Player.Deck.getSamurai( i );
					if( samurai != null ) targets.Add( samurai );
				}
				break;
			}
			return targets;
		}

		/// <summary>
		/// スキルの効果範囲にいる敵
		/// </summary>
		private List<cEnemy> getSkillTargetEnemy( eAttackRange range, cEnemy owner, bool ownerIsSamurai )
		{
			// Mirrors getSkillTargetSamurai for enemies and returns an empty list when the range
			// does not apply to this owner side.
			List<cEnemy> targets = new List<cEnemy>();
			switch( range )
			{
			case eAttackRange.EnemySingle:
				if( ownerIsSamurai )
				{
					// The single target is the acting enemy when the enemy side is acting, and
					// otherwise the enemy currently targeted.
					cEnemy single = ( m_BattleCalc.ActorSide == eActorSide.Enemy ) ? m_BattleCalc.getActorEnemy() : m_BattleCalc.getTargetEnemy();
					if( single != null ) targets.Add( single );
				}
				break;
			case eAttackRange.PartySingle:
				if( !ownerIsSamurai )
				{
					cEnemy single = ( m_BattleCalc.ActorSide == eActorSide.Enemy ) ? m_BattleCalc.getActorEnemy() : m_BattleCalc.getTargetEnemy();
					if( single != null ) targets.Add( single );
				}
				break;
			case eAttackRange.Myself:
				if( !ownerIsSamurai && owner != null ) targets.Add( owner );
				break;
			case eAttackRange.EnemyAll:
				if( !ownerIsSamurai )
				{
					break;
				}
				foreach( cEnemy enemy in m_BattleCalc.Enemy )
				{
					if( enemy != null ) targets.Add( enemy );
				}
				break;
			case eAttackRange.PartyAll:
			case eAttackRange.PartyWithoutMyself:
				if( ownerIsSamurai ) break;
				foreach( cEnemy enemy in m_BattleCalc.Enemy )
				{
					if( enemy == null ) continue;
					if( range == eAttackRange.PartyWithoutMyself && enemy == owner ) continue;
					targets.Add( enemy );
				}
				break;
			}
			return targets;
		}

		/// <summary>
		/// リーダースキル（発動するものを全て掛けて演出の終わりを待つ）
		/// </summary>
		/// <returns>終わった時true</returns>
		private bool UpdateLeaderSkill( eSkillTiming timing )
		{
			switch( m_LeaderSkillState )
			{
			case eLeaderSkillState.None:
			case eLeaderSkillState.Start:
				{
					bool activated = false;
					// Keeps asking the calc for the next leader skill to activate until it returns
					// one with a null LeaderSkill, and ends only when that happens.
					while( true )
					{
						cBattleCalcSamuraiSkill.sActivatedSkill skill = m_BattleCalcSamuraiSkill.getActivateLeaderSkill( timing );
						if( skill.LeaderSkill == null )
						{
							break;
						}
						activated = true;
						eAttackRange range = skill.LeaderSkill.Data.TargetUnit.Range;
						foreach( cSamurai samurai in getSkillTargetSamurai( range, skill.Samurai, true ) )
						{
							m_BattleCalcSamuraiSkill.calcAddLeaderSkillForSamurai( skill.Samurai, skill.LeaderSkill, samurai );
						}
						// The owner is passed as null because getSkillTargetEnemy uses the owner
						// only for enemy-owned skills.
						foreach( cEnemy enemy in getSkillTargetEnemy( range, null, true ) )
						{
							m_BattleCalcSamuraiSkill.calcAddLeaderSkillForEnemy( skill.Samurai, skill.LeaderSkill, enemy );
						}
					}
					// With no skill activated, the method returns true in the same call, so the
					// turn moves on without waiting a frame.
					if( !activated )
					{
						m_LeaderSkillState = eLeaderSkillState.None;
						return true;
					}
					playEffectBufferAll();
					m_LeaderSkillState = eLeaderSkillState.Wait;
				}
				return false;

			// Show and Feedback are handled the same way as Wait.
			case eLeaderSkillState.Show:
			case eLeaderSkillState.Feedback:
			case eLeaderSkillState.Wait:
				if( isPlayingSkillEffect() )
				{
					return false;
				}
				m_LeaderSkillState = eLeaderSkillState.End;
				goto case eLeaderSkillState.End;

			case eLeaderSkillState.End:
				m_LeaderSkillState = eLeaderSkillState.None;
				m_UIMain.UpdateMPHP();
				return true;
			}
			// Any other state value counts as finished.
			return true;
		}

		/// <summary>
		/// 侍スキル（発動するものを全て掛けて演出の終わりを待つ）
		/// </summary>
		/// <returns>終わった時true</returns>
		private bool UpdateSamuraiSkill( eSkillTiming timing )
		{
			// The second call onward only polls the effects, and MP and HP are refreshed once the
			// effects end.
			if( m_SamuraiSkillState == eSkillState.Wait )
			{
				if( isPlayingSkillEffect() )
				{
					return false;
				}
				m_SamuraiSkillState = eSkillState.None;
				m_UIMain.UpdateMPHP();
				return true;
			}

			bool activated = false;
			// Every entry is applied in one pass, and entries with a null SamuraiSkill are
			// skipped.
			foreach( cBattleCalcSamuraiSkill.sActivatedSkill skill in m_BattleCalcSamuraiSkill.getActivateSamuraiSkill( timing ) )
			{
				if( skill.SamuraiSkill == null )
				{
					continue;
				}
				activated = true;
				eAttackRange range = skill.SamuraiSkill.Data.TargetUnit.Range;
				foreach( cSamurai samurai in getSkillTargetSamurai( range, skill.Samurai, true ) )
				{
					m_BattleCalcSamuraiSkill.calcAddSamuraiSkillForSamurai( skill.Samurai, skill.SamuraiSkill, samurai, skill.EffectKey );
				}
				foreach( cEnemy enemy in getSkillTargetEnemy( range, null, true ) )
				{
					m_BattleCalcSamuraiSkill.calcAddSamuraiSkillForEnemy( skill.Samurai, skill.SamuraiSkill, enemy, skill.EffectKey );
				}
			}
			// With nothing activated, the method returns true at once and m_SamuraiSkillState
			// stays None.
			if( !activated )
			{
				return true;
			}
			playEffectBufferAll();
			m_SamuraiSkillState = eSkillState.Wait;
			return false;
		}

		/// <summary>
		/// 敵スキル（発動するものを全て掛けて演出の終わりを待つ）
		/// </summary>
		/// <returns>終わった時true</returns>
		private bool UpdateEnemySkill( eSkillTiming timing )
		{
			// Polls until the effects end, then resets to None so the next timing starts fresh.
			if( m_EnemySkillState == eSkillState.Wait )
			{
				if( isPlayingSkillEffect() )
				{
					return false;
				}
				m_EnemySkillState = eSkillState.None;
				return true;
			}

			bool activated = false;
			// Applies every activated enemy skill in one pass, passing each one's EffectKey to the
			// calc.
			foreach( cBattleCalcEnemySkill.sActivatedEnemySkill skill in m_BattleCalcEnemySkill.getActivateEnemySkill( timing ) )
			{
				if( skill.EnemySkill == null )
				{
					continue;
				}
				activated = true;
				eAttackRange range = skill.EnemySkill.Data.TargetUnit.Range;
				foreach( cEnemy enemy in getSkillTargetEnemy( range, skill.Enemy, false ) )
				{
					m_BattleCalcEnemySkill.calcAddEnemySkillForEnemy( skill.Enemy, skill.EnemySkill, enemy, skill.EffectKey );
				}
				foreach( cSamurai samurai in getSkillTargetSamurai( range, null, false ) )
				{
					m_BattleCalcEnemySkill.calcAddEnemySkillForSamurai( skill.Enemy, skill.EnemySkill, samurai, skill.EffectKey );
				}
			}
			if( !activated )
			{
				return true;
			}
			playEffectBufferAll();
			m_EnemySkillState = eSkillState.Wait;
			return false;
		}

		#endregion

		/// <summary>
		/// 戦闘の終わり：メインループを止めて結果の処理へ進める
		/// </summary>
		private void UpdateEnd()
		{
			// Sets both flags in one step and leaves the state changes to the code that reads
			// them.
			m_BattleEnd = true;
			m_isDestroyDummy = true;
		}
	}
}
