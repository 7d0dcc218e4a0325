/*
 * Holds one public static string that is exposed as the application version.
 */
using UnityEngine;

namespace Samurai
{
    public static class cRevision 
    {
        public static string AppVersion = "dfe31295ecebbf67591cb1b851d343c0e048daa5";
    }
}
