/*
 * Activates or deactivates this object according to the flag stored for the current type index.
 */
using UnityEngine;
using Samurai.App;

namespace Samurai.UI
{
    //=================================================
    // 内容　：UIの表示物を表示・非表示する
    //=================================================
    [AddComponentMenu("Samurai/UI/LayoutCtlr_ShowHide")]
    public class cMbUILayoutController_ShowHide : cMbUILayoutControllerBase
    {
        //----- field -----
        [SerializeField]
        private bool[] m_ShowFlag = new bool[] { true };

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

            if( 0 <= m_CurrentType && m_CurrentType < m_ShowFlag.Length ) {
                // Once deactivated, the object receives no OnEnable, Start or Update calls, so
                // automatic updates stop until Type is set from outside or the object is
                // reactivated. An out-of-range index changes nothing.
                this.gameObject.SetActive( m_ShowFlag[ m_CurrentType ] );
            }
        }
    }
}
