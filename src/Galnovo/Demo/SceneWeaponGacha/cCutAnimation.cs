/*
 * The base for the cut components. It forwards sound-effect, voice, state-end and stop requests to
 * the cMbDemoSceneWeaponGachaCutMain assigned in the inspector, and exposes that script to
 * subclasses as RootScript.
 */
using UnityEngine;
using Samurai;
using Samurai.App.Demo;
using Galnovo.Demo.Common;

namespace Galnovo.Demo.SceneWeaponGacha
{
    public class cCutAnimation : aMb
    {
        /// <summary>
        /// Must be assigned in the inspector, because every forwarding method dereferences it
        /// without a check.
        /// </summary>
        [SerializeField]
        private cMbDemoSceneWeaponGachaCutMain m_RootScript;

        /************************************************************************/
        // external property.
        /************************************************************************/

        public cMbDemoSceneWeaponGachaCutMain RootScript { get { return m_RootScript; } }

        private void PlaySE( string name )
        {
            m_RootScript.PlaySoundEffect( name );
        }

        private void PlayVoice( string name )
        {
            m_RootScript.PlaySoundVoice( name );
        }

        private void StateEnd()
        {
            m_RootScript.StateEnd();
        }

        private void Stop()
        {
            m_RootScript.Stop();
        }
    }
}
