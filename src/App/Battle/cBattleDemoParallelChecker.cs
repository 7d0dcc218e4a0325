/*
 * Coroutines that decide when a command's demo may start. ReservePlay waits until no exclusive
 * reservation is pending or active and no playing entry shares an actor slot, then registers the
 * entry; ReleasePlay removes it. ReservePlayAll first raises a waiting flag that blocks new
 * reservations, waits for the playing list to empty, then takes exclusive use until
 * ReleasePlayAll. Each reservation must be released, because waiting coroutines keep looping until
 * it is.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	/// <summary>
	/// マルチバトルで届いたコマンドのデモを、関わるキャラクターが重ならない限り並べて再生させる
	/// </summary>
	public class cBattleDemoParallelChecker
	{
		/// <summary>
		/// Slots 0..3 are samurai, 4..8 enemies, as in the turn order.
		/// </summary>
		private const int ACTOR_SLOT_MAX = Constants.c_ActorMax;

		private List<cBattleCalc> m_Playing = new List<cBattleCalc>();
		private bool m_PlayingAll = false;
		private bool m_WaitingAll = false;

		/// <summary>
		/// 関わるキャラクターが他のデモと重ならなくなるまで待ってから予約する
		/// </summary>
		public IEnumerator ReservePlay( cBattleCalc bc )
		{
			// The conditions are checked again each time the coroutine resumes.
			while( m_PlayingAll || m_WaitingAll || isConflict( bc ) )
			{
				yield return null;
			}
			m_Playing.Add( bc );
		}

		public void ReleasePlay( cBattleCalc bc )
		{
			m_Playing.Remove( bc );
		}

		/// <summary>
		/// 全てのデモが終わるまで待ってから、全体を占有する
		/// </summary>
		public IEnumerator ReservePlayAll()
		{
			while( m_PlayingAll || m_WaitingAll )
			{
				yield return null;
			}
			// Raised before waiting, so no new single reservation can start while the list drains.
			m_WaitingAll = true;
			while( m_Playing.Count > 0 )
			{
				yield return null;
			}
			m_WaitingAll = false;
			// The exclusive holder is not added to m_Playing.
			m_PlayingAll = true;
		}

		public void ReleasePlayAll()
		{
			m_PlayingAll = false;
		}

		/// <summary>
		/// Two entries conflict when they share any actor slot.
		/// </summary>
		private bool isConflict( cBattleCalc bc )
		{
			bool[] slots = getSlots( bc );
			foreach( cBattleCalc playing in m_Playing )
			{
				bool[] other = getSlots( playing );
				for( int i = 0; i < ACTOR_SLOT_MAX; i++ )
				{
					if( slots[i] && other[i] )
					{
						return true;
					}
				}
			}
			return false;
		}

		private static bool[] getSlots( cBattleCalc bc )
		{
			bool[] slots = new bool[ACTOR_SLOT_MAX];

			eAttackRange range;
			// The common command data's range is used first, then the kunoichi command's range.
			if( bc.ActionCommonData != null )
			{
				range = bc.ActionCommonData.Range;
			}
			else if( bc.KunoichiCommandData != null )
			{
				range = bc.KunoichiCommandData.Range;
			}
			else
			{
				// 何をするか分からないときは全員に関わるものとする
				for( int i = 0; i < ACTOR_SLOT_MAX; i++ )
				{
					slots[i] = true;
				}
				return slots;
			}

			// Player samurai start at slot 0 and enemies start at DECK_MAX_MAIN, so own and other
			// are offsets into the same slot array.
			int own		= ( bc.ActorSide == eActorSide.Player ) ? 0 : Constants.DECK_MAX_MAIN;
			int other	= ( bc.ActorSide == eActorSide.Player ) ? Constants.DECK_MAX_MAIN : 0;
			int ownNum	= ( bc.ActorSide == eActorSide.Player ) ? Constants.DECK_MAX_MAIN : Constants.ENEMY_MAX;
			int otherNum= ( bc.ActorSide == eActorSide.Player ) ? Constants.ENEMY_MAX : Constants.DECK_MAX_MAIN;

			// The actor's slot is always marked. Out-of-range indices are ignored.
			if( bc.ActorIndex >= 0 && bc.ActorIndex < ownNum )
			{
				slots[own + bc.ActorIndex] = true;
			}

			// For example, player actor 2 using a single-enemy command on target 1 marks slots 2
			// and DECK_MAX_MAIN+1. Ranges not listed, such as Myself, mark only the actor.
			switch( range )
			{
			case eAttackRange.EnemySingle:
				if( bc.TargetIndex >= 0 && bc.TargetIndex < otherNum )
				{
					slots[other + bc.TargetIndex] = true;
				}
				break;
			case eAttackRange.EnemyAll:
				for( int i = 0; i < otherNum; i++ )
				{
					slots[other + i] = true;
				}
				break;
			case eAttackRange.PartySingle:
				if( bc.TargetIndex >= 0 && bc.TargetIndex < ownNum )
				{
					slots[own + bc.TargetIndex] = true;
				}
				break;
			case eAttackRange.PartyAll:
			case eAttackRange.PartyWithoutMyself:
				for( int i = 0; i < ownNum; i++ )
				{
					slots[own + i] = true;
				}
				break;
			}
			return slots;
		}
	}
}
