/*
 * Asset holding a serialized list of Unity objects; the setter replaces the list reference itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai
{
    public class cSoSubAssetBundleList : aSo
    {
        [SerializeField]
        private List<UnityEngine.Object> m_AssetList;
        public List<UnityEngine.Object> AssetList { get{ return m_AssetList; } set{ m_AssetList = value; } }
    }
}
