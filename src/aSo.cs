/*
 * Abstract serializable base class for ScriptableObject assets; it declares no members of its own.
 */
using UnityEngine;

namespace Samurai
{
    [System.SerializableAttribute]
    public abstract class aSo : ScriptableObject
    {
    }

}
