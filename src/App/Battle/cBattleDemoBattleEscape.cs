/*
 * Runs the retreat demo. The constructor makes the kunoichi play "Evacuate" and gives each living
 * samurai a staggered hide delay; Update then hides each samurai once its delay ends. After
 * StartSequence, Update also slides the kunoichi from the origin to 5 units back over one second.
 * When no kunoichi is loaded, samurai slot 0 plays her part and no samurai are hidden. IsEnd
 * reports false only while the slide runs.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
	// Escape Sequence
	//
	// 撤退シーケンス処理
	//
	public class cBattleDemoBattleEscape
	{
		private const float c_MoveTime = 1.0f;								// 移動時間

		private const float c_KunoichiBack = 5.0f;                          // くノ一の後退距離

		/// <summary>
		/// Delay in seconds, taken by order among living samurai rather than by slot: the second
		/// living samurai waits 0.2s.
		/// </summary>
		private float[] c_SamuraiHideStart = { 0.0f, 0.2f, 0.4f, 0.6f, 0.8f };

		cBattleDemo m_BattleDemo = null;
		Samurai.ThreeD.cMbBattlePoint m_BattlePoint = null;
		aMbActorControllerCommonBattle m_Kunoichi = null;
		cMbActorControllerCommonSamurai[] m_Samurai = new cMbActorControllerCommonSamurai[cDefine.MAX_STAGE_SETTING_SLOT];

		Vector3 m_KunoichiBack = new Vector3(0.0f, 0.0f, -c_KunoichiBack);
		float m_MoveTime;
		bool m_MoveFlag;

		public cBattleDemoBattleEscape(cBattleDemo parent)
		{
            bool isOnlyTsuracchi = false;
			m_BattleDemo = parent;
			if (null == m_BattleDemo)
				return;

			m_BattlePoint = m_BattleDemo.BattlePoint;

			// くノ一をLoadしていない
			m_Kunoichi = m_BattleDemo.Kunoichi;
			if (null == m_Kunoichi)
			{
				// m_Samurai stays all null in this case, so Update hides nobody.
				m_Kunoichi = m_BattleDemo.Samurai[0];
                isOnlyTsuracchi = true;
			}
			m_Kunoichi.OnDemoPlay("Evacuate");

            if( !isOnlyTsuracchi ) {
                for ( int i = 0; i < cDefine.MAX_STAGE_SETTING_SLOT; ++i ) {
                    m_Samurai[i] = m_BattleDemo.Samurai[i];
                }
                SetDelayTimerForSamurai();
            }
        }

		public Samurai.ThreeD.cMbBattlePoint BattlePoint
		{
			get { return m_BattlePoint; }
			set { m_BattlePoint = value; }
		}

		public aMbActorControllerCommonBattle Kunoichi
		{
			get { return m_Kunoichi; }
			set { m_Kunoichi = value; }
		}

		public cMbActorControllerCommonSamurai[] Samurai
		{
		    get{
                return m_Samurai;
		    }
		}

		public void Update()
		{
            UpdateShowSamurai();
			UpdateMoveKunoichi();
		}

        private void UpdateShowSamurai()
        {
            for ( int i = 0; i < cDefine.MAX_STAGE_SETTING_SLOT; ++i ) {
                cMbActorControllerCommonSamurai s = m_Samurai[i];
                if (null == s)
                    continue;

                if (s.IsDead)
                    continue;

                if (!s.IsShow())
                    continue;

                // The IsShow check above means each samurai is hidden only once.
                if (s.IsEndDelay())
                {
                    s.OnDemoHideBody();
                }
            }
        }

        private void UpdateMoveKunoichi()
        {
            if( null == m_Kunoichi ) return;
            if( !m_MoveFlag ) return;

            // Example: 0.5s after the start, move is 0.5 and the kunoichi stands at (0,0,-2.5). At
            // 1.0s she stops at (0,0,-5) and goes idle.
            float move = m_MoveTime / c_MoveTime;
            if (move >= 1.0f)
            {
                move = 1.0f;
                m_MoveFlag = false;
                m_Kunoichi.OnDemoPlayIdle();
            }

            m_Kunoichi.transform.localPosition = Vector3.Lerp(Vector3.zero, m_KunoichiBack, move);

            // Time advances after positioning, so the first frame places her exactly at the
            // origin.
            if (m_MoveFlag)
            {
                m_MoveTime += Time.deltaTime;
            }
        }

        public void StartSequence()
        {
            this.m_MoveFlag = true;
        }

        public bool IsEnd()
        {
            // Also true before StartSequence, because the flag starts false.
            if(m_MoveFlag)
            {
                return false;
            }

            return true;
        }

        private void SetDelayTimerForSamurai()
        {
            int i = 0;
            foreach( cMbActorControllerCommonSamurai s in m_Samurai ) {
                if( null == s ) continue;

                if( s.IsDead )
                    continue;
                s.StartDelay( c_SamuraiHideStart[i] );
                ++i;
            }
        }
    }
}
