/*
 * Marks a bone as one end of a chain. It holds a label naming the bone's owner and a type saying
 * whether this is the root or the tip, both set in the inspector and exposed only through getters.
 * cMbActorKusari keeps the joints passed to BindJoint and reads their Collider lists each step to
 * push chain points out of those spheres.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Samurai.App
{
    /// <summary>
    /// アクター要素の鎖の親子の管理（鎖は子として存在する、親はキャラクター側に付ける）
    /// </summary>
    [AddComponentMenu("Samurai/Actor/ActorKusariJoint")]
    public class cMbActorKusariJoint : aMb
    {
        #region Enum

        /// <summary>
        /// どこのボーンに付いているかのラベル
        /// </summary>
        public enum eJointLabel
        {
            None,
            DarkKunoichiSpring,                     // 黒花（春）
            DarkKunoichiSummer,                     // 黒花（夏）
            DarkKunoichiAutumn,                     // 黒花（秋）
            DarkKunoichiWinter,                     // 黒花（冬）
        };

        /// <summary>
        /// 根元か先端か、子は共有なので
        /// </summary>
        public enum eJointType
        {
            Root,                        // 鎖の根元
            Tip                          // 鎖の先端
        };

        #endregion

        #region SerializeField

        [SerializeField]
        private eJointLabel m_JointLabel;

        [SerializeField]
        private eJointType m_JointType;

        #endregion

        #region Properties

        /// <summary>
        /// Starts empty; while it stays empty, chain points are never pushed away from this joint.
        /// </summary>
        private List<cMbActorKusariCollider> m_Collider = new List<cMbActorKusariCollider>();

        #endregion

        #region Getter & Setter

        public eJointLabel JointLabel
        {
            get { return m_JointLabel; }
        }

        public eJointType JointType
        {
            get { return m_JointType; }
        }

        /// <summary>
        /// Returns the same list instance each time, so callers that add to it change this joint's
        /// collision set.
        /// </summary>
        public List<cMbActorKusariCollider> Collider
        {
            get { return m_Collider; }
        }

        #endregion
    }
}
