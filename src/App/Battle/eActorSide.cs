/*
 * Samurai and Rival alias Player (0) and Enemy (1), so Max stays 2.
 */
using UnityEngine;

namespace Samurai.App.Battle
{
    public enum eActorSide
    {
        Player,
        Enemy,
        Samurai = Player,
        Rival = Enemy,

        Max,
    }
}
