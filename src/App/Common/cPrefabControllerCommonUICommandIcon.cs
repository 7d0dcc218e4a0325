/*
 * Command icon that adds only a constructor to the hex icon it extends.
 */
using UnityEngine;
using Samurai.UI;
using Samurai;

namespace Samurai.App.Common {
public class cPrefabControllerCommonUICommandIcon : cPrefabControllerCommonUIHexIcon {

    public cPrefabControllerCommonUICommandIcon (aSceneController parentScene) : base(parentScene) {}
}
}
