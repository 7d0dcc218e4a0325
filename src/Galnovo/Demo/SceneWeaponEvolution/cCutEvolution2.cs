/*
 * Second evolution cut, with only the forwarding behaviour of its base.
 */
using Galnovo.Demo.Common;
using Samurai;
using Samurai.App.Common;
using Samurai.App.Demo;

namespace Galnovo.Demo.SceneWeaponEvolution
{
    public class cCutEvolution2 : cCutAnimation
    {
    }
}
