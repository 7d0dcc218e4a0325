/*
 * None is 0, Physical 1 and Magic 2, so Max is 3.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    public enum eAttackType
    {
        None = 0,
        Physical, // 物理攻撃
        Magic, // 魔法攻撃

        Max,
    }
}
