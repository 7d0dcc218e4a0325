/*
 * Sphere that cAutoBone tips are pushed out of, placed at an offset from its transform and scaled
 * by the transform's z scale.
 */
using UnityEngine;

namespace Samurai.App
{

    [System.Serializable]
    [AddComponentMenu("Samurai/Actor/AutoBoneCollider")]
    public class cAutoBoneCollider : aMb
    {
        public float m_Radius = 0.1f;
        public Vector3 m_Offset = new Vector3();

        public float Radius
        {
            get
            {
                return m_Radius * transform.lossyScale.z;
            }
        }

        public Vector3 Position
        {
            get
            {
                return transform.TransformPoint(m_Offset);
            }
        }

        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(Position, Radius);
        }
    }

}
