/*
 * Read-only contract exposing three path strings and one unsigned priority.
 */
using UnityEngine;

namespace Samurai
{
    public interface iKunoichiSkin
    {
        string ActorPath { get; }
        string Actor2DPath { get; }
        string Actor2DPursuitPath { get; }

        uint Priority { get; }
    }
}
