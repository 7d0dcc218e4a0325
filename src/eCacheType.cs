/*
 * None is last, with the value 4, so default(eCacheType) is UnityCache.
 */
using UnityEngine;

namespace Samurai
{
    public enum eCacheType
    {
        UnityCache,
        Cache,
        Documents,
        OnMemory,
        None,
    }
}
