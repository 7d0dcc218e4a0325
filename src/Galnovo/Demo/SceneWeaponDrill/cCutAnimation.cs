/*
 * Base for per-cut scripts; it forwards sound, voice and state-end requests to the scene script
 * assigned in the inspector.
 */
using Samurai;
using UnityEngine;
using Samurai.App.Demo;

namespace Galnovo.Demo.SceneWeaponDrill
{
	public class cCutAnimation : aMb
	{
		[SerializeField]
		private cMbDemoSceneweapon_drillCutmain m_RootScript;
		
		public cMbDemoSceneweapon_drillCutmain RootScript
		{
			get
			{
				return m_RootScript;
			}
		}
		
		private void PlaySE(string name)
		{
			m_RootScript.PlaySoundEffect(name);
		}
		
		private void PlayVoice(string name)
		{
			m_RootScript.PlaySoundVoice(name);
		}
		
		private void StateEnd()
		{
			m_RootScript.StateEnd();
		}
	}
}
