/*
 * Base for the cut components: keeps the serialized root script, exposed to subclasses as
 * RootScript, and forwards sound effect, voice and state-end requests straight to it, so
 * m_RootScript must be assigned before any of these run.
 */
using UnityEngine;
using Samurai.App.Demo;

namespace Galnovo.Demo.SceneWeapon
{
	public class cCutAnimation : Samurai.aMb
	{
		[SerializeField]
		cMbDemoSceneweaponCutweapon_strength m_RootScript;

		public cMbDemoSceneweaponCutweapon_strength RootScript { get { return this.m_RootScript; } }


		/// <summary> MONOEventデリゲートTypeOneからのSE再生に使用 </summary>
		private void PlaySE(string name)
		{
			this.m_RootScript.PlaySoundEffect(name);
		}

		/// <summary> MONOEventデリゲートTypeOneからのVoice再生に使用 </summary>
		private void PlayVoice(string name)
		{
			this.m_RootScript.PlaySoundVoice(name);
		}

		/// <summary> MONOEventデリゲートTypeOneからの各ステート終了に使用 </summary>
		private void StateEnd()
		{
			this.m_RootScript.StateEnd();
		}
	}
}
