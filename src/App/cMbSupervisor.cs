/*
 * A scene-persistent root MonoBehaviour that boots the app and pumps the game loop. Awake keeps
 * only the first instance, and later copies destroy their own GameObject; it also creates one
 * shared plugin GameObject and constructs cGameManager. Start freezes the time scale, sets the
 * frame rate and cache limit, and starts the manager's Exec coroutine. Update, FixedUpdate and
 * LateUpdate forward to the manager whenever it exists. It also keeps a map from eLayer names to
 * cameras and reports pause, resume and quit events with the current scene name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime;


namespace Samurai.App
{
	[AddComponentMenu("Samurai/Common/Supervisor")]
	public class cMbSupervisor : aMbManager
	{
		private static cMbSupervisor g_instance;
		private RuntimeAnimatorController g_runtimeAnimatorControllerDummy;
		private AnimatorOverrideController g_animatorOverrideControllerDummy;
		private PhysicMaterial g_physicMaterialDummy;
		private Mesh g_meshDummy;
        private Avatar g_avatarDummy;
        private SkinnedMeshRenderer g_skinnedMeshRenderer;
        private TrailRenderer g_trailRenderer;
        private CanvasRenderer g_canvasRenderer;
        private TerrainCollider g_terrainCollider;

		/// <summary>
		/// Keyed by the eLayer name string; entries may hold null cameras.
		/// </summary>
		Dictionary<string,Camera> m_LayerByCamera = new Dictionary<string,Camera>();
		/// <summary>
		/// Returns the camera only when it is non-null and its GameObject is active, and null
		/// otherwise. By default this means its own active flag; with activeInHierarchy set, it
		/// must be active including its parents.
		/// </summary>
		public Camera GetLayerByCamera( eLayer layer , bool activeInHierarchy = false )
		{
			if ( null == this.m_LayerByCamera )
				return null;

			string _keyword = layer.ToString();
			Camera _cam = null;
			if( m_LayerByCamera.TryGetValue( _keyword , out _cam ) && null != _cam)
			{
				if (true == activeInHierarchy) {
					if ( true == _cam.gameObject.activeInHierarchy ) 
					{
						return _cam;
					}
				} else {
					if ( true == _cam.gameObject.activeSelf ) 
					{
						return _cam;
					}
				}
			}

			return null;
		}
		/// <summary>
		/// Rebuilds the map for every eLayer value by finding "&lt;name&gt; Root/Camera". A missing
		/// object stores null, overwriting any earlier camera for that layer.
		/// </summary>
		public void UpdateLayerByCamera()
		{
			string[] _arrayString = Enum.GetNames( typeof( eLayer ) );
			foreach( string _keyword in _arrayString )
			{
				Camera _cam = null;
				GameObject _go = GameObject.Find( _keyword +" Root/Camera" );
				if( null != _go )
				{
					_cam = _go.GetComponent<Camera>();
				}
				this.SetLayerByCamera( _cam , _keyword );
			}
		}
		public void SetLayerByCamera ( Camera cam , eLayer layer )
		{
			this.SetLayerByCamera( cam , layer.ToString() );
		}
		private void SetLayerByCamera ( Camera cam , string name )
		{
			if( true == m_LayerByCamera.ContainsKey( name ) )
			{
				m_LayerByCamera[ name ] = cam;
			}
			else
			{
				m_LayerByCamera.Add( name , cam );
			}
		}

		private static GameObject g_externalPluginMonitor;

		/// <summary>
		/// Adds the plugin component only if it is absent, so repeated calls add nothing more. It
		/// needs Awake to have created the monitor object first.
		/// </summary>
		public static void GenerateGameCenter () {
			cMbGameCenter gameCenter = g_externalPluginMonitor.GetComponent< cMbGameCenter >();
			if ( null == gameCenter ) {
				g_externalPluginMonitor.AddComponent< cMbGameCenter >();
			}
		}

		public override void Awake ()
		{     
			// debug ログ初期化
			Debug.Initialize();
			base.Awake();

			// Pluginのコンポーネントを作る
			if ( null == g_externalPluginMonitor ) {
				g_externalPluginMonitor = new GameObject("ExternalPluginMonitor");
				g_externalPluginMonitor.AddComponent< cMbGrowthPush >();
				
				GameObject.DontDestroyOnLoad(g_externalPluginMonitor);
			}

			if(g_instance != null)
			{
				Destroy(gameObject);
				return;
			}

            g_instance = this;
			DontDestroyOnLoad(this);

			new cGameManager(this);

            Localization.language = "Japanese";
		}

        void OnApplicationQuit()
        {
            var gameManager = cGameManager.GetInstance();
            if (gameManager != null)
            {
                cMetaps.TrackEventLastSceneAccess(gameManager.SceneManager.CurrentSceneName);
            }
        }

        /// <summary>
        /// On resume, the game server is told to resume only when the manager, its ParamManager and
        /// its GameServer all exist. The local notifications are cleared on both pause and resume.
        /// </summary>
        void OnApplicationPause( bool pauseStatus )
        {
            var gameManager = cGameManager.GetInstance();
            if (pauseStatus)
            {
                Debug.Log(eTTY.System, "applicationWillResignActive or onPause");
                if (gameManager != null)
                {
                    cMetaps.TrackEventSuspendSceneAccess(gameManager.SceneManager.CurrentSceneName);
                }
            }
            else
            {
                Debug.Log(eTTY.System, "applicationDidBecomeActive or onResume");
                if (gameManager != null)
                {
                    cMetaps.TrackEventResumeSceneAccess(gameManager.SceneManager.CurrentSceneName);
                }
                if (gameManager != null &&
                    gameManager.ParamManager != null &&
                    gameManager.ParamManager.GameServer != null)
                {
                    gameManager.ParamManager.GameServer.resume();
                }
            }

            cLocalNotification.clear();
        }
		
		public void Start()
	    {
            // 起動直後はマナの更新を止める
            Time.timeScale = 0.0f;
			Application.targetFrameRate = 30;//<- 端末特性調査が入るので最初は 30fps
            // 1024L × 1024 × 1024 = 1,073,741,824 bytes.
            Caching.maximumAvailableDiskSpace = 1024L * 1024 * 1024;//最大1GBまで

            // Exec runs as a coroutine on this object, which survives scene loads.
            StartCoroutine(cGameManager.GetInstance().Exec());

            cLocalNotification.clear();
	}

    public void Update()
    {
        // Per-frame services run first, then the manager's Update, which is skipped until the
        // manager exists.
        cYieldSlicer.globalSlicer.sync();

        cThreadSafeDebugLog.GetInstance().Update();

        if ((Time.frame % 60) == 0)  // 約1秒に1回
        {
            cLocalNotification.update(null);
        }

        Samurai.ErrorLog.cLog.Get().Update();

        if( cGameManager.GetInstance() != null )
        {
            cGameManager.GetInstance().Update();
        }
    }
    private void FixedUpdate()
    {
        if (cGameManager.GetInstance() != null)
        {
            cGameManager.GetInstance().FixedUpdate();
        }
    }
    private void LateUpdate()
    {
        if (cGameManager.GetInstance() != null)
        {
            cGameManager.GetInstance().LateUpdate();
        }
    }

    public static cMbSupervisor GetInstance()
    {
        return g_instance;
    }
	}
}
