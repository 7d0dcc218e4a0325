/**
 *  @file   cBattlePvpMain.cs
 *  @brief  PVPシーケンス管理クラス
 */

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Pvp;

namespace Samurai.App.Battle
{

	/** @class  cBattlePvpMain
	 *  @brief  PVPシーケンス管理クラス
	 *  @attention  周りからアクセスしてもいいパラメータとメソッドの名前に、
	 *              余計なアンダースコア「_」用いないでおく。
	 */
	public class cBattlePvpMain
	{
		// メンバ変数定義
		//-----------------------------------------------------------------
		private cPvPData m_PvpData = null;							///< PVPデータ
		/// <summary>
		/// Player deck, built in SetPvpDataForSequence from SrcInfo.Samurai. It stays null if the
		/// constructor's input checks fail, and most feedback methods read it directly, so they
		/// need a successfully built instance.
		/// </summary>
		private cPvpDeck m_PlayerDeck = null;							///< プレイヤーデッキ
		private cPvpDeck m_RivalDeck = null;							///< ライバルデッキ
		/// <summary>
		/// Prepared action table taken from the PVP data. Dequeue reads it entry by entry through
		/// GetQueue. While it is null, Dequeue and GetQueueFirstPlayerSamurai both return null.
		/// </summary>
		private cPvpDstInfo m_DstInfo = null;							///< PVPシーケンステーブルデータ
		/// <summary>
		/// Action currently being played back. Only a successful Dequeue sets it.
		/// SetParamFromQueue, actionFeedback, the poison and debility updates and the other
		/// feedback methods all read this one entry, so Dequeue must have returned a non-null queue
		/// before they run.
		/// </summary>
		private cPvpActionQueue m_Queue = null;							///< PVPアクションキュー
		/// <summary>
		/// Battle UI, assigned from outside through the UIMain property. Most callers skip the UI
		/// call when it is null, but UpdateActorStatus calls ShadeOrderItemPvp on it directly, so
		/// it must be assigned before that method runs.
		/// </summary>
		private cPrefabControllerBattleUIMain m_UIMain = null;			///< バトルUIメイン

		/// <summary>
		/// Index of the next table entry to read, which equals the number of entries already
		/// dequeued. Dequeue is the only method that advances it.
		/// </summary>
		private int m_Step = 0;											///< 処理したデータの個数

		//-----------------------------------------------------------------
		/// コンストラクタ
		public cBattlePvpMain( cPvPData pvpData )
		{
            // シーケンステーブルデータの生成
            SetPvpDataForSequence(pvpData);
            // Playback always starts from entry 0, whether or not the table was built.
            m_Step = 0;
		}

        /// Param Manager
        public cGameParamManager ParamManager
        {
            get
            {
                // Looked up through the game manager singleton on every access rather than cached.
                // BC and every command or skill data lookup in this class go through it.
                return cGameManager.GetInstance().ParamManager;
            }
        }

        /// Battle Constant Data
        public cBattleConstantsData BC
        {
            get
            {
                // Battle constants from the parameter manager. AddMp reads the average chakra
                // value from here.
                return this.ParamManager.BattleConstantsData;
            }
        }

        /// PVPデータ
		public cPvPData PvpData
		{
			get
			{
				return this.m_PvpData;
			}
		}
		/// プレイヤーデッキ
		public cPvpDeck PlayerDeck
		{
			get
			{
				return this.m_PlayerDeck;
			}
		}
		/// ライバルデッキ
		public cPvpDeck RivalDeck
		{
			get
			{
				return this.m_RivalDeck;
			}
		}
		/// PVPシーケンステーブルデータ
		public cPvpDstInfo DstInfo
		{
			get
			{
				return this.m_DstInfo;
			}
		}
		/// PVPアクションキュー
		public cPvpActionQueue Queue
		{
			get
			{
				return this.m_Queue;
			}
		}
		/// バトルUIメイン
		public cPrefabControllerBattleUIMain UIMain
		{
			get
			{
				return this.m_UIMain;
			}
			// The battle UI is injected after construction because the constructor only receives
			// PVP data.
			set
			{
				this.m_UIMain	= value;
			}
		}

		//-----------------------------------------------------------------
		/// @brief PVPアクションキューを取り出す
		/// @return 取り出したアクションキュー
		/// @note PVPシーケンステーブルから、後ろから1件ずつ取り出す。
		public cPvpActionQueue Dequeue()
		{
			// テーブル生成フラグがオフの場合、nullを返す
			if ( m_DstInfo == null )
			{
				// No table was built, for example because the constructor's checks on pvpData
				// failed.
				return null;
			}
			// テーブルを後ろから取り出す
			cPvpActionQueue queue = m_DstInfo.GetQueue( m_Step );

			// もう取り出すキューがない場合
			if ( queue == null )
			{
				// The table has run out. m_Queue keeps the last action and m_Step does not move,
				// so repeated calls keep returning null.
				return null;
			}

			// The current action and the step advance only on success. For example, with m_Step at
			// 0, entry 0 becomes m_Queue and m_Step becomes 1, so the next call reads entry 1.
			m_Queue = queue;
			m_Step++;

			return  queue;
		}
        /// <summary>
        /// Scans the table from index 0 and ignores m_Step. It leaves m_Queue unchanged and returns
        /// the first entry whose actor is on the player side with a non-negative ActorIndex, or
        /// null if no such entry exists. For example, if entry 0 is a rival action, entry 1 is a
        /// player entry with index -1 and entry 2 is player slot 0, it returns entry 2.
        /// </summary>
        public cPvpActionQueue GetQueueFirstPlayerSamurai()
        {
            // テーブル生成フラグがオフの場合、nullを返す
            if (m_DstInfo == null)
            {
                return null;
            }
            // テーブルを後ろから取り出す
            cPvpActionQueue queue;
            int index = 0;
            do
            {
                queue = m_DstInfo.GetQueue( index );
                index++;
            }
            while (queue != null && (queue.ActorSide != eActorSide.Player || queue.ActorIndex < 0));
            return queue;
        }

