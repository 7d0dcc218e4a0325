/*
 * A demo scene whose Load, Exec and End each yield a single frame and then complete. Running it
 * moves through all three phases with no visible effect.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Samurai;

namespace Samurai.App.Demo
{
    public class cMbDemoSceneTestCutrakuichirakuza : aMbDemoScene
    {
        // ------------------------------

        public override IEnumerator Load( aSceneController sceneController )
        {
            yield return null;
        }

        public override IEnumerator Exec( aSceneController sceneController )
        {
            yield return null;
        }

        public override IEnumerator End( aSceneController sceneController )
        {
            yield return null;
        }
    }
}
