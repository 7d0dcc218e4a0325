/*
 * The fourteen load kinds take implicit values 0 to 13, with DlcManifest at 0 and WebBlob at 13.
 * Inserting one renumbers every later kind.
 */
using UnityEngine;

namespace Samurai
{
    public enum eLoadType
    {
        DlcManifest,
        DlcManifestCommon,
        Manifest,
        SingleObject,
        SingleGameObject,
        TextAsset,
        TextAssetAll,
        MultiObjectNoLoadAsset,
        Dependencies,
        Cpk,
        Movie,
        Archive,
        Catch,
        WebBlob,
    }
}
