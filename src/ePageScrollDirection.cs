/*
 * Two scroll directions, with TopToBottom = 0 as the default.
 */
using UnityEngine;

namespace Samurai
{
    namespace UI
    {
        // ページスクロールの方向
        [AddComponentMenu("Samurai/UI/PageScroll")]
        public enum ePageScrollDirection
        {
            TopToBottom,
            LeftToRight,
        }
    }
}
