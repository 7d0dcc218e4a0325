/*
 * The three play modes are 0 to 2, so Normal is the default value.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
    public enum eInterruptBattleDemoPlayMode
    {
        Normal,
        Reverse,
        ChangeOwnerKunoichi,
    }
}
