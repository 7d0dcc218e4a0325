/*
 * The three lookup modes are 0 to 2, and AssetBundleName is the default.
 */
using UnityEngine;

namespace Samurai.App
{
    public enum eDLCManifestGetMode
    {
        AssetBundleName,
        PrefabName,
        DirectoryName,
    }
}
