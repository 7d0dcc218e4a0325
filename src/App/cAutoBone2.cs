/*
 * Adds a local push to cAutoBone whose strength rises and falls with a cosine, optionally turned
 * by another transform. The step otherwise matches the base UpdateBone, with the extra force added
 * before decay and gravity.
 */
using UnityEngine;

namespace Samurai.App
{

    [System.Serializable]
    [AddComponentMenu("Samurai/Actor/AutoBone2")]
    public class cAutoBone2 : cAutoBone
    {
        /// <summary>
        /// Seconds per cycle; zero or less gives a constant push at half strength.
        /// </summary>
        public float m_LocalPowerPeriod;
        public Vector3 m_LocalPower = new Vector3();
        public Transform m_LocalPowerTransform;

        const float PI2 = Mathf.PI * 2;
        float m_LocalPowerPeriodCount;
        float m_LocalPowerPeriodDelta;


        public override void Start()
        {
            base.Start();
            InitLocalPower();
        }
        /// <summary>
        /// With a period the phase starts at π, so the factor starts at 0; for example, period 2
        /// adds π per second. Without a period the phase stays at π/2, giving cos 0 · 0.5 + 0.5 =
        /// 0.5.
        /// </summary>
        protected void InitLocalPower()
        {
            if (m_LocalPowerPeriod > 0.0f)
            {
                m_LocalPowerPeriodDelta = PI2 / m_LocalPowerPeriod;
                m_LocalPowerPeriodCount = Mathf.PI;
            }
            else
            {
                m_LocalPowerPeriodDelta = 0.0f;
                m_LocalPowerPeriodCount = Mathf.PI / 2;
            }
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override void UpdateBone(float delta, Vector3 external_force)
        {
            InitTransform();
            Vector3 force = m_Transform.rotation * (m_Axis * m_SpringPower) / delta * m_Scale;
            // Maps the cosine into 0 to 1.
            float lp = Mathf.Cos(m_LocalPowerPeriodCount) * 0.5f + 0.5f;
            Vector3 localPower = m_LocalPower * lp / delta * m_Scale;
            // The push is in world axes unless m_LocalPowerTransform is set, in which case it is
            // turned by that transform's rotation.
            force += m_LocalPowerTransform == null ? localPower : m_LocalPowerTransform.rotation * localPower;
            force += (m_PrevPosition - m_CurrentPosition) * m_SpringDecay / delta;
            force += m_Gravity / delta * m_Scale;
            if (!m_IgnoreExternalForce)
            {
                force += external_force / delta * m_Scale;
            }
            Vector3 buf = m_CurrentPosition;
            m_CurrentPosition = m_CurrentPosition - m_PrevPosition + m_CurrentPosition + (force * delta);
            m_CurrentPosition = (m_CurrentPosition - m_Transform.position).normalized * m_Length + m_Transform.position;
            m_PrevPosition = buf;
            UpdateCollision();
            UpdateRotation();

            // Advances by Time.deltaTime, not by delta, so each call in the same frame advances
            // the phase by the full frame time; the wrap below keeps it within 0 to 2π.
            m_LocalPowerPeriodCount += (m_LocalPowerPeriodDelta * Time.deltaTime);
            if (m_LocalPowerPeriodCount > PI2)
            {
                m_LocalPowerPeriodCount -= PI2;
            }
        }

    }

}
