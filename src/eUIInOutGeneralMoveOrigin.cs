/*
 * The eight origins are 0 to 7, with the four edges first and then the four corners.
 */
using UnityEngine;

namespace Samurai
{
    public enum eUIInOutGeneralMoveOrigin
    {
        Top,
        Left,
        Right,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
    }
}
