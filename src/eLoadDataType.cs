/*
 * The seven load data kinds are 0 to 6, and None is the default.
 */
using UnityEngine;

namespace Samurai
{
    public enum eLoadDataType
    {
        None,
        NoneAssetBundle,
        NoneCompress,
        Objects,
        TextAssets,
        Text,
        Manifest,
    }
}
