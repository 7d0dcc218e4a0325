/*
 * Several names share one value: Idle, NormalIn, Prepare and Normal all equal None (0). A switch
 * cannot label two aliases of the same value.
 */
using UnityEngine;

namespace Samurai
{
    public enum eBtnState
    {
        None,
        Press,
        Hold,
        HoldOn,
        Release,
        HoldRelease,
        Idle = None,
        NormalIn = None,
        Prepare = None,
        Normal = None,
        /// <summary>
        /// Push equals Press (1) and PressLong equals HoldOn (3).
        /// </summary>
        Push = Press,
        PressLong = HoldOn,
    }
}
