/*
 * Runs the battle-start demo. The constructor places the kunoichi 5 units back playing "Start",
 * hides every living samurai, and gives samurai and enemies staggered delays. Non-boss enemies
 * start lowered by their scale and play "Idle2"; a boss stays at the origin and plays "Idle". Each
 * Update brings samurai in two steps (advent effect, then body 0.5s later) and raises enemies with
 * an ease-out once their delays end. After StartSequence it also slides the kunoichi forward to
 * the origin over one second. IsEnd turns true once the slide, every enemy rise and every samurai
 * appearance are done.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
	// Start Sequence
	//
	// 戦闘開始シーケンス
	//
	//
	public class cBattleDemoBattleStart
	{
		/// <summary>
		/// Indexed by order among living samurai or non-null enemies, not by slot.
		/// </summary>
		private float[] c_SamuraiShowStart = { 0.0f, 0.2f, 0.4f, 0.6f, 0.8f };						// 侍の出現タイミング
		private float[] c_EnemyShowStart = { 0.0f, 0.2f, 0.4f, 0.6f, 0.8f };							// 敵の出現タイミング

		private const float c_MoveTime = 1.0f;								// 移動時間
		private const float c_WaitTime = 0.5f;								// 待機時間
		private const float c_ShowSamuraiTime = 0.5f;						// 出現エフェクトから武者表示までの時間


		private const float c_EnemyDown = 3.0f;								// 敵落下位置


		private const float c_KunoichiBack = 5.0f;							// くノ一の後退距離

		cBattleDemo m_BattleDemo = null;
		Samurai.ThreeD.cMbBattlePoint m_BattlePoint = null;
		cMbActorControllerCommonKunoichi m_Kunoichi = null;
		cMbActorControllerCommonSamurai[] m_Samurai = new cMbActorControllerCommonSamurai[cDefine.MAX_STAGE_SETTING_SLOT];
		cMbActorControllerCommonEnemy[] m_EnemyActor = new cMbActorControllerCommonEnemy[cDefine.MAX_ENEMY_MATCH];
		float[]                         m_EnemyMoveTime  = new float[cDefine.MAX_ENEMY_MATCH];
		Vector3[]                       m_EnemyDown      = new Vector3[cDefine.MAX_ENEMY_MATCH];
		Vector3 m_KunoichiBack = new Vector3(0.0f, 0.0f, -c_KunoichiBack);

		float m_MoveTime;
		float m_Time = 0.0f;
		bool m_MoveFlag;
		bool m_BossFlag;
		bool[] m_EnemyMoveFlag = new bool[cDefine.MAX_ENEMY_MATCH];
		bool[] m_EnemyMoveEnd = new bool[cDefine.MAX_ENEMY_MATCH];

		bool[] m_SamuraiEffectFlag = new bool[cDefine.MAX_STAGE_SETTING_SLOT];
		bool[] m_SamuraiShowEnd = new bool[cDefine.MAX_STAGE_SETTING_SLOT];

		public cBattleDemoBattleStart(cBattleDemo parent, bool bossFlag)
		{
			m_BattleDemo = parent;
			if (null == m_BattleDemo)
				return;
			m_BattlePoint = m_BattleDemo.BattlePoint;
			m_Kunoichi = m_BattleDemo.Kunoichi;
			// Start point of the slide; UpdateMoveKunoichi lerps from here to the origin.
			m_Kunoichi.transform.localPosition = m_KunoichiBack;
			m_Kunoichi.OnDemoPlay("Start");

			m_BossFlag = bossFlag;

			for(int i = 0;i < cDefine.MAX_STAGE_SETTING_SLOT;++i)
			{
				m_Samurai[i] = m_BattleDemo.Samurai[i];
				m_SamuraiEffectFlag[i] = false;
				m_SamuraiShowEnd[i] = false;
			}

            for (int i = 0; i < cDefine.MAX_ENEMY_MATCH; ++i)
            {
                m_EnemyActor[i] = m_BattleDemo.Enemy[i];
                if (null == m_EnemyActor[i])
                {
                    // Empty enemy slots count as finished, so IsEnd does not wait on them.
                    m_EnemyMoveEnd[i] = true;
                }
                else
                {
                    // An enemy with a stun or down effect set gets no idle command and keeps its
                    // current animation.
                    bool isCommandPlay = !m_EnemyActor[i].isSetStunEffect() && !m_EnemyActor[i].isSetDownEffect();
                    if (!m_BossFlag)
                    {
                        if( isCommandPlay ) m_EnemyActor[i].OnDemoPlay("Idle2");
                        // Example: an enemy of scale 2 starts at (0,-2,0) and rises to the origin.
                        // For a boss the start equals the target, so its rise moves nothing.
                        m_EnemyDown[i] = Vector3.down * m_EnemyActor[i].GetScale();
                    }
                    else
                    {
                        if( isCommandPlay ) m_EnemyActor[i].OnDemoPlay("Idle");
                        m_EnemyDown[i] = Vector3.zero;
                    }
                    m_EnemyActor[i].transform.localPosition = m_EnemyDown[i];
                    m_EnemyMoveTime[i] = 0.0f;
                    m_EnemyMoveFlag[i] = false;
                    // Called once per non-null enemy, and each call restarts the delays of all
                    // enemies filled in so far. The last call therefore sets the final staggering,
                    // from 0.0s for the first non-null enemy onward.
                    SetDelayTimerForEnemy();
                }
            }

			// Samurai are hidden here so that each living one appears through UpdateShowSamurai.
			DisplaySamurai(false);
			SetDelayTimerForSamurai();
		}

		public Samurai.ThreeD.cMbBattlePoint BattlePoint
		{
			get { return m_BattlePoint; }
			set { m_BattlePoint = value; }
		}

		public cMbActorControllerCommonKunoichi Kunoichi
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

		public cMbActorControllerCommonEnemy[] Enemy
		{
		    get{
                return m_EnemyActor;
		    }
		}

		public void Update()
		{
            UpdateShowSamurai();
			UpdateMoveKunoichi();
			UpdateMoveEnemy();
		}

        private void UpdateShowSamurai()
        {
            for ( int i = 0; i < cDefine.MAX_STAGE_SETTING_SLOT; ++i ) {
                cMbActorControllerCommonSamurai s = m_Samurai[i];
                // Empty, dead or already shown slots count as finished.
                if( null == s ) {
                    m_SamuraiShowEnd[i] = true;
                }else if( s.IsDead ) {
                    m_SamuraiShowEnd[i] = true;
                }else if( s.IsShow() ) {
                    m_SamuraiShowEnd[i] = true;
                }else if( s.IsEndDelay() ) {			// 武者遅延
                    if( m_SamuraiEffectFlag[i] ) {
                        s.Show();
                        m_SamuraiShowEnd[i] = true;
                    }else{
                        m_SamuraiEffectFlag[i] = true;
                        s.DisplayAdventEffect();
                        s.StartDelay(c_ShowSamuraiTime);
                    }
                }
            }
        }

        private void UpdateMoveEnemy()
        {
			for (int i = 0; i < cDefine.MAX_ENEMY_MATCH; ++i)
			{
                if (null == m_EnemyActor[i])
                    continue;

                if (m_EnemyMoveEnd[i])
                    continue;                            
			
				if (m_EnemyMoveFlag[i])
				{
					UpdateMoveEnemy(i);
				}
				else
				{
					// The rise starts on the frame after the delay ends; only non-boss enemies
					// show the advent effect.
					if (m_EnemyActor[i].IsEndDelay())
					{
						m_EnemyMoveFlag[i] = true;
						if (!m_BossFlag)
							m_EnemyActor[i].DisplayAdventEffect();
					}
				}
			}
		}

		private void UpdateMoveEnemy(int i)
		{
			// 移動終了済みなら何もしない
            if (null == m_EnemyActor[i])
                return;

             if(m_EnemyMoveEnd[i])
                return;

			// 移動フラグが立っていない
			if (!m_EnemyMoveFlag[i])
				return;

			// 移動中
			float moveTime = m_EnemyMoveTime[i];
			// Once a second of rise has passed, the values are clamped so the enemy lands at the
			// origin, and the flags mark it finished.
			float move = moveTime / c_MoveTime;
            cEnemy e;
			if (move >= 1.0f)
			{
				moveTime = 1.0f;
				move = 1.0f;
				m_EnemyMoveFlag[i] = false;
				m_EnemyMoveEnd[i] = true;
                e = m_BattleDemo.getEnemy(i);
                // The mecanim state is reset only for enemies that the cEnemy from getEnemy does
                // not mark as Down.
                if(!e.Down)
					m_EnemyActor[i].OnDemoMechanimStateReset();
			}
			// EaseOut receives the raw elapsed moveTime, set to 1.0 on the last frame, and its
			// result blends from m_EnemyDown to the origin.
			float easeInOut = cMath.EaseOut(moveTime, 0.0f, 1.0f, 1.0f);
			m_EnemyActor[i].transform.localPosition = Vector3.Lerp(m_EnemyDown[i], Vector3.zero, easeInOut);
			if (m_EnemyMoveFlag[i])
			{
				m_EnemyMoveTime[i] += Time.deltaTime;
			}
		}

		private void UpdateMoveKunoichi()
		{
            if( null == m_Kunoichi ) return;
            if( !m_MoveFlag ) return;

            float move = m_MoveTime / c_MoveTime;
            if (move >= 1.0f)
            {
                move = 1.0f;
                m_MoveFlag = false;
                m_Kunoichi.OnDemoPlayIdle();
                m_Kunoichi.OnDemoShowWeaponL();
                m_Kunoichi.OnDemoShowWeaponR();
            }

            m_Kunoichi.transform.localPosition = Vector3.Lerp(m_KunoichiBack, Vector3.zero, move);

            if (m_MoveFlag)
            {
                m_MoveTime += Time.deltaTime;
            }
        }

		private void DisplaySamurai( bool flag = true )
		{
            // 武者の表示/非表示を切り替える
            foreach( cMbActorControllerCommonSamurai s in m_Samurai ) {
                if( null == s ) continue;
                if( s.IsDead ) continue;

                if( flag ) {
                    s.Show();
                }else{
                    s.Hide();
                }
            }
		}

        /// <summary>
        /// Returns true while still waiting. It returns false once sec has elapsed, resetting
        /// m_Time for the next wait; the default is c_WaitTime, 0.5s.
        /// </summary>
        private bool wait( float sec = c_WaitTime ) {
            m_Time += Time.deltaTime;
            if( m_Time >= sec ) {
                m_Time = 0.0f;
                return false;
            }else{
                return true;
            }
        }

		/// <summary>
		/// Only the kunoichi slide waits for this call; samurai and enemy appearances run from the
		/// constructor's delays on every Update.
		/// </summary>
		public void StartSequence()
		{
			m_MoveFlag = true;
			m_MoveTime = 0.0f;
		}

		/// <summary>
		/// Before StartSequence m_MoveFlag is false, so the result then depends only on enemies and
		/// samurai.
		/// </summary>
		public bool IsEnd()
		{
			if(m_MoveFlag)
			{
				return false;
			}

			foreach(bool b in m_EnemyMoveEnd)
			{
				if(!b)
					return false;
			}

            foreach( bool b in m_SamuraiShowEnd ) {
                if(!b)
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

                s.StartDelay( c_SamuraiShowStart[i] );
                ++i;
            }
        }

        private void SetDelayTimerForEnemy()
        {
            int i = 0;
            foreach( cMbActorControllerCommonEnemy s in m_EnemyActor ) {
                if (null == s)
                    continue;

                s.StartDelay( c_EnemyShowStart[i] );
                ++i;
            }
        }
    }
}
