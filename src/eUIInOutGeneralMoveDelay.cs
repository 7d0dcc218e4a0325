/*
 * Single is 0, and Order1 to Order6 are 1 to 6, so OrderN equals N.
 */
using UnityEngine;

namespace Samurai
{
    public enum eUIInOutGeneralMoveDelay
    {
        Single,
        Order1,
        Order2,
        Order3,
        Order4,
        Order5,
        Order6,
    }
}
