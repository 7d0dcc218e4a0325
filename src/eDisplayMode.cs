/*
 * Portrait is 0, so it is the default value, and Landscape is 1.
 */
using UnityEngine;

namespace Samurai
{
    public enum eDisplayMode
    {
        Portrait,
        Landscape,
    }
}
