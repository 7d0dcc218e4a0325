/*
 * Moves one bone like a spring by simulating the world position of its tip and then turning the
 * bone toward it. Awake stores the rest rotation, and Start stores the child's distance as the
 * bone length and the tip's start position. Each UpdateBone call, usually from cAutoBoneManager,
 * restores the rest rotation and scale-based length. It then advances the tip with a Verlet step
 * using the current and previous positions, keeps it on a sphere of that length, pushes it out of
 * the assigned colliders and rotates the bone toward it. The delta argument is expected to be the
 * squared frame time.
 */
using UnityEngine;

namespace Samurai.App
{

    [System.Serializable]
    [AddComponentMenu("Samurai/Actor/AutoBone")]
    public class cAutoBone : aMb
    {
        /// <summary>
        /// Local direction from the bone toward its child; it is both the direction of the spring
        /// push and the axis UpdateRotation turns toward the tip.
        /// </summary>
        public Vector3 m_Axis = new Vector3(-1f, 0f, 0f);
        public Transform m_Child;
        public float m_Radius = 0.1f;
        public cAutoBoneCollider[] m_Collider;
        public bool iPhoneIgnore;
        public float m_SpringPower = 0.2f;
        public float m_SpringDecay = 0.1f;
        public Vector3 m_Gravity = new Vector3(0f, -0.05f, 0f);
        public bool m_IgnoreExternalForce;
        /// <summary>
        /// In degrees; zero or less turns the limit off.
        /// </summary>
        public float m_LimitAngle;

        protected Transform m_Transform;
        protected float m_OrigLength;
        protected float m_Length;
        protected Quaternion m_OriginalRotation;
        protected Vector3 m_CurrentPosition;
        protected Vector3 m_PrevPosition;
        protected float m_Scale;

        /// <summary>
        /// The rest rotation is captured once so InitTransform can restore it on each update and
        /// rotations do not build up.
        /// </summary>
        public override void Awake()
        {
            m_Transform = transform;
            m_OriginalRotation = m_Transform.localRotation;
        }

        /// <summary>
        /// Without a child an error is logged and the stored length stays 0.
        /// </summary>
        public virtual void Start()
        {
            if (m_Child != null)
            {
                m_OrigLength = m_Child.localPosition.magnitude;
                m_CurrentPosition = m_PrevPosition = m_Child.position;
            }else
            {
                Debug.LogError("No Child.");
            }
        }

        /// <summary>
        /// Outside play mode this does nothing; in play it puts the tip back on the child with
        /// previous equal to current, which removes any motion.
        /// </summary>
        public virtual void Reset()
        {
            if(Application.isPlaying)
            {
                m_CurrentPosition = m_PrevPosition = m_Child.position;
            }
        }

        /// <summary>
        /// Each force term is divided by delta and later multiplied by it, so each adds its raw
        /// value per step. For example, m_SpringDecay 0.1 keeps 90% of the last step's motion.
        /// </summary>
        public virtual void UpdateBone(float delta, Vector3 external_force)
        {
            InitTransform();
            Vector3 force = m_Transform.rotation * (m_Axis * m_SpringPower) / delta * m_Scale;
            force += (m_PrevPosition - m_CurrentPosition) * m_SpringDecay / delta;
            force += m_Gravity / delta * m_Scale;
            if(!m_IgnoreExternalForce)
            {
                force += external_force / delta * m_Scale;
            }
            Vector3 buf = m_CurrentPosition;
            // Verlet step: new = current + (current - previous) + force * delta.
            m_CurrentPosition = m_CurrentPosition - m_PrevPosition + m_CurrentPosition + (force * delta);
            // Projects the tip back onto a sphere of radius m_Length around the bone origin, so
            // its distance never changes.
            m_CurrentPosition = (m_CurrentPosition - m_Transform.position).normalized * m_Length + m_Transform.position;
            m_PrevPosition = buf;
            UpdateCollision();
            UpdateRotation();
        }

        protected void InitTransform()
        {
            // Only the z component of lossyScale scales the length, the radius and the forces.
            m_Scale = m_Transform.lossyScale.z;
            m_Transform.localRotation = m_OriginalRotation;
            m_Length = m_OrigLength * m_Scale;
        }

        /// <summary>
        /// m_Collider must not be null. Each collider pushes the tip in turn, so a later one can
        /// push it back into an earlier one.
        /// </summary>
        protected void UpdateCollision()
        {
            float radius = m_Radius * m_Scale;
            foreach (cAutoBoneCollider col in m_Collider)
            {
                Vector3 c = col.Position;
                float r = radius + col.Radius;
                // Contact when the distance is at most the two radii added; for example, radii 0.1
                // and 0.2 at scale 1 move the tip to 0.3 from the collider centre.
                if (Vector3.Distance(m_CurrentPosition, c) <= r)
                {
                    Vector3 dir = (m_CurrentPosition - c).normalized;
                    m_CurrentPosition = c + (dir * r);
                    m_CurrentPosition = (m_CurrentPosition - m_Transform.position).normalized * m_Length + m_Transform.position;
                }
            }
        }

        protected void UpdateRotation()
        {
            Vector3 worldPosition = m_CurrentPosition - m_Transform.position;
            if (worldPosition.magnitude > 0f)
            {
                Vector3 direction = m_Transform.TransformDirection(m_Axis);
                // Converts degrees to radians with 3.14159; for example, 30 gives about 0.5236,
                // and the tip direction is turned at most that far from the current axis.
                if (m_LimitAngle > 0f)
                {
                    float limitAngle = m_LimitAngle * 3.14159f / 180f;
                    worldPosition = Vector3.RotateTowards(direction, worldPosition, limitAngle, 0f);
                }
                // The turn from the axis to the tip is applied on top of the rest rotation
                // restored by InitTransform.
                Quaternion rotation = Quaternion.FromToRotation(direction, worldPosition);
                m_Transform.rotation = rotation * m_Transform.rotation;
            }
        }

        void OnDrawGizmosSelected()
        {
            // In the editor, length and scale are filled in when not yet set, so the sphere shows
            // before play.
            if (m_Length <= 0f && m_Child != null)
            {
                m_Length = Vector3.Distance(transform.position, m_Child.position);
            }

            if (m_Scale <= 0f)
            {
                m_Scale = transform.lossyScale.z;
            }

            Gizmos.color = Color.green;
            // Dividing by the scale cancels the scale that TransformPoint applies, because
            // m_Length already includes it.
            Vector3 position = transform.TransformPoint(m_Axis.normalized * m_Length * ((m_Scale > 0f) ? (1f / m_Scale) : 1f));
            Gizmos.DrawWireSphere(position, m_Radius * m_Scale);
        }
    }
}
