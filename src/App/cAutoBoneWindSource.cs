/*
 * Makes a wind force for autobones, either along the transform's back axis or outward from its
 * position with exponential falloff. Each Update sets the strength from a sine wave, scaled down
 * by REDUCED_SCALE_POWER, and the object destroys itself when its lifespan reaches zero. Presets
 * set the type, strength values and facing. cAutoBoneManager reads getWindPower once per bone each
 * frame.
 */
using UnityEngine;

namespace Samurai.App
{

    [System.Serializable]
    [AddComponentMenu("Samurai/Actor/AutoBoneWindSource")]
    public class cAutoBoneWindSource : aMb
    {
        public enum eType{
            directional,
            point,
        };
        public enum eDirection{
            Forward,
            Back,
            Left,
            Right,
            Up,
            Down
        };
        public enum ePreset{
            HeadWindStrong,
            HeadWindNormal,
            HeadWindBreeze,
            TailWindStrong,
            TailWindNormal,
            TailWindBreeze,
            LeftWindStrong,
            LeftWindNormal,
            LeftWindBreeze,
            RightWindStrong,
            RightWindNormal,
            RightWindBreeze,
            PointStrong,
            PointNormal,
            PointBreeze,
        };

        public eType Type{
            set{ m_Type = value; }
        }
        public float Power{
            set{ m_Power = value; }
        }
        public float Amp{
            set{ m_Amp = value; }
        }
        public float Freq{
            set{ m_Freq = value; }
        }
        public float Decay{
            set{ m_Decay = value; }
        }
        /// <summary>
        /// Seconds left; reduced by both Update and decLifeSpan.
        /// </summary>
        public float LifeSpan{
            get{ return m_LifeSpan; }
            set{ m_LifeSpan = value; }
        }
        /// <summary>
        /// Rotates the transform instead of storing a value; for example, Forward makes the wind
        /// blow along world back, toward -z.
        /// </summary>
        public eDirection Direction{
            set{
                Vector3 direction;
                switch(value){
                case eDirection.Forward: direction = Vector3.forward;break;
                case eDirection.Back:    direction = Vector3.back;   break;
                case eDirection.Left:    direction = Vector3.left;   break;
                case eDirection.Right:   direction = Vector3.right;  break;
                // Up and Down name the side the wind comes from, like the other directions, because
                // wind blows along the back axis of the transform, as used in getWindPower.
                case eDirection.Up:      direction = Vector3.up;     break;
                case eDirection.Down:    direction = Vector3.down;   break;
                default: direction = Vector3.forward; break;
                }
                transform.rotation = Quaternion.LookRotation(direction);
            }
        }

        [SerializeField]
        eType m_Type;
        [SerializeField]
        float m_Power = 1f;
        [SerializeField]
        float m_Amp;
        [SerializeField]
        float m_Freq = 1f;
        [SerializeField]
        float m_Decay;
        [SerializeField]
        float m_LifeSpan = 10;

        /// <summary>
        /// Multiplies the strength, so m_Power 10 becomes a force of 0.1.
        /// </summary>
        const float REDUCED_SCALE_POWER = 0.01f;

        /// <summary>
        /// m_p is the current strength set in Update and stays 0 until the first Update; m_t is the
        /// time that drives the sine.
        /// </summary>
        float m_p;
        float m_t;

        /// <summary>
        /// Directional wind ignores t. Point wind points from the source to t and falls off as
        /// 2^(-distance*m_Decay); for example, decay 0.5 at distance 2 gives 0.5. A target at the
        /// source gets a zero direction.
        /// </summary>
        public Vector3 getWindPower(Transform t)
        {
            Vector3 direction = Vector3.zero;
            float force = 1f;
            float distance = 0;
            switch(m_Type){
            case eType.directional:
                direction = transform.rotation * Vector3.back;
                return direction * m_p;
            case eType.point:
                distance  = Vector3.Distance(t.position, transform.position);
                direction = Vector3.Normalize(t.position - transform.position);
                force = Mathf.Pow(2f, -distance * m_Decay);
                return direction * force * m_p;
            default: return Vector3.zero;
            }
        }

        // LifeSpanの値を減らす関数
        public void decLifeSpan(float time)
        {
            // Also advances m_t and so shifts the sine phase; destruction is still left to
            // Update's check.
            m_LifeSpan -= time;
            m_t += time;
        }

