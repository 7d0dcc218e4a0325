/*
 * Subclasses CriAtomSource only to expose its inherited player field as the public Player
 * property.
 */
using UnityEngine;

namespace Samurai.Sound
{
    //  CriAtomSourceの拡張クラス
    public class CriAtomSourceExtra : CriAtomSource
    {
        public CriAtomSourceExtra( ) : base()
        {
        }

        public CriAtomExPlayer Player { get { return this.player; } }
    }
}
