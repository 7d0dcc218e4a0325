/*
 * Third evolution cut. It holds the new-badge sprite and asks the root script to show or hide it.
 */
using UnityEngine;
using Galnovo.Demo.Common;
using Samurai;
using Samurai.App.Common;
using Samurai.App.Demo;

namespace Galnovo.Demo.SceneWeaponEvolution
{
    public class cCutEvolution3 : cCutAnimation
    {
        [SerializeField]
        private UISprite m_NewIcon;

        private void showNewIcon()
        {
            RootScript.ShowNewIcon(m_NewIcon);
        }
    }
}
