/*
 * Tints the UISprite on this object with the color stored for the current type index; children are
 * updated first through the base call.
 */
using UnityEngine;
using Samurai.App;

namespace Samurai.UI
{
    //=================================================
    // 内容　：UIの表示物の色を変更する
    //=================================================
    [AddComponentMenu( "Samurai/UI/LayoutCtlr_SpriteColor" )]
    public class cMbUILayoutController_SpriteColor : cMbUILayoutControllerBase {
        //----- field -----
        [SerializeField]
        private Color[] m_Colors = new Color[] { Color.white, Color.white };

        private UISprite m_Target = null;
        private bool m_IsInitialized = false;

        //----- method -----
        public override void Awake()
        {
            base.Awake();
            // base.Awake can already call OnTypeChange when the auto-update timing is Awake. For
            // that reason initialize is also called from OnTypeChange, and the flag keeps the
            // sprite lookup to a single time.
            initialize();
        }

        private void initialize()
        {
            if( !m_IsInitialized ) {
                m_Target = GetComponent<UISprite>();

                m_IsInitialized = true;
            }
        }

        //------------------------------------------------------
        // 表示更新
        //------------------------------------------------------
        [ContextMenu( "更新" )]
        public override void OnTypeChange() {
            base.OnTypeChange();
            initialize();

            // Without a UISprite, or with an index outside the color array, nothing changes.
            if( m_Target != null && 0 <= m_CurrentType && m_CurrentType < m_Colors.Length ) {
                m_Target.color = m_Colors[ m_CurrentType ];
            }
        }


    }
}
