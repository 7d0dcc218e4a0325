/*
 * Owns a scene's prefab controllers and drives its load sequence. Awake starts Execute on a
 * MonoBehaviour, which pauses time, ensures the NoDisp root, runs Load or Reload and stops early
 * when preloading. Otherwise it runs the registered load coroutines, waits for every controller's
 * AwakeEnd and the generic UI, then resumes time and starts Exec. Update does nothing until that
 * point, then calls Start or Update on controllers in priority order and destroys reserved ones
 * afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai;
using System;
using Samurai.Sound;
using Samurai.App.Generic;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App
{
	public abstract class aSceneController
	{
		public delegate IEnumerator dLoadCoroutineFunc(); 
		
	    private cGameManager      m_gameManager;
	    /// <summary>
	    /// Created in the first Awake; controllers constructed before then have no list to register
	    /// in.
	    /// </summary>
	    protected List<aPrefabController> m_arrPrefab;
	    private Camera[]            m_cameras;
        /// <summary>
        /// Only ever increases, so each added or re-added controller gets a priority above all
        /// earlier ones.
        /// </summary>
        private int                 m_PrefabControllerPriorityCounter    = 0;
        private bool                m_initialize                         = false;
		private bool                m_initializeAdjustVerticalAspect     = false;
		private bool                m_destroy                            = false;
        private bool                m_isAwake                            = false;
        private ArrayList           m_LoadCoroutineFuncList              = new ArrayList();
		private Coroutine			m_execCoroutine						 = null;
        /// <summary>
        /// Reused each Update to collect controllers to destroy after the loop.
        /// </summary>
        private ArrayList      m_Update_destroyReservedPrefab = new ArrayList();

		public bool                 Preload { get; set; }   // プリロードをするときに使用する
		
        // Scene Counter
        public static int SceneCounter {
        	// Always reports zero.
        	get{ return 0; }
        }
        public static void DeleteInstance()
        {
        }
        
        // construction
        protected aSceneController()
        {
        }
        ~aSceneController()
		{
		}
        
        public cGameManager		GameManager
        {
        	get{ return m_gameManager; }
        }
        /// <summary>
        /// These accessors fall back to singletons, or null, when no game manager was found.
        /// </summary>
        public aMb              Mb
        {
            get { return m_gameManager == null ? null : m_gameManager.Mb; }
        }
        public cResourceManager ResourceManager
        {
            get { return m_gameManager == null ? cResourceManager.GetInstance() : m_gameManager.ResourceManager; }
        }
        public cSceneManager    SceneManager
        {
            get
            {
                if( m_gameManager == null )
                {
                    cMbEntryManager entry = cMbEntryManager.GetInstance();
                    return entry != null ? entry.SceneManager : null;
                }
                return m_gameManager.SceneManager;
            }
        }
        public cGameParamManager ParamManager
        {
            get { return m_gameManager == null ? null : m_gameManager.ParamManager; }
        }
        public cSoundManager	SoundManager
        {
            get { return m_gameManager == null ? cSoundManager.GetInstance() : m_gameManager.SoundManager; }
        }
        public cSceneControllerGenericMain  GenericUI
        {
			get{ return m_gameManager == null ? cSceneControllerGenericMain.GetInstance() : m_gameManager.GenericUI; }
        }

        public bool LoadWait
        {
            get { return m_initializeAdjustVerticalAspect; }
        }
        public bool ExecWait
        {
            // Gates Update: m_initialize turns true only after Execute finishes its waits.
            get { return m_initializeAdjustVerticalAspect && m_initialize; }
        }
        public bool IsDestroy
        {
            get { return m_destroy; }
        }
        
		public abstract IEnumerator Load();
		public abstract IEnumerator Exec();
	
        public void AddLoadCoroutine( dLoadCoroutineFunc func )
        {
            this.m_LoadCoroutineFuncList.Add(func);
        }

        /// <summary>
        /// Logs an error and starts nothing when the game manager or its MonoBehaviour is missing.
        /// </summary>
        public virtual void Awake()
        {
        	m_gameManager = cGameManager.GetInstance();
        	if( m_gameManager != null && m_gameManager.Mb != null )
        	{
            	Awake( m_gameManager.Mb );
        	}
        	else
        	{
        		Debug.LogError( "Mono Behaviour is not found!" );
        	}
        }

        public void Awake( MonoBehaviour Mb)
        {
			// Later calls only restart Execute; the prefab list and cameras from the first call
			// are kept.
			if( this.m_isAwake )
			{
				Mb.StartCoroutine (this.Execute( Mb ) );
				return;
			}
			this.m_isAwake = true;
            this.m_arrPrefab = new List<aPrefabController>();
            this.m_cameras = NGUITools.FindActive<Camera>();
            this.m_initializeAdjustVerticalAspect = true;
			
			Mb.StartCoroutine (this.Execute( Mb ) );
        }
        
		public void ReloadAwake()
		{
			if( m_isAwake == true )
			{
				Mb.StartCoroutine( Execute( Mb ) );
			}
			else
			{
				Debug.LogError("Scene Controller reload Failure!");
			}
		}
		
        private IEnumerator Execute( MonoBehaviour Mb )
        {
			if( !this.Preload )
			{
				// Time stays paused through loading and is set back to 1 only after the waits; a
				// preload leaves it untouched.
				Time.timeScale = 0;
			}
			
			cGameManager gm = cGameManager.GetInstance();
			
			// イベント用ビュー群用レイヤの確保
        	if( cUtility.FindGameObject( eLayer.NoDisp, string.Empty ) == null )
        	{
        		yield return cUtility.CreateRoot( eLayer.NoDisp );
        	}
			
			SDebug.cLoadCheck	lc = new SDebug.cLoadCheck( eTTY.UI );
			lc.TimeLog( "cSceneManager:load start" );
			
			Func<IEnumerator> load = null;
			// Reload is used when the scene manager flags a reload; the base Reload yields
			// nothing.
			if( SceneManager != null && SceneManager.isSceneReload ) load = Reload;	// リロード時
			else load = Load;	// 通常時
			
			this.m_destroy       = false;
            this.m_initialize    = false;
            yield return load();
			
			// プリロードするときはここでおわり
			while( Preload )
			{
				SceneManager.ClearPreload();
				Preload = false;
				yield break;
			}
			
			// シーンのロードで行き場をなくしたResourceを開放
			cGameManager.UnloadUnusedAssets();
			Samurai.cUtility.FixedCameraClearFlags(null);
			
            // Load Coroutine Exec Frame
            ArrayList subcorList = new ArrayList();
            // With a game manager, the load functions are pooled and stepped together; without one
            // they run one after another.
            for( int i=0; i < this.m_LoadCoroutineFuncList.Count; ++i )
            {
                dLoadCoroutineFunc func = (dLoadCoroutineFunc)this.m_LoadCoroutineFuncList[i];
				if( gm != null ){
	                cCoroutine.Pool( func(), subcorList, false);
				}
				else{
					yield return func();
				}
            }
			// Yields a frame between rounds until Run returns false.
			while( cCoroutine.Run( subcorList, 50 ) )
			{
				yield return null;
			}
			
			if( gm != null ){ gm.setSmartBeatExtraFootprint( "SceneController.Execute():PrefabController.Awake() start", "" ); }
            
            // Awake Wait
            for( int i = 0; i < this.m_arrPrefab.Count; ++i )
            {
                aPrefabController prefab = this.m_arrPrefab[i];
                while( !prefab.AwakeEnd ){
                    yield return null;
                }
            }
            
            // All Prefab Controller Awake End
			if( gm != null ){ gm.setSmartBeatExtraFootprint( "SceneController.Execute():PrefabController.Awake() start1", "" ); }
			
			// Skipped when this scene is itself the generic UI controller or none exists.
			if( this.GenericUI != this && this.GenericUI != null )
			{
				while( !this.GenericUI.IsInitialize ){
					yield return null;
				}
			}
			
			if( gm != null ){ gm.setSmartBeatExtraFootprint( "SceneController.Execute():PrefabController.Awake() start2", "" ); }
			
			m_initialize = true;
			
			Time.timeScale = 1;
			
			if( gm != null ){ gm.setSmartBeatExtraFootprint( "SceneController.Execute():PrefabController.Awake() start3", "" ); }
			
			// SoundManager があれば、各シーンで Speeder に乗る可能性のある Sound Manifest を生成する
			if( SoundManager != null ) yield return SoundManager.generateSpeedingNamePool();
			
			if( gm != null )
			{
				// The handle is kept so StopExecCoroutine can stop Exec; the game manager hosts it
				// when present.
				m_execCoroutine = cGameManager.StartCoroutine( Exec() );
			}
			else
			{
				m_execCoroutine = Mb.StartCoroutine( Exec() );
			}
			
			lc.TimeLog ("cSceneManager:load end");
			
			if( gm != null ){ gm.setSmartBeatExtraFootprint( "SceneController.Execute():PrefabController.Awake() start4", "" ); }
			
            yield return m_execCoroutine;
            
            if( gm != null ){ gm.setSmartBeatExtraFootprint( "SceneController.Execute():PrefabController.Awake() start5", "" ); }
            
            m_execCoroutine = null;
        }
        
        /// <summary>
        /// Destroys are deferred because each Destroy removes controllers from m_arrPrefab, which
        /// would shift the indices being iterated; Update can run in the same frame a controller
        /// calls InitializeEnd.
        /// </summary>
        public virtual void Update()
        {
            if( !this.ExecWait ) return;
			
            m_Update_destroyReservedPrefab.Clear();
			
            for( int i = 0; i < this.m_arrPrefab.Count; ++i )
            {
                aPrefabController prefab = this.m_arrPrefab[i];
				if( !prefab.AwakeEnd ){
					continue;
				}
				if( !prefab.IsInitizlizeStartEnd ){
					cUtility.WrappingProfile( "Start() : " + prefab.ToString (), () => { prefab.Start(); } );
				}
				if( prefab.IsInitizlizeStartEnd ){
					cUtility.WrappingProfile( "Update() : " + prefab.ToString(), () => { prefab.Update(); } );
			   }
				if( prefab.destroyReserved ){
					m_Update_destroyReservedPrefab.Add( prefab );
				}
            }
            foreach( aPrefabController prefab in m_Update_destroyReservedPrefab ){
            	prefab.Destroy( prefab.destroyReservedWithGameObject );
            }
            m_Update_destroyReservedPrefab.Clear();
        }

		public virtual void LateUpdate()
		{
        }
        
		public virtual IEnumerator Reload()
		{
			yield break;
		}
        
       /// <summary>
       /// Frees unused memory only when not in high-spec mode.
       /// </summary>
       public void LoadEnd()
       {
			if (GameManager != null && !GameManager.HighSpecMode)
			{
				cMbMemoryWarningReciever.UnusedUnloadMemory();
			}
       }
       
		/// <summary>
		/// Returns the first camera on that layer, or null; cameras are captured once, in the first
		/// Awake.
		/// </summary>
		public Camera GetCamera( eLayer layer )
		{
			return Array.Find( m_cameras, x => x.gameObject.layer == (int)layer );
		}
		
		public void AddPrefabControllerPriority( aPrefabController prefab )
		{
			prefab.Priority = m_PrefabControllerPriorityCounter++;
		}
		
          /// <summary>
          /// Re-adding removes the controller and its subtree, then appends it with a fresh
          /// priority, so it runs after all others, and registers its subtree again.
          /// </summary>
          public void AddPrefabController( aPrefabController prefab )
		{
			aPrefabController find = m_arrPrefab.Find( p => p == prefab );
			if( find != null )
			{
				DeletePrefabController( prefab );
			}
			
			// 親登録
			m_arrPrefab.Add( prefab );
			prefab.AddChildPrefabControllerRegistScene();
			
			AddPrefabControllerPriority( prefab );
          }
          
		public void DeletePrefabController( aPrefabController prefab )
		{
			m_arrPrefab.Remove( prefab );
			prefab.RemoveChildPrefabControllerRegistScene();
		}

        public void SortPrefabController()
        {
            // Ascending by priority via subtraction; e.g. priorities 3 and 1 give 2, placing 1
            // first.
            m_arrPrefab.Sort((xx, yy) => xx.Priority - yy.Priority);
        }

        /// <summary>
        /// Runs once; it always takes index 0 because each controller's Destroy removes itself and
        /// its subtree from the list.
        /// </summary>
        public void Destroy()
        {
			if(m_destroy) return;
			m_destroy = true;
			
            while( m_arrPrefab.Count > 0 ){
                aPrefabController prefab = m_arrPrefab[0] as aPrefabController;
				prefab.Destroy( true );
            }
            m_arrPrefab.Clear();
            
			aCommonUI2DIcon.releaseAtlasAll();
        }
        
		public virtual IEnumerator DestroyOnBackground()
		{
			yield break;
		}

	    /// <summary>
	    /// Stops Exec only when both the MonoBehaviour and a running handle exist.
	    /// </summary>
	    public void StopExecCoroutine()
	    {
			if( this.Mb != null && m_execCoroutine != null )
			{
				this.Mb.StopCoroutine( m_execCoroutine );
				m_execCoroutine = null;
			}
	    }
		
		/// <summary>
		/// Default hooks that request no wait before the first show or after the last hide.
		/// </summary>
		protected virtual bool IsFirstShowWait(){ return false; }
		protected virtual bool IsLastHideWait(){ return false; }
	}
}
