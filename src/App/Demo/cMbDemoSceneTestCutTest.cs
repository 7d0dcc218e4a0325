/*
 * A demo scene that starts on a black screen, fades in and plays two voice lines separated by a
 * short frame-counted pause. Exec then waits for the main camera's animator to reach its Stop
 * state. Load sets the black screen so that Exec's fade-in starts from it.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Samurai;

namespace Samurai.App.Demo
{
    public class cMbDemoSceneTestCutTest : aMbDemoScene
    {
        // ------------------------------

        public override IEnumerator Load( aSceneController sceneController )
        {
            sceneController.GenericUI.FadeBlackOut();
            yield return null;
        }

        public override IEnumerator Exec( aSceneController sceneController )
        {
            sceneController.GenericUI.FadeIn();
            // Waits until the fade-in has completed before the timed part begins.
            while( sceneController.GenericUI.IsFadePlaying )
            {
                yield return null;
            }

            yield return new WaitForSeconds( 1.8f );
            PlayVoice( "BattleKunoichi001", "voice_battle_kunoichi_001" );

            // 適当にポーズ.
            Time.Pause = true;
            {
                // Adds one thirtieth per frame, so the pause lasts about 30 frames regardless of
                // how much real time passes.
                float counter = 0.0f;
                while( true ) {
                    counter += 0.033333333f; // 1f.
                    if( counter >= 1.0f ) {
                        break;
                    }
                    yield return null;
                }
            }
            Time.Pause = false;

            PlayVoice( "BattleKunoichi001", "voice_battle_kunoichi_002" );

            // 終了待機.
            Animator anim = GetAnimator( "MainCamera" );
            AnimatorStateInfo animState = anim.GetCurrentAnimatorStateInfo( 0 );
            // The state is re-read after every yield. Exec returns only once the camera's base
            // layer is in the state named "Base Layer.Stop".
            while( !animState.IsName( "Base Layer.Stop" ) )
            {
                yield return null;
                animState = anim.GetCurrentAnimatorStateInfo( 0 );
            }
            Debug.Log( "Demo finish." );
        }

        public override IEnumerator End( aSceneController sceneController )
        {
            yield return null;
        }
    }
}
