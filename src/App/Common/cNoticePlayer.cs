/*
 * Counts a time span down by the frame delta on each Update and reports Finished once it reaches
 * zero; Destroy then removes the held game object.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    internal class cNoticePlayer
    {
        private GameObject m_Object;
        private float m_Count;

        public cNoticePlayer(GameObject obj, float count)
        {
            m_Object = obj;
            m_Count = count;
        }

        public void Update()
        {
            // Stops decreasing at or below zero, so a starting count of 0 or less is finished at
            // once.
            if (m_Count > 0)
            {
                m_Count -= Time.deltaTime;
            }
        }

        public bool Finished
        {
            get { return m_Count <= 0.0f; }
        }

        public void Destroy()
        {
            Object.Destroy(m_Object);
            m_Object = null;
        }
    }
}
