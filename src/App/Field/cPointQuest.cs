/*
 * Accumulates battle statistics for a point quest in a serializable record that can be copied or
 * cleared. cPointQuest counts weak-point attacks, all-attacks, finished all-attacks and turns as
 * they happen. It also tracks the highest single hit of the current wave. FinishWave folds that
 * hit into the record and recomputes damage taken and losses from the deck.
 */
using System;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Field {
// 永続化データ
[System.Serializable]
public class cPointQuestSaveData
{

	public int DealWaveDamageMax;	// 一回の攻撃で与えた最大ダメージ
	public int WeakAttackCount;		// 弱点をついた攻撃回数
	public int AllAttackCount;		// 総攻撃回数
	public int AllAttackFinishCount;// 必殺技を完了した回数
	public int ReceivedDamage;		// 受けたダメージ
	public int KilledCount;			// 死んだ味方の数
	public int TurnCount;			// かかった総ターン数

	public cPointQuestSaveData()
	{}

	public void Copy(cPointQuestSaveData data)
	{
		DealWaveDamageMax = data.DealWaveDamageMax;
		WeakAttackCount = data.WeakAttackCount;
		AllAttackCount  = data.AllAttackCount;
		AllAttackFinishCount = data.AllAttackFinishCount;
		ReceivedDamage = data.ReceivedDamage;
		KilledCount = data.KilledCount;
		TurnCount = data.TurnCount;
	}

	public void Clear()
	{
		DealWaveDamageMax = WeakAttackCount = AllAttackCount = AllAttackFinishCount = ReceivedDamage = KilledCount = TurnCount = 0;
	}
}

// ポイントクエスト
public class cPointQuest
{
	private	int m_DealWaveDamage = 0;	// 一回の攻撃で与えた最大ダメージ
	cPointQuestSaveData m_Point = new cPointQuestSaveData();

	public cPointQuest()
	{}

	public cPointQuestSaveData Point
	{
		get { return m_Point; }
		set { m_Point = value; }
	}

	public void SetDealDamage(int damage,bool weak)
	{
		// Only the largest hit of the wave is kept here; smaller hits change nothing.
		if (damage > m_DealWaveDamage)
		{
			m_DealWaveDamage = damage;
		}
		if (weak)
		{
			m_Point.WeakAttackCount += 1;
		}
	}

	public void AddAllAttack(bool finish)
	{
		m_Point.AllAttackCount += 1;
		if (finish)
		{
			m_Point.AllAttackFinishCount += 1;
		}
	}

	public void AddTurn(int count)
	{
		m_Point.TurnCount += count;
	}

	public void FinishWave(cDeck deck)
	{
		// The wave's best hit is added rather than compared, so DealWaveDamageMax ends up as the
		// sum of each wave's largest hit. Bests of 120 and 80 give 200.
		m_Point.DealWaveDamageMax += m_DealWaveDamage;
		m_DealWaveDamage = 0;
		// Received damage and kill counts are rebuilt from the deck at each wave instead of
		// summed, so they reflect the deck at the latest FinishWave. Empty deck slots are skipped.
		m_Point.ReceivedDamage = 0;
		m_Point.KilledCount = 0;
		for (int i=0;i<cDeck.SamuraiMax;i++)
		{
			cSamurai player = deck.getSamurai(i);
			if (player != null) {
				m_Point.ReceivedDamage += player.HPMax - player.HP;
				if (player.IsDead) {
					m_Point.KilledCount += 1;
				}
			}
		}
	}

	public void Clear()
	{
		m_Point.Clear();
		m_DealWaveDamage = 0;
	}

	public void Print()
	{
	}
}
}
