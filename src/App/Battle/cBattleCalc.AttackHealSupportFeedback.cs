/*
 * Applies the results of a battle action that were already computed into per-target arrays (m_Hit,
 * m_Damage, m_DamageAbsorption, m_DamageType, m_Critical, m_ElementCritical, m_Down, m_Stun and
 * the reflex arrays) to the combatants, the battle demo and the UI. The single-target methods read
 * those arrays at the target's slot and m_ActorIndex for the acting unit. They adjust HP, apply
 * reflected damage to the actor, handle death, down and stun, add hate, and refresh the HP panels
 * and order bars. Each "All" method loops over enemy or samurai slots and calls the matching
 * single method, skipping null slots and, in most of them, dead ones; it returns true if any
 * single call did. Support methods walk m_BattleStatus and m_SupportHitArray in step by the same
 * index, so both lists must line up entry for entry. Heal methods hand off to the matching attack
 * method when the actor is confused.
 */
using System;
using UnityEngine;
using Samurai.ThreeD;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	public partial class cBattleCalc : aBattleCalcBase
	{
		// 関数の実装
		private bool actionFeedbackSamuraiEnemySingle( int index )
		{
			// Samurai hitting one enemy. Returns true only when the target survives and
			// m_Down[index] is still set after the avoid-down check; a dead or missed target gives
			// false.
			cEnemy			enemy		= m_Enemy[index];
			bool			down		= false;
			bool			stun		= false;
			cSamurai		actor		= m_GameParamManager.Player.Deck.getSamurai( m_ActorIndex );
			
			// Both demo checks return before any effect or HP change, so a target without a scene
			// object gets no damage and no UI refresh.
			if ( m_BattleDemo.Enemy[index] == null ) {
				return down;
			} else {
				if ( m_BattleDemo.Enemy[index].Object == null ) {
					return down;
				}
			}
			
			// Fetched before the hit check because the order bar is refreshed for misses too, and
			// it may be null.
			cPrefabControllerBattleUIOrderItem	order = m_UIMain.GetEnemyOrder( index );

			// Queued before the hit check, so missed targets also get their damage effect.
			addDamageEffectForEnemyAuto( index, m_CommandActionData.AttackSeriesOverKill );
			
			// ヒットした敵のみ反映
			if ( m_Hit[index] == true ) {
				// ヘイト(単体)
				addHate( m_ActorIndex, Constants.c_HateSingleAttack );

				//全体技の属性一致のみ_ChristMaxか変更
				if (m_ElementCritical[index] == true || m_Critical[index] == true){
					// Adds one per hit target when either critical flag is set, not two when both
					// are.
					addAllAttackCount( 1 );
				}

				// ボーナス(弱属性)
				if ( m_DamageType[index] == eDamageType.Weak ) {
					addBonusRateWeak();
				}
				// 決まり手表示
				if ( m_Critical[index] == true ) {
					addBonusRateCritical();
				}

				// 吸収以外だったら、ダメージ計算に基づくダメージが入る。
				int	damage	= ( -m_DamageAbsorption[index] < 0 ) ? -m_DamageAbsorption[index] : m_Damage[index];
				
				// A positive absorption turns into negative damage, so the subtraction heals. For
				// example, absorption 30 gives damage -30 and HP rises by 30; with absorption 0
				// the comparison fails and m_Damage is used.
				enemy.HP -= damage;
				
				// The debug flag undoes only positive damage, so absorption still heals the enemy.
				if ( m_UIMain.DebugInfinityEnemy == true ) {
					// 回復しないようにする
					if ( damage > 0 ) {
						enemy.HP += damage;
					}
				}

				// Stays 0 for the "Ref" branch, which only plays an effect. Absorb-reflection
				// makes it negative, which heals the actor: m_DamageReflexAbs 20 gives -20 and
				// actor HP +20. Otherwise m_DamageReflex hurts the actor.
				int	reflectdamage	= 0;
				if ( m_DamageType[index] == eDamageType.Reflex ) {
					// 跳返し
					if ( m_DamageReflexRef[index] > 0 ) {
						addDamageEffectForSamurai(m_ActorIndex, m_ReflexDamageType, false);
					} else {
						if ( m_DamageReflexAbs[index] > 0 ) {
							reflectdamage = -m_DamageReflexAbs[index];
							addDamageEffectForSamurai(m_ActorIndex, eDamageType.Absorption, reflectdamage);
							addDamageEffectForSamurai(m_ActorIndex, eDamageType.Cure, reflectdamage );
						} else {
							reflectdamage = m_DamageReflex[index];
							addDamageEffectForSamurai(m_ActorIndex, m_ReflexDamageType, reflectdamage );
						}
					}
					actor.HP -= reflectdamage;
					
					if ( m_UIMain.DebugInfinityEnemy == true ) {
						// 回復しないようにする
						if ( reflectdamage > 0 ) {
							actor.HP += reflectdamage;
						}
					}
				}
					
				// Writes back to the shared m_Down array, so this call and any later reader of the
				// slot treat the down as never having happened.
				if ( enemy.checkBattleStatusAvoidDown() == true ) {
					// DOWNを打ち消す
					m_Down[index] = false;
				}
				
				// Down damage uses m_Damage even when the hit was absorbed.
				if ( m_Critical[index] == true || m_ElementCritical[index] == true ) {
					// 攻撃側が決まり手・属性一致の時は相手にダウンダメージを与える
					enemy.addDownDamage( m_Damage[index] );
				}
				
				// 撃破
				if ( enemy.IsDead == true ) {
					// When the enemy dies here, down and stun stay false, so neither is applied
					// and the method returns false.
					actionFeedbackDeadEnemy( index );
				} else {
				
					if ( m_Down[index] == true ) {
						down = true;
					}
					
					if ( m_Stun[index] == true ) {
						stun = true;
					}
				}
				
				// Down and stun are checked separately, so one hit can apply both. The voice and
				// the extra hate come only when downEnemy or stunEnemy returns true.
				if ( down == true ) {
					addDamageEffectForEnemy( index, eDamageType.Down, m_CommandActionData.AttackSeriesOverKill );
					// ダウン
					if ( downEnemy( index ) == true ) {
						m_BattleMain.playKunoichiVoice( Constants.KUNOICHI_VOICE_ENEMYDOWN, eKunoichi.None );
						
						// ヘイト(単体)
						addHate( m_ActorIndex, Constants.c_HateDown );
					}
				}
				
				if ( stun == true ) {
					addDamageEffectForEnemy( index, eDamageType.Stun, m_CommandActionData.AttackSeriesOverKill );
					// スタン
					if ( stunEnemy( index ) == true ) {
						m_BattleMain.playKunoichiVoice( Constants.KUNOICHI_VOICE_ENEMYDOWN, eKunoichi.None );

						// ヘイト(単体)
						addHate( m_ActorIndex, Constants.c_HateDown );
					}
				}
				
				// ガード解除
				clearGuardEnemy( index );
			}

			// The HP panel and the down display are refreshed for every target, hit or not.
			cPrefabControllerBattleUIEnemyStatus	status	= m_UIMain.GetEnemyStatus( index );
			status.SetHP( enemy.HP, enemy.HPMax );
			status.SetDown( enemy );
			
			// ステータス表示
			if ( m_BattleMain.Mode != cSceneControllerBattleMain.eMode.Multi ) {
				if ( ( m_Hit[index] == true ) && ( enemy.IsDead == false ) ) {
					// The panel is popped up only outside Multi mode and only for a live target
					// that was hit.
					status.Show( 0.0f );
				}
			}
			
			if(order != null){
				order.UpdateHPMP( false, false );
			}

			return down;
		}
		
		/**
		 * 侍から敵全員へのアクション・フィードバック
		 */
		private bool actionFeedbackSamuraiEnemyAll()
		{
			// Reports true if any single target reported a down.
			bool			down		= false;
			
			// 複数ヒット時
			for ( int i = 0 ; i < Constants.ENEMY_NUM ; i++ ) {

				cEnemy	enemy	= m_Enemy[i];
				if ( enemy == null ) {
					continue;
				}
				// Dead enemies are still processed when the command allows overkill, so a dead
				// enemy can take further hits.
				if ( ( enemy.IsDead == true ) && ( CommandActionData.AttackSeriesOverKill == false ) ) {
					continue;
				}
				// Each single call also adds single-attack hate on a hit.
				bool	targetDown	= actionFeedbackSamuraiEnemySingle( i );
				
				if ( targetDown == true ) {
					down	= targetDown;
				}
			}
			
			// ヘイト(全体)
			addHate( m_ActorIndex, Constants.c_HateAllAttack );
						
			// Area hate is added once per action, after all targets.
			return down;
		}
		
		/**
		 * 侍の侍Healのアクション・フィードバック
		 */
		private bool actionFeedbackSamuraiHeal( int index )
		{
			// A confused healer deals damage instead: the same index is routed to
			// samurai-on-samurai attack feedback, which uses the damage arrays and ignores m_Heal.
			if( m_Player.Deck.getSamurai( m_ActorIndex ).checkBattleStatusConfuse() == true )
			{
				return actionFeedbackSamuraiAttackSamuraiSingle( index );
			}
			
			// Two order bars may exist per slot, the actor order and the team order. Either may be
			// null.
			cSamurai	samurai	= m_Player.Deck.getSamurai( index );
			cPrefabControllerBattleUIOrderItem	order = m_UIMain.GetSamuraiOrder( index );
			cPrefabControllerBattleUIOrderItem	orderTeam = m_UIMain.GetSamuraiTeamOrder( index );

			// ヒットした敵のみ反映
			if ( m_Hit[index] == true ) {
				// The scene-object check happens only on a hit. A hit slot without an object
				// returns before the bars are refreshed.
				if ( m_BattleDemo.Samurai[index].Object == null ) {
					return( false );
				}

				addHealEffectForSamurai( index );
				// Adds m_Heal unchanged. HealAll adds the same amount to every target.
				samurai.HP = samurai.HP + m_Heal;

				// ヘイト(単体)
				addHate( m_ActorIndex, Constants.c_HateSingleAttack );
			}
			if(order != null){
				order.UpdateHPMP( false, false );
			}

			if( orderTeam != null ){
				orderTeam.UpdateHPMP( false, false );
			}

			// Always false; a heal never reports a down.
			return( false );
		}

		/**
		 * 侍の侍全体Healのアクション・フィードバック
		 */
		private bool actionFeedbackSamuraiHealAll()
		{
			// Null and dead samurai are skipped, so a group heal never touches the dead.
			for ( int i = 0 ; i < Constants.SAMURAI_NUM ; i++ ) {
				cSamurai	samurai	= m_Player.Deck.getSamurai( i );

				if ( samurai == null ) {
					continue;
				}
				
				if ( samurai.IsDead == true ) {
					continue;
				}

				// Each call adds single-target hate on a hit. The group hate below is added on top
				// of that.
				actionFeedbackSamuraiHeal( i );
			}

			// ヘイト(全体)
			addHate( m_ActorIndex, Constants.c_HateAllAttack );

			// Always false, matching the single heal.
			return( false );
		}

		/**
		 * お侍の死亡フィードバック
		 */
		private void actionFeedbackDeadSamurai( int index )
		{
			// Run when a samurai's HP reaches death during feedback.
			cSamurai	samurai = m_Player.Deck.getSamurai( index );
			cPrefabControllerBattleUIOrderItem order = m_UIMain.GetActorOrder( index );
								
			// バーストは解除する
			if ( samurai.Burst == true ) {
				// Burst and Down are read before clearStatus(true) runs, and the demo resets come
				// first.
				m_BattleDemo.resetBurstSamurai( index );
			}

			//	これでダウンはリセット
			if( samurai.Down == true ){
				// Resets the demo-side down pose for the dying samurai.
				m_BattleDemo.resetDownSamurai( index );
			}

			samurai.clearStatus( true );
			// killSamurai runs after the status clear.
			killSamurai( index );
			
			// 行動バーを隠す
			if(order != null){
				// The order bar may be null and is hidden only when present.
				order.Hide(0.0f);
			}
			
			// ヘイトリセット
			m_SamuraiHate[index] = 0;

			// A samurai flagged down in this action marks the whole action as ending on a down.
			if ( m_Down[index] == true ) {
				m_LastActionIsDown	= true;
			}

		}
		
		/**
		 * 侍から侍へのアクション・フィードバック
		 */
		private bool actionFeedbackSamuraiAttackSamuraiSingle( int index )
		{
			// Samurai damaging an ally samurai, reached through the confused-heal path. Always
			// returns false, so callers never see a down from it.
			bool			down 		= false;
			bool			stun 		= false;
			cSamurai		samurai		= m_Player.Deck.getSamurai( index );
			
			// The actor order bar is used here rather than the samurai order bar that the heal
			// path uses.
			if ( m_BattleDemo.Samurai[index].Object == null ) {
				return false;
			}
			
			cSamurai		actor		= m_GameParamManager.Player.Deck.getSamurai( m_ActorIndex );
			cPrefabControllerBattleUIOrderItem	order = m_UIMain.GetActorOrder( index );
			cPrefabControllerBattleUIOrderItem	orderTeam = m_UIMain.GetSamuraiTeamOrder( index );

			// ダメージを食らうと怯む
			// ダウン中だった時は何も気にしていない
			addDamageEffectForSamuraiAuto( index, samurai.Down, false );

			// ヒットした敵のみ反映
			if ( m_Hit[index] == true ) {
				// Adds one when either critical flag is set; the else-if keeps it from adding two.
				if ( m_ElementCritical[index] == true ) {
					addAllAttackCount( 1);
				} else if ( m_Critical[index] == true ) {
					addAllAttackCount( 1);
				}

				// 吸収以外だったら、ダメージ計算に基づくダメージが入る。
				int	damage	= ( -m_DamageAbsorption[index] < 0 ) ? -m_DamageAbsorption[index] : m_Damage[index];

				// Same absorption sign rule as for enemies: positive absorption gives negative
				// damage and heals.
				samurai.HP -= damage;
				
				// Infinity mode undoes positive damage only. Otherwise, reserve mode undoes the
				// full change, including an absorption heal, whenever isDebugReserveSamuraiHit
				// returns false.
				if ( m_UIMain.DebugInfinitySamurai == true && damage > 0 ) {
					// 回復しないようにする
					samurai.HP += damage;
				} else {
					if ( m_UIMain.DebugReserveSamurai == true ) {
						if ( isDebugReserveSamuraiHit( index ) == false ) {
							samurai.HP += damage;
						}
					}
				}

				// Same three reflex branches as enemy targets, applied to the acting samurai.
				int	reflectdamage	= 0;
				if ( m_DamageType[index] == eDamageType.Reflex ) {
					// 跳返し
					if ( m_DamageReflexRef[index] > 0 ) {
						addDamageEffectForSamurai(m_ActorIndex, m_ReflexDamageType, false);
					} else {
						if ( m_DamageReflexAbs[index] > 0 ) {
							reflectdamage = -m_DamageReflexAbs[index];
							addDamageEffectForSamurai(m_ActorIndex, eDamageType.Absorption, reflectdamage);
							addDamageEffectForSamurai(m_ActorIndex, eDamageType.Cure, reflectdamage );
						} else {
							reflectdamage = m_DamageReflex[index];
							addDamageEffectForSamurai(m_ActorIndex, m_ReflexDamageType, reflectdamage );
						}
					}
					actor.HP -= reflectdamage;
					
					if ( m_UIMain.DebugInfinityEnemy == true ) {
						// 回復しないようにする
						if ( reflectdamage > 0 ) {
							actor.HP += reflectdamage;
						}
					}
				}
					
				// After the avoid-down check, every hit halves this samurai's hate by integer
				// division, so 7 becomes 3 and 1 becomes 0.
				if ( samurai.checkBattleStatusAvoidDown() == true ) {
					// DOWNを打ち消す
					m_Down[index] = false;
				}

				// 侍が怯むとヘイトが半分になる
				m_SamuraiHate[index] /= 2;
				
				// 撃破
				if ( samurai.IsDead == true ) {
					// Death, down and stun are exclusive here, in that priority order. Unlike
					// enemy targets, one hit cannot both down and stun a samurai.
					actionFeedbackDeadSamurai( index );
				} else if ( m_Down[index] == true ) {
					down = true;
				} else if ( m_Stun[index] == true ) {
					stun = true;
				}
				
				// downSamurai's result is not used, so no voice plays in this path.
				if ( down == true ) {
					addDamageEffectForSamurai(index, eDamageType.Down, false);
					// ダウン
					downSamurai( index );
				}
				
				if ( stun == true ) {
					addDamageEffectForSamurai(index, eDamageType.Stun, false);
					
					// スタン
					stunSamurai( index );
				}

				// ガード解除
				clearGuardSamurai( index );
			}
			
			if(order!=null){
				order.UpdateHPMP( false, false );
			}
			if( orderTeam != null ){
				orderTeam.UpdateHPMP( false, false );
			}
			
			return false;
		}
		
		/**
		 * 敵から侍へのアクション・フィードバック
		 */
		private bool actionFeedbackEnemySamuraiSingle( int index )
		{
			// Enemy hitting one samurai. Always returns false, so enemy attacks never report a
			// down through this path.
			bool			down 		= false;
			bool			stun 		= false;
			cSamurai		samurai		= m_Player.Deck.getSamurai( index );
			
			if ( m_BattleDemo.Samurai[index].Object == null ) {
				return false;
			}
			
			// The actor is an enemy here, so reflected damage goes to m_Enemy[m_ActorIndex].
			cEnemy			actor		= m_Enemy[m_ActorIndex];
			cPrefabControllerBattleUIOrderItem	order = m_UIMain.GetActorOrder( index );
			cPrefabControllerBattleUIOrderItem	orderTeam = m_UIMain.GetSamuraiTeamOrder( index );

			// ダメージを食らうと怯む
			// ダウン中だった時は何も気にしていない
			if ( !m_InterruptExecute ) {
				// The flinch effect is skipped while an interrupt is executing.
				addDamageEffectForSamuraiAuto( index, samurai.Down, m_EnemyActionData.AttackSeriesOverKill );
			}

			// ACTOR反射もあるのでフラグを用意
			int		reflectdamage	= 0;
			
			// ヒットした敵のみ反映
			if ( m_Hit[index] == true ) {
				// 吸収以外だったら、ダメージ計算に基づくダメージが入る。
				int	damage	= ( -m_DamageAbsorption[index] < 0 ) ? -m_DamageAbsorption[index] : m_Damage[index];

				// Uses the same absorption rule and debug handling as samurai-on-samurai.
				samurai.HP -= damage;
				
				if ( m_UIMain.DebugInfinitySamurai == true && damage > 0 ) {
					// 回復しないようにする
					samurai.HP += damage;
				} else {
					if ( m_UIMain.DebugReserveSamurai == true ) {
						if ( isDebugReserveSamuraiHit( index ) == false ) {
							samurai.HP += damage;
						}
					}
				}

				// Reflex from the samurai lands on the attacking enemy; the three branches match
				// the other methods.
				if ( m_DamageType[index] == eDamageType.Reflex ) {
					// 跳返し
					if ( m_DamageReflexRef[index] > 0 ) {
						addDamageEffectForEnemy( m_ActorIndex,  m_ReflexDamageType, false );
					} else {
						if ( m_DamageReflexAbs[index] > 0 ) {
							reflectdamage = -m_DamageReflexAbs[index];
							addDamageEffectForEnemy( m_ActorIndex,  eDamageType.Absorption, reflectdamage );
							addDamageEffectForEnemy( m_ActorIndex,  eDamageType.Cure, reflectdamage );
						} else {
							reflectdamage = m_DamageReflex[index];
							addDamageEffectForEnemy( m_ActorIndex,  m_ReflexDamageType, reflectdamage );
						}
					}
					actor.HP -= reflectdamage;
					
					if ( m_UIMain.DebugInfinityEnemy == true ) {
						// 回復しないようにする
						if ( reflectdamage > 0 ) {
							actor.HP += reflectdamage;
						}
					}
				}
					
				// Avoid-down cancels the down before hate is halved and before the critical down
				// damage below.
				if ( samurai.checkBattleStatusAvoidDown() == true ) {
					// DOWNを打ち消す
					m_Down[index] = false;
				}

				// 侍が怯むとヘイトが半分になる
				m_SamuraiHate[index] /= 2;
				
				// 決まり手、属性一致
				if ( m_Critical[index] == true || m_ElementCritical[index] == true ) {
					// 敵側が決まり手・属性一致の時は侍にダウンダメージを与える
					samurai.addDownDamage( m_Damage[index] );
				}
				
				// 撃破
				if ( samurai.IsDead == true ) {
					actionFeedbackDeadSamurai( index );
				} else if ( m_Down[index] == true ) {
					down = true;
				} else if ( m_Stun[index] == true ) {
					stun = true;
				}
				
				// Down takes priority over stun. The voice plays only when downSamurai returns
				// true.
				if ( down == true ) {
					addDamageEffectForSamurai( index, eDamageType.Down, m_EnemyActionData.AttackSeriesOverKill );
					
					// ダウン
					if ( downSamurai( index ) == true ) {
						m_BattleMain.playKunoichiVoice( Constants.KUNOICHI_VOICE_SAMURAIDOWN_R, eKunoichi.None );
					}
				} else {
					if ( stun == true ) {
						addDamageEffectForSamurai(index, eDamageType.Stun, m_EnemyActionData.AttackSeriesOverKill);
						
						// スタン
						stunSamurai( index );
					}
				}

				// ガード解除
				clearGuardSamurai( index );
			}
			
			// Both bars are refreshed for hit and missed samurai.
			if(order != null){
				order.UpdateHPMP( false, false );
			}

			if( orderTeam != null ){
				orderTeam.UpdateHPMP( false, false );
			}
			
			// ステータス表示
			if ( reflectdamage != 0 ) {
				cPrefabControllerBattleUIEnemyStatus	status	= m_UIMain.GetEnemyStatus( m_ActorIndex );
				status.SetHP( actor.HP, actor.HPMax );
				status.SetDown( actor );
				if ( m_BattleMain.Mode != cSceneControllerBattleMain.eMode.Multi ) {
					if ( ( m_Hit[index] == true ) && ( actor.IsDead == false ) ) {
						status.Show( 0.0f );
					}
				}
			}
			

			return false;
		}

		/**
		 * 敵から侍全員へのアクション・フィードバック
		 */
		private bool actionFeedbackEnemySamuraiAll()
		{
			// No hate is added for enemy area attacks. The single calls always return false, so
			// this does too.
			bool			down 		= false;

			// 複数ヒット時
			for ( int i = 0 ; i < Constants.SAMURAI_NUM ; i++ ) {

				cSamurai	samurai	= m_Player.Deck.getSamurai( i );
				if ( samurai == null ) {
					continue;
				}
				// Dead samurai are skipped unless the enemy action allows overkill.
				if ( ( samurai.IsDead == true ) && ( EnemyActionData.AttackSeriesOverKill == false ) ) {
					continue;
				}
				bool	targetDown	= actionFeedbackEnemySamuraiSingle( i );

				if ( targetDown == true ) {
					down	= targetDown;
				}
			}
						
			return down;
		}

		/**
		 * 敵の味方Healのアクション・フィードバック
		 */
		private bool actionFeedbackEnemyHeal( int index )
		{
			// Enemy healing an ally. A confused healer is routed to enemy-on-enemy damage at the
			// same index.
			cEnemy		enemy	= m_Enemy[index];
			
			if ( m_Enemy[m_ActorIndex].checkBattleStatusConfuse() == true ) {
				return actionFeedbackEnemyAttackEnemySingle( index );
			}
			// Order bar fetched only after the confusion check, so the redirect path fetches its
			// own.
			cPrefabControllerBattleUIOrderItem	order = m_UIMain.GetEnemyOrder( index );

			// ヒットした敵のみ反映
			if ( m_Hit[index] == true ) {
				// The scene-object check applies only to hit targets.
				if ( m_BattleDemo.Enemy[index].Object == null ) {
					return( false );
				}

				addHealEffectForEnemy( index );
				
				// Adds m_Heal unchanged, the same amount for every target of a group heal.
				enemy.HP = enemy.HP + m_Heal;
			}
			
			cPrefabControllerBattleUIEnemyStatus	status	= m_UIMain.GetEnemyStatus( index );
			status.SetHP( enemy.HP, enemy.HPMax );
			
			// ステータス表示
			if ( ( m_Hit[index] == true ) && ( enemy.IsDead == false ) ) {
				// Unlike the attack paths, the panel pops up in Multi mode too.
				status.Show( 0.0f );
			}
			if(order != null){
				order.UpdateHPMP( false, false );
			}

			return( false );
		}
		
		/**
		 * 敵の味方全体Healのアクション・フィードバック
		 */
		private bool actionFeedbackEnemyHealAll()
		{
			// Null and dead enemies are skipped. No group hate is added for enemy heals.
			for ( int i = 0 ; i < Constants.ENEMY_NUM ; i++ ) {
				cEnemy	enemy	= m_Enemy[i];

				if ( enemy == null ) {
					continue;
				}
				
				if ( enemy.IsDead == true ) {
					continue;
				}

				actionFeedbackEnemyHeal( i );
			}

			return( false );
		}
		
		/**
		 * 敵から敵へのアクション・フィードバック
		 */
		private bool actionFeedbackEnemyAttackEnemySingle( int index )
		{
			// Enemy damaging another enemy, reached through confused enemy heals. Returns whether
			// the target was downed.
			cEnemy			enemy		= m_Enemy[index];
			bool			down 		= false;
			bool			stun 		= false;

			cEnemy			actor		= m_Enemy[m_ActorIndex];

			if ( m_BattleDemo.Enemy[index].Object == null ) {
				return( down );
			}
			
			cPrefabControllerBattleUIOrderItem	order = m_UIMain.GetEnemyOrder( index );

			// ダメージを食らうと怯む
			// ダウン中だった時は何も気にしていない
			addDamageEffectForEnemyAuto( index, false );

			// ACTOR反射もあるのでフラグを用意
			int		reflectdamage	= 0;

			// ヒットした敵のみ反映
			if ( m_Hit[index] == true ) {
				// Avoid-down first clears m_Down, so the critical checks below can only set down
				// for targets that do not avoid it.
				if ( enemy.checkBattleStatusAvoidDown() == true ) {
					// DOWNを打ち消す
					m_Down[index] = false;
				}
				
				// 決まり手、属性一致
				if ( m_ElementCritical[index] == true ) {
					// 属性一致のDOWNは、DOWN属性時のみ入る
					if ( m_Down[index] == true ) {
						down = true;
					}
				} else if ( m_Critical[index] == true && m_Down[index] == true ) {
					down = true;
				}
				
				// 吸収以外だったら、ダメージ計算に基づくダメージが入る。
				int	damage	= ( -m_DamageAbsorption[index] < 0 ) ? -m_DamageAbsorption[index] : m_Damage[index];

				// Same absorption sign rule; positive absorption heals the target.
				enemy.HP -= damage;

				if ( m_UIMain.DebugInfinityEnemy == true ) {
					// 回復しないようにする
					if ( damage > 0 ) {
						enemy.HP += damage;
					}
				}
				
				// Reflex here damages or heals the acting enemy, through the same three branches.
				if ( m_DamageType[index] == eDamageType.Reflex ) {
					// 跳返し
					if ( m_DamageReflexRef[index] > 0 ) {
						addDamageEffectForEnemy( m_ActorIndex,  m_ReflexDamageType, false );
					}else{
						if ( m_DamageReflexAbs[index] > 0 ) {
							reflectdamage = -m_DamageReflexAbs[index];
							addDamageEffectForEnemy(m_ActorIndex, eDamageType.Absorption, reflectdamage);
							addDamageEffectForEnemy(m_ActorIndex, eDamageType.Cure, reflectdamage );
						}else{
							reflectdamage = m_DamageReflex[index];
							addDamageEffectForEnemy(m_ActorIndex, m_ReflexDamageType, reflectdamage );
						}
					}
					actor.HP -= reflectdamage;
					
					if ( m_UIMain.DebugInfinityEnemy == true ) {
						// 回復しないようにする
						if ( reflectdamage > 0 ) {
							actor.HP += reflectdamage;
						}
					}
				}
				
				// A kill is handled with killEnemy and hides the order bar, not through
				// actionFeedbackDeadEnemy.
				if ( enemy.IsDead == true ) {
					killEnemy(index);
					
					// 行動バーを隠す
					if(order != null){
						order.Hide(0.0f);
					}
				} else if ( ( m_Down[index] == true ) && ( enemy.checkBattleStatusAvoidDown() == false ) ) {
					down = true;
				} else if ( m_Stun[index] == true ) {
					stun = true;
				}
				
				// Down takes priority over stun, so a target is never both downed and stunned by
				// this hit.
				if ( down == true ) {
					// DOWN
					addDamageEffectForEnemy(index, eDamageType.Down, false);
					downEnemy(index);
				}else if ( stun == true ) {
					// STUN
					addDamageEffectForEnemy(index, eDamageType.Stun, false);
					stunEnemy(index);
				}
				
				// ガード解除
				clearGuardEnemy( index );
			}
			
			// ステータス表示
			cPrefabControllerBattleUIEnemyStatus	status	= m_UIMain.GetEnemyStatus( index );
			// The target's panel is refreshed first. The same variable is then reused for the
			// actor's panel when reflection changed the actor's HP.
			status.SetHP( enemy.HP, enemy.HPMax );
			if ( ( m_Hit[index] == true ) && ( enemy.IsDead == false ) ) {
				status.Show( 0.0f );
			}
			if(order != null){
				order.UpdateHPMP( false, false );
			}
			if ( reflectdamage != 0 ) {
				status	= m_UIMain.GetEnemyStatus( m_ActorIndex );
				status.SetHP( actor.HP, actor.HPMax );
				status.SetDown( actor );
				if ( m_BattleMain.Mode != cSceneControllerBattleMain.eMode.Multi ) {
					if ( ( m_Hit[index] == true ) && ( actor.IsDead == false ) ) {
						status.Show( 0.0f );
					}
				}
			}
			return down;
		}
		
		/**
		 * 敵に攻撃されたインタラプトのフィードバック
		 */
		private bool actionFeedbackEnemyAttackedInterrupt()
		{
			// Here the acting enemy (m_ActorIndex) is the one damaged, by the samurai at
			// m_TargetIndex. Returns true when calcDown ruled a down.
			int			actorIndex		= m_ActorIndex;
			cEnemy		enemy		= m_Enemy[actorIndex];
			bool		down 		= false;
			
			if ( m_BattleDemo.Enemy[actorIndex].Object == null ) {
				return false;
			}
			
			cPrefabControllerBattleUIOrderItem	order = m_UIMain.GetEnemyOrder( actorIndex );

			// ヒットした敵のみ反映
			if ( m_InterruptHit == true ) {
				// ヘイト(単体)
				addHate(m_TargetIndex, Constants.c_HateSingleAttack);
				
				// インタラプトの演出のみ表示
				if ( m_InterruptElementCritical == true ) {
					// The effect is picked by precedence: element critical, then absorption
					// reflex, then resist rate below 1.0, then normal. For example, no critical,
					// no absorption and rate 0.5 gives Resist.
					addInterruptDamageEffectForEnemy( actorIndex, eDamageType.Weak );
					// The down roll, chakra gain and area-attack count happen only when the enemy
					// is neither already down nor avoiding downs.
					if ( enemy.Down == false && enemy.checkBattleStatusAvoidDown() == false ) {
						cSamurai	samurai		= m_Player.Deck.getSamurai( m_TargetIndex );

						down	= cBattleCalcCommon.calcDown( samurai, enemy, m_InterruptDamage );
						getChakraFromEnemy( actorIndex );
						
						//全体技の属性一致のみ_ChristMaxか変更
						addAllAttackCount( 1);
					}
				} else if ( m_ReflexToAbsorption > 0 ){
					addInterruptDamageEffectForEnemy( actorIndex, eDamageType.Absorption );
				} else if ( m_ResistInterruptElementRate < 1.0f ) {
					addInterruptDamageEffectForEnemy( actorIndex, eDamageType.Resist );
				} else {
					addInterruptDamageEffectForEnemy( actorIndex, eDamageType.Normal );
				}

				// ボーナス(弱属性)
				if ( m_InterruptElementCritical == true ) {
					addBonusRateWeak();
				}
				
				// Interrupt damage is subtracted as it is, with no absorption rule. The debug flag
				// undoes only positive values.
				enemy.HP -= m_InterruptDamage;

				if ( m_UIMain.DebugInfinityEnemy == true ) {
					// 回復しないようにする
					if ( m_InterruptDamage > 0 ) {
						enemy.HP += m_InterruptDamage;
					}
				}
				
				// A kill hides the bar and adds fatal hate to the samurai that interrupted.
				if ( enemy.IsDead == true ) {
					killEnemy(actorIndex);
					
					// 行動バーを隠す
					if ( order != null ) {
						order.Hide(0.0f);
					}
					
					// ヘイト(単体)
					addHate(m_TargetIndex, Constants.c_HateFatal);
				}
				
				// インタラプトはmCrit判定時はDOWN
				if ( down == true ) {
					// A down triggers the counter burst check before adding down hate.
					downEnemy( actorIndex );
					
					// ヘイト(単体)
					checkBurstFlagForCounter();
					addHate(m_TargetIndex, Constants.c_HateDown);
				}
				
				// ステータス表示
				cPrefabControllerBattleUIEnemyStatus	status	= m_UIMain.GetEnemyStatus( actorIndex );
				status.SetHP( enemy.HP, enemy.HPMax );
				// Clears the reflection display on the damaged enemy's panel.
				status.SetReflection( false );
				if ( m_BattleMain.Mode != cSceneControllerBattleMain.eMode.Multi ) {
					if ( enemy.IsDead == false  ) {
						status.Show( 0.0f );
					}
				}

				if(order != null){
					order.UpdateHPMP( false, false );
				}
			}

			return down;
		}
		
		/**
		 * 侍支援のフィードバック
		 */
		private bool supportActionFeedbackSamuraiEnemySingle( int index )
		{
			// The key for each status is this prefix plus the status's list position, such as
			// "NOGENRE_0", "NOGENRE_1".
			string			genre		= "NOGENRE_";
			cEnemy			enemy		= m_Enemy[index];
			
			if ( m_BattleDemo.Enemy[index] == null ) {
				return false;
			} else {
				if ( m_BattleDemo.Enemy[index].Object == null ) {
					return false;
				}
			}
			
			cPrefabControllerBattleUIOrderItem	order = m_UIMain.GetEnemyOrder( index );
						
			// Never set to true, so this returns false.
			bool				result				= false;
			bool				anyHit			= false;
			cSupportHit			supportHit;
			cBattleStatus		battleStatus;
			int					i;
			
			// デバフが発生したらガード解除が必要
			bool	debuff	= false;

			// m_SupportHitArray is indexed by the same i, so it needs at least
			// m_BattleStatus.Count entries.
			for ( i = 0 ; i < m_BattleStatus.Count ; i++ ) {
				supportHit	= (cSupportHit)m_SupportHitArray[i];
				battleStatus			= (cBattleStatus)m_BattleStatus[i];
				
				// Null status slots are skipped, neither applied nor shown as missed.
				if ( battleStatus == null ) {
					continue;
				}
				
				// A negative status in the list sets debuff even when it misses this target, so
				// the guard is still cleared.
				if ( battleStatus.isNegativeStatus() == true ) {
					debuff	= true;
				}

				// ヒットした敵のみ反映
				if ( supportHit.Hit[index] == true ) {
					anyHit	= true;
					
					// Hit targets receive the status; misses get the no-hit effect.
					addBattleStatusForEnemy( genre+i.ToString(), index, battleStatus, true );
				} else {
					addBattleStatusEffectNoHitForEnemy( genre+i.ToString(), index, battleStatus );
				}
			}
			
			if ( debuff == true ) {
				// ガード解除
				clearGuardEnemy( index );
			}

			// HP is refreshed for every target. The panel pops up only outside Multi mode, when at
			// least one status hit a live enemy.
			cPrefabControllerBattleUIEnemyStatus	status	= m_UIMain.GetEnemyStatus( index );
			status.SetHP( enemy.HP, enemy.HPMax );

			if ( m_BattleMain.Mode != cSceneControllerBattleMain.eMode.Multi ) {
				if ( ( anyHit == true ) && ( enemy.IsDead == false ) ) {
					status.Show( 0.0f );
				}
			}
			
			if(order != null){
				order.UpdateHPMP( false, false );
			}

			return result;
		}

		/**
		 * 侍支援のフィードバック
		 */
		private bool supportActionFeedbackSamuraiEnemyAll()
		{
			// Returns true if any single call did; the single calls shown always return false.
			bool			result		= false;

			// ※最終的にキャンセルする可能性を残して
			for ( int i = 0 ; i < Constants.ENEMY_NUM ; i++ ) {

				cEnemy	enemy	= m_Enemy[i];
				if ( enemy == null ) {
					continue;
				}
				// Dead enemies never receive support statuses.
				if ( enemy.IsDead == true ) {
					continue;
				}
				bool	single	= supportActionFeedbackSamuraiEnemySingle( i );

				if ( single == true ) {
					result	= single;
				}
			}
						
			return result;
		}
		
		/**
		 * 侍支援のフィードバック
		 */
		private bool supportActionFeedbackSamuraiPartySingle( int index )
		{
			// Samurai buffing samurai. Weapon entries are skipped entirely, so they get neither
			// the status nor the miss effect here.
			string				genre		= "NOGENRE_";

			if ( m_BattleDemo.Samurai[index].Object == null ) {
				return false;
			}
			
			cPrefabControllerBattleUIOrderItem order = m_UIMain.GetSamuraiOrder( index );
			cPrefabControllerBattleUIOrderItem orderTeam = m_UIMain.GetSamuraiTeamOrder( index );

			cSupportHit			supportHit;
			int					i;

			for ( i = 0 ; i < m_BattleStatus.Count ; i++ ) {
				supportHit	= (cSupportHit)m_SupportHitArray[i];

				// WEAPONの時は支援欄に表示されないので飛ばす
				if ( supportHit.IsWeapon() == true ) {
					continue;
				}
				
				// ヒットした敵のみ反映
				if ( supportHit.Hit[index] == true ) {

					// ゲストの場合は、自分以外は支援演出でフラグを落とす
					if ( index == m_ActorIndex ) {
						((cBattleStatus)m_BattleStatus[i]).Activated	= true;
					} else {
						((cBattleStatus)m_BattleStatus[i]).Activated	= false;
					}
					
					addBattleStatusForSamurai( genre+i.ToString(), index, (cBattleStatus)m_BattleStatus[i], true, false );
				} else {
					addBattleStatusEffectNoHitForSamurai( genre+i.ToString(), index, (cBattleStatus)m_BattleStatus[i] );
				}
			}
			
			// Both order bars refresh after all statuses are applied.
			if ( order != null ) {
				order.UpdateHPMP( false, false );
			}
			if( orderTeam != null ){
				orderTeam.UpdateHPMP( false, false );
			}
			
			return false;
		}
		
		/**
		 * 対象侍全体の支援アクション・フィードバック
		 */
		private bool supportActionFeedbackSamuraiPartyAll()
		{
			// Skips null and dead samurai.
			bool			result		= false;

			// ※最終的にキャンセルする可能性を残して
			for ( int i = 0 ; i < Constants.SAMURAI_NUM ; i++ ) {

				cSamurai	samurai	= m_Player.Deck.getSamurai( i );
				if ( samurai == null ) {
					continue;
				}
				if ( samurai.IsDead == true ) {
					continue;
				}
				bool	single	= supportActionFeedbackSamuraiPartySingle( i );

				if ( single == true ) {
					result	= single;
				}
			}
						
			return result;
		}

		/**
		 * 対象侍全体の支援アクション・フィードバック
		 */
		private bool supportActionFeedbackSamuraiMyself()
		{
			// Self-support is the party path aimed at the actor's own slot.
			return( supportActionFeedbackSamuraiPartySingle( m_ActorIndex ) );
		}

		/**
		 * 敵支援のフィードバック
		 */
		private bool supportActionFeedbackEnemySamuraiSingle( int index )
		{
			// Enemy statuses on one samurai. The kunoichi voice plays for each hit where
			// addBattleStatusForSamurai returns true.
			string			genre		= "NOGENRE_";

			if ( m_BattleDemo.Samurai[index].Object == null ) {
				return false;
			}
			
			cPrefabControllerBattleUIOrderItem order = m_UIMain.GetSamuraiOrder( index );
			cPrefabControllerBattleUIOrderItem orderTeam = m_UIMain.GetSamuraiTeamOrder( index );

			// デバフが一度でも発生したらガード解除が必要
			bool			debuff	= false;
			
			// Never set, so this returns false.
			bool			stop	= false;
			
			cSupportHit		supportHit;
			cBattleStatus	battleStatus;
			int				i;

			for ( i = 0 ; i < m_BattleStatus.Count ; i++ ) {
				supportHit	= (cSupportHit)m_SupportHitArray[i];
				battleStatus			= (cBattleStatus)m_BattleStatus[i];
				
				// A null entry is skipped before the negative-status check, so it cannot set
				// debuff.
				if ( battleStatus == null ) {
					continue;
				}
				
				// ネガティブ状態を調べる
				if ( battleStatus.isNegativeStatus() == true ) {
					// ガード解除するフラグを立てる
					debuff	= true;
				}

				// ヒットした敵のみ反映
				if ( supportHit.Hit[index] == true ) {
					if ( addBattleStatusForSamurai( genre+i.ToString(), index, battleStatus, true, false ) == true ) {
						// こっちは侍たちのSEを流せばよい
						m_BattleMain.playKunoichiVoice( Constants.KUNOICHI_VOICE_SAMURAIERR, eKunoichi.None );
					}
				} else {
					addBattleStatusEffectNoHitForSamurai( genre+i.ToString(), index, (cBattleStatus)m_BattleStatus[i] );
				}
			}
			
			// One negative status in the list is enough to clear the guard, even if it missed.
			if ( debuff == true ) {
				// ガード解除
				clearGuardSamurai( index );
			}

			if(order != null){
				order.UpdateHPMP( false, false );
			}
			if( orderTeam != null ){
				orderTeam.UpdateHPMP( false, false );
			}
			
			return stop;
		}
		
		/**
		 * 敵支援のくノ一のフィードバック
		 */
		private bool supportActionFeedbackEnemySamuraiSingleMulti( int index )
		{
			// Multi-mode variant: hits go through addBattleStatusForKunoichi, misses use the
			// samurai no-hit effect, and no order bar is refreshed.
			string			genre		= "NOGENRE_";
			
			// Guards both a null demo slot and a missing scene object.
			if ( m_BattleDemo.Samurai[index] == null ) {
				return false;
			} else {
				if ( m_BattleDemo.Samurai[index].Object == null ) {
					return false;
				}
			}
			
			cSupportHit	supportHit;
			int			i;

			for ( i = 0 ; i < m_BattleStatus.Count ; i++ ) {
				supportHit	= (cSupportHit)m_SupportHitArray[i];

				// ヒットした敵のみ反映
				if ( supportHit.Hit[index] == true ) {
					addBattleStatusForKunoichi( genre+i.ToString(), index, (cBattleStatus)m_BattleStatus[i], true );
				} else {
					addBattleStatusEffectNoHitForSamurai( genre+i.ToString(), index, (cBattleStatus)m_BattleStatus[i] );
				}
			}

			return false;
		}

		/**
		 * 侍支援のフィードバック
		 */
		private bool supportActionFeedbackEnemySamuraiAll()
		{
			// Always false with the shown single method; null and dead samurai are skipped.
			bool		stop	= false;

			// ※最終的にキャンセルする可能性を残して
			for ( int i = 0 ; i < Constants.SAMURAI_NUM ; i++ ) {

				cSamurai	samurai	= m_Player.Deck.getSamurai( i );
				if ( samurai == null ) {
					continue;
				}
				if ( samurai.IsDead == true ) {
					continue;
				}
				bool	single	= supportActionFeedbackEnemySamuraiSingle( i );

				if ( single == true ) {
					stop	= single;
				}
			}
						
			return stop;
		}
		
		/**
		 * 侍支援のフィードバック
		 */
		private bool supportActionFeedbackEnemySamuraiAllMulti()
		{
			// Unlike the non-Multi loop, this checks no samurai for null or death. Each slot is
			// guarded only by its demo-object check.
			bool		stop	= false;

			// ※最終的にキャンセルする可能性を残して
			for ( int i = 0 ; i < Constants.SAMURAI_NUM ; i++ ) {
				bool	single	= supportActionFeedbackEnemySamuraiSingleMulti( i );

				if ( single == true ) {
					stop	= single;
				}
			}
						
			return stop;
		}
		
		/**
		 * 敵支援のフィードバック
		 */
		private bool supportActionFeedbackEnemyPartySingle( int index )
		{
			// Enemy buffing enemies. Weapon entries are skipped, and Activated is rewritten per
			// hit target as in the samurai party path.
			string			genre		= "NOGENRE_";
			cEnemy			enemy		= m_Enemy[index];
			
			if ( m_BattleDemo.Enemy[index] == null ) {
				return false;
			} else {
				if ( m_BattleDemo.Enemy[index].Object == null ) {
					return false;
				}
			}
			
			cPrefabControllerBattleUIOrderItem	order = m_UIMain.GetEnemyOrder( index );
						
			bool				result				= false;
			bool				anyHit			= false;
			cSupportHit			supportHit;
			int					i;

			for ( i = 0 ; i < m_BattleStatus.Count ; i++ ) {
				supportHit	= (cSupportHit)m_SupportHitArray[i];

				// WEAPONの時は支援欄に表示されないので飛ばす
				if ( supportHit.IsWeapon() == true ) {
					continue;
				}
				
				// ヒットした敵のみ反映
				if ( supportHit.Hit[index] == true ) {
					anyHit	= true;
					
					// ゲストの場合は、自分以外は支援演出でフラグを落とす
					if ( index == m_ActorIndex ) {
						((cBattleStatus)m_BattleStatus[i]).Activated	= true;
					} else {
						((cBattleStatus)m_BattleStatus[i]).Activated	= false;
					}

					addBattleStatusForEnemy( genre+i.ToString(), index, (cBattleStatus)m_BattleStatus[i], true );
				} else {
					addBattleStatusEffectNoHitForEnemy( genre+i.ToString(), index, (cBattleStatus)m_BattleStatus[i] );
				}
			}

			// HP is refreshed for every target. The panel pops up only outside Multi mode, for a
			// live enemy hit by at least one status.
			cPrefabControllerBattleUIEnemyStatus	status	= m_UIMain.GetEnemyStatus( index );
			status.SetHP( enemy.HP, enemy.HPMax );

			if ( m_BattleMain.Mode != cSceneControllerBattleMain.eMode.Multi ) {
				if ( ( anyHit == true ) && ( enemy.IsDead == false ) ) {
					status.Show( 0.0f );
				}
			}
			
			if ( order != null ) {
				order.UpdateHPMP( false, false );
			}

			return result;
		}

		/**
		 * 敵支援のフィードバック
		 */
		private bool supportActionFeedbackEnemyPartyAll()
		{
			// Dead and null enemies are skipped; the result stays false with the shown single
			// method.
			bool			result		= false;

			// ※最終的にキャンセルする可能性を残して
			for ( int i = 0 ; i < Constants.ENEMY_NUM ; i++ ) {

				cEnemy	enemy	= m_Enemy[i];
				if ( enemy == null ) {
					continue;
				}
				if ( enemy.IsDead == true ) {
					continue;
				}
				bool	single	= supportActionFeedbackEnemyPartySingle( i );

				if ( single == true ) {
					result	= single;
				}
			}
						
			return result;
		}
		
		/**
		 * 侍支援のフィードバック
		 */
		private bool supportActionFeedbackEnemyMyself()
		{
			// Applies the enemy party path to the acting enemy's own slot.
			return( supportActionFeedbackEnemyPartySingle( m_ActorIndex ) );
		}

		/**
		 * チャクラ取得演出のフィードバック
		 */
		public void ActionFeedbackShowChakraGet() {
			// Does nothing unless some chakra was gained with a real element.
			if ( m_MPGain == 0 || m_MPElement == eElement.None ) {
				return;
			}

			// The general effect plays once. Then each living samurai whose element matches gets
			// its own effect.
			m_BattleDemo.ChakraGetEffect( m_MPElement );
			for ( int index = 0 ; index < Constants.SAMURAI_NUM ; index++ ) {
				cSamurai samurai = m_Player.Deck.getSamurai( index );
				
				if ( samurai == null ) {
					continue;
				}

				if ( samurai.IsDead == true ) {
					continue;
				}
				
				if ( samurai.Element == m_MPElement ) {
					m_BattleDemo.ChakraGetEffectForSamurai( index, m_MPElement );
				}
			}

			// 再生したのでリセット
			m_MPElement = eElement.None;
			// Both fields are cleared, so the effect plays once per gain until they are set again.
			m_MPGain = 0;
		}
		
		/**
		 * くノ一の手裏剣のアクション・フィードバック
		 */
		public void actionFeedbackKunoichiPursuit()
		{
			// Runs only when a pursuit is pending.
			if ( m_KunoichiPursuit == null ) {
				return;
			}

			// The counter is raised before the check, so only the first call passes (0 to 1).
			// Later calls return until the counter is reset elsewhere.
			m_actionFeedbackCounter2++;
			if ( m_actionFeedbackCounter2 > 1 ) {
				return;
			}

			// ForAll visits every enemy slot without a null or death check here. Otherwise only
			// the pursuit's own index is handled.
			if ( m_KunoichiPursuit.ForAll == true ) {
				for ( int i = 0 ; i < Constants.ENEMY_NUM ; i++ ) {
					actionFeedbackKunoichiPursuit( i );
				}
			} else {
				actionFeedbackKunoichiPursuit( m_KunoichiPursuit.Index );
			}
		}
	}
}
