using UnityEngine;

namespace Samurai
{
    /// <summary>
    /// Input behaviour of a button; None is the default value zero.
    /// </summary>
    public enum eBtnInputMode
    {
        None,
        Enable,
        Disable,
        TapDisable,
        HoldOnly,
        Grayout,
        NoInput,
        ButtonScaleOff,
        TapBuzzer,
        TapBuzzer2,
        NoInput2,
    }
}
