/*
 * Forwards calls to the demo root script set in the inspector: the two coroutines run
 * IsKunoichiSkill and UpdateStatusData through cGameManager and wait for them, and PlaySE and
 * PlaySamuraiVoice pass the cue name on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.Sound;
using Samurai.App.Common;
using Samurai.App.Demo;

public class ComposeUnitCutProcessing : Samurai.aMb
{
	/// <summary>
	/// Every method uses this field, so it must be assigned.
	/// </summary>
	[Tooltip("デモシーン親スクリプト参照")]
	[SerializeField]private Samurai.App.Demo.cMbDemoSceneCompose_unitCutCompose_unit01 demoRootScript;

	IEnumerator IsKunoichiSkill()
	{
		yield return Samurai.App.cGameManager.StartCoroutine( demoRootScript.IsKunoichiSkill() );
	}

	IEnumerator UpdateStatusData()
	{
		yield return Samurai.App.cGameManager.StartCoroutine( demoRootScript.UpdateStatusData() );

	}

	void PlaySE(string queName)
	{
		demoRootScript.PlaySoundEffect(queName);
	}

	void PlaySamuraiVoice(string queName)
	{
		demoRootScript.PlaySamuraiVoice(queName);
	}
	
}
