/*
 * Makes this object copy a target transform's world position, rotation and scale every LateUpdate.
 * It can optionally destroy itself once it has no children left.
 */
using UnityEngine;

namespace Samurai.ThreeD
{
    public class cMbTraceTransform : MonoBehaviour
    {
        private Transform m_Target;
        private bool m_isSelfDestroy = true;

        public Transform Target
        {
            get { return m_Target; }
            set
            {
                // Copies the target's pose as soon as it is assigned, so the object lines up
                // before its next LateUpdate.
                m_Target = value;
                if (m_Target != null)
                {
                    updateTransform();
                }

            }
        }

        public bool isSelfDestroy
        {
            get { return m_isSelfDestroy; }
            set { m_isSelfDestroy = value; }

        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
        }


        private void updateTransform()
        {
            transform.position = m_Target.position;
            transform.rotation = m_Target.rotation;
            // The world scale is written as local scale, so the object's world scale matches the
            // target only when its parent is unscaled.
            transform.localScale = m_Target.lossyScale;
        }

        void LateUpdate()
        {
            if (m_Target == null)
            {
                return;
            }

            updateTransform();

            if (m_isSelfDestroy)
            {
                // Self-destruction is checked only while a target is set. A null target skips both
                // the copy and this check.
                if (transform.childCount == 0)
                {
                    Destroy(gameObject);
                }
            }
        }

    }
}
