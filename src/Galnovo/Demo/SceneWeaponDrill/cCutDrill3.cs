/*
 * Holds a sprite and passes it to the root script's ShowNewIcon.
 */
using Samurai;
using UnityEngine;

namespace Galnovo.Demo.SceneWeaponDrill
{
	public class cCutDrill3 : cCutAnimation
	{
		[SerializeField]
		private UISprite m_NewIcon;
		
		private void showNewIcon()
		{
			RootScript.ShowNewIcon(m_NewIcon);
		}
		
	}
}
