/*
 * These are explicit Unity layer indices listed out of numeric order: UI_Over is 9 despite its
 * place. As a mask bit each is 1 << value, so UI_Under (15) gives 32768.
 */
using UnityEngine;

namespace Samurai
{
    public enum eLayer
    {
        UI = 5,
        UIEffect3D = 8,
        Action3D = 10,
        Generic = 11,
        GenericUIEffect3D = 12,
        UI_Over = 9,
        Detail3D = 13,
        UIEffect3D_Over = 14,
        UI_Under = 15,
        Action3D2nd = 16,
        NoDisp = 31,
        Default = 0,
        Effect3D = 17,
        UI2 = 18,
        Loading = 19,
        UI7 = 20,
        Movie = 21,
        Fade = 22,
        TutorialBlind = 23,
        NGUICameraDummy = 24,
    }
}
