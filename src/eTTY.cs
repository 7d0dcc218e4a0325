/*
 * The seventeen categories are numbered 0 to 16 in declaration order, from System to BattleStatus.
 */
using UnityEngine;

namespace Samurai
{
    public enum eTTY
    {
        System,
        Resource,
        Network,
        Sound,
        Battle,
        Field,
        Home,
        Common,
        Title,
        Demo2D,
        Demo,
        PvP,
        BattleDemo,
        UI,
        MemoryUsedCheck,
        CriticalSection,
        BattleStatus,
    }
}
