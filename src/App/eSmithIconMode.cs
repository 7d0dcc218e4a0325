/*
 * The five icon modes are numbered 0 to 4, and Empty is 3.
 */
using UnityEngine;

namespace Samurai.App
{
    public enum eSmithIconMode
    {
        StreBase ,
        StreMaterial, 
        EvolBase ,
        Empty,
        other ,

    }
}
