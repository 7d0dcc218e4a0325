/*
 * Moves one chakra particle across the screen in three timed phases driven by Update. It waits
 * m_delay, waits 0.1 s more and spawns the particle at m_From, then slerps it to m_To over 0.6 s.
 * At the end it spawns an arrival particle at m_To and destroys both the moving particle and
 * itself. main must be set before the second phase.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
	public class cMbChakraParticleMonitor : aMb
	{
		const float GENERATE_TIMER_MAX = 0.1f;
		const float DESTROY_TIMER_MAX = 0.6f;
		const float DESTROY_DELAY = 0.1f;
		cPrefabControllerBattleUIMain m_Main;
		public cPrefabControllerBattleUIMain main { get { return m_Main; } set { m_Main = value; } }
		public Vector3 m_From;
		public Vector3 m_To;
		public float m_delay;
		public int m_index;
		bool m_initialize;
		float m_timer;
		cMbParticleController m_controller;

		public void Update()
		{
			// m_timer is reset to 0 at each phase change. With m_delay 0.5, the particle spawns
			// near 0.6 s and arrives near 1.2 s.
			m_timer += Time.deltaTime;

			if (false == m_initialize)
			{
				if (m_timer >= m_delay)
				{
					m_initialize = true;
					m_timer = 0;
				}
			}
			else
			if (m_controller == null)
			{
				if (m_timer >= GENERATE_TIMER_MAX)
				{
					m_controller = main.CreateUIParticleFromWorld(string.Format("UE_CKG02"), m_From);
					m_controller.gameObject.transform.position = m_From;
					m_timer = 0;
				}
			}
			else
			{
				if (m_timer <= DESTROY_TIMER_MAX)
				{
					// m_timer / 0.6 runs from 0 to 1 across the flight.
					m_controller.gameObject.transform.position = Vector3.Slerp(m_From, m_To, m_timer / DESTROY_TIMER_MAX);
				}
				else
				{
					main.CreateUIParticleFromNGUI(string.Format("UE_CKG03"), m_To);
					Destroy(m_controller.gameObject, DESTROY_DELAY);

					Destroy(this.gameObject);
				}
			}
		}
	}
}
