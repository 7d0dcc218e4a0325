/*
 * Draws a row of page-indicator dots, one sprite per page, where the current page's dot uses the
 * active sprite name. SetPage updates the current page and, optionally, the page count, and
 * redraws only when either one changed. Drawing clones the first sprite whenever more dots are
 * needed than exist, hides dots past the page count, and then asks the UIGrid to lay them out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Samurai.App.UICommon
{
    [AddComponentMenu("Samurai/UI/UIPageDot")]
    public class cMbUICommonPageDot : MonoBehaviour
    {
        private const string ActiveSpriteName = "page_control02";
        private const string DefaultSpriteName = "page_control01";

        [SerializeField]
        private UIGrid m_Grid;
        [SerializeField]
        private List<UISprite> m_Sprite     = new List<UISprite>(){ null,null,null, };
        [SerializeField]
        private int m_Max = 3;
        private int m_Current = 0;

        public int Current { get { return m_Current; } }
        public int Max { get { return m_Max; } }

        public void SetPage( int page, int max = -1 )
        {
            // Redraw flag. A negative max keeps the current page count, so SetPage(1) only moves
            // the highlight.
            bool flg = ( m_Current != page );
            m_Current = page;
            if( max >= 0  )
            {
                if( m_Max != max )
                {
                    m_Max = max;
                    flg = true;
                }
            }

            if( flg == true )
            {
                this.apply();
            }
        }

        [ContextMenu("表示に反映")]
        private void apply()
        {
            // Runs over the larger of the page count and the sprite list, so surplus dots are
            // visited and hidden. For example, Max 5 with 3 sprites clones two more, and Max 2
            // with 3 sprites hides the third.
            for( int i = 0; i < m_Max || i < m_Sprite.Count; i++ )
            {
                if( m_Sprite.Count <= i )
                {
                    // The first sprite is the template. Each clone goes under the template's
                    // parent with an identity local transform, and the grid positions it
                    // afterwards.
                    var prefab = m_Sprite[0];
                    if( prefab == null )
                        continue;

                    var sprite = GameObject.Instantiate( prefab );
                    var transform = sprite.cachedTransform;
                    transform.parent = prefab.cachedTransform.parent;
                    transform.localScale = Vector3.one;
                    transform.localPosition = Vector3.zero;
                    transform.localRotation = Quaternion.identity;
                    m_Sprite.Add( sprite );
                }

                var ui = m_Sprite[i];

                if( ui == null )
                    continue;

                if( i < m_Max  )
                {
                    // Page indices are zero-based, so a current page outside 0 to Max-1 leaves
                    // every shown dot with the default sprite.
                    ui.spriteName = ( i != m_Current ) ? DefaultSpriteName : ActiveSpriteName;
                    CSTransform.SetSafeActive( ui.cachedGameObject, true );
                }
                else
                {
                    CSTransform.SetSafeActive( ui.cachedGameObject, false );
                }
            }

            this.reposition();
        }

        void Start()
        {
            this.apply();
        }

        void OnEnable()
        {
            // Lays the dots out again on enable, because an apply made while inactive may only
            // have queued the layout.
            this.reposition();
        }

        /// <summary>
        /// An inactive grid cannot lay out now, so repositionNow defers the layout until the grid
        /// runs again.
        /// </summary>
        void reposition()
        {
            if( m_Grid != null )
            {
                if( this.m_Grid.gameObject.activeSelf )
                {
                    this.m_Grid.Reposition();
                }
                else
                {
                    this.m_Grid.repositionNow = true;
                }
            }
        }
    }
}