		// 戦闘計算の初期化
		//-----------------------------------------------------------------
        /// @brief 戦闘計算の初期化
		public void SetParamFromQueue(cBattleCalc battleCalc)
		{
			// Without a current action or a calculator there is nothing to copy, and the
			// calculator is left untouched.
			if ( m_Queue == null )			{ return; }
			if ( battleCalc == null )		{ return; }

			// バトル計算にパラメータを設定する
			battleCalc.resetActionParam( false );
			// アクターサイド、アクターインデックス
			battleCalc.ActorSide  = m_Queue.ActorSide;
			// Actor and target indices are copied exactly as recorded. A negative TargetIndex
			// passes through unchanged.
			battleCalc.ActorIndex = m_Queue.ActorIndex;
			// ターゲットインデックス
			battleCalc.TargetIndex = m_Queue.TargetIndex;

            // stun && down
            cSamurai actor;
            // When the action was not taken while stunned, the actor's stun and down poses are
            // reset on its side. The actor's Down flag and pending Interrupt command are cleared.
            // Its slot is queued so resetSamuraiInterruptAll can drop its interrupt display later.
            // A stunned actor keeps all of this state.
            if (!m_Queue.Stunned)
            {
                if (m_Queue.ActorSide == eActorSide.Player)
                {
                    actor = m_PlayerDeck.getSamurai(m_Queue.ActorIndex);
                    battleCalc.BattleDemo.resetStunSamurai(m_Queue.ActorIndex);
                    battleCalc.BattleDemo.resetDownSamurai(m_Queue.ActorIndex);
                    // Recorded here and drained by resetSamuraiInterruptAll. The list can hold the
                    // same index more than once.
                    m_InterruptResetRequestPlayer.Add(m_Queue.ActorIndex);
                }
                else
                {
                    actor = m_RivalDeck.getSamurai(m_Queue.ActorIndex);
                    battleCalc.BattleDemo.resetStunRivalSamurai(m_Queue.ActorIndex);
                    battleCalc.BattleDemo.resetDownRivalSamurai(m_Queue.ActorIndex);
                    m_InterruptResetRequestRival.Add(m_Queue.ActorIndex);
                }
                actor.Down = false;
                actor.Interrupt = null;
            }

            // interrupt
            if (m_Queue.AttackSeriesCount <= 1)
            {
                // Pending interrupt displays are reset only on the first hit of a series
                // (AttackSeriesCount 0 or 1). Follow-up hits of a series keep them.
                resetSamuraiInterruptAll(battleCalc.BattleDemo);
            }

			// 行動条件
			cCommandActionData actionData = this.ParamManager.getCommandActionData( m_Queue.CommandAction ); 
			// The command data comes from the parameter manager by the recorded command id. The
			// reflex and wall checks inside the loop below read it back from battleCalc, so it
			// must be set before the loop.
			battleCalc.CommandActionData	= actionData;

            // SamuraiSkill
            FeedbackSamuraiSkillActor();
            // Skill feedback runs in a fixed order: the actor's own skills, then the targeted
            // side's skills, then support skills. All of them run before the per-slot results are
            // copied.
            FeedbackSamuraiSkillTarget();
            FeedbackSamuraiSkillSupport();
			
			// Copies recorded per-slot results into the calculator by slot index, taken only from
			// the targeted side.
			for( int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; ++i )
			{
                // 行動結果
                cSamuraiActionCondition condition = m_Queue.PlayerCondition[i];
                // Defaults to the player side and is replaced with the rival side when the target
                // side is Enemy. The defender and its condition therefore always come from the
                // same deck.
                cSamurai defender = m_PlayerDeck.getSamurai(i);
                if (m_Queue.TargetSide == eActorSide.Enemy)
                {
                    condition = m_Queue.RivalCondition[i];
                    defender = m_RivalDeck.getSamurai(i);
                }
                if ( condition == null )
				{
					// An empty slot leaves that slot's calculator entries as resetActionParam left
					// them.
					continue;
				}
                battleCalc.Hit[i]               = condition.Hit;
                battleCalc.Damage[i]            = condition.Damage;
                battleCalc.Critical[i]          = condition.Critical;
                battleCalc.ElementCritical[i]   = condition.ElementCritical;
                battleCalc.Down[i]              = condition.Down;
                battleCalc.Stun[i]              = condition.Stun;
                battleCalc.AbsorptionRate[i]    = condition.AbsorptionRate;
                battleCalc.Absorption[i]        = condition.Absorption;
                battleCalc.ReflexRate[i]        = condition.ReflexRate;
                battleCalc.WallRate[i]          = condition.WallRate;
                // When both the reflex and wall flags are set, only the reflex category is
                // reserved on the defender.
                if (condition.ReflexStatus)
                {
                    cBattleCalcCommon.checkStatusAndReserveReflexCategory(battleCalc.CommandActionData, defender);
                }
                else if (condition.WallStatus)
                {
                    cBattleCalcCommon.checkStatusAndReserveWallCategory(battleCalc.CommandActionData, defender);
                }
			}
			
			// 防御ダメージセット
			if ( m_Queue.Counter )
			{
				// On a counter, the actor's own recorded condition supplies the interrupt damage
				// and element-critical flag. The counter target is marked as interrupting on its
				// side of the demo.
				cSamuraiActionCondition condition = m_Queue.ActorCondition;
				battleCalc.InterruptDamage		  = condition.Damage;
				battleCalc.InterruptElementCritical  = condition.ElementCritical;
                if (m_Queue.TargetSide == eActorSide.Player)
                {
                    battleCalc.BattleDemo.setSamuraiInterrupt(m_Queue.TargetIndex);
                }
                else
                {
                    battleCalc.BattleDemo.setRivalSamuraiInterrupt(m_Queue.TargetIndex);
                }
			}
			
			// 防御であるかどうか
			battleCalc.InterruptExecute = m_Queue.Counter;
            // The series approval flag and hit count are passed through unchanged for the
            // calculator's series handling.
            battleCalc.setAttackSeriesParams(m_Queue.isApprovedAttackSeries, m_Queue.AttackSeriesCount);
		}
		// 各サムライのフィードバック処理
		//-----------------------------------------------------------------
		public void actionFeedback( cBattleDemo demo, cBattleEffectBuffer effectBuffer )
		{
            // Applies the current action's results to both decks and queues the matching effects.
            // The effect level comes from the command. The actor is taken from the deck on the
            // actor's side.
            int effectLevel = cBattleCalcCommon.getEffectLevelFromCommand(m_Queue.CommandAction);
            cSamurai actor;
            if (m_Queue.ActorSide == eActorSide.Player)
            {
                actor = m_PlayerDeck.getSamurai(m_Queue.ActorIndex);
            }
            else
            {
                actor = m_RivalDeck.getSamurai(m_Queue.ActorIndex);
            }
            cCommandActionData action = ParamManager.getCommandActionData(m_Queue.CommandAction);

            // 行動結果をデッキへ反映
            if (m_Queue.AttackSeriesCount <= 1)
            {
                // Command cost is paid only on the first hit of a series. For example, a three-hit
                // series charges HP or MP once, on the hit whose count is 1 or lower.
                ConsumeCommandCost(actor, m_Queue.CommandAction);
            }
            // A counter command is stored on the actor as its pending Interrupt and the method
            // returns. No damage, reflex, slot or special feedback runs, and neither does the
            // end-of-action status update, although the UI is still refreshed.
            if (action.isCounterCommand)
            {
                // カウンターコマンドは待機扱い
                actor.Interrupt = action;
                if (m_UIMain != null)
                {
                    m_UIMain.updateOrderItemPvp();
                }
                return;
            }

			// カウンターフラグが立っている場合
			if ( m_Queue.Counter )
			{
                // 予約していた防御を減らし、自分に付与
                if (m_Queue.ActorSide == eActorSide.Player)
                {
                    // In a counter, the actor's own recorded condition is applied back to the
                    // actor. The boolean result is ignored in both branches.
                    if (actionFeedbackPlayerSamurai(m_Queue.ActorIndex, m_PlayerDeck.getSamurai(m_Queue.ActorIndex), m_Queue.ActorCondition, effectLevel, demo, effectBuffer))
                    {
						// 撤退
                    }
                }
                else
                {
                    if (actionFeedbackRivalSamurai(m_Queue.ActorIndex, m_RivalDeck.getSamurai(m_Queue.ActorIndex), m_Queue.ActorCondition, effectLevel, demo, effectBuffer))
                    {
						// 撤退
                    }
                }
                // The counter target's slot is queued so its interrupt display is reset at the
                // next first hit.
                if (m_Queue.TargetSide == eActorSide.Player)
                {
                    m_InterruptResetRequestPlayer.Add(m_Queue.TargetIndex);
                }
                else
                {
                    m_InterruptResetRequestRival.Add(m_Queue.TargetIndex);
                }
			}
            
            // 反射
            if (m_Queue.ResistanceReflex)
            {
                // When the actor's attack was reflected back by resistance, the actor's own
                // recorded condition is applied to the actor.
                if (m_Queue.ActorSide == eActorSide.Player)
                {
                    actionFeedbackPlayerSamurai(m_Queue.ActorIndex, actor, m_Queue.ActorCondition, effectLevel, demo, effectBuffer);
                }
                else
                {
                    actionFeedbackRivalSamurai(m_Queue.ActorIndex, actor, m_Queue.ActorCondition, effectLevel, demo, effectBuffer);
                }
            }
			
			// 各サムライの行動結果をデッキへ反映
			for ( int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; ++i )
			{
				// The check sits inside the loop, so during a counter every slot is skipped and no
				// target results are written.
				if ( m_Queue.Counter )			{ continue; }	// カウンター中は行動結果反映はしない
				
                // Only the targeted side's slots receive results. Each slot is processed with its
                // own recorded condition, and empty slots return early inside
                // actionFeedbackSamurai.
                if (m_Queue.TargetSide == eActorSide.Player)
                {
                    if (actionFeedbackPlayerSamurai(i, m_PlayerDeck.getSamurai(i), m_Queue.PlayerCondition[i], effectLevel, demo, effectBuffer))
                    {
                    	// 撤退
                    }
                }
                else
                {
                    if (actionFeedbackRivalSamurai(i, m_RivalDeck.getSamurai(i), m_Queue.RivalCondition[i], effectLevel, demo, effectBuffer))
                    {
                    	// 撤退
                    }
                }
			}

            // 特殊な効果
            specialActionFeedback( demo, effectBuffer );

            // MPなどがテキスト反映される
            if (m_UIMain != null)
            {
                // Refreshed after all deck changes so that HP and MP text matches the results just
                // applied.
                m_UIMain.updateOrderItemPvp();
            }

            // 行動終了時効果
            actor.UpdateBattleStatus(eTimingSkillEffectEnd.EndAction, actor, false);
		}
        /// <summary>
        /// Shows the accumulated total damage of an unapproved series and then syncs deaths between
        /// the decks and the demo.
        /// </summary>
        public void actionFeedbackOverkill(cBattleDemo demo, cBattleEffectBuffer buffer)
        {
            // data
            cCommandActionData action = ParamManager.getCommandActionData(m_Queue.CommandAction);
            bool playerSide = m_Queue.ActorSide == eActorSide.Player;

            // 全てを消し飛ばる一撃の総合ダメージを出す
            if (action.AttackSeriesOverKill && !Queue.isApprovedAttackSeries && Queue.AttackSeriesCount > 1)
            {
                // Totals appear only when the command is flagged for overkill, the series was not
                // approved and it had more than one hit. They are shown on the side opposite the
                // actor. For example, a player attacker whose rival slot 2 accumulated 350
                // produces one Total effect of 350 on rival slot 2.
                for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; ++i)
                {
                    int index = i;
                    if (playerSide)
                    {
                        // A slot whose total is 0 or below, for example when absorption outweighed
                        // damage, shows no total.
                        if (m_TotalDamageRival[index] > 0)
                        {
                            string effectIndex = "TOTALDAMAGE_ENEMY_8888";
                            buffer.requestDamage(effectIndex, demo.RivalSamurai[index], eDamageType.Total, m_TotalDamageRival[index], 0, Queue.AttackSeriesCount);
                        }
                    }
                    else
                    {
                        if (m_TotalDamagePlayer[index] > 0)
                        {
                            string effectIndex = "TOTALDAMAGE_SAMURAI_7777";
                            buffer.requestDamage(effectIndex, demo.Samurai[index], eDamageType.Total, m_TotalDamagePlayer[index], 0, Queue.AttackSeriesCount);
                        }
                    }
                }
            }

            // foreach deck( samurai )
            for (int i = 0; i < PlayerDeck.Samurai.Length; ++i)
            {
                // Empty slots are skipped. A samurai already dead in the demo is skipped so death
                // handling runs once. Only a samurai dead in the deck but still alive in the demo
                // is finalized.
                cSamurai s = PlayerDeck.Samurai[i];
                if (s == null) { continue; }
                if (demo.Samurai[i].IsDead) { continue; }
                if (s.IsDead) { actionFeedbackDeadSamurai(s, i, demo, true); }
            }
            for (int i = 0; i < RivalDeck.Samurai.Length; ++i)
            {
                cSamurai s = RivalDeck.Samurai[i];
                if (s == null) { continue; }
                if (demo.RivalSamurai[i].IsDead) { continue; }
                if (s.IsDead) { actionFeedbackDeadSamurai(s, i, demo, false); }
            }
        }

