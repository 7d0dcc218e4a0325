/*
 * Drives a set of cAutoBone components from LateUpdate, after other updates in the frame, passing
 * the squared frame time and the wind from an optional cAutoBoneWindSource. Stop pauses the
 * simulation, and clearing it resets the bones. Adapt runs a burst of fixed steps with no wind to
 * let the bones settle.
 */
using UnityEngine;

namespace Samurai.App
{
    [System.Serializable]
    [AddComponentMenu("Samurai/Actor/AutoBoneManager")]
    public class cAutoBoneManager : aMb
    {
        public cAutoBone[] m_AutoBone;
        [SerializeField]
        private cAutoBoneWindSource m_WindSource = null;

        private bool m_Stop = false;

        public cAutoBoneWindSource WindSource
        {
            get
            {
                return m_WindSource;
            }
            set
            {
                m_WindSource = value;
            }
        }
        /// <summary>
        /// Setting false resets every bone and runs one update at once, so the bones do not jump
        /// from where they were when stopped.
        /// </summary>
        public bool Stop
        {
            get
            {
                return m_Stop;
            }
            set
            {
                m_Stop = value;
                if (value == false)
                {
                    Reset();
                }
            }
        }

        // Update is called once per frame
        void LateUpdate()
        {
            if (m_Stop == true)
            {
                return;
            }

            // Squared because UpdateBone divides and multiplies by delta; for example, at 60 fps
            // it is about 0.000278.
            float delta = Time.deltaTime * Time.deltaTime;
            // Unity's overloaded test: the reference is set but the object has been destroyed, for
            // example after the wind source's lifespan runs out, so the field is cleared.
            if ((m_WindSource != null) && (!m_WindSource))
            {
                m_WindSource = null;
            }
            foreach (cAutoBone autobone in m_AutoBone)
            {
                if (m_WindSource != null)
                {
                    autobone.UpdateBone(delta, m_WindSource.getWindPower(autobone.transform));
                }
                else
                {
                    autobone.UpdateBone(delta, Vector3.zero);
                }
            }
        }

        public void Reset()
        {
            if (Application.isPlaying)
            {
                foreach (cAutoBone autobone in m_AutoBone)
                {
                    autobone.Reset();
                }
                // Runs after the bones are reset so they move once with their cleared motion.
                LateUpdate();
            }
        }

        public void Adapt(int force = 30)
        {
            // A fixed (1/30)² step; for example, the default 30 passes match one second at 30 fps.
            const float delta = 1.0f / 30.0f / 30.0f;
            for (int i = 0; i < force; i++)
            {
                foreach (cAutoBone autobone in m_AutoBone)
                {
                    autobone.UpdateBone(delta, Vector3.zero);
                }
            }
        }
    }
}
