/*
 * Keeps a particle system moving while the game is nearly paused, by simulating it with unscaled
 * time each frame whenever timeScale is under 0.01.
 */
using UnityEngine;

namespace Samurai.App
{
    [AddComponentMenu("Samurai/Particle/UnscaleTime")]
    public class cMbParticleUnscaledTime : aMb
    {
        ParticleSystem m_particleSystem;

        public override void Awake()
        {

            m_particleSystem = base.gameObject.GetComponent<ParticleSystem>();
        }

        void Update()
        {
            if (Time.timeScale < 0.01f)
            {
                m_particleSystem.Simulate(Time.unscaledDeltaTime, true, false);
            }
        }
    }
}
