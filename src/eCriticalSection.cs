/*
 * The four section kinds are 0 to 3, and AssetBundleRequest is the default.
 */
using UnityEngine;

namespace Samurai
{
    public enum eCriticalSection
    {
        AssetBundleRequest,
        SceneChange,
        UnloadUnusedAssets,
        SoundInitialize,
    }
}
