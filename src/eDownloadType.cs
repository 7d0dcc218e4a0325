/*
 * The six download kinds are 0 to 5, and None is the default.
 */
using UnityEngine;

namespace Samurai
{
    public enum eDownloadType
    {
        None,
        BeforeTutorial,
        AfterTutorial,
        OpMovie,
        IgnoreDownload,
        TutorialNow,
    }
}