        public void Update()
        {
            const float PI2 = Mathf.PI * 2;
            m_t += Time.deltaTime;
            if (m_t > PI2) {
                m_t -= PI2;
            }
            // For example, the Normal values (power 10, amp 5, freq 2) give m_p between 0.05 and
            // 0.15, with two cycles each second.
            m_p = (m_Amp * Mathf.Sin(PI2 * m_t * m_Freq) + m_Power) * REDUCED_SCALE_POWER;
			m_LifeSpan -= Time.deltaTime;
            // Destroys the whole GameObject; cAutoBoneManager detects this and drops its
            // reference.
            if( m_LifeSpan <= 0.0f ) {
                Object.Destroy( gameObject );
            }

        }
        /// <summary>
        /// Three separate switches set the type, the strength values and the facing. An unlisted
        /// value falls to the Strong values and directional type. PointStrong and the directional
        /// Strong and Breeze presets leave m_Decay unchanged, and point presets keep the current
        /// rotation.
        /// </summary>
        public void setPresetParameter(ePreset preset){
            switch(preset)
            {
            case ePreset.HeadWindStrong:
            case ePreset.TailWindStrong:
            case ePreset.LeftWindStrong:
            case ePreset.RightWindStrong:
            default:
                m_Type = eType.directional;
                break;
            case ePreset.HeadWindNormal:
            case ePreset.TailWindNormal:
            case ePreset.LeftWindNormal:
            case ePreset.RightWindNormal:
                m_Type = eType.directional;
                break;
            case ePreset.HeadWindBreeze:
            case ePreset.TailWindBreeze:
            case ePreset.LeftWindBreeze:
            case ePreset.RightWindBreeze:
                m_Type = eType.directional;
                break;
            case ePreset.PointStrong:
            case ePreset.PointNormal:
            case ePreset.PointBreeze:
                m_Type = eType.point;
                break;
            }
            switch(preset)
            {
            case ePreset.HeadWindStrong:
            case ePreset.TailWindStrong:
            case ePreset.LeftWindStrong:
            case ePreset.RightWindStrong:
            case ePreset.PointStrong:
            default:
                m_Power = 100;
                m_Amp   = 100;
                m_Freq  = 10;
                break;
            case ePreset.HeadWindNormal:
            case ePreset.TailWindNormal:
            case ePreset.LeftWindNormal:
            case ePreset.RightWindNormal:
            case ePreset.PointNormal:
                m_Power = 10;
                m_Amp   = 5;
                m_Freq  = 2;
                m_Decay = 0.5f;
                break;
            case ePreset.HeadWindBreeze:
            case ePreset.TailWindBreeze:
            case ePreset.LeftWindBreeze:
            case ePreset.RightWindBreeze:
                m_Power = 5;
                m_Amp   = 2.5f;
                m_Freq  = 0.5f;
                break;
            case ePreset.PointBreeze:
                m_Power = 10;
                m_Amp   = 2;
                m_Freq  = 1;
                m_Decay = 1;
                break;
            }
            // Head wind faces forward, so by getWindPower it blows along back, toward -z; tail,
            // left and right follow the same rule.
            switch(preset)
            {
            case ePreset.HeadWindStrong:
            case ePreset.HeadWindNormal:
            case ePreset.HeadWindBreeze:
                transform.rotation = Quaternion.LookRotation(Vector3.forward);
                break;
            case ePreset.TailWindStrong:
            case ePreset.TailWindNormal:
            case ePreset.TailWindBreeze:
                transform.rotation = Quaternion.LookRotation(Vector3.back);
                break;
            case ePreset.LeftWindStrong:
            case ePreset.LeftWindNormal:
            case ePreset.LeftWindBreeze:
                transform.rotation = Quaternion.LookRotation(Vector3.left);
                break;
            case ePreset.RightWindStrong:
            case ePreset.RightWindNormal:
            case ePreset.RightWindBreeze:
                transform.rotation = Quaternion.LookRotation(Vector3.right);
                break;
            case ePreset.PointStrong:
            case ePreset.PointNormal:
            case ePreset.PointBreeze:
                break;
            }
        }
    }
}
