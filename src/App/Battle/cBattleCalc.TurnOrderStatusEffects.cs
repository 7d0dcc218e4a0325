/*
 * Works out and reports the outcome of each battle action for the presentation layer, and keeps
 * the turn order as an array of actor IDs. In that array, samurai slots keep their own numbers and
 * enemy slots are shifted up by DECK_MAX_MAIN. setActorTurnArray sorts the order and resets the
 * m_Performed flags. selectActor then walks the order, always taking the first actor that has not
 * acted. Downs, recoveries and quick actions move entries within the same array. Damage and status
 * visuals are queued in m_BattleEffectBuffer and played by m_BattleMain.playEffectBufferAll. The
 * skill override methods rewrite the per-target result arrays (m_Hit, m_Damage and so on) after
 * they have been calculated and before they are shown. resetActionParamAtAttackSeries clears the
 * per-hit part of those arrays between the hits of a series.
 */
using System.Collections;
using UnityEngine;
using Samurai.ThreeD;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Battle
{
	public partial class cBattleCalc : aBattleCalcBase
	{
		/// <summary>
		/// 敵の最大数（ループ用）
		/// </summary>
		private const int eEnemyMax5 = Constants.c_EnemyMax;

		/// <summary>
		/// 全体攻撃の本数の上限（開始確率表の最後の添字）
		/// </summary>
		private const int AllAttackCountMax = 7;

		/// <summary>
		/// Rises through addAllAttackCount, clamped to 0..AllAttackCountMax, so it can safely index
		/// BC.AllAttackStartRate. calcAllAttack and clearStatus set it back to 0.
		/// </summary>
		int					m_AllAttackCount;		// 全体攻撃の本数
		/// <summary>
		/// Indexed by front samurai slot. setBurst sets an entry only when the samurai that
		/// triggered the burst is the one acting now. checkActCycle uses it up once to grant one
		/// more action cycle.
		/// </summary>
		bool[]				m_BurstReserve = new bool[Constants.DECK_MAX_MAIN];	// 次の行動判定で必殺（おかわり）にする侍
		/// <summary>
		/// Created lazily on the first playerCommandAutoSelect call and reused after that.
		/// </summary>
		cBattleCalcSamuraiAutoCommand	m_AutoCommand;	// 自動コマンド選択

		#region 攻撃結果の参照（デモ側から呼ばれる）

		/// <summary>
		/// m_Hit's length is the bound for every per-target array read through this check,
		/// including m_Critical, m_ResistElementRate, m_WallRate and m_ElementCritical.
		/// </summary>
		private bool isValidIndex( int index )
		{
			return ( index >= 0 && index < m_Hit.Length );
		}

		public override bool isHit( int index )
		{
			return isValidIndex( index ) && m_Hit[index];
		}

		/// <summary>
		/// For a counter, the result lives in m_InterruptHit rather than in a per-target slot, so
		/// m_TargetIndex is not consulted.
		/// </summary>
		public override bool isHitTarget()
		{
			// 割り込み（カウンター）は行動者が受ける側
			if( m_InterruptExecute )
			{
				return m_InterruptHit;
			}
			return isHit( m_TargetIndex );
		}

		public override bool isCritical( int index )
		{
			return isValidIndex( index ) && m_Critical[index];
		}

		/// <summary>
		/// An interrupt never reports a critical through this getter, whatever the m_Critical slots
		/// hold.
		/// </summary>
		public override bool isCriticalTarget()
		{
			if( m_InterruptExecute )
			{
				return false;
			}
			return isCritical( m_TargetIndex );
		}

		/// <summary>
		/// An out-of-range index gives 1.0f, the neutral multiplier, so callers can multiply
		/// without checking the index first.
		/// </summary>
		public override float getResistElementRate( int index )
		{
			return isValidIndex( index ) ? m_ResistElementRate[index] : 1.0f;
		}

		public override float getResistElementRateTarget()
		{
			if( m_InterruptExecute )
			{
				return m_ResistInterruptElementRate;
			}
			return getResistElementRate( m_TargetIndex );
		}

		public override float getWallRate( int index )
		{
			return isValidIndex( index ) ? m_WallRate[index] : 1.0f;
		}

		/// <summary>
		/// Unlike the hit, critical, element-critical and resist getters, this one does not look at
		/// m_InterruptExecute and always reads the target slot.
		/// </summary>
		public override float getWallRateTarget()
		{
			return getWallRate( m_TargetIndex );
		}

		public override bool isInterruptExecute()
		{
			return m_InterruptExecute;
		}

		public override bool isPursuitHit( int index )
		{
			// False when no pursuit is set or the index is outside the pursuit's own Hit array,
			// which can differ in length from m_Hit.
			if( m_KunoichiPursuit == null || index < 0 || index >= m_KunoichiPursuit.Hit.Length )
			{
				return false;
			}
			return m_KunoichiPursuit.Hit[index];
		}

		public override bool isPursuitHitTarget()
		{
			if( m_KunoichiPursuit == null )
			{
				return false;
			}
			return isPursuitHit( m_KunoichiPursuit.Index );
		}

		public override bool isPursuitCritical( int index )
		{
			// A pursuit counts as critical at a slot only if it hit that slot and its kind is
			// Critical.
			return isPursuitHit( index ) && m_KunoichiPursuit.Pursuit == eKunoichiPursuit.Critical;
		}

		public override bool isPursuitCriticalTarget()
		{
			if( m_KunoichiPursuit == null )
			{
				return false;
			}
			return isPursuitCritical( m_KunoichiPursuit.Index );
		}

		public override bool isElementCritical( int index )
		{
			return isValidIndex( index ) && m_ElementCritical[index];
		}

		public override bool isElementCriticalTarget()
		{
			if( m_InterruptExecute )
			{
				return m_InterruptElementCritical;
			}
			return isElementCritical( m_TargetIndex );
		}

		public override bool isPhysicalAttack()
		{
			cActionCommonData data = ActionCommonData;
			return data != null && data.AttackType == eAttackType.Physical;
		}

		/// <summary>
		/// Priority: the action data's element first, then the kunoichi's element when only a
		/// pursuit is active, and otherwise None.
		/// </summary>
		public override eElement getElement()
		{
			if( ActionCommonData != null )
			{
				return ActionCommonData.Element;
			}
			if( m_KunoichiPursuit != null )
			{
				return m_Player.Kunoichi.Element;
			}
			return eElement.None;
		}

		/// <summary>
		/// 行動時：支援で付いたステータスの演出を行動した本人に出す
		/// </summary>
		public override void statusEffectActionFeedback()
		{
			// m_BattleStatus and m_SupportHitArray are parallel lists, so index i pairs a status
			// with its hit entry. Entries with no partner or without StatusAction set are skipped.
			// Each status is queued under KEY_NO_GENRE plus its index, which keeps the keys
			// distinct.
			for( int i = 0; i < m_BattleStatus.Count; i++ )
			{
				cBattleStatus status = m_BattleStatus[i] as cBattleStatus;
				cSupportHit supportHit = ( i < m_SupportHitArray.Count ) ? (cSupportHit)m_SupportHitArray[i] : null;
				if( status == null || supportHit == null || !supportHit.StatusAction )
				{
					continue;
				}
				// The visuals go on the acting model itself, taken from the demo array that
				// matches the actor's side, rather than on the target.
				aMbActorControllerCommonBattle actor = ( m_ActorSide == eActorSide.Player )
					? (aMbActorControllerCommonBattle)m_BattleDemo.Samurai[m_ActorIndex]
					: (aMbActorControllerCommonBattle)m_BattleDemo.Enemy[m_ActorIndex];
				if( actor == null || m_BattleEffectBuffer == null )
				{
					continue;
				}
				// The isEnemy argument is true whenever the actor is not on the player side.
				m_BattleEffectBuffer.requestStatus( cBattleEffectBuffer.KEY_NO_GENRE + i.ToString(), actor, status, cBattleEffectBuffer.eKind.Hit, 0, m_ActorSide != eActorSide.Player, actor.getQueNameBattleStatus( status.ID ) );
			}
		}

		/// <summary>
		/// 追撃の演出（追撃が決まっていればカットインを出す）
		/// </summary>
		public override void showPursuanceUI()
		{
			if( m_KunoichiPursuit == null )
			{
				return;
			}
			// The cut-in is started as a coroutine through cGameManager and only when a pursuit
			// has been decided.
			cGameManager.StartCoroutine( m_UIMain.Pursuance() );
		}

		#endregion

		#region 行動者・対象

		public cSamurai getActorSamurai()
		{
			// Null when an enemy is acting or before any actor has been selected (m_ActorIndex
			// below zero).
			if( m_ActorSide != eActorSide.Player || m_ActorIndex < 0 )
			{
				return null;
			}
			return m_Player.Deck.getSamurai( m_ActorIndex );
		}

		public cEnemy getActorEnemy()
		{
			// m_ActorIndex is also checked against m_Enemy, because enemy indexes come from the
			// turn ID minus DECK_MAX_MAIN.
			if( m_ActorSide != eActorSide.Enemy || m_ActorIndex < 0 || m_ActorIndex >= m_Enemy.Length )
			{
				return null;
			}
			return m_Enemy[m_ActorIndex];
		}

		/// <summary>
		/// 対象が侍側か（敵への行動なら相手側、味方への行動なら自分側）
		/// </summary>
		private bool isTargetSamuraiSide()
		{
			// The range comes from the first non-null action source, in order: command action,
			// enemy action, kunoichi command. With no source the range stays None, which counts as
			// targeting the actor's own side.
			eAttackRange range = eAttackRange.None;
			if( m_CommandActionData != null )		range = m_CommandActionData.Range;
			else if( m_EnemyActionData != null )	range = m_EnemyActionData.Range;
			else if( m_KunoichiCommandData != null )range = m_KunoichiCommandData.Range;

			bool opposite = ( range == eAttackRange.EnemySingle || range == eAttackRange.EnemyAll );
			bool actorIsSamurai = ( m_ActorSide == eActorSide.Player );
			// For example, a samurai using EnemySingle gives opposite = true and returns false
			// (enemies are targeted). An enemy using EnemyAll returns true (samurai are targeted).
			return opposite ? !actorIsSamurai : actorIsSamurai;
		}

		public cSamurai getTargetSamurai()
		{
			if( m_TargetIndex < 0 || !isTargetSamuraiSide() )
			{
				return null;
			}
			return m_Player.Deck.getSamurai( m_TargetIndex );
		}

		public cEnemy getTargetEnemy()
		{
			// Also null when the current action targets the samurai side, so the same
			// m_TargetIndex is never read as an enemy slot.
			if( m_TargetIndex < 0 || m_TargetIndex >= m_Enemy.Length || isTargetSamuraiSide() )
			{
				return null;
			}
			return m_Enemy[m_TargetIndex];
		}

		public cEnemy getEnemy( int index )
		{
			if( index < 0 || index >= m_Enemy.Length )
			{
				return null;
			}
			return m_Enemy[index];
		}

		public bool checkTargetSamurai( int index, bool allowDead )
		{
			// A samurai who has run away is never targetable. A dead one is targetable only when
			// allowDead is set.
			cSamurai samurai = m_Player.Deck.getSamurai( index );
			if( samurai == null )
			{
				return false;
			}
			if( samurai.Getaway )
			{
				return false;
			}
			return allowDead || !samurai.IsDead;
		}

		public bool checkTargetEnemy( int index )
		{
			cEnemy enemy = getEnemy( index );
			return enemy != null && !enemy.IsDead;
		}

		public int getCommandLevel()
		{
			return getCommandLevel( getActorSamurai() );
		}

		public int getCommandLevel( cSamurai samurai )
		{
			// Gives level 0 when no samurai is acting or no command is chosen, without calling the
			// shared level calculation.
			if( samurai == null || m_CommandActionData == null )
			{
				return 0;
			}
			return cBattleCalcCommon.getCommandLevel( samurai, m_CommandActionData );
		}

		public bool checkActionIsSupport()
		{
			// The command action wins when present. Otherwise the enemy action data is passed on,
			// even if it is null.
			if( m_CommandActionData != null )
			{
				return cBattleCalcCommon.checkSupportAction( m_CommandActionData );
			}
			return cBattleCalcCommon.checkSupportAction( m_EnemyActionData );
		}

		public uint[] getSamuraiResultList()
		{
			// Each slot holds 0 for an empty slot, 1 for a samurai still standing, and 2 for one
			// that is dead or has run away. The first six deck slots are reported.
			uint[] result = new uint[6];
			for( int i = 0; i < result.Length; i++ )
			{
				cSamurai samurai = m_Player.Deck.getSamurai( i );
				if( samurai == null )
				{
					continue;
				}
				result[i] = ( samurai.IsDead || samurai.Getaway ) ? 2u : 1u;
			}
			return result;
		}

		public uint[] getEnemyResultList()
		{
			// Starts from the stored m_EnemyResult bits and ORs in bit 1 for each enemy still
			// alive, so earlier recorded bits are kept. m_Enemy is read for every index of
			// m_EnemyResult.
			uint[] result = new uint[m_EnemyResult.Length];
			for( int i = 0; i < result.Length; i++ )
			{
				result[i] = m_EnemyResult[i];
				if( m_Enemy[i] != null && !m_Enemy[i].IsDead )
				{
					result[i] |= 1u;
				}
			}
			return result;
		}

		#endregion

		#region 行動順

		/// <summary>
		/// 行動者ID（侍0～3、敵は4～8）
		/// </summary>
		private static int getActorID( eActorSide side, int index )
		{
			// Samurai keep their slot number, and enemies are offset past the samurai range. For
			// example, if DECK_MAX_MAIN is 4, enemy 2 gets ID 6.
			return ( side == eActorSide.Player ) ? index : Constants.DECK_MAX_MAIN + index;
		}

		private cBattleActor getActorFromID( int id )
		{
			// Reverses getActorID: IDs below DECK_MAX_MAIN are deck slots, and the rest are enemy
			// indexes after subtracting the offset.
			if( id < Constants.DECK_MAX_MAIN )
			{
				return m_Player.Deck.getSamurai( id );
			}
			return getEnemy( id - Constants.DECK_MAX_MAIN );
		}

		/// <summary>
		/// 行動できる者か（居て、生きていて、逃げていない）
		/// </summary>
		private bool isActorAlive( int id )
		{
			cBattleActor actor = getActorFromID( id );
			return actor != null && !actor.IsDead && !actor.Getaway;
		}

		/// <summary>
		/// 行動済みフラグを初期化（居ない者・死んだ者は行動済み、先制されている側も行動済み）
		/// </summary>
		private void resetPerformedFlag()
		{
			// Actors who are absent, dead or have run away start as performed, so selectActor
			// skips them without a lookup. With a first-strike advantage, the whole other side is
			// also marked performed, so only the advantaged side acts in that round.
			for( int id = 0; id < m_Performed.Length; id++ )
			{
				bool isSamurai = id < Constants.DECK_MAX_MAIN;
				bool performed = !isActorAlive( id );
				if( m_Advantage == eAdvantage.Player && !isSamurai )		performed = true;
				if( m_Advantage == eAdvantage.Enemy && isSamurai )		performed = true;
				m_Performed[id] = performed;
			}
			// Any pending quick-action marker from the previous round is dropped.
			m_QuickActorIndex = -1;
		}

		/// <summary>
		/// 素早さ順に行動順を決める（同値は乱数で並べる）
		/// </summary>
		public void setActorTurnArray()
		{
			// 開始演出のために先に決めた行動順は、開始処理が終わるまで作り直さない
			if( m_GuardSetActorTurnArray )
			{
				return;
			}

			// Missing or out-of-action actors get speed -1, which puts them after every actor
			// whose Agi is 0 or more.
			int[] speed = new int[m_ActorTurnArray.Length];
			float[] tie = new float[m_ActorTurnArray.Length];
			for( int id = 0; id < m_ActorTurnArray.Length; id++ )
			{
				m_ActorTurnArray[id] = id;
				cBattleActor actor = getActorFromID( id );
				speed[id] = ( actor != null && isActorAlive( id ) ) ? actor.Agi : -1;
				// The tie-break value is drawn once per ID before sorting, so the comparator gives
				// the same answer every time it compares the same pair during the sort.
				tie[id] = UnityEngine.Random.value;
			}
			// Sorts by speed, highest first, then by the random tie value, lowest first. For
			// example, Agi values 30, 50 and 50 put the two 50s first in random order, then the
			// 30.
			System.Array.Sort( m_ActorTurnArray, ( a, b ) =>
			{
				if( speed[a] != speed[b] )
				{
					return speed[b].CompareTo( speed[a] );
				}
				return tie[a].CompareTo( tie[b] );
			} );

			// The turn cursor, skip index, performed flags and UI are reset after every rebuild,
			// so selectActor starts again from the head of the new order.
			m_ActorTurn = 0;
			m_actorSkipIndex = -1;
			resetPerformedFlag();
			updateActorOrderUI();
		}

		private void updateActorOrderUI()
		{
			if( m_UIMain == null )
			{
				return;
			}
			// Each ID is shown at its position in the order, or at -1 when it cannot act, together
			// with its Down state.
			for( int i = 0; i < m_ActorTurnArray.Length; i++ )
			{
				int id = m_ActorTurnArray[i];
				cBattleActor actor = getActorFromID( id );
				m_UIMain.SetActorOrder( id, isActorAlive( id ) ? i : -1, actor != null && actor.Down );
			}
		}

		/// <summary>
		/// 行動順とカーソルの表示を初期化
		/// </summary>
		public void initActorCursor()
		{
			m_UIMain.ResetActorOrder();
			updateActorOrderUI();
			m_UIMain.ResetOrderCursor( getFirstActionSamurai() );
		}

		/// <summary>
		/// 行動順で最初に動く侍のインデックス（居なければ0）
		/// </summary>
		public int getFirstActionSamurai()
		{
			// Returns the first living front samurai in turn order. If none is found, it falls
			// back to slot 0.
			for( int i = 0; i < m_ActorTurnArray.Length; i++ )
			{
				int id = m_ActorTurnArray[i];
				if( id < Constants.DECK_MAX_MAIN && isActorAlive( id ) )
				{
					return id;
				}
			}
			return 0;
		}

		/// <summary>
		/// 次に行動する者を選ぶ
		/// </summary>
		/// <param name="reselect">true:今選ばれている者を未行動に戻して選び直す</param>
		/// <returns>選ばれた時true、全員行動済みならfalse</returns>
		public bool selectActor( bool reselect = true )
		{
			// With reselect, the current performer is put back to not-acted, as long as it can
			// still act. Because the scan below always takes the earliest unperformed entry, that
			// performer is picked again unless someone earlier in the order is now open.
			if( reselect && m_Performer >= 0 && m_Performer < m_Performed.Length && isActorAlive( m_Performer ) )
			{
				m_Performed[m_Performer] = false;
			}

			for( int i = 0; i < m_ActorTurnArray.Length; i++ )
			{
				int id = m_ActorTurnArray[i];
				if( m_Performed[id] )
				{
					continue;
				}
				// Anyone found dead or gone during the scan is marked performed, so later scans
				// pass over them.
				if( !isActorAlive( id ) )
				{
					m_Performed[id] = true;
					continue;
				}

				m_Performed[id]	= true;
				// m_ActorTurn is stored as one past the chosen position. decActorTurn,
				// quickActorTurnID and repositionActorTurnID all rely on m_ActorTurn - 1 being the
				// current actor's position.
				m_ActorTurn		= i + 1;
				m_Performer		= id;
				if( id < Constants.DECK_MAX_MAIN )
				{
					m_ActorSide		= eActorSide.Player;
					m_ActorIndex	= id;
					// A samurai gets one action cycle per selection. An enemy gets its ActCycle,
					// raised to at least 1.
					m_ActCycle		= 1;
				}
				else
				{
					m_ActorSide		= eActorSide.Enemy;
					m_ActorIndex	= id - Constants.DECK_MAX_MAIN;
					m_ActCycle		= Mathf.Max( 1, m_Enemy[m_ActorIndex].ActCycle );
				}
				m_ActCycleNum = 0;
				// A quick-action marker is cleared once that samurai has actually been selected.
				if( m_QuickActorIndex == m_ActorIndex && m_ActorSide == eActorSide.Player )
				{
					m_QuickActorIndex = -1;
				}

				if( m_UIMain != null )
				{
					m_UIMain.SetOrderCursor( i, m_EscapeFailedFlag );
				}
				return true;
			}
			// Every entry is now performed, so the round is over. The flag is raised and false is
			// returned.
			m_LastActionHero = true;
			return false;
		}

		/// <summary>
		/// 行動順を一つ戻し、その位置の者を未行動に戻す（交代で入った侍に行動させる）
		/// </summary>
		public void decActorTurn()
		{
			// Steps back over the most recently selected position and clears the performed flag of
			// whoever sits there now. For example, after position 2 is selected, m_ActorTurn is 3;
			// this call makes it 2 and reopens the ID at position 2.
			if( m_ActorTurn <= 0 )
			{
				return;
			}
			m_ActorTurn--;
			m_Performed[m_ActorTurnArray[m_ActorTurn]] = false;
		}

		/// <summary>
		/// 侍の入れ替えに合わせて行動順を入れ替える
		/// </summary>
		/// <returns>行動中の侍が入れ替わった時true</returns>
		public bool swapActorTurnArray( cSamurai[] prevSamurai, cSamurai[] resultSamurai )
		{
			// Compares the old and new occupant of each front slot. A samurai who left slot i now
			// sits at index moved in resultSamurai.
			bool changeCurrentActor = false;
			for( int i = 0; i < Constants.DECK_MAX_MAIN; i++ )
			{
				if( prevSamurai[i] == resultSamurai[i] )
				{
					continue;
				}
				// Reported when the slot of the samurai currently acting has changed.
				if( m_ActorSide == eActorSide.Player && m_ActorIndex == i )
				{
					changeCurrentActor = true;
				}

				int moved = System.Array.IndexOf( resultSamurai, prevSamurai[i] );
				// moved > i handles each front-to-front pair exactly once, at the lower slot. For
				// example, if slots 0 and 2 swap, i = 0 sees moved = 2 and swaps them; i = 2 sees
				// moved = 0 and falls into neither branch.
				if( moved > i && moved < Constants.DECK_MAX_MAIN )
				{
					// 前衛どうしの入れ替え：行動順の位置と状態も一緒に入れ替える
					int posI = System.Array.IndexOf( m_ActorTurnArray, i );
					int posM = System.Array.IndexOf( m_ActorTurnArray, moved );
					m_ActorTurnArray[posI] = moved;
					m_ActorTurnArray[posM] = i;

					// The performed, dead and hate values are swapped with the order positions, so
					// each samurai's state goes with the samurai rather than staying with the
					// slot.
					bool performed = m_Performed[i];	m_Performed[i] = m_Performed[moved];	m_Performed[moved] = performed;
					bool dead = m_SamuraiDead[i];		m_SamuraiDead[i] = m_SamuraiDead[moved];	m_SamuraiDead[moved] = dead;
					int hate = m_SamuraiHate[i];		m_SamuraiHate[i] = m_SamuraiHate[moved];	m_SamuraiHate[moved] = hate;
				}
				else if( moved < 0 || moved >= Constants.DECK_MAX_MAIN )
				{
					// 控えから入った侍は、その枠の行動順を引き継ぐ
					cSamurai samurai = resultSamurai[i];
					// A samurai coming in from the reserve keeps the slot's turn position and
					// performed flag. Its dead flag is worked out again, and its hate starts at 0.
					m_SamuraiDead[i] = ( samurai == null || samurai.IsDead );
					m_SamuraiHate[i] = 0;
				}
			}
			updateActorOrderUI();
			return changeCurrentActor;
		}

		private void moveActorTurn( int id, int position )
		{
			// Removes id from its position and closes the gap by shifting the entries between the
			// old and new positions one step, then places id. For example, [3,0,5,1] with id 1
			// moved to position 1 becomes [3,1,0,5]. An unknown id, an out-of-range position or a
			// position equal to the current one changes nothing.
			int from = System.Array.IndexOf( m_ActorTurnArray, id );
			if( from < 0 || position < 0 || position >= m_ActorTurnArray.Length || from == position )
			{
				return;
			}
			if( from > position )
			{
				for( int i = from; i > position; i-- )
				{
					m_ActorTurnArray[i] = m_ActorTurnArray[i - 1];
				}
			}
			else
			{
				for( int i = from; i < position; i++ )
				{
					m_ActorTurnArray[i] = m_ActorTurnArray[i + 1];
				}
			}
			m_ActorTurnArray[position] = id;
			updateActorOrderUI();
		}

		/// <summary>
		/// まだ行動していなければ、このターンの最後に回す
		/// </summary>
		private void delayActorTurnID( int id )
		{
			// Actors who have already acted this round are left where they are. Anyone else goes
			// to the very end of the order.
			if( m_Performed[id] )
			{
				return;
			}
			moveActorTurn( id, m_ActorTurnArray.Length - 1 );
		}

		/// <summary>
		/// まだ行動していなければ、素早さに見合った位置に戻す
		/// </summary>
		private void repositionActorTurnID( int id )
		{
			// Only actors who have not acted yet are moved. The target position is found among the
			// entries after the current actor.
			if( m_Performed[id] )
			{
				return;
			}
			cBattleActor actor = getActorFromID( id );
			if( actor == null )
			{
				return;
			}
			int position = m_ActorTurn;
			// Moves past each unperformed entry at least as fast as this actor, and stops at the
			// first slower or missing one. The actor itself and performed entries are skipped.
			for( int i = m_ActorTurn; i < m_ActorTurnArray.Length; i++ )
			{
				int other = m_ActorTurnArray[i];
				if( other == id || m_Performed[other] )
				{
					continue;
				}
				cBattleActor otherActor = getActorFromID( other );
				if( otherActor == null || otherActor.Agi < actor.Agi )
				{
					break;
				}
				position = i + 1;
			}
			// If the actor sits before the target, removing it shifts later entries left by one,
			// so the target index moves down by one.
			int from = System.Array.IndexOf( m_ActorTurnArray, id );
			if( from < position )
			{
				position--;
			}
			// The clamp keeps the actor from landing at or before the current actor. For example,
			// with m_ActorTurn 2 and order [a,b,c,d,X], where c has Agi 40, d has Agi 20 and X has
			// Agi 30, X moves to position 3: [a,b,c,X,d].
			moveActorTurn( id, Mathf.Clamp( position, m_ActorTurn, m_ActorTurnArray.Length - 1 ) );
		}

		private void delayActorTurn( int index )
		{
			delayActorTurnID( getActorID( eActorSide.Player, index ) );
		}

		private void delayEnemyActorTurn( int index )
		{
			delayActorTurnID( getActorID( eActorSide.Enemy, index ) );
		}

		private void repositionActorTurn( int index )
		{
			repositionActorTurnID( getActorID( eActorSide.Player, index ) );
		}

		private void repositionEnemyActorTurn( int index )
		{
			repositionActorTurnID( getActorID( eActorSide.Enemy, index ) );
		}

		/// <summary>
		/// 速攻：指定の者を今の行動者の位置に割り込ませる
		/// </summary>
		private void quickActorTurnID( int id )
		{
			// The actor is moved into the current actor's position (m_ActorTurn - 1), which pushes
			// the current actor back one place. Because every earlier position has already acted,
			// selectActor picks this actor next. The Max with 0 covers calls made before any
			// selection.
			if( id < 0 || id >= m_Performed.Length || m_Performed[id] )
			{
				return;
			}
			moveActorTurn( id, Mathf.Max( 0, m_ActorTurn - 1 ) );
		}

		public void quickActorTurn( cSamurai samurai )
		{
			int index = getSamuraiIndex( samurai );
			if( index < 0 || index >= Constants.DECK_MAX_MAIN )
			{
				return;
			}
			// Only samurai record the marker. selectActor clears it when this samurai is chosen,
			// and resetPerformedFlag clears it at the start of a round.
			m_QuickActorIndex = index;
			quickActorTurnID( getActorID( eActorSide.Player, index ) );
		}

		public void quickActorTurn( cEnemy enemy )
		{
			int index = getEnemyIndex( enemy );
			if( index < 0 )
			{
				return;
			}
			quickActorTurnID( getActorID( eActorSide.Enemy, index ) );
		}

		public bool checkSamuraiWaitPerform( cSamurai samurai )
		{
			int index = getSamuraiIndex( samurai );
			// The index is checked before IsDead is read, so reserve or unknown samurai return
			// false.
			if( index < 0 || index >= Constants.DECK_MAX_MAIN || samurai.IsDead )
			{
				return false;
			}
			return !m_Performed[getActorID( eActorSide.Player, index )];
		}

		public bool checkEnemyWaitPerform( cEnemy enemy )
		{
			int index = getEnemyIndex( enemy );
			if( index < 0 || enemy.IsDead )
			{
				return false;
			}
			return !m_Performed[getActorID( eActorSide.Enemy, index )];
		}

		/// <summary>
		/// 同じ者がもう一度行動するか（おかわり・行動回数の残り）
		/// </summary>
		public bool checkActCycle()
		{
			// A pending burst reservation for the acting samurai adds exactly one extra cycle and
			// is used up here, so it cannot stack.
			if( m_ActorSide == eActorSide.Player && m_ActorIndex >= 0 && m_ActorIndex < m_BurstReserve.Length && m_BurstReserve[m_ActorIndex] )
			{
				m_BurstReserve[m_ActorIndex] = false;
				m_ActCycle++;
			}

			// m_ActCycleNum counts the actions finished in this selection. For example, an enemy
			// with ActCycle 2 gets true on the first call (1 < 2) and false on the second.
			m_ActCycleNum++;
			if( m_ActCycleNum >= m_ActCycle )
			{
				return false;
			}
			// resetActionParam(true) is called before the same actor acts again.
			resetActionParam( true );
			return true;
		}

		#endregion

		#region 状態のチェック

		private cBattleActor getCurrentActor()
		{
			if( m_ActorSide == eActorSide.Player )
			{
				return getActorSamurai();
			}
			return getActorEnemy();
		}

		/// <summary>
		/// 行動開始時の状態処理（起き上がり・気絶・恐怖・必殺の終わり）
		/// </summary>
		/// <returns>演出を待つ必要がある時true</returns>
		public bool checkStatus()
		{
			bool wait = false;

			// Every living actor's down state is updated before the current actor is handled, not
			// just the current actor's.
			for( int i = 0; i < Constants.DECK_MAX_MAIN; i++ )
			{
				cSamurai samurai = m_Player.Deck.getSamurai( i );
				if( samurai != null && !samurai.IsDead )
				{
					samurai.updateDown();
				}
			}
			foreach( cEnemy enemy in m_Enemy )
			{
				if( enemy != null && !enemy.IsDead )
				{
					enemy.updateDown();
				}
			}

			cBattleActor actor = getCurrentActor();
			// Nothing more is done, and false is returned, when no actor is selected or the actor
			// is dead.
			if( actor == null || actor.IsDead )
			{
				return false;
			}
			bool isSamurai = ( m_ActorSide == eActorSide.Player );

			if( actor.Stun )
			{
				// When AlreadyStun is already set, the stun ends and the model is reset, which
				// needs a wait. Otherwise updateStun is called and the stun stays for this turn.
				if( actor.AlreadyStun )
				{
					// 一回休んだので気絶から回復
					actor.clearStun();
					if( isSamurai )	m_BattleDemo.resetStunSamurai( m_ActorIndex );
					else			m_BattleDemo.resetStunEnemy( m_ActorIndex );
					wait = true;
				}
				else
				{
					actor.updateStun();
				}
			}
			else if( actor.Down )
			{
				// 自分の番が来たので起き上がる
				actor.clearDown();
				// A downed actor gets up when its own turn comes round. Its model is reset, which
				// also needs a wait.
				if( isSamurai )	m_BattleDemo.resetDownSamurai( m_ActorIndex );
				else			m_BattleDemo.resetDownEnemy( m_ActorIndex );
				wait = true;
			}

			// A fear status can make the actor run away. Getaway is set here, so the
			// incapacitation check that follows sees it.
			if( actor.checkBattleStatusFearGetaway() )
			{
				actor.Getaway = true;
				wait = true;
			}

			if( isSamurai )
			{
				cSamurai samurai = (cSamurai)actor;
				// A burst lasts through one checkStatus: the first call after setBurst marks
				// AlreadyBurst, and the next call for the same samurai ends it and resets the
				// model.
				if( samurai.Burst )
				{
					if( samurai.AlreadyBurst )
					{
						samurai.Burst = false;
						samurai.AlreadyBurst = false;
						m_BattleDemo.resetBurstSamurai( m_ActorIndex );
					}
					else
					{
						samurai.AlreadyBurst = true;
					}
				}
			}
			else
			{
				// 敵の毒は行動開始時に受ける
				cEnemy enemy = (cEnemy)actor;
				// Enemies take poison at the start of their turn, while samurai take it when their
				// action ends (performedFeedback). The enemy's HP, damage number, poison effect
				// and HP bar are all updated here.
				int poison = enemy.UpdateBattleStatusPoison( enemy.Care );
				if( poison > 0 )
				{
					cCalcPoisonDamage calc = new cCalcPoisonDamage( enemy.HP, poison );
					enemy.HP = calc.Hp;
					addDamageEffectForEnemy( m_ActorIndex, eDamageType.Normal, calc.Damage );
					m_BattleDemo.Enemy[m_ActorIndex].DisplayPoisonEffect();
					m_UIMain.GetEnemyStatus( m_ActorIndex ).SetHP( enemy.HP, enemy.HPMax );
					wait = true;
				}
			}

			// Queued effects are played only when something in this turn start needs to be shown.
			if( wait && m_BattleMain != null )
			{
				m_BattleMain.playEffectBufferAll();
			}
			return wait;
		}

		/// <summary>
		/// 行動者が動けないか（気絶・拘束・逃走・戦闘不能）
		/// </summary>
		public bool checkActorIncapacitate()
		{
			cBattleActor actor = getCurrentActor();
			if( actor == null || actor.IsDead || actor.Getaway )
			{
				return true;
			}
			if( actor.Stun )
			{
				return true;
			}
			// After the direct checks for dead, runaway and stun, the actor's battle statuses
			// decide.
			return actor.checkBattleStatusIncapacitate();
		}

		public bool checkStatusConfuse()
		{
			cBattleActor actor = getCurrentActor();
			return actor != null && actor.checkBattleStatusConfuse();
		}

		public bool checkStatusAngry()
		{
			cBattleActor actor = getCurrentActor();
			return actor != null && actor.checkBattleStatusAngry();
		}

		/// <summary>
		/// 切り札（特殊コマンド）ならカットイン演出にする
		/// </summary>
		public void checkCutIn()
		{
			// A cut-in is used only for a player's special command. Every other action clears the
			// flag.
			m_CutIn = ( m_ActorSide == eActorSide.Player && m_CommandActionData != null && m_CommandActionData.isSpecial );
		}

		/// <summary>
		/// 戦闘終了判定（勝ち・負け）
		/// </summary>
		public bool checkBattleEnd()
		{
			bool samuraiAlive = false;
			// Every deck slot up to DECK_MAX is checked, reserves included. A loss is checked
			// before a win, so a wipe on both sides counts as a defeat.
			for( int i = 0; i < Constants.DECK_MAX; i++ )
			{
				cSamurai samurai = m_Player.Deck.getSamurai( i );
				if( samurai != null && !samurai.IsDead && !samurai.Getaway )
				{
					samuraiAlive = true;
					break;
				}
			}
			if( !samuraiAlive )
			{
				m_BattleMain.DefeatedFlag = true;
				return true;
			}

			// A win needs every enemy slot to be empty or dead. An empty m_Enemy also counts as a
			// win.
			foreach( cEnemy enemy in m_Enemy )
			{
				if( enemy != null && !enemy.IsDead )
				{
					return false;
				}
			}
			m_BattleMain.ResultStatus = eBattleResult.Win;
			return true;
		}

		public bool checkDownThisAction( cSamurai samurai )
		{
			return samurai != null && !samurai.IsDead && samurai.checkDownThisAction();
		}

		public bool checkDownThisAction( cEnemy enemy )
		{
			return enemy != null && !enemy.IsDead && enemy.checkDownThisAction();
		}

		/// <summary>
		/// 全ての生きている敵がダウンしているか
		/// </summary>
		private bool checkDownAllEnemy()
		{
			// Starts false, so having no living enemies gives false rather than "all down".
			bool exist = false;
			foreach( cEnemy enemy in m_Enemy )
			{
				if( enemy == null || enemy.IsDead )
				{
					continue;
				}
				if( !enemy.Down )
				{
					return false;
				}
				exist = true;
			}
			return exist;
		}

		/// <summary>
		/// ダウンしていない敵が残っているか
		/// </summary>
		private bool checkExistStandingEnemy()
		{
			foreach( cEnemy enemy in m_Enemy )
			{
				if( enemy != null && !enemy.IsDead && !enemy.Down )
				{
					return true;
				}
			}
			return false;
		}

		public void clearAllOneShotBattleStatus()
		{
			// Every deck slot up to DECK_MAX is cleared, reserves included, as well as every enemy
			// present.
			for( int i = 0; i < Constants.DECK_MAX; i++ )
			{
				cSamurai samurai = m_Player.Deck.getSamurai( i );
				if( samurai != null )
				{
					samurai.clearOneShotBattleStatus();
				}
			}
			foreach( cEnemy enemy in m_Enemy )
			{
				if( enemy != null )
				{
					enemy.clearOneShotBattleStatus();
				}
			}
		}

		/// <summary>
		/// 戦闘終了時に侍のステータスとヘイトを消す
		/// </summary>
		public void clearStatus()
		{
			for( int i = 0; i < Constants.DECK_MAX; i++ )
			{
				cSamurai samurai = m_Player.Deck.getSamurai( i );
				if( samurai != null )
				{
					samurai.clearStatus( true );
				}
			}
			// Hate and the all-attack count are cleared along with the statuses, so the next
			// battle starts from zero.
			for( int i = 0; i < m_SamuraiHate.Length; i++ )
			{
				m_SamuraiHate[i] = 0;
			}
			m_AllAttackCount = 0;
		}

		#endregion

		#region 連撃

		/// <summary>
		/// 連撃の次の一撃のために一撃ごとの結果だけを消す
		/// </summary>
		public void resetActionParamAtAttackSeries()
		{
			// Only the per-hit results are cleared. m_TotalDamage and m_AttackSeriesCount are not
			// touched, so series totals carry over from hit to hit.
			for( int i = 0; i < m_Hit.Length; i++ )
			{
				m_Hit[i]				= false;
				m_DamageType[i]			= eDamageType.Normal;
				m_Damage[i]				= 0;
				m_DamageAbsorption[i]	= 0;
				m_DamageReflex[i]		= 0;
				m_DamageReflexAbs[i]	= 0;
				m_DamageReflexRef[i]	= 0;
				m_Critical[i]			= false;
				m_ElementCritical[i]	= false;
				// The resist rate goes back to the neutral 1, while the other per-hit rates go to
				// 0.
				m_ResistElementRate[i]	= 1f;
				m_AbsorptionRate[i]		= 0f;
				m_Absorption[i]			= 0;
				m_ReflexRate[i]			= 0f;
				m_WallRate[i]			= 0f;
				m_Down[i]				= false;
				m_Stun[i]				= false;
			}
			m_Heal						= 0;
			m_ReflexDamage				= 0;
			m_ReflexToAbsorptionRate	= 0f;
			m_ReflexToAbsorption		= 0;
			m_ReflexToInvalid			= false;
			m_SlipDown					= false;
			m_InterruptDamage			= 0;
			m_InterruptElementCritical	= false;
			m_InterruptHit				= false;
			m_InterruptExecute			= false;
			m_StatusAction				= false;

			// Both parallel lists are cleared together, so their indexes stay paired for the next
			// hit.
			m_BattleStatus.Clear();
			m_SupportHitArray.Clear();

			m_actionFeedbackCounter				= 0;
			m_actionFeedbackCounter2			= 0;
			m_FeedbackAbsorptionAndReflexCounter= 0;
			m_actionFeedbackTotalDamageCounter	= 0;
		}

		public void setAttackSeriesParams( bool isApproved, int count )
		{
			m_isApprovedAttackSeries	= isApproved;
			m_AttackSeriesCount			= count;
		}

		#endregion

		#region 演出（ダメージ・回復・ステータス）

		private aMbActorControllerCommonBattle getSamuraiActor( int index )
		{
			if( m_BattleDemo == null || index < 0 || index >= m_BattleDemo.Samurai.Length )
			{
				return null;
			}
			return m_BattleDemo.Samurai[index];
		}

		private aMbActorControllerCommonBattle getEnemyActor( int index )
		{
			if( m_BattleDemo == null || index < 0 || index >= m_BattleDemo.Enemy.Length )
			{
				return null;
			}
			return m_BattleDemo.Enemy[index];
		}

		private void requestDamage( string key, aMbActorControllerCommonBattle actor, eDamageType type, int damage, bool overKill )
		{
			if( actor == null || m_BattleEffectBuffer == null )
			{
				return;
			}
			// For overkill displays, m_AttackSeriesCount is passed as the last argument; otherwise
			// 0 is passed.
			m_BattleEffectBuffer.requestDamage( key, actor, type, damage, 0, overKill ? m_AttackSeriesCount : 0 );
		}

		private void addDamageEffectForSamurai( int index, eDamageType type, int damage )
		{
			requestDamage( cBattleEffectBuffer.KEY_DAMAGE_SAMURAI, getSamuraiActor( index ), type, damage, false );
		}

		/// <summary>
		/// 数値を伴わない表示（ダウン・スタン・無効など）
		/// </summary>
		private void addDamageEffectForSamurai( int index, eDamageType type, bool overKill )
		{
			requestDamage( cBattleEffectBuffer.KEY_DAMAGE_SAMURAI, getSamuraiActor( index ), type, 0, overKill );
		}

		private void addDamageEffectForEnemy( int index, eDamageType type, int damage )
		{
			requestDamage( cBattleEffectBuffer.KEY_DAMAGE_ENEMY, getEnemyActor( index ), type, damage, false );
		}

		private void addDamageEffectForEnemy( int index, eDamageType type, bool overKill )
		{
			requestDamage( cBattleEffectBuffer.KEY_DAMAGE_ENEMY, getEnemyActor( index ), type, 0, overKill );
		}

		/// <summary>
		/// 計算結果どおりの表示（ヒット・ミス・吸収・反射）
		/// </summary>
		private void getAutoDamage( int index, out eDamageType type, out int damage )
		{
			// A hit that was absorbed shows the absorbed amount as an Absorption number. A miss
			// keeps its stored type but shows 0. For example, a hit with m_Damage 120 and
			// m_DamageAbsorption 40 displays Absorption 40.
			type	= m_DamageType[index];
			damage	= m_Damage[index];
			if( m_Hit[index] && m_DamageAbsorption[index] > 0 )
			{
				type	= eDamageType.Absorption;
				damage	= m_DamageAbsorption[index];
			}
			else if( !m_Hit[index] )
			{
				damage = 0;
			}
		}

		private void addDamageEffectForSamuraiAuto( int index, bool isDown, bool overKill = false )
		{
			eDamageType type;
			int damage;
			getAutoDamage( index, out type, out damage );
			requestDamage( cBattleEffectBuffer.KEY_DAMAGE_SAMURAI, getSamuraiActor( index ), type, damage, overKill );

			// ダメージを受けたら怯む（ダウン中はそのまま）
			aMbActorControllerCommonBattle actor = getSamuraiActor( index );
			// The flinch plays only for a real hit that did damage on a samurai who is not down,
			// so a downed pose is not interrupted.
			if( m_Hit[index] && !isDown && actor != null && damage > 0 )
			{
				actor.OnDemoDamage( "Auto" );
			}
		}

		private void addDamageEffectForEnemyAuto( int index, bool overKill )
		{
			eDamageType type;
			int damage;
			getAutoDamage( index, out type, out damage );
			requestDamage( cBattleEffectBuffer.KEY_DAMAGE_ENEMY, getEnemyActor( index ), type, damage, overKill );
		}

		/// <summary>
		/// 連撃の合計ダメージ表示
		/// </summary>
		public void addDamageEffectForEnemyTotal( int index )
		{
			// Skipped for out-of-range indexes, non-positive totals, or a missing buffer or model.
			if( index < 0 || index >= m_Enemy.Length || m_TotalDamage[index] <= 0 )
			{
				return;
			}
			if( m_BattleEffectBuffer == null || getEnemyActor( index ) == null )
			{
				return;
			}
			m_BattleEffectBuffer.requestDamage( cBattleEffectBuffer.KEY_TOTALDAMAGE_ENEMY, getEnemyActor( index ), eDamageType.Total, m_TotalDamage[index], 0, m_AttackSeriesCount );
		}

		public void addDamageEffectForSamuraiTotal( int index )
		{
			// The bound here is SAMURAI_NUM, while the enemy version uses m_Enemy's length.
			if( index < 0 || index >= Constants.SAMURAI_NUM || m_TotalDamage[index] <= 0 )
			{
				return;
			}
			if( m_BattleEffectBuffer == null || getSamuraiActor( index ) == null )
			{
				return;
			}
			m_BattleEffectBuffer.requestDamage( cBattleEffectBuffer.KEY_TOTALDAMAGE_SAMURAI, getSamuraiActor( index ), eDamageType.Total, m_TotalDamage[index], 0, m_AttackSeriesCount );
		}

		private void addInterruptDamageEffectForEnemy( int index, eDamageType type )
		{
			// An absorbed counter shows m_ReflexToAbsorption; any other counter type shows
			// m_InterruptDamage.
			int damage = ( type == eDamageType.Absorption ) ? m_ReflexToAbsorption : m_InterruptDamage;
			requestDamage( cBattleEffectBuffer.KEY_DAMAGE_ENEMY, getEnemyActor( index ), type, damage, false );
		}

		private void addHealEffectForSamurai( int index )
		{
			if( m_BattleEffectBuffer == null || getSamuraiActor( index ) == null )
			{
				return;
			}
			// The heal number uses the command's EffectLevel when a command is set, and level 1
			// otherwise.
			int level = ( m_CommandActionData != null ) ? m_CommandActionData.EffectLevel : 1;
			m_BattleEffectBuffer.requestDamage( cBattleEffectBuffer.KEY_DAMAGE_SAMURAI, getSamuraiActor( index ), eDamageType.Cure, m_Heal, level );
		}

		private void addHealEffectForEnemy( int index )
		{
			if( m_BattleEffectBuffer == null || getEnemyActor( index ) == null )
			{
				return;
			}
			m_BattleEffectBuffer.requestDamage( cBattleEffectBuffer.KEY_DAMAGE_ENEMY, getEnemyActor( index ), eDamageType.Cure, m_Heal, 1 );
		}

		private void addAbsorptionEffectForSamurai( int index )
		{
			addAbsorptionEffectForSamurai( index, m_Absorption[index] );
		}

		private void addAbsorptionEffectForSamurai( int index, int value )
		{
			requestDamage( cBattleEffectBuffer.KEY_DAMAGE_SAMURAI, getSamuraiActor( index ), eDamageType.Absorption, value, false );
		}

		private void addAbsorptionEffectForEnemy( int index )
		{
			addAbsorptionEffectForEnemy( index, m_Absorption[index] );
		}

		private void addAbsorptionEffectForEnemy( int index, int value )
		{
			requestDamage( cBattleEffectBuffer.KEY_DAMAGE_ENEMY, getEnemyActor( index ), eDamageType.Absorption, value, false );
		}

		/// <summary>
		/// 侍にステータスを付与する（付与できた悪い状態ならtrue）
		/// </summary>
		public bool addBattleStatusForSamurai( string key, int index, cBattleStatus status, bool effect, bool isEnemy = false )
		{
			cSamurai samurai = m_Player.Deck.getSamurai( index );
			if( samurai == null || samurai.IsDead || status == null )
			{
				return false;
			}

			// If applying the status ends a down or stun (wasDown, then neither flag afterwards),
			// the model is reset and the samurai goes back into the order by Agi, undoing the move
			// to the end made when it went down.
			bool wasDown = samurai.Down || samurai.Stun;
			bool added = cBattleCalcCommon.AddBattleStatus( samurai, status );
			if( wasDown && !samurai.Down && !samurai.Stun )
			{
				m_BattleDemo.resetDownSamurai( index );
				repositionActorTurn( index );
			}
			// A Guard status that was applied puts the samurai model back into its guard state.
			if( status.ID == eBattleStatus.Guard && added )
			{
				m_BattleDemo.backToSamuraiGuard();
			}

			aMbActorControllerCommonBattle actor = getSamuraiActor( index );
			if( effect && actor != null && m_BattleEffectBuffer != null )
			{
				if( added )
				{
					m_BattleEffectBuffer.requestStatus( key, actor, status, cBattleEffectBuffer.eKind.Hit, 0, isEnemy, actor.getQueNameBattleStatus( status.ID ) );
				}
				else
				{
					m_BattleEffectBuffer.requestStatus( key, actor, status, cBattleEffectBuffer.eKind.Miss, 0, isEnemy );
				}
			}
			// True only when the status was applied and is a negative one. Buffs and failed
			// attempts both give false.
			return added && status.isNegativeStatus();
		}

		/// <summary>
		/// リーダースキル・侍スキル・敵スキルのステータスを侍に付与する
		/// </summary>
		public bool addBattleStatusForSamurai( cSamurai samurai, cBattleStatus status, int effectKey, bool effect, cSamurai actor, eSamuraiSkill skill, cEnemy enemyActor, eEnemySkill enemySkill, bool leader, string cutinKey )
		{
			int index = getSamuraiIndex( samurai );
			// A reserve samurai gets the status with no visuals or cut-in, and the result is
			// always false.
			if( index < 0 || index >= Constants.DECK_MAX_MAIN )
			{
				// 控えの侍には演出なしで付与する
				if( samurai != null && status != null && !samurai.IsDead )
				{
					cBattleCalcCommon.AddBattleStatus( samurai, status );
				}
				return false;
			}

			// The cut-in and the status effect share one key, so they are grouped together in the
			// effect buffer.
			string key = getSkillEffectKey( cBattleEffectBuffer.KEY_BC_ADDBATTLESTATUSFORSAMURAI, effectKey, skill, enemySkill, leader );
			requestSkillCutin( key, actor, skill, enemyActor, enemySkill, cutinKey );
			return addBattleStatusForSamurai( key, index, status, effect );
		}

		public bool addBattleStatusForEnemy( string key, int index, cBattleStatus status, bool effect )
		{
			cEnemy enemy = getEnemy( index );
			if( enemy == null || enemy.IsDead || status == null )
			{
				return false;
			}

			bool wasDown = enemy.Down || enemy.Stun;
			// The status goes through the private enemy rules below. A down or stun that has been
			// lifted is handled the same way as for samurai.
			bool added = addBattleStatus( enemy, status );
			if( wasDown && !enemy.Down && !enemy.Stun )
			{
				m_BattleDemo.resetDownEnemy( index );
				repositionEnemyActorTurn( index );
			}

			aMbActorControllerCommonBattle actor = getEnemyActor( index );
			if( effect && actor != null && m_BattleEffectBuffer != null )
			{
				if( added )
				{
					m_BattleEffectBuffer.requestStatus( key, actor, status, cBattleEffectBuffer.eKind.Hit, 0, true, actor.getQueNameBattleStatus( status.ID ) );
				}
				else
				{
					m_BattleEffectBuffer.requestStatus( key, actor, status, cBattleEffectBuffer.eKind.Miss, 0, true );
				}
			}
			// The enemy's status UI is refreshed whether or not the status took hold.
			cPrefabControllerBattleUIEnemyStatus ui = m_UIMain.GetEnemyStatus( index );
			if( ui != null )
			{
				ui.SetEnemyStatus( enemy );
			}
			// Returns whether the status was applied, negative or not, unlike the samurai version.
			return added;
		}

		/// <summary>
		/// リーダースキル・侍スキル・敵スキルのステータスを敵に付与する
		/// </summary>
		public bool addBattleStatusForEnemy( cEnemy enemy, cBattleStatus status, bool effect, int effectKey, cSamurai actor, eSamuraiSkill skill, cEnemy enemyActor, eEnemySkill enemySkill, string cutinKey )
		{
			int index = getEnemyIndex( enemy );
			if( index < 0 )
			{
				return false;
			}
			string key = getSkillEffectKey( cBattleEffectBuffer.KEY_BC_ADDBATTLESTATUSFORENEMY, effectKey, skill, enemySkill, false );
			requestSkillCutin( key, actor, skill, enemyActor, enemySkill, cutinKey );
			return addBattleStatusForEnemy( key, index, status, effect );
		}

		/// <summary>
		/// くのいち（マルチの味方）へのステータス演出（値はサーバーが持つので演出だけ）
		/// </summary>
		private void addBattleStatusForKunoichi( string key, int index, cBattleStatus status, bool effect )
		{
			aMbActorControllerCommonBattle actor = getSamuraiActor( index );
			// Only a visual is queued here. No status is applied on this side, and it is always
			// shown as a Hit.
			if( !effect || actor == null || status == null || m_BattleEffectBuffer == null )
			{
				return;
			}
			m_BattleEffectBuffer.requestStatus( key, actor, status, cBattleEffectBuffer.eKind.Hit, 0, false, actor.getQueNameBattleStatus( status.ID ) );
		}

		public void addBattleStatusEffectNoHitForSamurai( string key, int index, cBattleStatus status )
		{
			aMbActorControllerCommonBattle actor = getSamuraiActor( index );
			if( actor == null || status == null || m_BattleEffectBuffer == null )
			{
				return;
			}
			m_BattleEffectBuffer.requestStatus( key, actor, status, cBattleEffectBuffer.eKind.Miss, 0, false );
		}

		public void addBattleStatusEffectNoHitForEnemy( string key, int index, cBattleStatus status )
		{
			aMbActorControllerCommonBattle actor = getEnemyActor( index );
			if( actor == null || status == null || m_BattleEffectBuffer == null )
			{
				return;
			}
			m_BattleEffectBuffer.requestStatus( key, actor, status, cBattleEffectBuffer.eKind.Miss, 0, true );
		}

		/// <summary>
		/// 敵へのステータス付与（侍用の cBattleCalcCommon.AddBattleStatus と同じ規則）
		/// </summary>
		private static bool addBattleStatus( cEnemy enemy, cBattleStatus status )
		{
			// Applied in this order: clearing statuses, RecoveryDown, reflex or wall clears,
			// resistance, and only then a plain add. A clearing status with a Positive trend
			// removes Negative statuses of its type; any other trend removes Positive ones.
			if( cBattleCalcCommon.checkClearBattleStatus( status.ID ) )
			{
				eStatusTrend trend = ( status.getStatusTrend() == eStatusTrend.Positive ) ? eStatusTrend.Negative : eStatusTrend.Positive;
				return enemy.ClearBattleStatus( trend, status.getBattleStatusType() );
			}
			if( status.ID == eBattleStatus.RecoveryDown )
			{
				// RecoveryDown clears the stun and always counts as success.
				enemy.clearStun();
				return true;
			}
			if( cBattleCalcCommon.isClearReflexWall( status.ID ) )
			{
				return enemy.clearReflexWall( status.ID, status.ReflexWallElement );
			}
			// A status the enemy resists is not added, and false is returned.
			if( enemy.resistBattleStatus( status.ID ) )
			{
				return false;
			}
			enemy.AddBattleStatus( status );
			return true;
		}

		private static string getSkillEffectKey( string baseKey, int effectKey, eSamuraiSkill skill, eEnemySkill enemySkill, bool leader )
		{
			// A non-leader samurai skill takes precedence, then an enemy skill, then the given
			// base key. For example, a samurai skill with effectKey 3 gives KEY_SAMURAI_SKILL +
			// "3".
			if( !leader && skill != eSamuraiSkill.None )
			{
				return cBattleEffectBuffer.KEY_SAMURAI_SKILL + effectKey.ToString();
			}
			if( enemySkill != eEnemySkill.None )
			{
				return cBattleEffectBuffer.KEY_ENEMY_SKILL + effectKey.ToString();
			}
			return baseKey + effectKey.ToString();
		}

		private void requestSkillCutin( string key, cSamurai actor, eSamuraiSkill skill, cEnemy enemyActor, eEnemySkill enemySkill, string cutinKey )
		{
			if( m_BattleEffectBuffer == null )
			{
				return;
			}
			// A samurai skill cut-in and an enemy skill cut-in can both be queued under the same
			// key when both actors are given.
			if( actor != null && skill != eSamuraiSkill.None )
			{
				m_BattleEffectBuffer.requestSamuraiSkillCutin( key, actor, skill, cBattleEffectBuffer.eCutinType.Solo, cutinKey );
			}
			if( enemyActor != null && enemySkill != eEnemySkill.None )
			{
				m_BattleEffectBuffer.requestEnemySkillCutin( key, enemyActor, enemySkill, cBattleEffectBuffer.eCutinType.Solo, cutinKey );
			}
		}

		/// <summary>
		/// 全員のステータス表示を更新
		/// </summary>
		private void setDisplayBattleStatusAll()
		{
			// The status lists, order items and enemy status panels are rewritten for all front
			// samurai and all enemies, not just the one that changed.
			for( int i = 0; i < Constants.DECK_MAX_MAIN; i++ )
			{
				cSamurai samurai = m_Player.Deck.getSamurai( i );
				if( samurai == null )
				{
					continue;
				}
				cPrefabControllerBattleUIStatusItem item = m_UIMain.GetSamuraiStatusItem( i );
				if( item != null )
				{
					item.SetBattleStatusList( samurai.BattleStatus );
				}
				cPrefabControllerBattleUIOrderItem order = m_UIMain.GetSamuraiTeamOrder( i );
				if( order != null )
				{
					order.DisplayBattleStatus();
				}
			}
			for( int i = 0; i < m_Enemy.Length; i++ )
			{
				cEnemy enemy = m_Enemy[i];
				if( enemy == null )
				{
					continue;
				}
				cPrefabControllerBattleUIStatusItem item = m_UIMain.GetEnemyStatusItem( i );
				if( item != null )
				{
					item.SetBattleStatusList( enemy.BattleStatus );
				}
				cPrefabControllerBattleUIEnemyStatus status = m_UIMain.GetEnemyStatus( i );
				if( status != null )
				{
					status.SetEnemyStatus( enemy );
				}
			}
		}

		/// <summary>
		/// くのいちのヒーリング：回復ステータスを侍に付ける
		/// </summary>
		private void regenerateEffect( int index )
		{
			cSamurai samurai = m_Player.Deck.getSamurai( index );
			if( samurai == null || samurai.IsDead )
			{
				return;
			}
			// Every status collected in m_BattleStatus is applied, each with its own visual, and
			// then the heal effect is played once.
			foreach( cBattleStatus status in m_BattleStatus )
			{
				addBattleStatusForSamurai( cBattleEffectBuffer.KEY_BC_REGENERATEEFFECT, index, status, true );
			}
			m_BattleDemo.HealHPEffectForSamurai( index, 1 );
		}

		/// <summary>
		/// マルチ：送られてきた支援の命中を反映
		/// </summary>
		public void FeedbackSupportHit( bool[] supportHit )
		{
			// The same received hit array is copied into every support entry, up to the shorter of
			// the two lengths.
			foreach( cSupportHit hit in m_SupportHitArray )
			{
				for( int i = 0; i < supportHit.Length && i < hit.Hit.Length; i++ )
				{
					hit.Hit[i] = supportHit[i];
				}
			}
		}

		/// <summary>
		/// マルチ：BattleStatus に入れた状態異常の命中欄を用意する
		/// </summary>
		public void calcStatusAction()
		{
			// The hit list is rebuilt with one entry per status, so index i again matches
			// m_BattleStatus[i]. m_StatusAction is set only when at least one status exists.
			m_SupportHitArray.Clear();
			for( int i = 0; i < m_BattleStatus.Count; i++ )
			{
				if( m_CommandActionData != null )
				{
					m_SupportHitArray.Add( new cSupportHit( m_CommandActionData.ID, true ) );
				}
				else
				{
					m_SupportHitArray.Add( new cSupportHit( true ) );
				}
			}
			m_StatusAction = ( m_BattleStatus.Count > 0 );
		}

		/// <summary>
		/// 武器の技の追加効果（物理攻撃時）
		/// </summary>
		private void calcWeaponEffectBattleStatus()
		{
			cSamurai samurai = getActorSamurai();
			cBattleStatus status = cBattleCalcCommon.createBattleStatusFromWeapon( samurai );
			if( status == null )
			{
				return;
			}
			cWeapon weapon = samurai.getWeapon();
			// The status and its hit entry are added as a pair, so the two lists stay aligned.
			m_BattleStatus.Add( status );
			m_SupportHitArray.Add( new cSupportHit( cBattleCalcCommon.getCommandAction( weapon.Effect ), weapon.EffectRatio ) );
		}

		#endregion

		#region ダウン

		private bool downSamurai( int index )
		{
			cSamurai samurai = m_Player.Deck.getSamurai( index );
			// A samurai already down returns false, so it is not delayed a second time.
			if( samurai == null || samurai.IsDead || samurai.Down )
			{
				return false;
			}
			samurai.down();
			m_BattleDemo.DownSamurai( index );
			// A downed actor that has not acted yet is sent to the end of this round's order.
			delayActorTurn( index );
			return true;
		}

		private bool downEnemy( int index )
		{
			cEnemy enemy = getEnemy( index );
			if( enemy == null || enemy.IsDead || enemy.Down )
			{
				return false;
			}
			enemy.down();
			m_BattleDemo.DownEnemy( index );
			delayEnemyActorTurn( index );
			// The enemy's status panel is also given the down state.
			cPrefabControllerBattleUIEnemyStatus status = m_UIMain.GetEnemyStatus( index );
			if( status != null )
			{
				status.SetDown( enemy );
			}
			return true;
		}

		/// <summary>
		/// 必殺：敵をダウンさせた侍は次にもう一度行動でき、その間コマンドの消費が無い
		/// </summary>
		private void checkBurstFlag()
		{
			if( m_ActorSide != eActorSide.Player )
			{
				return;
			}
			bool down = false;
			// A burst needs at least one target that was both downed and hit by this action.
			for( int i = 0; i < m_Down.Length; i++ )
			{
				down |= ( m_Down[i] && m_Hit[i] );
			}
			setBurst( m_ActorIndex, down );
		}

		/// <summary>
		/// 必殺：カウンターで敵をダウンさせた侍
		/// </summary>
		private void checkBurstFlagForCounter()
		{
			// For a counter, the samurai in m_TargetIndex is the one that countered, and the down
			// is taken as already decided.
			setBurst( m_TargetIndex, true );
		}

		private void setBurst( int index, bool down )
		{
			if( !down || index < 0 || index >= Constants.DECK_MAX_MAIN )
			{
				return;
			}
			cSamurai samurai = m_Player.Deck.getSamurai( index );
			// A samurai already in burst is left alone, so a repeat down cannot reset its
			// AlreadyBurst timing.
			if( samurai == null || samurai.IsDead || samurai.Burst )
			{
				return;
			}
			samurai.Burst = true;
			samurai.AlreadyBurst = false;
			m_BattleDemo.BurstSamurai( index );
			// The extra action is reserved only when the samurai who triggered the burst is the
			// one acting now. A counter by another samurai only gets the burst state.
			if( m_ActorSide == eActorSide.Player && index == m_ActorIndex )
			{
				m_BurstReserve[index] = true;
			}
		}

		#endregion

		#region ヘイト・チャクラ

		public void addHate( int index, int hate )
		{
			if( index < 0 || index >= m_SamuraiHate.Length )
			{
				return;
			}
			// A missing or dead samurai has its hate set to 0 instead of gaining any.
			cSamurai samurai = m_Player.Deck.getSamurai( index );
			if( samurai == null || samurai.IsDead )
			{
				m_SamuraiHate[index] = 0;
				return;
			}
			// The total is clamped between 0 and c_HateGainMax, so a negative amount can lower
			// hate but never below zero.
			m_SamuraiHate[index] = Mathf.Clamp( m_SamuraiHate[index] + hate, 0, Constants.c_HateGainMax );
		}

		/// <summary>
		/// 行動後のヘイト調整（挑発は上乗せ、戦闘不能は0）
		/// </summary>
		private void calcHateControl()
		{
			for( int i = 0; i < m_SamuraiHate.Length; i++ )
			{
				cSamurai samurai = m_Player.Deck.getSamurai( i );
				// Absent, dead or runaway samurai drop to 0 hate, so enemies stop favouring them.
				if( samurai == null || samurai.IsDead || samurai.Getaway )
				{
					m_SamuraiHate[i] = 0;
					continue;
				}
				if( samurai.checkBattleStatusGainHate() )
				{
					// The provocation gain is a percentage of c_HateProvocation. For example, with
					// c_HateProvocation 200 and a gain value of 50, 100 is added before clamping.
					int gain = Constants.c_HateProvocation * samurai.getBattleStatusGainHate() / 100;
					m_SamuraiHate[i] = Mathf.Clamp( m_SamuraiHate[i] + gain, 0, Constants.c_HateGainMax );
				}
			}
		}

		/// <summary>
		/// ダウンさせた敵の属性のチャクラを得る
		/// </summary>
		private void getChakraFromEnemy( int index )
		{
			cEnemy enemy = getEnemy( index );
			if( enemy == null )
			{
				return;
			}
			// The element and amount are kept in m_MPElement and m_MPGain as well as being added
			// to the deck, and they are also used for the chakra effect.
			m_MPElement	= enemy.Element;
			m_MPGain	= BC.GetMainChakra;
			m_Player.Deck.addMpRatio( m_MPGain, m_MPElement );
			m_BattleDemo.ChakraOutEffectFromEnemy( index, m_MPElement );
		}

		/// <summary>
		/// マルチ：行動ごとに全員の気力が少し回復する
		/// </summary>
		private void addMpMulti()
		{
			// Only in Multi mode, and only after a player-side action.
			if( m_BattleMain.Mode != cSceneControllerBattleMain.eMode.Multi )
			{
				return;
			}
			if( m_ActorSide != eActorSide.Player )
			{
				return;
			}
			m_Player.Deck.addMp( BC.GetAverageChakra );
		}

		#endregion

		#region 全体攻撃

		public void addAllAttackCount( int count )
		{
			m_AllAttackCount = Mathf.Clamp( m_AllAttackCount + count, 0, AllAttackCountMax );
		}

		/// <summary>
		/// 全体攻撃を出せるか（この行動で敵が総崩れになり、侍が二人以上居て、本数に応じた確率に当たった）
		/// </summary>
		public bool enableAllAttack()
		{
			if( m_ActorSide != eActorSide.Player || PvpFlag )
			{
				return false;
			}
			if( m_BattleMain.Mode == cSceneControllerBattleMain.eMode.Multi )
			{
				return false;
			}
			if( !checkDownAllEnemyThisAction() )
			{
				return false;
			}
			if( !m_Player.Deck.enableAllAttack() )
			{
				return false;
			}
			// Random.Range(0, 100) returns 0..99, so a rate of 30 passes for 30 of the 100 values.
			// A rate of 100 always passes, and 0 never does.
			int rate = BC.AllAttackStartRate[Mathf.Clamp( m_AllAttackCount, 0, AllAttackCountMax )];
			return UnityEngine.Random.Range( 0, 100 ) < rate;
		}

		public void setAllAttack()
		{
			m_AllAttack = true;
		}

		public bool checkAllAttack()
		{
			return m_AllAttack;
		}

		/// <summary>
		/// 全体攻撃のダメージを敵ごとに計算する
		/// </summary>
		public void calcAllAttack()
		{
			int lead;
			// The lead samurai's stats are taken separately, and every other eligible samurai's
			// stats are summed. The weapon part is the attack with the weapon minus the attack
			// without it.
			ArrayList attackers = m_Player.Deck.getSamuraiListEnableAllAttack( out lead );
			cSamurai main = m_Player.Deck.getSamurai( lead );

			int subAtk = 0, subMAtk = 0, subWeapon = 0;
			foreach( cSamurai samurai in attackers )
			{
				if( samurai == main )
				{
					continue;
				}
				subAtk		+= samurai.getAtk( false );
				subMAtk		+= samurai.getMAtk( false );
				subWeapon	+= samurai.getAtk( true ) - samurai.getAtk( false );
			}
			int mainAtk		= ( main != null ) ? main.getAtk( false ) : 0;
			int mainMAtk	= ( main != null ) ? main.getMAtk( false ) : 0;
			int mainWeapon	= ( main != null ) ? main.getAtk( true ) - main.getAtk( false ) : 0;

			bool finish = true;
			for( int i = 0; i < m_Enemy.Length; i++ )
			{
				m_AllAttackDamage[i]		= 0;
				m_AllAttackDamageType[i]	= eDamageType.Normal;
				cEnemy enemy = m_Enemy[i];
				if( enemy == null || enemy.IsDead )
				{
					continue;
				}
				int damage = cBattleCalcCommon.calcFullAttackDamage( mainAtk, subAtk, mainMAtk, subMAtk, mainWeapon, subWeapon, m_AllAttackCount, enemy.Def, enemy.MDef );
				// Each enemy's damage is randomized and raised to at least 1. The weak-type mark
				// depends only on the lead samurai's element and weapon type.
				damage = Mathf.Max( 1, cBattleCalcCommon.calcDamageRandom( damage ) );
				if( main != null && enemy.checkWeakResistance( main.Element, main.WeaponType, eAttackType.Physical ) )
				{
					m_AllAttackDamageType[i] = eDamageType.Weak;
				}
				m_AllAttackDamage[i] = damage;
				// finish stays true only if every living enemy would fall to its damage and is not
				// marked IsOverKill. With no living enemies it is true.
				if( enemy.HP > damage || enemy.IsOverKill )
				{
					finish = false;
				}
			}
			m_AllAttackFinish	= finish;
			// A successful all-attack uses up the built-up count.
			m_AllAttackCount	= 0;
		}

		#endregion

		#region くのいちの追撃

		/// <summary>
		/// 追撃を呼べる状況か（スキル発動条件）
		/// </summary>
		public bool checkCallKunoichiPursuit()
		{
			return !readyPursuit() && enableKunoichiPursuitSituation();
		}

		/// <summary>
		/// スキルによる追撃の強制発動
		/// </summary>
		public void forceKunoichiPursuit()
		{
			// Both checks fail only when no enemy is alive, so the pursuit is forced only while a
			// living enemy remains.
			if( !checkExistStandingEnemy() && !checkDownAllEnemy() )
			{
				return;
			}
			calcKunoichiPursuit();
		}

		#endregion

		#region スキルによる上書き

		/// <summary>
		/// この行動での侍のインデックス（侍が受ける側で無ければ -1）
		/// </summary>
		private int getTargetIndexOnThisAction( cSamurai samurai )
		{
			// Gives -1 when the action is aimed at the other side, so an override cannot change a
			// slot that this action does not target.
			if( !isTargetSamuraiSide() )
			{
				return -1;
			}
			int index = getSamuraiIndex( samurai );
			if( index < 0 || index >= Constants.SAMURAI_NUM )
			{
				return -1;
			}
			return index;
		}

		private int getTargetIndexOnThisAction( cEnemy enemy )
		{
			if( isTargetSamuraiSide() )
			{
				return -1;
			}
			return getEnemyIndex( enemy );
		}

		/// <summary>
		/// The slot becomes a Miss with no damage, critical, down or stun. m_ResistElementRate and
		/// m_WallRate are not changed.
		/// </summary>
		private void avoidAttack( int index )
		{
			m_Hit[index]				= false;
			m_Damage[index]				= 0;
			m_DamageAbsorption[index]	= 0;
			m_DamageReflex[index]		= 0;
			m_DamageReflexAbs[index]	= 0;
			m_DamageReflexRef[index]	= 0;
			m_Critical[index]			= false;
			m_ElementCritical[index]	= false;
			m_Absorption[index]			= 0;
			m_ReflexRate[index]			= 0f;
			m_Down[index]				= false;
			m_Stun[index]				= false;
			m_DamageType[index]			= eDamageType.Miss;
		}

		private bool matchAttackType( eAttackType attackType )
		{
			// None matches any action, including when no action data is present.
			if( attackType == eAttackType.None )
			{
				return true;
			}
			cActionCommonData data = ActionCommonData;
			return data != null && data.AttackType == attackType;
		}

		/// <summary>
		/// この攻撃を受けた侍の被弾を回避にする
		/// </summary>
		public void avoidAttackOverride( cSamurai samurai, eAttackType attackType = eAttackType.None )
		{
			int index = getTargetIndexOnThisAction( samurai );
			if( index < 0 || !matchAttackType( attackType ) )
			{
				return;
			}
			avoidAttack( index );
		}

		public void avoidEnemyAttackOverride( cEnemy enemy, eAttackType attackType = eAttackType.None )
		{
			int index = getTargetIndexOnThisAction( enemy );
			if( index < 0 || !matchAttackType( attackType ) )
			{
				return;
			}
			avoidAttack( index );
		}

		private void avoidNegativeStatus( int index )
		{
			// For each negative status, the hit for this slot is cleared in that status's entry.
			// Positive statuses in the same action still land.
			for( int i = 0; i < m_BattleStatus.Count && i < m_SupportHitArray.Count; i++ )
			{
				cBattleStatus status = m_BattleStatus[i] as cBattleStatus;
				if( status != null && status.isNegativeStatus() )
				{
					((cSupportHit)m_SupportHitArray[i]).Hit[index] = false;
				}
			}
		}

		public void avoidNegativeStatusOverride( cSamurai samurai )
		{
			int index = getTargetIndexOnThisAction( samurai );
			if( index >= 0 )
			{
				avoidNegativeStatus( index );
			}
		}

		public void avoidEnemyNegativeStatusOverride( cEnemy enemy )
		{
			int index = getTargetIndexOnThisAction( enemy );
			if( index >= 0 )
			{
				avoidNegativeStatus( index );
			}
		}

		/// <summary>
		/// この攻撃で倒れる侍を HP1 で踏み止まらせる
		/// </summary>
		public void lastmanStandingDamageOverride( cSamurai samurai )
		{
			int index = getTargetIndexOnThisAction( samurai );
			if( index < 0 || samurai.IsDead )
			{
				return;
			}
			// Damage that would reach 0 HP is cut to HP - 1. For example, HP 30 and damage 45
			// become damage 29, leaving 1 HP. A Cancel marker is shown.
			if( m_Damage[index] >= samurai.HP )
			{
				m_Damage[index] = Mathf.Max( 0, samurai.HP - 1 );
				requestDamage( cBattleEffectBuffer.KEY_BC_LASTMANSTANDINGDAMAGEOVERRIDE, getSamuraiActor( index ), eDamageType.Cancel, 0, false );
			}
		}

		public void lastmanStandingEnemyDamageOverride( cEnemy enemy )
		{
			int index = getTargetIndexOnThisAction( enemy );
			if( index < 0 || enemy.IsDead )
			{
				return;
			}
			if( m_Damage[index] >= enemy.HP )
			{
				m_Damage[index] = Mathf.Max( 0, enemy.HP - 1 );
				requestDamage( cBattleEffectBuffer.KEY_BC_LASTMANSTANDINGENEMYDAMAGEOVERRIDE, getEnemyActor( index ), eDamageType.Cancel, 0, false );
			}
		}

		public void cureConfuse( cSamurai samurai )
		{
			int index = getSamuraiIndex( samurai );
			if( samurai == null || samurai.IsDead )
			{
				return;
			}
			// The cure effect plays only if a confuse status was actually removed, but all status
			// displays are refreshed either way.
			if( samurai.clearBattleStatusConfuse() )
			{
				m_BattleDemo.CureNegativeStatusEffectForSamurai( index );
			}
			setDisplayBattleStatusAll();
		}

		public void cureEnemyConfuse( cEnemy enemy )
		{
			int index = getEnemyIndex( enemy );
			if( enemy == null || enemy.IsDead )
			{
				return;
			}
			if( enemy.clearBattleStatusConfuse() )
			{
				m_BattleDemo.CureNegativeStatusEffectForEnemy( index );
			}
			setDisplayBattleStatusAll();
		}

		public void cureAllNegativeStatus( cSamurai samurai )
		{
			cureAllNegativeStatus( getSamuraiIndex( samurai ) );
		}

		/// <summary>
		/// Unlike the enemy version, this does not refresh the status displays.
		/// </summary>
		private void cureAllNegativeStatus( int index )
		{
			cSamurai samurai = m_Player.Deck.getSamurai( index );
			if( samurai == null || samurai.IsDead )
			{
				return;
			}
			if( samurai.clearBattleStatusNegative() )
			{
				m_BattleDemo.CureNegativeStatusEffectForSamurai( index );
			}
		}

		public void cureEnemyAllNegativeStatus( cEnemy enemy )
		{
			int index = getEnemyIndex( enemy );
			if( enemy == null || enemy.IsDead )
			{
				return;
			}
			if( enemy.clearBattleStatusNegative() )
			{
				m_BattleDemo.CureNegativeStatusEffectForEnemy( index );
			}
			setDisplayBattleStatusAll();
		}

		/// <summary>
		/// 敵スキル：対象の最大HPの param ％回復
		/// </summary>
		public void skillHealHP( cEnemy actor, cEnemy enemy, int param )
		{
			int index = getEnemyIndex( enemy );
			if( index < 0 || enemy.IsDead )
			{
				return;
			}
			// Integer percentage of maximum HP. For example, HPMax 800 and param 25 give 200, and
			// HPMax 150 with param 33 gives 49.
			int heal = enemy.HPMax * param / 100;
			enemy.HP += heal;
			requestDamage( cBattleEffectBuffer.KEY_DAMAGE_ENEMY, getEnemyActor( index ), eDamageType.Cure, heal, false );
			m_UIMain.GetEnemyStatus( index ).SetHP( enemy.HP, enemy.HPMax );
			cPrefabControllerBattleUIOrderItem order = m_UIMain.GetEnemyOrder( index );
			if( order != null )
			{
				order.UpdateHPMP( false, false );
			}
		}

		#endregion

		#region 毒・衰弱

		/// <summary>
		/// 行動を終えた侍の毒（味方側のみ）
		/// </summary>
		/// <returns>毒のダメージを受けた時true</returns>
		public bool performedFeedback()
		{
			cSamurai samurai = getActorSamurai();
			if( samurai == null || samurai.IsDead )
			{
				return false;
			}
			// Poison and debility are both updated for the acting samurai. Debility comes off MP
			// even when there is no poison damage.
			int poison = samurai.UpdateBattleStatusPoison( samurai.Care );
			int debility = samurai.UpdateBattleStatusDebility( samurai.Care );
			if( debility > 0 )
			{
				samurai.MP -= debility;
			}
			if( poison <= 0 )
			{
				return false;
			}

			// HP and the damage shown both come from cCalcPoisonDamage. Both order items are
			// refreshed and the effects are played at once.
			cCalcPoisonDamage calc = new cCalcPoisonDamage( samurai.HP, poison );
			samurai.HP = calc.Hp;
			addDamageEffectForSamurai( m_ActorIndex, eDamageType.Normal, calc.Damage );
			aMbActorControllerCommonBattle actor = getSamuraiActor( m_ActorIndex );
			if( actor != null )
			{
				actor.DisplayPoisonEffect();
			}
			cPrefabControllerBattleUIOrderItem order = m_UIMain.GetSamuraiOrder( m_ActorIndex );
			cPrefabControllerBattleUIOrderItem orderTeam = m_UIMain.GetSamuraiTeamOrder( m_ActorIndex );
			if( order != null )		order.UpdateHPMP( false, false );
			if( orderTeam != null )	orderTeam.UpdateHPMP( false, false );
			m_BattleMain.playEffectBufferAll();
			return true;
		}

		/// <summary>
		/// マルチ：くのいち（味方枠）の毒ダメージの表示
		/// </summary>
		public void calcAndShowPoisonDamageKunoichi( int damage, int index, bool isEnemy )
		{
			// Only the display is done here: no HP is changed, and a zero or negative value shows
			// nothing.
			if( damage <= 0 )
			{
				return;
			}
			aMbActorControllerCommonBattle actor = isEnemy ? getEnemyActor( index ) : getSamuraiActor( index );
			requestDamage( isEnemy ? cBattleEffectBuffer.KEY_DAMAGE_ENEMY : cBattleEffectBuffer.KEY_DAMAGE_SAMURAI, actor, eDamageType.Normal, damage, false );
			if( actor != null )
			{
				actor.DisplayPoisonEffect();
			}
			m_BattleMain.playEffectBufferAll();
		}

		/// <summary>
		/// マルチ：敵の毒ダメージ（サーバーの値に合わせる）の表示
		/// </summary>
		public void calcAndShowPoisonDamageEnemyMulti( int damage, int hpcalc, int index, bool isSamurai )
		{
			cEnemy enemy = getEnemy( index );
			if( enemy == null || damage <= 0 )
			{
				return;
			}
			// HP is set from the server's value before damage minus the damage. For example,
			// hpcalc 500 and damage 60 set HP to 440.
			enemy.HP = hpcalc - damage;
			aMbActorControllerCommonBattle actor = getEnemyActor( index );
			requestDamage( cBattleEffectBuffer.KEY_DAMAGE_ENEMY, actor, eDamageType.Normal, damage, false );
			if( actor != null )
			{
				actor.DisplayPoisonEffect();
			}
			m_UIMain.GetEnemyStatus( index ).SetHP( enemy.HP, enemy.HPMax );
			m_BattleMain.playEffectBufferAll();
		}

		private aMbActorControllerCommonBattle getPvpActor( int index, bool isPlayer )
		{
			if( m_BattleDemo == null || index < 0 )
			{
				return null;
			}
			// The player side reads the Samurai models and the opponent reads RivalSamurai, with
			// no upper bound check on index.
			return isPlayer ? m_BattleDemo.Samurai[index] : m_BattleDemo.RivalSamurai[index];
		}

		/// <summary>
		/// PvP：毒ダメージの表示（値は計算済み）
		/// </summary>
		public void showPoisonDamagePvpSamurai( int damage, int index, bool isPlayer )
		{
			aMbActorControllerCommonBattle actor = getPvpActor( index, isPlayer );
			requestDamage( isPlayer ? cBattleEffectBuffer.KEY_DAMAGE_SAMURAI : cBattleEffectBuffer.KEY_DAMAGE_ENEMY, actor, eDamageType.Normal, damage, false );
			if( actor != null )
			{
				actor.DisplayPoisonEffect();
			}
			m_BattleMain.playEffectBufferAll();
		}

		/// <summary>
		/// PvP：衰弱による気力の減少の表示
		/// </summary>
		public void calcAndShowDebilityDamagePvpSamurai( int damage, int index, bool isPlayer )
		{
			aMbActorControllerCommonBattle actor = getPvpActor( index, isPlayer );
			// The amount is passed negated with type CureCP, showing the loss as a negative CP
			// change.
			requestDamage( isPlayer ? cBattleEffectBuffer.KEY_DAMAGE_SAMURAI : cBattleEffectBuffer.KEY_DAMAGE_ENEMY, actor, eDamageType.CureCP, -damage, false );
			m_BattleMain.playEffectBufferAll();
		}

		#endregion

		#region その他

		/// <summary>
		/// 自動／混乱・怒り時のコマンド選択
		/// </summary>
		public void playerCommandAutoSelect( cSceneControllerBattleMain.eAutoCommandMode mode )
		{
			if( m_AutoCommand == null )
			{
				m_AutoCommand = new cBattleCalcSamuraiAutoCommand( this );
			}
			// The chosen command index is passed to the command UI once Think has run.
			m_AutoCommand.Think( mode );
			m_UIMain.SetCommand3SelectedIndex( m_AutoCommand.selectCommandIndex );
		}

		/// <summary>
		/// コンティニュー：生き返った侍の演出を戻す
		/// </summary>
		public void continueSamuraiDemo( int index, bool alive )
		{
			if( index < 0 || index >= Constants.DECK_MAX_MAIN )
			{
				return;
			}
			cSamurai samurai = m_Player.Deck.getSamurai( index );
			// The dead flag is worked out again and hate is set to 0 even when the samurai did not
			// come back.
			m_SamuraiDead[index] = ( samurai == null || samurai.IsDead || !alive );
			m_SamuraiHate[index] = 0;
			// The model and order items are restored only for a samurai who came back and has a
			// model.
			if( !alive || samurai == null || m_BattleDemo.Samurai[index] == null )
			{
				return;
			}
			m_BattleDemo.Samurai[index].Resurrection();
			m_BattleDemo.resetDownSamurai( index );
			m_BattleDemo.resetToIdle( index );

			cPrefabControllerBattleUIOrderItem order = m_UIMain.GetSamuraiOrder( index );
			cPrefabControllerBattleUIOrderItem orderTeam = m_UIMain.GetSamuraiTeamOrder( index );
			if( order != null )
			{
				order.Dead = false;
				order.UpdateHPMP( false, false );
			}
			if( orderTeam != null )
			{
				orderTeam.Dead = false;
				orderTeam.UpdateHPMP( false, false );
			}
		}

		#endregion
	}
}
