/*
 * The three settings kinds take implicit values 0 to 2, with Actor first.
 */
using UnityEngine;

namespace Samurai.App
{
    public enum eCommonSettingsType
    {
        Actor,
        Field,
        UI,
    }
}
