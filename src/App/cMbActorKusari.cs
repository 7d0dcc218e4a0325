/*
 * Simulates a hanging chain of unit objects strung between a root joint and a tip joint, each of
 * which may sit on a different battle actor. BindJoint must run before the first LateUpdate: it
 * stores both joints and actors, lays the units on a straight line through resetPosition, and
 * looks up an appearance component. Each LateUpdate destroys the chain if either joint object is
 * gone, and fades it out or in depending on whether both actors are shown. It then runs one solver
 * step, which applies gravity, limits neighbour distance, keeps points above y 0, respaces from
 * the middle, pushes points out of the joint spheres and moves the units.
 */
using UnityEngine;
using System.Collections.Generic;
using Samurai.App.Battle;

namespace Samurai.App
{
    /// <summary>
    /// アクター要素の鎖の管理
    /// </summary>
    [AddComponentMenu("Samurai/Actor/ActorKusari")]
    public class cMbActorKusari : aMb
    {
        #region 形状保持クラス
        /// <summary>
        /// Simulation state for one chain unit; m_ControlPoint holds one per entry of m_KusariUnit,
        /// in the same order.
        /// </summary>
        class cControlPoint
        {
            public cControlPoint(UnityEngine.Vector3 pos)
            {
                m_position = pos;
                m_velocity = UnityEngine.Vector3.zero;
            }
            public cControlPoint(UnityEngine.Vector3 pos, UnityEngine.Vector3 vel)
            {
                m_position = pos;
                m_velocity = vel;
            }
            public UnityEngine.Vector3 m_position;
            public UnityEngine.Vector3 m_velocity;
        }
        #endregion

        #region SerializeField

        [SerializeField]
        private List<UnityEngine.GameObject> m_KusariUnit = new List<UnityEngine.GameObject>();

        #endregion

        #region Properties

        private List<cControlPoint> m_ControlPoint = new List<cControlPoint>();

        private GameObject  m_RootJointObject;
        private aMbActorControllerCommonBattle m_RootActor;
        private GameObject  m_TipJointObject;
        private aMbActorControllerCommonBattle m_TipActor;
        private cMbActorKusariJoint[] m_joint;
        private cMbControlActorAppearance       m_Appearance;

        /// <summary>
        /// Unit indices that calculatePos places at twice the normal spacing; they also enlarge the
        /// divisor of interval, even when an index lies past the last unit.
        /// </summary>
        private int[] m_jointExceptionNumber = { 3, 7, 12 };

        #endregion

        #region Methods

        public void resetPosition()
        {
            // Rebuilds the points evenly from root to tip; with 5 units from (0,0,0) to (4,0,0),
            // diff is (1,0,0) and the points sit at x = 0, 1, 2, 3, 4.
            m_ControlPoint.Clear();

            UnityEngine.Vector3 start = m_RootJointObject.transform.position;
            UnityEngine.Vector3 end = m_TipJointObject.transform.position;    
            UnityEngine.Vector3 diff = (end - start) / (m_KusariUnit.Count - 1);

            for (int i = 0; i < m_KusariUnit.Count; ++i)
            {
                m_ControlPoint.Add(new cControlPoint(start + diff * i));
            }
            // One step with a delta of 10: interior points gain velocity (0,-10,0) and drop 100
            // units before the later passes reposition them.
            LateUpdatePosition(10f);
        }

        public void BindJoint(cMbActorKusariJoint root, cMbActorKusariJoint tip, 
            aMbActorControllerCommonBattle rootActor, aMbActorControllerCommonBattle tipActor)
        {
            m_RootJointObject = root.gameObject;
            m_RootActor = rootActor;
            m_TipJointObject  = tip.gameObject;
            m_TipActor = tipActor;

            m_joint = new cMbActorKusariJoint[2];
            m_joint[0] = root;
            m_joint[1] = tip;

            // Only the first unit is rescaled, with the values as given.
            m_KusariUnit[0].transform.localScale = new Vector3(0.01f, 5f ,5f);
            resetPosition();

            // Looked up after resetPosition; if it is absent, LateUpdate skips all alpha handling.
            m_Appearance = gameObject.GetComponent<cMbControlActorAppearance>();
        }

