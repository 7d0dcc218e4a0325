/*
 * Loads and plays 2D demos, with an optional debug prefab for picking which demo to run. Load
 * shows tips and download UI on the first sequence, creates the debug prefab only when arriving
 * from CommonMain or with no previous scene, predownloads quest demo data, then creates the 2D
 * demo prefab. Exec waits for both prefabs to initialize, then loops: the debug prefab supplies an
 * ID, and the demo is loaded and executed with it. Afterwards the scene returns to TestDemoViewer
 * or CommonMain, unless changeQuestSequence has already taken over.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;

namespace Samurai.App.Common {

//=================================================================================
//
//	2Dデモ専用のScene処理
//
//=================================================================================
public class cSceneControllerCommonDemo2DMain : aSceneController
{
	#region コンストラクタ / デストラクタ
	public cSceneControllerCommonDemo2DMain(){
	}
	#endregion

	#region イベント処理（from MonoBehaviour）
	public override void Awake(){
		base.Awake();
	}

	public override void Update(){
		// The base update runs only once ExecWait is true.
		if(!this.ExecWait){
			return;
		}
		base.Update();
	}
	#endregion

	#region SceneUpdateステート処理（純粋仮想関数の実装）
	public override IEnumerator Load(){
		// The flag is stored as text, so only the exact string "True" turns on the download UI and
		// the predownload.
		bool firstSequence = (SceneManager.GetValue("firstSequence", false) == "True");
		if(firstSequence == true){
			GenericUI.ShowTips(true);
			GenericUI.ShowDownload(true, 0.1f, true, 0f);
		}

		while( !this.LoadWait ){
			yield return null;
		}

		// With any other previous scene m_Debug stays null, and Exec plays a single demo.
		if((SceneManager.PreviousSceneName == "CommonMain")||(SceneManager.PreviousSceneName == null)){
			m_Debug = new cPrefabControllerCommonDemo2DDebug(this);
			yield return cGameManager.StartCoroutine( m_Debug.Create() );
		}

		if(firstSequence == true){
			cGameParamManager pm = GameManager.ParamManager;
			yield return cGameManager.StartCoroutine(pm.predownloadQuestDemo());
		}

		m_Demo2D = new cPrefabControllerCommonDemo2D(this,true,true);
		yield return cGameManager.StartCoroutine( m_Demo2D.Create() );
	
		if(firstSequence == true){
			GenericUI.ShowTips(false);
			GenericUI.ShowDownload(false, 1f, true, 0.99f);
		}


		this.LoadEnd();
	}

	public override IEnumerator Exec(){

		while( !this.ExecWait ){
			yield return null;
		}

		if( m_Debug != null ){
			while( !m_Debug.IsInitialize ){
				yield return null;
			}
		}
		while( !m_Demo2D.IsInitialize ){
			yield return null;
		}

		while(this.IsFirstShowWait() == true){
			yield return null;
		}

		// Without the debug prefab, the scene argument alone decides which demo plays.
		int id = SceneManager.Argument;

		while( !this.IsDestroy ){
			if( m_Debug != null ){
				yield return cGameManager.StartCoroutine(m_Debug.Execute());
				// Each pass replaces id with the debug prefab's input; a negative value ends the
				// loop before any demo loads.
				id = m_Debug.InputID;
			}

			if( id < 0 ){
				break;
			}

			// Load must finish before Execute, since Execute runs the demo for this id.
			yield return cGameManager.StartCoroutine(m_Demo2D.Load(id));
			yield return cGameManager.StartCoroutine(m_Demo2D.Execute());

			// Without the debug prefab the loop body runs exactly once.
			if( m_Debug == null ){
				break;
			}
		}

		while(this.IsLastHideWait() == true){
			yield return null;
		}
		if(GameManager.ParamManager.changeQuestSequence()==true) { yield break;}// 特定のシーンを要求されたら終了

		if(SceneManager.PreviousSceneName == "TestDemoViewer"){
			SceneManager.NextScene("TestDemoViewer");
		} else {

			string nextScene = "CommonMain";

			SceneManager.NextScene(nextScene);
		}
	}
	#endregion

	#region 定数
	#endregion

	#region 変数
	private cPrefabControllerCommonDemo2D		m_Demo2D	= null;		// プレハブUIのアタッチ先とする
	private cPrefabControllerCommonDemo2DDebug	m_Debug		= null;		// プレハブUIのアタッチ先とする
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
