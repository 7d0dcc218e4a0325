/*
 * Plays one demo scene taken from the asset bundle named by the scene value "DemoName", then moves
 * on to the scene named by "NextSceneName". Load freezes time, shows download or loading UI,
 * predownloads quest demo data on the first sequence, instantiates the demo and runs its
 * Initialize and then its Load. Exec runs the demo's Exec, End and Finalize in that order, then
 * passes NextSceneLoadMode and NextSceneArgument on to the next scene. When no demo object was
 * created, Exec skips the demo and only switches scenes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Samurai.App.Common {
public class cSceneControllerCommonDemoMain : aSceneController
{
	#region コンストラクタ / デストラクタ
	public cSceneControllerCommonDemoMain(){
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

	/// <summary>
	/// Loads the demo's bundle just to run that demo's own Predownload coroutine, then unloads it.
	/// The bundle object is cast to GameObject and must carry an aMbDemoScene component.
	/// </summary>
	public static IEnumerator Predownload(string scene,string cut)
	{
		cGameManager gm = cGameManager.GetInstance();
		cResourceManager rm = gm.ResourceManager;

		string abName = Samurai.App.Demo.aMbDemoScene.GetDemoSceneFilename(scene,cut);
		cAssetBundle ab = rm.Load(abName);

		while(ab.IsLoading){
			yield return null;
		}

		GameObject demoObj = (GameObject)ab.Object;
		Samurai.App.Demo.aMbDemoScene demoScene = CSTransform.GetSafeComponent<Samurai.App.Demo.aMbDemoScene>(demoObj);

		yield return cGameManager.StartCoroutine(demoScene.Predownload());

		ab.Unload();
	}

	public override IEnumerator Load(){

		GameObject demoObj = null;

		bool firstSequence = (SceneManager.GetValue("firstSequence", false) == "True");
		// Time is frozen for loading; nothing in this class sets timeScale back.
		Time.timeScale = 0f;

		if(firstSequence == true){
			GenericUI.ShowTips(true);
			GenericUI.ShowDownload(true, 0.1f, true, 0f);
		} else {
			GenericUI.ShowLoading(true);
		}

		while( !this.LoadWait ){
			yield return null;
		}

		if(firstSequence == true){
			cGameParamManager pm = GameManager.ParamManager;
			yield return cGameManager.StartCoroutine(pm.predownloadQuestDemo());
		}

		if(demoObj == null){
			string abName = SceneManager.GetValue("DemoName");
			cAssetBundle ab = ResourceManager.Load(abName);
			while(ab.IsLoading){
				yield return null;			
			}
			// If the bundle yields no object, demoObj stays null, and Exec goes straight to the
			// next scene.
			if(ab.Object != null){
				demoObj = ResourceManager.InstantiateDemo(ab.Object,string.Empty);
			}
			// The bundle is unloaded once instantiation has been attempted, whether or not an
			// object was found.
			ab.Unload();
		}

		if(demoObj!=null){
			m_demoScene = CSTransform.GetSafeComponent<Samurai.App.Demo.aMbDemoScene>(demoObj);

			// Initialize must finish before Load starts; both receive this controller.
			yield return cGameManager.StartCoroutine(m_demoScene.Initialize(this));
			yield return cGameManager.StartCoroutine(m_demoScene.Load(this));
		}

		if(firstSequence == true){
			GenericUI.ShowDownload(false, 1f, true, 0.99f);
			GenericUI.ShowTips(false);
		} else {
			GenericUI.ShowLoading(false);
		}

		LoadEnd();
	}

	public override IEnumerator Exec(){
		while( !this.ExecWait ){
			yield return null;
		}

		// No demo: the next scene is opened with its default mode, and NextSceneLoadMode and
		// NextSceneArgument are not applied.
		if(m_demoScene==null){
			if(GameManager.ParamManager.changeQuestSequence()==true) { yield break;}// 特定のシーンを要求されたら終了

			string next = SceneManager.GetValue("NextSceneName");
			Debug.Log("NextScne::"+next);
			SceneManager.NextScene(next);
			yield break;
		}
		
		// The demo's lifecycle runs strictly in the order Exec, End, Finalize, each awaited before
		// the next starts.
		yield return cGameManager.StartCoroutine(m_demoScene.Exec(this));
		yield return cGameManager.StartCoroutine(m_demoScene.End(this));
		yield return cGameManager.StartCoroutine(m_demoScene.Finalize(this));

		if(GameManager.ParamManager.changeQuestSequence()==true) { yield break;}// 特定のシーンを要求されたら終了

		GenericUI.SetFadeDefaultProperty();

		eSceneMode sceneMode; 
		string loadModeStr = SceneManager.GetValue("NextSceneLoadMode");
			
		// A scene kept under the demo (loaded Additive) is taken up again.
		if(loadModeStr == "Single"){
			// Any other value, including a missing key, selects Recycle.
			sceneMode = eSceneMode.Single;
		} else {
			sceneMode = eSceneMode.Recycle;
		}
		
		if(SceneManager.HasKey("NextSceneArgument")){
			// The stored argument is re-packed with MakeParamater under the same key and passed as
			// the only parameter.
			string nextarg = cSceneParamaterKey.MakeParamater("NextSceneArgument",SceneManager.GetValue("NextSceneArgument"));
			SceneManager.NextScene(SceneManager.GetValue("NextSceneName"),sceneMode,new string[]{nextarg});
		} else {
			SceneManager.NextScene(SceneManager.GetValue("NextSceneName"),sceneMode);
		}
	}
	#endregion

	#region 定数
	#endregion

	#region 変数
	private Samurai.App.Demo.aMbDemoScene m_demoScene = null;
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