		/// @brief 毒ダメージ処理
        /// @brief false == 毒のアニメーションはしない
		public bool updatePoisonDamage( cBattleCalc battleCalc )
		{
			// Returns false, meaning no poison animation, when there is no current action, the
			// actor has no recorded condition, or the poison damage is 0 or less.
			if ( m_Queue == null )		{ return false; }

			// 行動結果の取得
			cSamuraiActionCondition condition = m_Queue.ActorCondition;
			if ( condition == null )	{ return false; }
			if ( condition.PoisonDamage <= 0 )	{ return false; }
			
			// 毒ダメージを表示
			bool isPlayer = ( m_Queue.ActorSide == eActorSide.Player );
			// The damage number is displayed through the calculator for the actor's side and slot.
			battleCalc.showPoisonDamagePvpSamurai( condition.PoisonDamage, m_Queue.ActorIndex, isPlayer );
			
			// ライフを記録
			if (isPlayer)
			{
				// HP is overwritten with the recorded post-action HP rather than reduced by the
				// poison amount.
				m_PlayerDeck.getSamurai( m_Queue.ActorIndex ).HP	= condition.AfterHP;
			}
			else
			{
				m_RivalDeck.getSamurai( m_Queue.ActorIndex ).HP		= condition.AfterHP;
			}
			return true;
		}

		/// @brief 衰弱ダメージ処理
		/// @brief false == 衰弱のアニメーションはしない
		public bool updateDebilityDamage( cBattleCalc battleCalc )
		{
			// Follows the same guards as the poison update. A false result means no debility
			// animation.
			if ( m_Queue == null )		{ return false; }

			// 行動結果の取得
			cSamuraiActionCondition condition = m_Queue.ActorCondition;
			if ( condition == null )	{ return false; }
			if ( condition.DebilityDamage <= 0 )	{ return false; }
			
			// 衰弱ダメージを表示
			bool isPlayer = ( m_Queue.ActorSide == eActorSide.Player );
            // Unlike the poison update, this calculator call both computes and shows the damage.
            battleCalc.calcAndShowDebilityDamagePvpSamurai( condition.DebilityDamage, m_Queue.ActorIndex, isPlayer );
			
			// エナジーを記録
			if (isPlayer)
			{
				// Energy is reduced by the recorded amount rather than set to an absolute value.
				// For example, MP 40 with debility 15 becomes 25.
				m_PlayerDeck.getSamurai( m_Queue.ActorIndex ).MP	-= condition.DebilityDamage;
			}
			else
			{
				m_RivalDeck.getSamurai( m_Queue.ActorIndex ).MP		-= condition.DebilityDamage;
			}
			return true;
		}
		
		/// @brief ワンショットステータスをクリアする
		public void ClearOneShotStatus()
		{
			// One-shot statuses are cleared on both decks together, so neither side keeps them
			// into the next action.
			m_PlayerDeck.clearAllOneShotBattleStatus();
			m_RivalDeck.clearAllOneShotBattleStatus();
		}

		// PVPサムライ行動後のデータ更新
		public void UpdateActorStatus()
		{
			// 行動したサムライを取得
			cSamurai samurai = null;
			// Per-action status upkeep for the samurai that just acted, followed by shading its
			// entry in the order list.
			if ( m_Queue.ActorSide == eActorSide.Player )
			{
				samurai = PlayerDeck.getSamurai( m_Queue.ActorIndex );
			}
			else
			{
				samurai = RivalDeck.getSamurai( m_Queue.ActorIndex );
			}
			// A missing or dead actor gets no status updates, and its order entry is not shaded.
			if ( samurai == null )			{ return; }
			if ( samurai.IsDead )			{ return; }

			// 行動者のチャージ時ステータスをクリア
			// （１ターンマッチ攻撃系ステータスは行動者の「ACTION」で１行動分消費する。）
			samurai.UpdateBattleStatus( 0, false );

            // 行動者のターン終了時ステータスを更新する
            samurai.UpdateBattleStatus(eTimingSkillEffectEnd.EndActorTurn, samurai, false);

			// 速度に影響しない時状態異常を更新する
			samurai.UpdateBattleStatusPoison( 0 );
			// Poison and debility status durations are advanced with the same argument used for
			// the charge status above.
			samurai.UpdateBattleStatusDebility( 0 );

			// ターン終了時ステータス
			UpdateBattleStatusAll( eTimingSkillEffectEnd.EndEffectSamuraiTurn, samurai );

            // 行動順リストの暗転処理
            int targetIndex = -1;
            // The order list puts player slots first and rival slots after them. For example,
            // rival ActorIndex 1 maps to 1 + MAX_SAMURAI_NUM, while player ActorIndex 1 stays 1.
            if (m_Queue.ActorSide == eActorSide.Player)
            {
                targetIndex = m_Queue.ActorIndex;
            }
            else
            {
                targetIndex = m_Queue.ActorIndex + cPvpDeck.MAX_SAMURAI_NUM;
            }
            // No null check here, so UIMain must already be assigned.
            m_UIMain.ShadeOrderItemPvp(targetIndex);        // 暗転処理
        }
        
        // PVP action
        public void AddMpByAction()
        {
            // action queue
            cPvpActionQueue queue = m_Queue;
            // Grants action MP to the actor's deck based on the main target's recorded critical
            // flags.
            if (queue == null) { return; }
            cPvpDeck actor = null;
            if (queue.ActorSide == eActorSide.Player)
            {
                actor = m_PlayerDeck;
            }
            else
            {
                actor = m_RivalDeck;
            }
            cSamurai performer = actor.getSamurai(queue.ActorIndex);
            if (performer == null) { return; }
            if (performer.IsDead) { return; }
            // MP is granted only when the command sits at exactly index 1 in the performer's
            // command list. Any other index returns without granting MP.
            if (performer.getCommandActionIndex(queue.CommandAction) != 1) { return; } // performer does not have action
            cSamuraiActionCondition condition = null;
            if (queue.TargetSide == eActorSide.Player)
            {
                // The MP bonus is driven by the main target's critical and element-critical
                // results on the targeted side, not by the other slots.
                condition = queue.PlayerCondition[queue.TargetIndex];
            }
            else
            {
                condition = queue.RivalCondition[queue.TargetIndex];
            }
            // No recorded result for the main target means no MP is granted.
            if (condition == null) { return; }

            // add mp by second action
            actor.addMpByAction(queue.ActorIndex, condition.ElementCritical, condition.Critical, queue.CommandAction);

            // MPなどがテキスト反映される
            if (m_UIMain != null)
            {
                // Refreshed so the MP gain shows in the order list text.
                m_UIMain.updateOrderItemPvp();
            }
        }

