/*
 * Base for the evolution cut components. It holds the evolution scene's root script and forwards
 * sound, voice and state-end requests to it. The forwarders are private, so outside this class
 * they are reached by name, as Unity animation events do.
 */
using System;
using UnityEngine;
using Galnovo.Demo.Common;
using Samurai;
using Samurai.App.Common;
using Samurai.App.Demo;

namespace Galnovo.Demo.SceneWeaponEvolution
{
    public class cCutAnimation : aMb
    {
        [SerializeField]
        private cMbDemoSceneweapon_evolutionCutweapon_evolution m_RootScript;

        public cMbDemoSceneweapon_evolutionCutweapon_evolution RootScript
        {
            get { return m_RootScript; }
        }

        private void PlaySE(String name)
        {
            m_RootScript.PlaySoundEffect(name);
        }

        private void PlayVoice(String name)
        {
            m_RootScript.PlaySoundVoice(name);
        }

        private void StateEnd()
        {
            m_RootScript.StateEnd();
        }
    }
}
