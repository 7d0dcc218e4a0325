/*
 * This uses the same four names in the same order as eSwipeDirection, yet converting between them
 * still needs a cast.
 */
using UnityEngine;

namespace Samurai
{
    public enum eUIInOutAnimType
    {
        Left,
        Right,
        Up,
        Down,
    }
}
