/*
 * Normal is declared after Max, so it aliases None (0) without moving Max off 4.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    /// <summary>
    /// 連携の種類
    /// </summary>
    public enum eAttackSeriesType
    {
        None = 0,
        Loose,
        Focus,
        Series,

        Max,

        Normal = None,
    }
}
