/*
 * Scene controller with no content: Load ends as soon as LoadWait allows, and Exec, once ExecWait
 * is true and the show and hide waits return false, moves straight to HomeMain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace Samurai.App.Common {
public class cSceneControllerCommonDemoDummy : aSceneController
{
	#region コンストラクタ / デストラクタ
	public cSceneControllerCommonDemoDummy(){
	}
	#endregion

	#region イベント処理（from MonoBehaviour）
	public override void Awake(){
		base.Awake();
	}

	public override void Update(){
		if(!this.ExecWait){
			return;
		}
		base.Update();
	}
	#endregion

	#region SceneUpdateステート処理（純粋仮想関数の実装）
	public override IEnumerator Load(){
		while( !this.LoadWait ){
			yield return null;
		}

		this.LoadEnd();
	}

	public override IEnumerator Exec(){
		while( !this.ExecWait ){
			yield return null;
		}

		while(this.IsFirstShowWait() == true){
			yield return null;
		}

		while(this.IsLastHideWait() == true){
			yield return null;
		}
		// The target is fixed; no scene values or arguments are read here.
		SceneManager.NextScene("HomeMain");
		yield break;

	}
	#endregion

	#region 定数
	#endregion

	#region 変数
	#endregion

	#region プロテクトメンバ関数
	protected override bool IsFirstShowWait(){
		return false;
	}

	protected override bool IsLastHideWait(){
		return false;
	}
	#endregion
}

}
