namespace Samurai.SDebug
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using Samurai.ThreeD;
	using Samurai.App.Common;
	using Samurai.App.Battle;
	using UnityEngine.UI;
	
	public class cBattleCalcForEditor : aBattleCalcBase
	{
		private const int c_TimeCount = 30;
		private const int c_PursuanceTimeCount = 120;

		private int m_DamageTimeCount = 0;
		private int m_PursuanceTimeCount = 0;
		
		private bool m_IsPhysicalAttack = false;
		public bool IsPhysicalAttack { get{return m_IsPhysicalAttack;} set{m_IsPhysicalAttack=value;} }
		
		private bool m_isApprovedAttackSeries = false;
		private int m_AttackSeriesCount = 0;
		private int m_AttackSeriesMax = 0;
		
        private cPrefabControllerBattleUIMain m_UIMain = null;

		public void setAttackSeriesParams( bool enable, int max )
		{
		    m_isApprovedAttackSeries = enable;
		    m_AttackSeriesMax        = max;
		    // The count starts equal to the max, so isApprovedAttackSeries stays false until
		    // resetAttackSeriesCount lowers it.
		    m_AttackSeriesCount      = max;
		}

		public void resetAttackSeriesCount()
		{
		    // Example with a max of 4: reset sets the count to 2 (approved), one inc makes it 3
		    // (approved), and a second inc makes it 4 (not approved). With a max of 2 or less, a
		    // series is never approved.
		    m_AttackSeriesCount = 2;
		}

		public void incAttackSeriesCount()
		{
		    m_AttackSeriesCount++;
		}
		
		public IEnumerator setup( Samurai.App.aSceneController parentScene )
		{
		    // Yields once and performs no setup.
		    yield return null;
		}
		
		
		public override void statusEffectActionFeedback()
		{
		}
		
		public override bool actionFeedback()
		{
            // Arms the damage display for 30 updateDamage calls. Returning false reports that no
            // further feedback is pending.
            m_DamageTimeCount = c_TimeCount;
            return false;
		}

		public bool updateDamage()
		{
		    // After one actionFeedback, this returns true 30 times and then false until the
		    // counter is armed again.
		    if( m_DamageTimeCount > 0 )
		    {
                m_DamageTimeCount--;
		        return true;
		    }
		    return false;
		}

		public override void showPursuanceUI()
		{
            // Arms the pursuance display for 120 updatePursuanceUI calls.
            m_PursuanceTimeCount = c_PursuanceTimeCount;
		}

		public bool updatePursuanceUI()
		{
		    if( m_PursuanceTimeCount > 0 )
		    {
                m_PursuanceTimeCount--;
		        return true;
		    }
		    return false;
		}
		
		public override bool isHit(int index)
		{
			return true;
		}
		
		public override bool isHitTarget()
		{
			return true;
		}
		
		public override bool isCritical(int index)
		{
			return false;
		}
		
		public override bool isCriticalTarget()
		{
			return false;
		}
		
		public override float getResistElementRate(int index)
		{
			return 1.0f;
		}
		
		public override float getResistElementRateTarget()
		{
			return 1.0f;
		}
		
		public override float getWallRate(int index)
		{
			return 1.0f;
		}
		
		public override float getWallRateTarget()
		{
			return 1.0f;
		}
		
		public override bool isInterruptExecute()
		{
			return false;
		}
		
		public override bool isPursuitHit(int index)
		{
			return true;
		}
		
		public override bool isPursuitHitTarget()
		{
			return false;
		}
		
		public override bool isPursuitCritical(int index)
		{
			return true;
		}
		
		public override bool isPursuitCriticalTarget()
		{
			return false;
		}
		
		public override bool isElementCritical(int index)
		{
			return false;
		}
		
		public override bool isElementCriticalTarget()
		{
			return false;
		}
		
		public override bool isPhysicalAttack()
		{
			return this.IsPhysicalAttack;
		}
		
		public override Samurai.App.Common.eElement getElement()
		{
			return Samurai.App.Common.eElement.None;
		}

		public override bool isApprovedAttackSeries
		{
			// Both conditions must hold: the series must be enabled and the count must still be
			// below the max.
			get { return (m_isApprovedAttackSeries && m_AttackSeriesCount < m_AttackSeriesMax); }
		}

		public override int AttackSeriesCount
		{
			get { return m_AttackSeriesCount; }
		}
	}
}
