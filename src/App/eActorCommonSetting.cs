/*
 * OnlyCommon and OnlyWeapon alias Battle (0) and Field (1), and Max stays 3.
 */
using UnityEngine;

namespace Samurai.App
{
    public enum eActorCommonSetting
    {
        Battle,
        Field,
        Home,

        Max,

        OnlyCommon = Battle,
        OnlyWeapon = Field,
    }
}
