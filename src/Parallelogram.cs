/*
 * Three two-valued UI enumerations, each defaulting to its first member: Horizontal, RightSlope
 * and Left.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Samurai
{
    namespace UI
    {
        public enum eParallelogramDirection
        {
            Horizontal,
            Vertical,

        }

        public enum eParallelogramSlope
        {
            RightSlope,
            LeftSlope,
        }

        public enum eParallelogramPowerType
        {
            Left,
            Right,
        }
    }
}