        public void LateUpdate()
        {
            // 親子のどちらかが削除されたら削除
            if(!(m_RootJointObject) || 
                !(m_TipJointObject))
            {
                // Unity's bool conversion treats destroyed objects as false, so this also fires if
                // BindJoint has not been called yet.
                GameObject.Destroy(gameObject);
                return;
            }

            // Alpha is requested only when no fade is running. While either actor is hidden, the
            // chain fades out and the solver step is skipped, so the points hold still until both
            // actors are shown.
            if ((m_Appearance != null) && (m_Appearance.isMovingAlpha == false))
            {
                if (!m_RootActor.IsShow() || !m_TipActor.IsShow())
                {
                    m_Appearance.startChangeAlpha(0f, 0f);
                    return;
                }
                else
                {
                    m_Appearance.startChangeAlpha(1f, 0f);
                }
            }

            // 計算を実施
            LateUpdatePosition(Time.deltaTime);
        }

        private List<cControlPoint> m_LateUpdatePosition_tmp = new List<cControlPoint>();
        private void LateUpdatePosition(float delta_time)
        {
            // The reused list is cleared and refilled each call; the first and last entries are
            // pinned to the joints with zero velocity.
            List<cControlPoint> work = m_LateUpdatePosition_tmp;
            work.Clear();

            work.Add(new cControlPoint(m_RootJointObject.transform.position, UnityEngine.Vector3.zero));
            // 重さによるy方向の落ちを計算
            for (int i = 1; i < m_KusariUnit.Count - 1; ++i)
            {
                float gravity_parameter = 1f;
                UnityEngine.Vector3 gravity_direction = UnityEngine.Vector3.down;
                UnityEngine.Vector3 f = gravity_direction * gravity_parameter;

                // Semi-implicit Euler with a constant downward acceleration of 1: velocity is
                // updated first, and the new velocity then moves the position.
                UnityEngine.Vector3 nextVelocity = m_ControlPoint[i].m_velocity + f * delta_time;
                UnityEngine.Vector3 nextPosition = m_ControlPoint[i].m_position + nextVelocity * delta_time;

                work.Add(new cControlPoint(nextPosition, nextVelocity));
            }
            work.Add(new cControlPoint(m_TipJointObject.transform.position, UnityEngine.Vector3.zero));

            int count = m_KusariUnit.Count - 1;
            // 両端から順に、隣の鎖との距離が鎖の長さを超えないように引き寄せる
            // チクワ状に伸びないように、お互いの位置で演算する
            for (int i = 1, i2 = count - 1; i < count / 2; ++i, --i2)
            {
                // If a neighbour is farther than 0.235, the point moves toward it by diff·(1 −
                // 0.235/d), which leaves exactly 0.235; for d = 0.47 it moves half way. The front
                // and back passes meet near the middle and stop before count/2.
                UnityEngine.Vector3 diff1 = work[i - 1].m_position - work[i].m_position;
                UnityEngine.Vector3 diff2 = work[i2 + 1].m_position - work[i2].m_position;
                
                if (diff1.magnitude > 0.235f)
                {
                    work[i].m_position += diff1 * (1.0f - 0.235f / diff1.magnitude);
                }
                if (diff2.magnitude > 0.235f)
                {
                    work[i2].m_position += diff2 * (1.0f - 0.235f / diff2.magnitude);
                }
            }

            // めり込みを防ぐ（基本的に地面より下にはならないようにする）
            for (int i = 1; i < m_KusariUnit.Count - 1; ++i )
            {
                // Only interior points are clamped; the pinned ends follow the joints even below y
                // 0.
                if (work[i].m_position.y < 0f)
                {
                    work[i].m_position.y = 0f;
                }
            }

            // Spacing measured along the whole chain, shared out over unitCount-1 gaps plus the
            // exception slots.
            int unitCount = m_KusariUnit.Count;
            // Total length of the polyline through all points after the passes above.
            float baseLength = 0f;
            for (int i = 0; i < unitCount - 1; ++i)
            {
                baseLength += (work[i + 1].m_position - work[i].m_position).magnitude;
            }
            float interval = baseLength / (unitCount-1 + m_jointExceptionNumber.Length);

            // With 10 units half is 5: the loop sets indices 6 to 9 from their inner neighbours
            // and 4 down to 1, each placed interval, or twice that, along its current direction.
            int half = unitCount / 2;
            // 中央から両端に向かって、間隔を揃えて向きを補正する
            for (int i = 0; i < half - 1; ++i)
            {
                work[half+i+1].m_position = calculatePos(half + i + 1, work[half + i + 1].m_position, work[half + i].m_position, interval);
                work[half-i-1].m_position = calculatePos(half - i - 1, work[half - i - 1].m_position, work[half - i].m_position, interval);
            }

            // Smooths the y of the two middle points with their neighbours; it reads index half +
            // 2, so the chain needs at least that many units.
            work[half].m_position.y = (work[half + 1].m_position.y + work[half - 1].m_position.y) * 0.5f;
            work[half + 1].m_position.y = (work[half + 2].m_position.y + work[half].m_position.y) * 0.5f;

            // Runs on every point, pinned ends included, after respacing, so collision has the
            // last say on position.
            foreach (var p in work)
            {
                updateCollision(p);
            }

            // 最後に演算した値を制御点とgameObjectに入れる
            for (int i = 0; i < m_KusariUnit.Count; ++i)
            {
                m_ControlPoint[i].m_velocity = work[i].m_velocity;
                m_ControlPoint[i].m_position = work[i].m_position;

                m_KusariUnit[i].transform.position = work[i].m_position;
            }
        }

