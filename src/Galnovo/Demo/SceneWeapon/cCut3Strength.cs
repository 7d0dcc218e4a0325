/*
 * Relays this cut's level-up objects and sound cue names to the shared root script, which shows
 * the level-up display and new status and plays the level-up sound effect.
 */
using UnityEngine;

namespace Galnovo.Demo.SceneWeapon
{
	public class cCut3Strength : cCutAnimation
	{
		/// <summary> LevelUp表示処理 </summary>
		[SerializeField]
		GameObject m_LevelUpTop;
		[SerializeField]
		GameObject m_LevelUpBottom;
		/// <summary> SE「ステータス増加」 </summary>
		[SerializeField]
		string[] m_SoundCueList;

		private void ShowLevelUp()
		{
			this.RootScript.ShowLevelUp(this.m_LevelUpTop, this.m_LevelUpBottom);
		}

		private void ShowNewStatus()
		{
			this.RootScript.ShowNewStatus();
		}

		private void PlaySeLevelUp()
		{
			this.RootScript.PlaySoundEffectLevelUp(this.m_SoundCueList);
		}
	}
}
