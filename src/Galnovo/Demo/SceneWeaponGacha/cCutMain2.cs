/*
 * A second-cut component holding inspector-set object arrays and name arrays. Each switch method
 * passes one array to the matching Cut2 method on RootScript. Every switch except SwitchSEChanceUp
 * prints a log line first. The stone array is passed by both the start switch and the chance-up
 * switch. The Disable methods deactivate every object in a single array.
 */
using UnityEngine;
using Samurai;

namespace Galnovo.Demo.SceneWeaponGacha
{
    public class cCutMain2 : cCutAnimation
    {
        /// <summary>
        /// Shared by Cut2SwitchStartStone, Cut2ChanceUpStone and DisableStone.
        /// </summary>
        [SerializeField]
        private GameObject[] m_StoneVariation;
        [SerializeField]
        private GameObject[] m_EffectStoneVariation;
        [SerializeField]
        private GameObject[] m_ProcessExpectantVariation;
        [SerializeField]
        private GameObject[] m_EffectSmokeVariation;
        [SerializeField]
        private GameObject[] m_OnimusumeVariation;
        /// <summary>
        /// The three string arrays hold names passed to the root script's sound-effect and voice
        /// switch methods, not scene objects.
        /// </summary>
        [SerializeField]
        private string[] m_ProcessExpectantSE;
        [SerializeField]
        private string[] m_ChanceUpSE;
        [SerializeField]
        private string[] m_ProcessOnimusumeVoice;

       /************************************************************************/

        private void Cut2SwitchStartStone()
        {
            aMb.printf( "【開始時鉱石変え制御】差分4つ" );
            RootScript.Cut2SwitchAnimationByReality( m_StoneVariation );
        }

        private void Cut2SwitchStartEffect()
        {
            aMb.printf( "【「開始時」レアリティごとのエフェクト差分制御】差分4つ" );
            RootScript.Cut2SwitchAnimationByReality( m_EffectStoneVariation );

        }

        private void Cut2SwitchProcessExpectant()
        {
            aMb.printf( "【行程期待度差分制御】差分3つ" );
            RootScript.Cut2SwitchProcessExpectant( m_ProcessExpectantVariation );
        }

        private void SwitchSEProcessExpextant()
        {
            aMb.printf( "期待度行程SE分岐" );
            RootScript.Cut2SwitchSEProcessExpextant( m_ProcessExpectantSE );

        }

        /// <summary>
        /// The smoke effects and the stones go through the same chance-up method on the root
        /// script, differing only in the array passed.
        /// </summary>
        private void Cut2ChanceUpEffect()
        {
            aMb.printf( "【鉱石チャンスアップエフェクト変化制御】差分4つ" );
            RootScript.Cut2SwitcAnimationByChanceUp( m_EffectSmokeVariation );
        }

        private void Cut2ChanceUpStone()
        {
            aMb.printf( "【チャンスアップ時鉱石変え制御】差分4つ" );
            RootScript.Cut2SwitcAnimationByChanceUp( m_StoneVariation );
        }

        /// <summary>
        /// Unlike the other switches, this one prints no log line before forwarding.
        /// </summary>
        private void SwitchSEChanceUp()
        {
            RootScript.Cut2SwitchSEChanceUp( m_ChanceUpSE );
        }

        private void Cut2SwitchOnimusume()
        {
            aMb.printf( "【鬼娘期待度効果差分】差分４つ" );
            RootScript.Cut2SwitchOnimusume( m_OnimusumeVariation );
        }

        private void Cut2SwitchOnimusumeVoice()
        {
            aMb.printf( "【鬼娘期待度ボイス差分】差分４つ" );
            RootScript.Cut2SwitchOnimusumeVoice( m_ProcessOnimusumeVoice );
        }

        private void DisableStone()
        {
            // Each element is deactivated directly, so every slot of the array must be assigned;
            // an unassigned element would throw here.
            foreach( var i in m_StoneVariation ) {
                i.SetActive(false);
            }
        }

        private void DisableEffectStone()
        {
            foreach( var i in m_EffectStoneVariation ) {
                i.SetActive(false);
            }
        }
        
        private void DisableEffectSmoke()
        {
            foreach( var i in m_EffectSmokeVariation ) {
                i.SetActive(false);
            }
        }

        private void DisableProcessExpectant()
        {
            foreach( var i in m_ProcessExpectantVariation ) {
                i.SetActive(false);
            }
        }
        
        private void DisableOnimusume()
        {
            foreach( var i in m_OnimusumeVariation ) {
                i.SetActive(false);
            }
        }
    }
}
