/*
 * The single method hands an implementer another instance of the same interface.
 */
using UnityEngine;

namespace Samurai
{
    public interface iInstantiateAfterParamaterCopy
    {
        void ReattachFromBaseComponent(iInstantiateAfterParamaterCopy baseComponent);
    }
}
