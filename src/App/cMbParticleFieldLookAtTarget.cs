/*
 * Keeps this object turned toward a target about the vertical axis, ignoring height difference.
 * Until m_FieldInitialize is set, Update looks up the root camera for the object's layer each
 * frame and makes it the target; LateUpdate then turns the object toward it.
 */
using UnityEngine;

namespace Samurai.App
{
    [AddComponentMenu("Samurai/Particle/Look At Target (Field only) ")]
    public class cMbParticleFieldLookAtTarget : MonoBehaviour
    {
        public Transform m_Target;
        Transform m_Transform;
        bool m_FieldInitialize;

        void Start()
        {
            m_Transform = transform;
        }

        void OnDestroy()
        {
        }

        /// <summary>
        /// A given camera wins; otherwise the layer's root camera in the hierarchy is used if one
        /// exists, and the object is turned at once.
        /// </summary>
        void UpdateCamera(Camera cam)
        {
            if (cam != null)
            {
                m_Target = cam.transform;
            }
            else if (cUtility.GetRootCamera((eLayer)this.gameObject.layer, true) != null)
            {
                var inCam = cUtility.GetRootCameraInHierarchy((eLayer)this.gameObject.layer);
                m_Target = inCam.transform;
            }
            LateUpdate();
        }

        void Update()
        {
            if (!m_FieldInitialize)
            {
                UpdateCamera(null);
            }
        }

        void LateUpdate()
        {
            if (m_Target != null)
            {
                Vector3 m_Vec = m_Target.position;
                // The target's height is replaced by this object's, so the rotation stays level.
                m_Vec.y = m_Transform.position.y;
                Vector3 m_TargetVec = m_Vec - m_Transform.position;
                m_Transform.rotation = Quaternion.LookRotation(m_TargetVec);
            }
        }
    }
}
