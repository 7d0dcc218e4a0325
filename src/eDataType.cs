/*
 * The three data kinds are 0 to 2, and AssetBundle is the default.
 */
using UnityEngine;

namespace Samurai
{
    public enum eDataType
    {
        AssetBundle,
        Cpk,
        Movie,
    }
}
