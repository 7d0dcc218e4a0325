/*
 * A first-cut component that logs a message and then hands either its stone or its effect
 * variation objects to RootScript's Cut1SwitchAnimationByReality.
 */
using UnityEngine;
using Samurai;

namespace Galnovo.Demo.SceneWeaponGacha
{
    public class cCutMain1 : cCutAnimation
    {
        /// <summary>
        /// Each array is passed whole, so the order set in the inspector is the order the root
        /// script receives.
        /// </summary>
        [SerializeField]
        private GameObject[] m_StoneVariation;
        [SerializeField]
        private GameObject[] m_EffectVariation;

        /************************************************************************/

        private void Cut1SwitchStoneReality()
        {
            aMb.printf( "【レアリティ石差分】, レア１、レア２、レア３、レア４" );
            RootScript.Cut1SwitchAnimationByReality( m_StoneVariation );
                
        }

        private void Cut1SwitchEffectReality()
        {
            aMb.printf( "【レアリティエフェクト差分】, レア１、レア２、レア３、レア４" );
            RootScript.Cut1SwitchAnimationByReality( m_EffectVariation );
        }
    }
}