        // skill feedback landing action
        public void FeedbackSamuraiSkillAllActor()
        {
            // verify
            if (m_Queue == null) { return; }

            // Walks both sides in one loop. Indices below MAX_SAMURAI_NUM are player slots facing
            // the rival deck. The rest map to rival slots facing the player deck; for example, i =
            // MAX_SAMURAI_NUM + 1 is rival slot 1.
            for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM * 2; ++i)
            {
                // actor
                cSamurai actorSamurai;
                cPvpDeck actorDeck;
                cPvpDeck targetDeck;
                cSamuraiActionCondition condition;
                if (i < cPvpDeck.MAX_SAMURAI_NUM)
                {
                    actorSamurai = m_PlayerDeck.getSamurai(i);
                    condition = m_Queue.PlayerCondition[i];
                    actorDeck = m_PlayerDeck;
                    targetDeck = m_RivalDeck;
                }
                else
                {
                    actorSamurai = m_RivalDeck.getSamurai(i - cPvpDeck.MAX_SAMURAI_NUM);
                    condition = m_Queue.RivalCondition[i - cPvpDeck.MAX_SAMURAI_NUM];
                    actorDeck = m_RivalDeck;
                    targetDeck = m_PlayerDeck;
                }
                if (actorSamurai == null) { continue; }
                if (condition == null) { continue; }

                // samurai skill
                foreach (eSamuraiSkill skill in condition.SamuraiSkillList)
                {
                    // Default entries and skills with no data are skipped one by one. Each
                    // remaining skill is applied with the samurai as both performer and actor,
                    // with no single target and isActorSide false.
                    if (skill == eSamuraiSkill.Default) { continue; }
                    cSamuraiSkillData data = ParamManager.getSamuraiSkillData(skill);
                    if (data == null) { continue; } // unknown skill

                    // feedback
                    FeedbackSamuraiSkill(data, actorSamurai, actorSamurai, actorDeck, null, targetDeck, false);
                }
            }
        }
        /// <summary>
        /// Both turn hooks check for a current action and then run the same all-slot skill pass.
        /// </summary>
        public void FeedbackSamuraiSkillStartTurn()
        {
            // verify
            if (m_Queue == null) { return; }
            FeedbackSamuraiSkillAllActor();
        }
        public void FeedbackSamuraiSkillEndTurn()
        {
            // verify
            if (m_Queue == null) { return; }
            FeedbackSamuraiSkillAllActor();
        }

		// タイムオーバー判定
		//-----------------------------------------------------------------
		/// タイムオーバー判定：生存しているサムライが仮にいない場合、fasleを返す
		public bool checkTimeOver()
		{
			// A time-over result is possible only while both sides still have existing samurai. An
			// emptied side yields false.
			if ( m_PlayerDeck.getNumberOfExistSamurai() == 0 )	{ return false; }
			if ( m_RivalDeck.getNumberOfExistSamurai() == 0 )	{ return false; }
			
			return true;
		}
		
		// メンバ内部のメソッド
		//-----------------------------------------------------------------
		/// @brief PVPのシーケンステーブルデータの生成
		/// @note 仮実装
		private void SetPvpDataForSequence( cPvPData pvpData )
		{
            // verify
            if (pvpData == null) { return; }
            // Any failed check leaves every field null, including the decks and the table, so
            // Dequeue later returns null.
            if (pvpData.SrcInfo == null) { return; }
            if (pvpData.SrcInfo.Samurai[0] == null) { return; }
            if (pvpData.SrcInfo.Rival[0] == null) { return; }

			// 各データの生成
			m_PvpData				= pvpData;

			// デッキ情報
            cPvpSrcInfo srcInfo     = pvpData.SrcInfo;
			// This check always passes here because SrcInfo was already checked above.
			if( srcInfo != null )
			{
				// プレイヤー側サムライ数
				m_PlayerDeck		= new cPvpDeck();
				// Fresh decks are created on each build, so no state is shared with the source
				// info beyond the samurai objects passed to setSamurai.
				m_RivalDeck			= new cPvpDeck();

                // サムライ
                for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; ++i)
                {
                    // The loop copies MAX_SAMURAI_NUM slots from each source array, so both arrays
                    // need at least that many entries. Only slot 0 is checked for null above.
                    m_PlayerDeck.setSamurai(i, srcInfo.Samurai[i]);
                    m_RivalDeck.setSamurai(i, srcInfo.Rival[i]);
                }
			}
			
			// PVPシーケンス
			m_DstInfo		= pvpData.DstInfo;
		}

		// デットフィードバック
		//-----------------------------------------------------------------
		private void actionFeedbackDeadSamurai( cSamurai samurai, int index, cBattleDemo demo, bool playerSide )
		{
			// Finalizes a death. Statuses are cleared, any down or stun pose on that side is
			// reset, and the demo actor is set to its dead state.
			samurai.clearStatus( true );
			if ( playerSide )
			{
				if ( samurai.Down )		{ demo.resetDownSamurai( index ); }
				if ( samurai.Stun )		{ demo.resetStunSamurai( index ); }
				// Same call as the reflex death path in FeedbackReflexActor.
				demo.Samurai[ index ].SetDead( false, 0.5f );
			}
			else
			{
				if ( samurai.Down )		{ demo.resetDownRivalSamurai( index ); }
				if ( samurai.Stun )		{ demo.resetStunRivalSamurai( index ); }
				demo.RivalSamurai[ index ].SetDead( false, 0.5f );
			}
		}

		// サムライへのフィードバック
		//-----------------------------------------------------------------
		// 戻り値：は撤退ならtrue
		//-----------------------------------------------------------------
		private bool actionFeedbackSamurai( int index, cSamurai samurai, cSamuraiActionCondition condition, cBattleDemo demo, cBattleEffectBuffer buffer, int effectLevel, bool playerSide )
		{
			// Applies one slot's recorded result to a samurai and queues its effects. The return
			// value is condition.Down, which callers treat as a withdrawal. A null condition
			// returns false with no changes.
			if ( condition == null )	{ return false; }
            // Set when a negative status is involved, so the guard is cleared once more after
            // every other step.
            bool clearGuardFlag = false;

			// 行動条件
            cCommandActionData action   = ParamManager.getCommandActionData( m_Queue.CommandAction );
			
			// 行動者を特定
            cSamurai actor;
			if ( m_Queue.ActorSide == eActorSide.Player )
			{
                actor = m_PlayerDeck.getSamurai(m_Queue.ActorIndex);
			}
			else
			{
                actor = m_RivalDeck.getSamurai(m_Queue.ActorIndex);
			}

			// 毎ターン発動ステータス
			if ( action.AddStatus != eBattleStatus.Default )
			{
                // The command's status is built for the actor. If it is negative, the recipient's
                // guard is cleared even when the status then misses.
                cBattleStatus status = cBattleCalcCommon.createBattleStatus(m_Queue.CommandAction, actor);

                // if negative status, clear guard
                if (status.isNegativeStatus())
                {
                    clearGuardFlag = true;
                    clearGuard(demo, index, samurai, playerSide);
                }

                // hit miss
                if (condition.SupportHit)
                {
                    // The status counts as activated only when the recipient is the actor itself.
                    if (samurai == actor)
                    {
                        status.Activated = true;
                    }
                    else
                    {
                        status.Activated = false;
                    }
                    // AddBattleStatus reports whether the status was added. Added statuses get a
                    // hit effect; rejected ones get an outside effect.
                    bool addFlag = cBattleCalcCommon.AddBattleStatus(samurai, status);
                    if (addFlag)
                    {
                        addBattleStatusEffectHit(demo, buffer, index, status, effectLevel, playerSide);
                    }
                    else
                    {
                        addBattleStatusEffectOutside(demo, buffer, index, status, effectLevel, playerSide);
                    }
                }
                else
                {
                    // On a support miss, the status is not added and only the miss effect is
                    // queued.
                    addBattleStatusEffectMiss(demo, buffer, index, status, effectLevel, playerSide);
                }
			}
            // The weapon status is built again for each check. A negative weapon status clears the
            // recipient's guard whether or not it lands.
            if (cBattleCalcCommon.createBattleStatusFromWeapon(actor) != null)
            {
                cBattleStatus status = cBattleCalcCommon.createBattleStatusFromWeapon(actor);

                // if negative status, clear guard
                if (status.isNegativeStatus())
                {
                    clearGuardFlag = true;
                    clearGuard(demo, index, samurai, playerSide);
                }
            }
            // The weapon status is applied only on a weapon support hit. Unlike the command
            // status, no miss effect is queued when it fails.
            if (condition.WeaponSupportHit)
            {
                cBattleStatus status = cBattleCalcCommon.createBattleStatusFromWeapon(actor);

                // hit miss
                bool addFlag = cBattleCalcCommon.AddBattleStatus(samurai, status);
                if (addFlag)
                {
                    addBattleStatusEffectHit(demo, buffer, index, status, effectLevel, playerSide);
                }
                else
                {
                    addBattleStatusEffectOutside(demo, buffer, index, status, effectLevel, playerSide);
                }
            }

            // status
            if (m_Queue.CommandAction == eCommandAction.No760)      // 魔獣預かり：撤退
            {
                // This command flags the actor as escaped and marks a demo actor dead in flag-only
                // form. The demo array follows the actor's side, the slot follows index, and the
                // method returns before any damage handling.
                actor.Getaway = true;
                if ( m_Queue.ActorSide == eActorSide.Player )       // デモ上の死亡扱い
                {
                    demo.Samurai[ index ].SetDead( true, 0.5f );    // 死亡状態誘発（フラグのみ）
                }
                else
                {
                    demo.RivalSamurai[ index ].SetDead( true, 0.5f );    // 死亡状態誘発（フラグのみ）
                }
                // The message is built from the localized text with the actor's name inserted.
                if ( m_UIMain != null ) { m_UIMain.ShowMessage( string.Format( Text.Get("BattleMainFearGetaway"), actor.Name ) ); }
                return false;
            }
            if (m_Queue.CommandAction == eCommandAction.No753)      // 暗器
            {
                // These fixed statuses only queue a hit effect with effect level 0 and return.
                // Nothing is added to the samurai's status list here.
                cBattleStatus status = new cBattleStatus(eBattleStatus.Incapacitate);
                addBattleStatusEffectHit(demo, buffer, index, status, 0, playerSide);
                return false;
            }
			if ( m_Queue.CommandAction == eCommandAction.No752 )	// 幻惑（ABC）：混乱
			{
                cBattleStatus status = new cBattleStatus(eBattleStatus.Confuse);
                addBattleStatusEffectHit(demo, buffer, index, status, 0, playerSide);
				return false;
			}
			if ( m_Queue.CommandAction == eCommandAction.No761 )	// 恐怖（ABC）：戦闘不能
			{
                cBattleStatus status = new cBattleStatus(eBattleStatus.Fear);
                addBattleStatusEffectHit(demo, buffer, index, status, 0, playerSide);
                if ( m_UIMain != null ) { m_UIMain.ShowMessage( string.Format( Text.Get("BattleMainFearIncapacitate"), actor.Name ) ); }
				return false;
			}

			// 支援効果以外の行動
			if ( !cBattleCalcCommon.checkSupportAction( action ) )
			{
				// A non-support action that hit writes the recorded HP, picks one effect, then
				// applies death, down, stun, down-cancel and guard clearing in that order.
				if ( condition.Hit )
				{
					// カウンターでのダメージ通過であって、行動者ならガード解除
					if ( samurai != actor )
					{
						// Any recipient other than the actor loses its guard before the hit is
						// shown. The actor keeps it at this point, although the later clearGuard
						// call still clears it.
						clearGuard( demo, index, samurai, playerSide );
					}

					// ライフ蓄積
					samurai.HP			= condition.AfterHP;
					
					// ダメージか回復エフェクト
					if ( condition.Heal > 0 )
					{
						// Only one effect is chosen, in this order of precedence: heal, critical,
						// absorption, reflex, then the recorded damage type.
						addHealEffect( demo, buffer, index, condition.Heal, effectLevel, playerSide );
					}
					else if ( condition.Critical )
					{
						addDamageEffect( demo, buffer, index, condition.Damage, eDamageType.Critical, playerSide, Queue.AttackSeriesCount );
					}
                    else if (condition.DamageType == eDamageType.Absorption)
                    {
                        // Absorption shows the same amount twice, once as an absorption number and
                        // once as a cure number.
                        addDamageEffect(demo, buffer, index, condition.DamageAbsorption, condition.DamageType, playerSide, Queue.AttackSeriesCount);
                        addDamageEffect(demo, buffer, index, condition.DamageAbsorption, eDamageType.Cure, playerSide, Queue.AttackSeriesCount);
                    }
					else if ( condition.DamageType == eDamageType.Reflex )
					{
						// For the actor itself, reflex sub-cases are checked in order: reflected
						// amount, then absorbed amount, then the plain reflected result. Effects
						// use the actor's index. A non-actor target shows DamageReflex with its
						// recorded type.
						if ( samurai == actor )
						{
							// 行動者
							if ( condition.DamageReflexRef > 0 )
							{
								// 反射発動
								addDamageEffect(demo, buffer, m_Queue.ActorIndex, condition.DamageReflexRef, eDamageType.Reflex, playerSide, Queue.AttackSeriesCount);
							}
							else if ( condition.DamageReflexAbs > 0 )
							{
								// 回復亀裂発動
								addDamageEffect(demo, buffer, m_Queue.ActorIndex, condition.DamageReflexAbs, eDamageType.Absorption, playerSide, Queue.AttackSeriesCount);
								addDamageEffect(demo, buffer, m_Queue.ActorIndex, condition.DamageReflexAbs, eDamageType.Cure, playerSide, Queue.AttackSeriesCount);
							}
							else
							{
								// 反射結果発動
								addDamageEffect(demo, buffer, m_Queue.ActorIndex, condition.DamageReflex, eDamageType.Normal, playerSide, Queue.AttackSeriesCount);
							}
						}
						else
						{
							// 対象
							addDamageEffect(demo, buffer, index, condition.DamageReflex, condition.DamageType, playerSide, Queue.AttackSeriesCount);
						}
					}
					else
					{
						// Any other damage type is shown with the recorded damage and its own
						// type.
						addDamageEffect( demo, buffer, index, condition.Damage, condition.DamageType, playerSide, Queue.AttackSeriesCount );
					}
					
					// 死亡判定
					if ( samurai.IsDead )
					{
						// Death is finalized before the down and stun flags below are applied.
						actionFeedbackDeadSamurai( samurai, index, demo, playerSide );
					}

					// ダウンステータス付与
					if ( condition.Down )
					{
						// Down sets the flag, queues a down effect and plays the down pose on the
						// recipient's side. Stun below does the same for stun.
						samurai.Down = true;
                        addDamageEffect( demo, buffer, index, condition.Damage, eDamageType.Down, playerSide, Queue.AttackSeriesCount );
                        if ( playerSide )       { demo.DownSamurai( index ); }
						else                    { demo.DownRivalSamurai( index ); }
					}

					// スタンステータス付与
					if ( condition.Stun )
					{
						samurai.Stun = true;
                        addDamageEffect( demo, buffer, index, condition.Damage, eDamageType.Stun, playerSide, Queue.AttackSeriesCount );
                        if ( playerSide )       { demo.StunSamurai( index ); }
						else                    { demo.StunRivalSamurai( index ); }
					}

					// ダウンキャンセル判定
					if ( condition.Critical || condition.ElementCritical )
					{
						// A critical or element-critical hit on a samurai whose status avoids down
						// also queues a down-cancel effect.
						if ( samurai.checkBattleStatusAvoidDown() )
						{
                            addDamageEffect( demo, buffer, index, condition.Damage, eDamageType.DownCancel, playerSide, Queue.AttackSeriesCount );
						}
					}

					// 防御ステータスを切る
                    clearGuard(demo, index, samurai, playerSide);
				}
				else
				{
					// 事前判定でミス：反射を優先
					if ( condition.ReflexRate > 0.0f )
					{
						// A miss checks reflex first, then absorption, and only otherwise shows a
						// plain miss.
						addDamageEffect( demo, buffer, index, condition.Damage, eDamageType.Reflex, playerSide, Queue.AttackSeriesCount );
					}
					else if ( condition.AbsorptionRate > 0.0f )
					{
						addDamageEffect( demo, buffer, index, condition.Absorption, eDamageType.Absorption, playerSide, Queue.AttackSeriesCount );
						addDamageEffect( demo, buffer, index, condition.Absorption, eDamageType.Cure, playerSide, Queue.AttackSeriesCount );
					}
					// 支援系の行動はミスが出ない
					else
					{
						addDamageEffect( demo, buffer, index, condition.Damage, eDamageType.Miss, playerSide, Queue.AttackSeriesCount );
					}
				}
			}
			else
			{
				// カウンターでのダメージ通過であって、行動者ならガード解除
				if ( samurai != actor )
				{
					// Support actions change no HP. Only a non-actor recipient loses its guard.
					clearGuard( demo, index, samurai, playerSide );
				}
			}
			
			// スリップ攻撃の場合
			if ( condition.Slip && condition.Down )
			{
				// ダウン後、即座に起き上がる場合は、ダウンしているかのようなパラメーターで動く
				samurai.Down = true;
                // A slip result with down marks the samurai down and plays the pose whether the
                // action hit, missed or was support.
                if ( playerSide )       { demo.DownSamurai( index ); }
				else                    { demo.DownRivalSamurai( index ); }
			}
			
            // A negative status seen earlier forces a final guard clear after everything else.
            if (clearGuardFlag)
            {
			    clearGuard( demo, index, samurai, playerSide );
            }

			// 行動実行後、一時退場させるかどうか
			return condition.Down;
		}
		/// <summary>
		/// The player and rival wrappers only reorder the arguments and fix the side flag.
		/// </summary>
		private bool actionFeedbackPlayerSamurai( int index, cSamurai samurai, cSamuraiActionCondition condition, int effectLevel, cBattleDemo demo, cBattleEffectBuffer effectBuffer )
		{
			return actionFeedbackSamurai( index, samurai, condition, demo, effectBuffer, effectLevel, true );
		}
		private bool actionFeedbackRivalSamurai( int index, cSamurai samurai, cSamuraiActionCondition condition, int effectLevel, cBattleDemo demo, cBattleEffectBuffer effectBuffer )
		{
			return actionFeedbackSamurai( index, samurai, condition, demo, effectBuffer, effectLevel, false );
		}

        /// <summary>
        /// Does nothing without a buffer. The effect id string is chosen by side, and the series
        /// count is passed so the buffer can handle series hits.
        /// </summary>
        private void addDamageEffect( cBattleDemo demo, cBattleEffectBuffer buffer, int index, int damage, eDamageType type, bool playerFlag, int AttackSeriesCount )
		{
			if ( buffer == null )		{ return; }

			if ( playerFlag )
			{
				string effectIndex = "DAMAGE_SAMURAI_7777";	// ID
				buffer.requestDamage( effectIndex, demo.Samurai[ index ], type, damage, 0, AttackSeriesCount );
			}
			else
			{
				string effectIndex = "DAMAGE_ENEMY_8888";	// ID
				buffer.requestDamage( effectIndex, demo.RivalSamurai[ index ], type, damage, 0, AttackSeriesCount );
			}
		}
		/// <summary>
		/// Always requests a Cure effect. It passes effectLevel where addDamageEffect passes the
		/// series count.
		/// </summary>
		private void addHealEffect( cBattleDemo demo, cBattleEffectBuffer buffer, int index, int heal, int effectLevel, bool playerFlag )
		{
			if ( buffer == null ){ return; }

			if ( playerFlag )
			{
				string effectIndex = "DAMAGE_SAMURAI_7777";	// ID
				buffer.requestDamage( effectIndex, demo.Samurai[ index ], eDamageType.Cure, heal, effectLevel );
			}
			else
			{
				string effectIndex = "DAMAGE_ENEMY_8888";	// ID
				buffer.requestDamage( effectIndex, demo.RivalSamurai[ index ], eDamageType.Cure, heal, effectLevel );
			}
		}
		/// <summary>
		/// An empty effect id falls back to a shared default. A missing demo actor queues nothing.
		/// Hit effects also pass the actor's queue name for the status.
		/// </summary>
		public void addBattleStatusEffectHit( cBattleDemo demo, cBattleEffectBuffer buffer, int index, cBattleStatus status, int effectLevel, bool playerFlag, string effectIndex = "" )
		{
			// ID
			if ( effectIndex == string.Empty )
			{
				effectIndex = "NOGENRE_";
			}
			
			// リクエスト
			aMbActorControllerCommonBattle target = playerFlag ? demo.Samurai[ index ] : demo.RivalSamurai[ index ];
			if ( target == null )		{ return; }
			buffer.requestStatus( effectIndex, target, status, cBattleEffectBuffer.eKind.Hit, effectLevel, true, target.getQueNameBattleStatus( status.ID ) );
		}
		/// <summary>
		/// Same id fallback and null check as the hit variant, with the Miss kind and no queue
		/// name.
		/// </summary>
		public void addBattleStatusEffectMiss( cBattleDemo demo, cBattleEffectBuffer buffer, int index, cBattleStatus status, int effectLevel, bool playerFlag, string effectIndex = "" )
		{
			// ID
			if ( effectIndex == string.Empty )
			{
				effectIndex = "NOGENRE_";
			}
			
			// リクエスト
			aMbActorControllerCommonBattle target = playerFlag ? demo.Samurai[ index ] : demo.RivalSamurai[ index ];
			if ( target == null )		{ return; }
			buffer.requestStatus( effectIndex, target, status, cBattleEffectBuffer.eKind.Miss, effectLevel, true );
		}
		/// <summary>
		/// Used when a status landed but AddBattleStatus rejected it. It uses the Outside kind and
		/// no queue name.
		/// </summary>
		public void addBattleStatusEffectOutside( cBattleDemo demo, cBattleEffectBuffer buffer, int index, cBattleStatus status, int effectLevel, bool playerFlag, string effectIndex = "" )
		{
			// ID
			if ( effectIndex == string.Empty )
			{
				effectIndex = "NOGENRE_";
			}
			
			// リクエスト
			aMbActorControllerCommonBattle target = playerFlag ? demo.Samurai[ index ] : demo.RivalSamurai[ index ];
			if ( target == null )		{ return; }
			buffer.requestStatus( effectIndex, target, status, cBattleEffectBuffer.eKind.Outside, effectLevel, true );
		}

        // skill feedback
        private void FeedbackSamuraiSkillActor()
        {
            // Applies the actor's own skills with the actor as both performer and actor and
            // isActorSide true. A Default entry or a skill with no data ends the whole loop with
            // return, so later skills in the list are not applied.
            if (m_Queue.ActorCondition == null) { return; }

            foreach (eSamuraiSkill skill in m_Queue.ActorCondition.SamuraiSkillList)
            {
                if (skill == eSamuraiSkill.Default) { return; }
                cSamuraiSkillData data = ParamManager.getSamuraiSkillData(skill);
                if (data == null) { return; } // unknown skill

                // feedback
                cPvpDeck actorDeck = m_Queue.ActorSide == eActorSide.Player ? m_PlayerDeck : m_RivalDeck;
                cPvpDeck targetDeck = m_Queue.TargetSide == eActorSide.Player ? m_PlayerDeck : m_RivalDeck;
                cSamurai actor = actorDeck.getSamurai(m_Queue.ActorIndex);
                cSamurai target = null;
                // A negative TargetIndex leaves target null, so EnemySingle skills have nothing to
                // apply to.
                if (m_Queue.TargetIndex >= 0)
                {
                    target = targetDeck.getSamurai(m_Queue.TargetIndex);
                }
                FeedbackSamuraiSkill(data, actor, actor, actorDeck, target, targetDeck, true);
            }
        }
        /// <summary>
        /// Applies each targeted slot's skills from that samurai's side. The roles are swapped, so
        /// the attacker is passed as the target and isActorSide is false.
        /// </summary>
        private void FeedbackSamuraiSkillTarget()
        {
            // target
            for (int index = 0; index < cPvpDeck.MAX_SAMURAI_NUM; ++index)
            {
                cSamuraiActionCondition targetCondition = m_Queue.TargetSide == eActorSide.Player ? m_Queue.PlayerCondition[index] : m_Queue.RivalCondition[index];
                // A null condition at a slot skips only that slot; later slots on the target side
                // still get skill feedback.
                if (targetCondition == null) { continue; }

                foreach (eSamuraiSkill skill in targetCondition.SamuraiSkillList)
                {
                    // A Default entry returns from the whole method, so later slots are not
                    // processed. A skill with no data only skips that one skill.
                    if (skill == eSamuraiSkill.Default) { return; }
                    cSamuraiSkillData data = ParamManager.getSamuraiSkillData(skill);
                    if (data == null) { continue; } // unknown skill

                    // feedback
                    cPvpDeck actorDeck = m_Queue.ActorSide == eActorSide.Player ? m_PlayerDeck : m_RivalDeck;
                    cPvpDeck targetDeck = m_Queue.TargetSide == eActorSide.Player ? m_PlayerDeck : m_RivalDeck;
                    cSamurai actor = actorDeck.getSamurai(m_Queue.ActorIndex);
                    cSamurai target = targetDeck.getSamurai(index);
                    FeedbackSamuraiSkill(data, target, target, targetDeck, actor, actorDeck, false);
                }
            }
        }
        /// <summary>
        /// Applies support skills recorded on the action. The performer is the supporting samurai,
        /// and the deck and side roles depend on which side the support came from.
        /// </summary>
        private void FeedbackSamuraiSkillSupport()
        {
            cPvpDeck actorDeck = m_Queue.ActorSide == eActorSide.Player ? m_PlayerDeck : m_RivalDeck;
            cPvpDeck targetDeck = m_Queue.TargetSide == eActorSide.Player ? m_PlayerDeck : m_RivalDeck;
            cSamurai actor = actorDeck.getSamurai(m_Queue.ActorIndex);
            cSamurai target = null;

            // The target variable is declared outside this loop, so a value set for one support
            // entry carries into the next.
            foreach (cPvpSupportSkillQueue support in m_Queue.PvpSupportSkillQueueList)
            {
                if (support == null) { continue; }
                cSamuraiSkillData data = ParamManager.getSamuraiSkillData(support.SamuraiSkill);
                // Writes each support entry to the battle log channel.
                Debug.LogInfo(eTTY.Battle, support.ToString());
                // Actor-side support runs once with the supporter as performer and the attacker as
                // actor. Target-side support runs once per targeted slot, but a null condition at
                // any slot returns from the whole method.
                if (support.IsActorSide)
                {
                    cSamurai sarugi = actorDeck.getSamurai(support.ActorIndex);
                    if (m_Queue.TargetIndex >= 0)
                    {
                        target = targetDeck.getSamurai(m_Queue.TargetIndex);
                    }
                    FeedbackSamuraiSkill(data, sarugi, actor, actorDeck, target, targetDeck, true);
                }
                else
                {
                    cSamurai samurai = targetDeck.getSamurai(support.ActorIndex);
                    
                    // all target
                    for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; ++i)
                    {
                        cSamuraiActionCondition targetCondition = m_Queue.TargetSide == eActorSide.Player ? m_Queue.PlayerCondition[i] : m_Queue.RivalCondition[i];
                        if (targetCondition == null) { return; }
                        target = targetDeck.getSamurai(i);
                        FeedbackSamuraiSkill(data, samurai, target, targetDeck, actor, actorDeck, false);
                    }
                }
            }
        }
        /// <summary>
        /// Applies a skill and then follows its Chain field skill by skill. Each step is first
        /// tried as a one-shot skill and otherwise turned into a status applied by target range. A
        /// status that cannot be built ends the whole chain.
        /// </summary>
        private void FeedbackSamuraiSkill(cSamuraiSkillData data, cSamurai performer, cSamurai actor, cPvpDeck actorDeck, cSamurai target, cPvpDeck targetDeck, bool isActorSide)
        {
            // verify
            if (data == null) { return; }

            // chain feedback
            eSamuraiSkill skill = (eSamuraiSkill)data.ID;
            // The member list is cleared and reused on each call. It records the skills already
            // applied so that a chain loop stops. For example, if A chains to B and B chains back
            // to A, only A and B are applied.
            List<eSamuraiSkill> addedSkillList = m_FeedbackSamuraiSkill_addedSkillList;
            addedSkillList.Clear();
            while (data != null)
            {
                // one shot skill
                if (!FeedbackOneShotSkill(data, actor, actorDeck, target, targetDeck))
                {
                    // status skill
                    cBattleStatus status = cBattleCalcCommon.createBattleStatus(data, actor);
                    if (status == null) { return; }

                    // TargetUnit
                    cBaseSamuraiSkill2Data.sTermUnit term = data.TargetUnit;
                    // Each case decides who receives the status and whether it counts as
                    // activated. Ranges without a case apply nothing.
                    switch (term.Range)
                    {
                    case eAttackRange.PartyAll:             // 味方全体
                        for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; ++i)
                        {
                            cSamurai target_in_TargetUnit = actorDeck.getSamurai(i);
                            if (target_in_TargetUnit == null) { continue; }
                            if (target_in_TargetUnit.IsDead) { continue; }
                            if (!data.checkTargetSamurai(target_in_TargetUnit)) { continue; }
                            // Activated is reset for each recipient and set only on the actor's
                            // own slot when the skill comes from the acting side.
                            status.Activated = false;
                            if (target_in_TargetUnit == actor)
                            {
                                if (isActorSide) { status.Activated = true; }
                            }
                            cBattleCalcCommon.AddBattleStatus(target_in_TargetUnit, status);
                        }
                        break;
                    case eAttackRange.PartyWithoutMyself:   // 味方全体（自分以外）
                        for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; ++i)
                        {
                            cSamurai target_in_TargetUnit = actorDeck.getSamurai(i);
                            if (target_in_TargetUnit == null) { continue; }
                            if (target_in_TargetUnit.IsDead) { continue; }
                            // Skips the performer, who may differ from the actor for support
                            // skills.
                            if (target_in_TargetUnit == performer) { continue; }    // 自分以外
                            if (!data.checkTargetSamurai(target_in_TargetUnit)) { continue; }
                            status.Activated = false;
                            if (target_in_TargetUnit == actor)
                            {
                                if (isActorSide) { status.Activated = true; }
                            }
                            cBattleCalcCommon.AddBattleStatus(target_in_TargetUnit, status);
                        }
                        break;
                    case eAttackRange.PartySingle:          // 味方単体
                        status.Activated = false;
                        if (isActorSide) { status.Activated = true; }
                        // A single-ally status goes to the actor parameter, not the performer.
                        cBattleCalcCommon.AddBattleStatus(actor, status);
                        break;
                    case eAttackRange.Myself:               // 自分
                        status.Activated = false;
                        // The status counts as activated only when the performer is the actor and
                        // the skill comes from the acting side.
                        if (isActorSide && performer == actor) { status.Activated = true; }
                        cBattleCalcCommon.AddBattleStatus(performer, status);
                        break;
                    case eAttackRange.EnemySingle:          // 敵単体
                        // Applies only when a target exists. Activated is set true for the passive
                        // side's skills and is otherwise left as created.
                        if (target != null)
                        {
                            if (!isActorSide) { status.Activated = true; }
                            cBattleCalcCommon.AddBattleStatus(target, status);
                        }
                        break;
                    case eAttackRange.EnemyAll:             // 敵全体
                        for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; ++i)
                        {
                            cSamurai target_in_TargetUnit = targetDeck.getSamurai(i);
                            if (target_in_TargetUnit == null) { continue; }
                            if (target_in_TargetUnit.IsDead) { continue; }
                            if (!data.checkTargetSamurai(target_in_TargetUnit)) { continue; }
                            status.Activated = false;
                            // Only the designated target counts as activated, and only for a skill
                            // coming from the passive side.
                            if (target_in_TargetUnit == target && !isActorSide) { status.Activated = true; }
                            cBattleCalcCommon.AddBattleStatus(target_in_TargetUnit, status);
                        }
                        break;
                    }
                }

                // next
                addedSkillList.Add(skill);
                // Moves to the next skill in the chain. The walk ends on Default, on a skill
                // already applied, or when the next skill has no data.
                skill = (eSamuraiSkill)data.Chain;
                data = null;
                if (skill != eSamuraiSkill.Default && !addedSkillList.Contains(skill))
                {
                    data = ParamManager.getSamuraiSkillData(skill);
                }
            }
        }
        /// <summary>
        /// A true result means the effect was handled as a one-shot, so no status is built. Listed
        /// effects without a call still return true and so add nothing. Any other effect returns
        /// false and goes down the status path.
        /// </summary>
        private bool FeedbackOneShotSkill(cSamuraiSkillData data, cSamurai actor, cPvpDeck actorDeck, cSamurai target, cPvpDeck targetDeck)
        {
            if (data == null) { return false; }
            switch (data.Effect)
            {
            case eSkillEffect.CureConfuse:              // 楽園(混乱解除)
                cureConfuse(data, actor, actorDeck);
                break;
            case eSkillEffect.QuickActionMyself:        // 精解
                break;
            case eSkillEffect.ClearNegativeStatus:      // 花(全ステータス回復)
                cureAllNegativeStatus(data, actor, actorDeck);
                break;
            case eSkillEffect.AvoidPhysical:            // 秘法
            case eSkillEffect.AvoidMagic:               // 陽炎
                break;
            case eSkillEffect.AvoidNegativeStatus:      // 再鍍金
                break;
            case eSkillEffect.AddAllAttackCount:        // 「虚の秘技」：５ターンの間通常攻撃回数＋１
                break;
            case eSkillEffect.KunoichiPursuit:          // 「仙花」：(生)乙×UWINが４人の時、戦況がＰＶＰのとき使用できる。複数攻撃２回追加（人数比で威力不変）
                break;
            case eSkillEffect.LastmanStanding:
                break;
			case eSkillEffect.UnderPhysicalDamage:		// one shot: 土塁(物理ダメージ0消費MP30)
			case eSkillEffect.UnderMagicDamage:			// one shot: 土塁(魔法ダメージ0消費MP30)
				break;
            default:
                return false;
            }
            return true;
        }
        /// <summary>
        /// Clears confusion on every living ally for party-wide range, or on the actor for self
        /// range. Any other range does nothing.
        /// </summary>
        private static void cureConfuse(cSamuraiSkillData data, cSamurai actor, cPvpDeck deck)
        {
            cBaseSamuraiSkill2Data.sTermUnit term = data.TargetUnit;
            if (term.Range == eAttackRange.PartyAll) // 味方全体
            {
                for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; ++i)
                {
                    cSamurai target_in_TargetUnit = deck.getSamurai(i);
                    if (target_in_TargetUnit == null) { continue; }
                    if (target_in_TargetUnit.IsDead) { continue; }
                    target_in_TargetUnit.clearBattleStatusConfuse();
                }
            }
            else if (data.TargetUnit.Range == eAttackRange.Myself)       // 自分
            {
                actor.clearBattleStatusConfuse();
            }
            else
            {
                return; // unknown data
            }
        }
        /// <summary>
        /// Same range rules as cureConfuse, but clears all negative statuses.
        /// </summary>
        private void cureAllNegativeStatus(cSamuraiSkillData data, cSamurai actor, cPvpDeck deck)
        {
            cBaseSamuraiSkill2Data.sTermUnit term = data.TargetUnit;
            if (term.Range == eAttackRange.PartyAll) // 味方全体
            {
                for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; ++i)
                {
                    cSamurai target_in_TargetUnit = deck.getSamurai(i);
                    if (target_in_TargetUnit == null) { continue; }
                    if (target_in_TargetUnit.IsDead) { continue; }
                    target_in_TargetUnit.clearBattleStatusNegative();
                }
            }
            else if (data.TargetUnit.Range == eAttackRange.Myself)       // 自分
            {
                actor.clearBattleStatusNegative();
            }
            else
            {
                return; // unknown data
            }
        }
        private void AddMp(cPvpDeck deck)
        {
            // Adds the PVP average chakra constant to the whole deck through the deck's own addMp.
            deck.addMp(BC.GetPvpAverageChakra);
        }
        /// <summary>
        /// Charges the command's cost to the samurai. HP is used when the command is flagged as
        /// HP-costed, otherwise MP. For example, a cost of 30 on MP 100 leaves 70. Use is counted
        /// for any command found in the list, even one with zero cost.
        /// </summary>
        internal static void ConsumeCommandCost(cSamurai samurai, eCommandAction action)
        {
            if (samurai == null) { return; }
            int commandActionIndex = samurai.getCommandActionIndex(action);
            if (commandActionIndex >= 0)        // A行動
            {
                int cost = samurai.getCommandMp(commandActionIndex);
                if (cost > 0)
                {
                    cCommandActionData data = cGameManager.GetInstance().ParamManager.getCommandActionData(action);
                    if (data.FlagHP)
                    {
                        samurai.HP -= cost;
                    }
                    else
                    {
                        samurai.MP -= cost;
                    }
                }
                samurai.countUseSamuraiCommand(commandActionIndex);
            }
        }

        /// <summary>
        /// Slot indices waiting for an interrupt display reset, one list per side.
        /// SetParamFromQueue and actionFeedback fill them, and resetSamuraiInterruptAll drains
        /// them. Duplicate indices cause repeated resets.
        /// </summary>
        private ArrayList m_InterruptResetRequestPlayer = new ArrayList();
        private ArrayList m_InterruptResetRequestRival = new ArrayList();

        /// <summary>
        /// Resets the interrupt display for each recorded slot on both sides and then empties both
        /// lists.
        /// </summary>
        public void resetSamuraiInterruptAll(cBattleDemo demo)
        {
            foreach (int index in m_InterruptResetRequestPlayer)
            {
                demo.resetSamuraiInterrupt(index);
            }
            m_InterruptResetRequestPlayer.Clear();
            foreach (int index in m_InterruptResetRequestRival)
            {
                demo.resetRivalSamuraiInterrupt(index);
            }
            m_InterruptResetRequestRival.Clear();
        }

        /// <summary>
        /// Plays special support hits recorded on the action. The index counts only non-null
        /// entries and is used to give each entry its own effect id.
        /// </summary>
        private void specialActionFeedback( cBattleDemo demo, cBattleEffectBuffer buffer )
        {
            // verify
            if ( m_Queue == null ) { return; }
            if ( m_Queue.SpecialAction == null ) { return; }

            // support hit
            int index = 0;
            foreach( cBattleCalcSpecialAction.cSupportHitSpecial s in m_Queue.SpecialAction.SupportHitArray )
            {
                if ( s == null ) { continue; }
                specialActionFeedback( index, s, m_Queue.ActorSide, m_Queue.ActorIndex, demo, buffer );
                ++index;
            }
        }

        /// @brief 特殊なフィードバック
        private void specialActionFeedback( int index, cBattleCalcSpecialAction.cSupportHitSpecial s, eActorSide actorSide, int actorIndex, cBattleDemo demo, cBattleEffectBuffer buffer )
        {
            // The index suffix keeps effect ids of separate special entries distinct within one
            // action.
            string effectIndex = "cBattlePvpMain.specialActionFeedback_13333" + index.ToString();

            // feedback
            if ( s.IsPlayerSide )
            {
                for ( int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; ++i )
                {
                    // Only masked, living slots on the entry's side are handled. The shared status
                    // object has Activated rewritten per slot, true only on the actor's own slot,
                    // before it is added.
                    if ( !s.Target[ i ] ) { continue; }
                    cSamurai samurai = m_PlayerDeck.getSamurai( i );
                    if ( samurai == null ) { continue; }
                    if ( samurai.IsDead ) { continue; }
                    if ( s.Hit[ i ] )
                    {
                        if ( actorSide == eActorSide.Player && i == actorIndex )
                        {
                            s.Status.Activated = true;
                        }
                        else
                        {
                            s.Status.Activated = false;
                        }
                        bool addFlag = cBattleCalcCommon.AddBattleStatus( samurai, s.Status );
                        if ( addFlag )
                        {
                            addBattleStatusEffectHit( demo, buffer, i, s.Status, 0, true, effectIndex );
                        }
                        else
                        {
                            addBattleStatusEffectOutside( demo, buffer, i, s.Status, 0, true, effectIndex);
                        }
                    }
                    else
                    {
                        addBattleStatusEffectMiss( demo, buffer, i, s.Status, 0, true, effectIndex );
                    }
                }
            }
            else
            {
                for ( int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; ++i )
                {
                    // Mirror of the player branch for the rival deck. Activated is set only when
                    // the actor is on the Enemy side and in this slot.
                    if ( !s.Target[ i ] ) { continue; }
                    cSamurai samurai = m_RivalDeck.getSamurai( i );
                    if ( samurai == null ) { continue; }
                    if ( samurai.IsDead ) { continue; }
                    if ( s.Hit[ i ] )
                    {
                        if ( actorSide == eActorSide.Enemy && i == actorIndex )
                        {
                            s.Status.Activated = true;
                        }
                        else
                        {
                            s.Status.Activated = false;
                        }
                        bool addFlag = cBattleCalcCommon.AddBattleStatus( samurai, s.Status );
                        if ( addFlag )
                        {
                            addBattleStatusEffectHit( demo, buffer, i, s.Status, 0, false, effectIndex);
                        }
                        else
                        {
                            addBattleStatusEffectOutside( demo, buffer, i, s.Status, 0, false, effectIndex);
                        }
                    }
                    else
                    {
                        addBattleStatusEffectMiss( demo, buffer, i, s.Status, 0, false, effectIndex);
                    }
                }
            }
        }

		/// @brief ターゲットがバトルステータスを付与できるかを判定する
		/// @retval false == 付与できない */
		private bool checkTargetBattleStatus( cSamurai samurai, cBattleStatus status ) 
		{
			// ターゲットの判定
			if ( !cBattleCalcCommon.checkTargetSamurai( samurai, status, false ) )	{ return false; }
			
			// 耐性の判定
			if ( cBattleCalcCommon.checkClearBattleStatus( status.ID ) )
			{
				// クリア
				if ( samurai.ClearBattleStatus( status.getStatusTrendReverse(), status.getBattleStatusType() ) )
				{
					return true;
				}
			}
			else
			{
				// 耐性
				if ( !samurai.resistBattleStatus( status.ID ) )
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// @brief 反射と亀裂の判定
		public void FeedbackAbsorptionAndReflex( cBattleDemo demo, cBattleEffectBuffer buffer )
		{
			// Only the reflex case is handled here. The UI is refreshed whether or not a reflex
			// occurred.
			if ( m_Queue.Reflex )
			{
				FeedbackReflex( demo, buffer );
			}
			
			// MPなどがテキスト反映される
			if ( m_UIMain != null )
			{
				m_UIMain.updateOrderItemPvp();
			}
		}
		
		private void FeedbackAbsorption( cBattleDemo demo, cBattleEffectBuffer buffer, int index, cSamurai samurai, cSamuraiActionCondition condition, bool isPlayer )
		{
			// verify
			if ( samurai == null )					{ return; }
			if ( condition == null ) 				{ return; }
			if ( samurai.IsDead )					{ return; }	// 既に死んでる場合は反射しない
			if ( condition.AbsorptionRate == 0.0f )	{ return; }
			
			addDamageEffect( demo, buffer, index, condition.Absorption, eDamageType.Absorption, isPlayer, Queue.AttackSeriesCount );
			samurai.HP += condition.Absorption;
		}

		/// <summary>
		/// Picks the actor from its side and applies the actor's own recorded reflex results to it.
		/// </summary>
		private void FeedbackReflex( cBattleDemo demo, cBattleEffectBuffer buffer )
		{
            // target
			cSamurai user = null;
			bool playerSide = false;
			if ( m_Queue.ActorSide == eActorSide.Player )
			{
				user = m_PlayerDeck.getSamurai( m_Queue.ActorIndex );
				playerSide = true;
			}
			else
			{
				user = m_RivalDeck.getSamurai( m_Queue.ActorIndex );
				playerSide = false;
			}

			// feedback
            FeedbackReflexActor(demo, buffer, m_Queue.ActorIndex, user, m_Queue.ActorCondition, playerSide);
		}
		/// <summary>
		/// Exactly one case applies: reflection turned into absorption heals, reflection nullified
		/// shows an invalid effect, and otherwise the reflected damage is subtracted. For example,
		/// ReflexDamage 120 on HP 100 leaves HP -20 before the death check.
		/// </summary>
		private void FeedbackReflexActor( cBattleDemo demo, cBattleEffectBuffer buffer, int index, cSamurai samurai, cSamuraiActionCondition condition, bool isPlayer)
		{
            // reflex
			if ( condition.ReflexToAbsorption > 0 )
			{
				addDamageEffect( demo, buffer, index, condition.ReflexToAbsorption, eDamageType.Absorption, isPlayer, Queue.AttackSeriesCount );
				addDamageEffect( demo, buffer, index, condition.ReflexToAbsorption, eDamageType.Cure, isPlayer, Queue.AttackSeriesCount );
				samurai.HP += condition.ReflexToAbsorption;
			}
			else if ( condition.ReflexToInvalid )
			{
				addDamageEffect( demo, buffer, index, 0, eDamageType.Invalid, isPlayer, Queue.AttackSeriesCount );
                if (condition.ReflexStatus)
                {
                    // A nullified reflection with a status flag reserves the reflex category using
                    // the current command's data.
                    cBattleCalcCommon.checkStatusAndReserveReflexCategory(ParamManager.getCommandActionData(m_Queue.CommandAction), samurai);
                } 
			}
			else
			{
				addDamageEffect( demo, buffer, index, condition.ReflexDamage, eDamageType.Normal, isPlayer, Queue.AttackSeriesCount );
				samurai.HP -= condition.ReflexDamage;
			}
			
			// 死亡判定
			if ( samurai.IsDead )
			{
				// Same death steps as actionFeedbackDeadSamurai.
				samurai.clearStatus( true );
				if ( isPlayer )
				{
					if ( samurai.Down )		{ demo.resetDownSamurai( index ); }
					if ( samurai.Stun )		{ demo.resetStunSamurai( index ); }
					demo.Samurai[ index ].SetDead( false, 0.5f );
				}
				else
				{
					if ( samurai.Down )		{ demo.resetDownRivalSamurai( index ); }
					if ( samurai.Stun )		{ demo.resetStunRivalSamurai( index ); }
					demo.RivalSamurai[ index ].SetDead( false, 0.5f );
				}
			}
		}
		/// <summary>
		/// Does nothing for a missing, dead or unguarded samurai. Otherwise it clears the guard
		/// status and returns the demo actor on that side to idle.
		/// </summary>
		private void clearGuard( cBattleDemo demo, int index, cSamurai samurai, bool isPlayer )
		{
			// verify
			if ( samurai == null )		{ return; }
			if ( samurai.IsDead )		{ return; }
			if ( !samurai.IsGuard )		{ return; }
			
			// ガード解除
			samurai.clearBattleStatusGuard();
			if ( isPlayer )
			{
				demo.resetToIdle( index );
			}
			else
			{
				demo.resetRivalToIdle( index );
			}
		}

		/// @brief ステータスのターン終了更新
		public void UpdateBattleStatusAll( eTimingSkillEffectEnd timing, cSamurai samurai )
		{
			// Both decks are updated with the same timing and reference samurai, player deck
			// first.
			m_PlayerDeck.UpdateBattleStatusAll( timing, samurai );
			m_RivalDeck.UpdateBattleStatusAll( timing, samurai );
		}
		
		/// @brief 攻撃対象をたおしたかを判定する
		public bool checkAttackFinish()
		{
			// Reports whether the main target fell, based on the recorded post-action HP, not the
			// deck's current HP. A negative target index returns false.
			if ( m_Queue.TargetIndex < 0 ) { return false; }
			// Reads the conditions of the side that was targeted.
			cSamuraiActionCondition condition = m_Queue.TargetSide == eActorSide.Player ? m_Queue.PlayerCondition[ m_Queue.TargetIndex ] : m_Queue.RivalCondition[ m_Queue.TargetIndex ];
			return ( condition.AfterHP <= 0 );
		}
		
		/// @brief ターンベースのステータス更新
		public void updateBattleStatusTurnBase( cPvpDeck deck, cBattleDemo demo, cBattleEffectBuffer buffer, bool playerSide )
		{
			// Regeneration heals each living samurai by its regen amount and queues a cure effect
			// at level 1. Samurai with no regeneration are skipped.
			for ( int index = 0; index < cPvpDeck.MAX_SAMURAI_NUM; ++index )
			{
				cSamurai samurai = deck.getSamurai( index );
				if ( samurai == null )		{ continue; }
				if ( samurai.IsDead )		{ continue; }
				
				// リジェネ回復判定
				int reHeal = samurai.getReGenerateHP();
				if ( reHeal > 0 )
				{
					samurai.HP += reHeal;
					addHealEffect( demo, buffer, index, reHeal, 1, playerSide );
				}
			}
		}
		public void updateBattleStatusTurnBase( cBattleDemo demo, cBattleEffectBuffer buffer )
		{
			// The player deck regenerates before the rival deck.
			updateBattleStatusTurnBase( m_PlayerDeck, demo, buffer, true );
			updateBattleStatusTurnBase( m_RivalDeck, demo, buffer, false );
		}

		// 全てを消し飛ばす一撃の総合ダメージを記録する
		public void setOverKill( bool overkill )
		{
            // Collects the living samurai of both decks and sets the same overkill flag on each.
            // Dead and empty slots keep their previous flag.
            ArrayList battlers = new ArrayList();
            for( int i = 0; i < m_PlayerDeck.Samurai.Length; ++ i )
            {
                cSamurai s = m_PlayerDeck.Samurai[i];
                if (s == null) { continue; }
                if (s.IsDead) { continue; }
                battlers.Add(s);
            }
            for (int i = 0; i < m_RivalDeck.Samurai.Length; ++i)
            {
                cSamurai s = m_RivalDeck.Samurai[i];
                if (s == null) { continue; }
                if (s.IsDead) { continue; }
                battlers.Add(s);
            }
            foreach (cBattleActor actor in battlers)
            {
                if (actor == null) { continue; }
                actor.IsOverKill = overkill;
            }
		}

        // 全てを消し飛ばる一撃の総合ダメージを出すための計算 
        public void resetTotalDamage()
        {
            // Zeroes the per-slot totals on both sides. It is needed before each series because
            // addTotalDamage only accumulates.
            for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; ++i)
            {
                m_TotalDamagePlayer[i] = 0;
                m_TotalDamageRival[i] = 0;
            }
        }
		
		// 全てを消し飛ばる一撃の総合ダメージを出すための計算 
		public void addTotalDamage(cBattleCalc bc)
        {
            // Adds each slot's recorded damage minus absorption to its side's running total. For
            // example, damage 100 with absorption 30 adds 70. Empty conditions add nothing.
            for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; ++i)
            {
				int index = i;
				
                cSamuraiActionCondition pc = m_Queue.PlayerCondition[i];
                if (pc != null)
                {
                    m_TotalDamagePlayer[index] += pc.Damage;
                    m_TotalDamagePlayer[index] -= pc.Absorption;
                }
                cSamuraiActionCondition rc = m_Queue.RivalCondition[i];
                if (rc != null)
                {
                    m_TotalDamageRival[index] += rc.Damage;
                    m_TotalDamageRival[index] -= rc.Absorption;
                }
            }
		}
///@cond DOXYGEN_IGNORE
        // サムライの総合ダメージを更新する
        private int[] m_TotalDamagePlayer = new int[ cPvpDeck.MAX_SAMURAI_NUM ];
        /// <summary>
        /// Running totals per slot, read by actionFeedbackOverkill for its total-damage effects.
        /// </summary>
        private int[] m_TotalDamageRival = new int[ cPvpDeck.MAX_SAMURAI_NUM ];
///@endcond
        // 対消滅判定のスキル再定義を処理するための変数
        private List<eSamuraiSkill> m_FeedbackSamuraiSkill_addedSkillList = new List<eSamuraiSkill>();
    }
}