        /// <summary>
        /// Returns a point dist away from beforePos, or 2·dist for indices in
        /// m_jointExceptionNumber, in the direction of currentPos. If the two positions coincide,
        /// normalized is zero and the result is beforePos.
        /// </summary>
        private UnityEngine.Vector3 calculatePos(int targetNum, UnityEngine.Vector3 currentPos, UnityEngine.Vector3 beforePos, float dist)
        {
            for (int i = 0; i < m_jointExceptionNumber.Length; ++i)
            {
                if (targetNum == m_jointExceptionNumber[i])
                {
                    return (beforePos + 2f * dist * (currentPos - beforePos).normalized);
                }
            }
            return (beforePos + dist * (currentPos - beforePos).normalized);
        }

        /// <summary>
        /// Pushes the point onto the surface of each sphere it is inside, using 0.3 plus the
        /// collider's scaled radius. Spheres are handled in list order, so a later push can move
        /// the point back into an earlier sphere.
        /// </summary>
        private void updateCollision(cControlPoint point, List<cMbActorKusariCollider> colliders)
        {
            float pointRadius = 0.3f;

            foreach (cMbActorKusariCollider sphere in colliders)
            {
                float coliderRadius = pointRadius + sphere.Radius;


                UnityEngine.Vector3 diff = point.m_position - sphere.Position;

                if (diff.magnitude > coliderRadius)
                {
                    // 範囲外
                    continue;
                }

                // ポイントをめり込まないように位置を調整
                point.m_position = sphere.Position + diff.normalized * coliderRadius;
            }
        }

        /// <summary>
        /// Checks the colliders of both bound joints, root first.
        /// </summary>
        private void updateCollision(cControlPoint point)
        {
            for (int i = 0; i < m_joint.Length; ++i)
            {
                updateCollision(point, m_joint[i].Collider);
            }
        }
        
        #endregion
    }
}
