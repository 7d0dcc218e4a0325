/*
 * Describes a sphere that chain points are kept out of: a radius scaled by the object's world z
 * scale, and a centre given as a local offset.
 */
using UnityEngine;

namespace Samurai.App
{
    /// <summary>
    /// アクター要素の鎖のコリジョンの管理
    /// </summary>
    [System.Serializable]
    [AddComponentMenu("Samurai/Actor/ActorKusariCollider")]
    public class cMbActorKusariCollider : aMb
    {
        public float m_Radius = 0.1f;
        public Vector3 m_Offset = new Vector3();

        public float Radius
        {
            get
            {
                // Only the z component of lossyScale is used; a radius of 0.1 with a z scale of 2
                // gives 0.2.
                return m_Radius * transform.lossyScale.z;       // 拡大率をスケールに乗算させる
            }
        }
        public Vector3 Position
        {
            get
            {
                // The offset is in local space, so the transform's rotation and scale also move
                // the centre.
                return transform.TransformPoint(m_Offset);
            }
        }

        /// <summary>
        /// Draws the same sphere used for collision while the object is selected in the editor.
        /// </summary>
        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(Position, Radius);
        }

    }
}
