/*
 * Unity entry component that starts the app. Awake stores the singleton, gets the time, resource
 * and scene managers and starts the Initialize coroutine. Initialize sets the frame rate and cache
 * size, starts the generic main controller and waits for it, then starts the scene manager. Update
 * ticks logging and the generic controller on every frame, but holds back time and scene updates
 * until Initialize has finished.
 */
using UnityEngine;
using System.Collections;

// NetworkManager用
using Samurai.Network;

namespace Samurai.App
{

[AddComponentMenu("Samurai/EntryManager")]
public class cMbEntryManager : aMbManager
{
	/// <summary>
	/// Set in Awake; GetInstance returns null before any Awake has run.
	/// </summary>
	static cMbEntryManager g_instance;
	private Samurai.Time m_Time;
	cResourceManager m_resourceManager;
	cSceneManager m_sceneManager;
	public cSceneManager SceneManager{
		get{ return m_sceneManager; }
	}
	
    // 初期化終了のフラグ
	private bool m_initialize;
	
    private Generic.cSceneControllerGenericMain m_GenericMain;

	IEnumerator Initialize ()
	{
        m_initialize=false;
        
        // サムライバウンドの25FPSと、それをUIに反映させるには30FPS必要
        Application.targetFrameRate=30;

        // ダウンロードコンテンツの最大サイズを1Gに。
		Caching.maximumAvailableDiskSpace = 1024*1024*1024;

		// Generic初期化
        m_GenericMain=Samurai.App.Generic.cSceneControllerGenericMain.GetInstance();
        if(m_GenericMain==null) m_GenericMain=new Generic.cSceneControllerGenericMain();
        m_GenericMain.Awake(this);
        // Waits for IsInitialize first and then for ExecWait, polling once per frame.
        while(m_GenericMain.IsInitialize==false){ yield return null; }
        while(m_GenericMain.ExecWait==false){ yield return null; }
		
		// タイトルを流し始める
		m_sceneManager.Init(this);
		m_sceneManager.CurrentSceneController.Awake(this);
		
        // 初期化も完了
        m_initialize=true;
	}

    public override void Awake()
    {
		base.Awake();
		
		// 自分自身を設定
		g_instance=this;
		
		m_Time=Samurai.Time.GetInstance();

		// ぐろーばる？りそーす読み込みーの
		m_resourceManager=cResourceManager.GetInstance();
		if(m_resourceManager==null){
			// Creates one only when no instance exists yet.
			m_resourceManager=new cResourceManager(false, null);
		}

		// 実行するシーンコントローラー
		m_sceneManager=cSceneManager.GetInstance();
		
		// 初期化完了を待つもの
		StartCoroutine(Initialize());
        
        // 言語
        Localization.language="Japanese";
    }
    
    public override void OnDestroy ()
    {
        // ネットワークマネージャ終了
        Samurai.Network.cNetworkManager.DeleteInstance();
        
        base.OnDestroy();
    }

	public void Update()
	{
        // スレッドセーフなログの表示
        cThreadSafeDebugLog.GetInstance().Update();
        
	    // スレッドの立ち上げを行うので先に１回更新処理
        if(m_GenericMain!=null) m_GenericMain.Update();
        
        // まだ初期化が終了していなければ抜ける
        if(m_initialize==false) return;

		// Reached only after Initialize has finished, so the scene manager is not updated before
		// its Init has run.
		m_Time.Update();
		
		if(m_sceneManager!=null){
			m_sceneManager.Update();
		}
	}
	
	public void LateUpdate()
	{
		if(m_sceneManager!=null){
			m_sceneManager.LateUpdate();
		}
	}

    //-------------------------------------------------
    //
    // public method
    //
	public static cMbEntryManager GetInstance()
	{
		return g_instance;
	}

}

}
