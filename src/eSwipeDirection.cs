/*
 * The four directions are 0 to 3, and Left is the default value.
 */
using UnityEngine;

namespace Samurai
{
    public enum eSwipeDirection
    {
        Left,
        Right,
        Up,
        Down,
    }
}
