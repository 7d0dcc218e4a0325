/*
 * Moves this object to the local position stored for the current type index.
 */
using UnityEngine;
using Samurai.App;

namespace Samurai.UI
{
    //=================================================
    // 内容　：UIの表示物を動かす
    //=================================================
    [AddComponentMenu("Samurai/UI/LayoutCtlr_Move")]
    public class cMbUILayoutController_Move : cMbUILayoutControllerBase
    {
        //----- field -----
        [SerializeField]
        private Vector3[] m_Positions = new Vector3[] { Vector3.zero };

        //----- method -----
		public override void Awake()
		{
            base.Awake();
		}

        //------------------------------------------------------
        // 表示更新
        //------------------------------------------------------
        [ContextMenu("更新")]
        public override void OnTypeChange() {
            base.OnTypeChange();

            // Children update first through the base call. An index with no stored position leaves
            // the object where it is; the default array holds one entry, the origin, for type 0.
            if( 0 <= m_CurrentType && m_CurrentType < m_Positions.Length ) {
                this.transform.localPosition = m_Positions[m_CurrentType];
            }
        }
    }
}
