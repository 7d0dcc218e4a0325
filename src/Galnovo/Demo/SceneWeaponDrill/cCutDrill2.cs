/*
 * A cut script with no members beyond the shared forwarding base.
 */
using Samurai;
using UnityEngine;
using Samurai.App.Demo;

namespace Galnovo.Demo.SceneWeaponDrill
{
	public class cCutDrill2 : cCutAnimation
	{

	}
}
