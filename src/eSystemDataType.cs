/*
 * The three kinds are 0 to 2, and None is the default value.
 */
using UnityEngine;

namespace Samurai
{
    public enum eSystemDataType
    {
        None,
        DlcManifest,
        AssetBundleManifest,
    }
}
