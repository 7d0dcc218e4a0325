/*
 * Demo scene whose Load, Exec and End each yield once and return, so it performs no loading,
 * playback or cleanup of its own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Galnovo.Demo.StringExtensions;
using Galnovo.Demo.Atlas;
using Samurai.App.Common;

namespace Samurai.App.Demo
{
public class cMbDemoSceneGalnovoDemo2DCharaText20160202CutMain : aMbDemoScene
{
	// 通常ロード
	public override IEnumerator Load(aSceneController sceneController)
	{
		yield return null;
	}
	
	// 演出開始
	public override IEnumerator Exec(aSceneController sceneController)
	{
		yield return null;
	}

	// 演出終了
	public override IEnumerator End(aSceneController sceneController)
	{
		yield return null;
	}
}
}
