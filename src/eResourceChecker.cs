/*
 * The three checker kinds are 0 to 2, and SoResource is the default.
 */
using UnityEngine;

namespace Samurai
{
    public enum eResourceChecker
    {
        SoResource,
        UIAtlas,
        Loader,
    }
}
