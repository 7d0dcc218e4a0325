/*
 * Tags a cSceneCut with one of four cut names chosen in the inspector and exposes it read-only
 * through CutName.
 */
using UnityEngine;
using Galnovo.Demo.Common;

namespace Galnovo.Demo.SceneWeaponGacha
{
    public class cCut : cSceneCut
    {
        [SerializeField]
        private eCutName m_CutName;

        /************************************************************************/
        // external property.
        /************************************************************************/

        public eCutName CutName { get { return m_CutName; } }

        /// <summary>
        /// Cut2_N is a separate value from Cut2, so code that compares CutName treats them as
        /// distinct cuts.
        /// </summary>
        public enum eCutName
        {
            Cut1,
            Cut2,
            Cut2_N,
            Cut3,
        }
    }
}
