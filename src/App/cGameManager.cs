using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 219

namespace Samurai.App
{
	public class cGameManager
	{
        private	const	int		ExceptionCountMax				= 3;
		private const	int		ExceptionCountMaxAbortEnough	= 99;

		/////////////////////////////////////////////////////////////////////////////////////////
		
		private		static	cGameManager					g_gameManager							= null;
		private		static	System.Exception				g_abortLastException					= null;
		private		static	bool							g_abortReserve							= false;
		private		static	int								g_ExceptionCount						= 0;
		private		static	cGeneralError					g_generalError							= new cGeneralError();
        private static  bool                                g_AbortEnough                           = false;

        public static void completedAbort(){g_AbortEnough = false;}

		/////////////////////////////////////////////////////////////////////////////////////////
		private		cMbSupervisor					m_mb;
		private		cResourceManager				m_resourceManager;
		private		cSceneManager					m_sceneManager;
		private		cGameParamManager				m_ParamManager;
		private		Samurai.Network.cNetworkManager	m_NetworkManager;
		private		Samurai.App.Common.cGameNotice	m_Notice;
		private		Time							m_Time;
		private		Samurai.Sound.cSoundManager		m_SoundManager;
		private		Samurai.App.Generic.cSceneControllerGenericMain	m_GenericMain;
		private		bool							m_AbortDisable				= false;
		private		bool							m_initialize				= false;

        /// <summary>
        /// 解像度を変更した際、よしなに補正してくれるので参照用
        /// </summary>
		private		int								m_DefaultWidth;

        /// <summary>
        /// 解像度を変更した際、よしなに補正してくれるので参照用
        /// </summary>
		private		int								m_DefaultHeight;

        private     bool                            m_isInitializeRegister      = false;

        public cGlobalAssetBundleBinder GlobalAssetBundleBinder { get; private set; }

		public bool HighSpecMode { get { return GlobalAssetBundleBinder.HighSpecMode; } }

        public Samurai.App.UICommon.cUIWidgetFadeInManager UIWidgetFadeInManager { get; private set; }

        public int DefaultWidth { get { return m_DefaultWidth; } }

        public int DefaultHeight { get { return m_DefaultHeight; } }

        // スタチックなコンポーネントの初期化処理を集約
        public void InitializeStaticComponents()
        {
            Samurai.Network.aErrorHandler.InitializeStaticComponents();
            Samurai.App.Home.cSceneControllerHomeMain.InitializeStaticComponent();
            Samurai.App.Home.cSceneControllerHomeQuestSelect.InitializeStaticComponent();
            Samurai.App.Home.cSceneControllerHomeUnitGrowthDetail.InitializeStaticComponent();
            Samurai.App.Home.cSceneControllerHomeSmith.InitializeStaticComponents();
            Samurai.App.Home.cSceneControllerHomeGacha.InitializeStaticComponent();

            Samurai.App.Field.cFieldAssetCache.release();

            Samurai.App.Field.cFieldAssetCacheFromHome.release();

            Samurai.App.Battle.cSceneControllerBattleMain.InitializeStaticComponents();
        }

        /////////////////////////////////////////////////////////////////////////////////////////


        public cMbSupervisor Mb
		{
			get { return m_mb; }
		}

		public cResourceManager ResourceManager
		{
			get { return m_resourceManager; }
		}

		public cSceneManager SceneManager
		{
			get { return m_sceneManager; }
		}

		public cGameParamManager ParamManager
		{
			get { return m_ParamManager; }
		}

		public Samurai.Sound.cSoundManager SoundManager
		{
			get { return m_SoundManager; }
		}

		public Samurai.App.Generic.cSceneControllerGenericMain GenericUI
		{
			get { return m_GenericMain; }
		}

		public Samurai.Network.cNetworkManager NetworkManager
		{
			get { return m_NetworkManager; }
		}

		public Samurai.App.Common.cGameNotice Notice
		{
			get { return m_Notice; }
		}

		public bool IsInitialize { get { return m_initialize; } }

        public bool AbortDisable
		{
			get{ return m_AbortDisable; }
			set{ m_AbortDisable = value; }
		}

        private static  long                               g_coroutineGenerateCount        = 0;

        private         List< cCoroutine >                 m_coroutineList                 = new List< cCoroutine >();

        public  void removeCoroutine( cCoroutine coroutine )
        {
            this.m_coroutineList.Remove( coroutine );
        }

        public  List<cCoroutine> coroutineList{ get{ return this.m_coroutineList; } }


        /////////////////



        /////////////////////////////////////////////////////////////////////////////////////////

		//コンストラクタ
        public cGameManager( cMbSupervisor mb )
		{
			Samurai.Network.cNetworkRequest.InitNoticeCallback();
            cAssetBundle.Initialize( true );

			g_gameManager = this;
			m_mb = mb;
			m_Time = Time.GetInstance();

			m_NetworkManager =	new Samurai.Network.cNetworkManager( mb );
			m_resourceManager =	cResourceManager.GetInstance();

            if(null == m_resourceManager)
            {
                m_resourceManager = new cResourceManager( false, null );
            }

			m_sceneManager = cSceneManager.GetInstance();
			m_ParamManager = new cGameParamManager();

			m_SoundManager = new Samurai.Sound.cSoundManager();
			m_Notice = new Samurai.App.Common.cGameNotice();
            GlobalAssetBundleBinder = new cGlobalAssetBundleBinder();
            UIWidgetFadeInManager = new Samurai.App.UICommon.cUIWidgetFadeInManager();


			// マルチタッチ無効
			cInput.MultiTouch = false;

			// 設定ファイル適用
			GetInstance().ParamManager.Option.Apply();

            // BGM停止予約シーンを登録
            m_SoundManager.SetStopBGMReservedScene( cDefine.StopBGMReservedSceneNames );

			mb.StartCoroutine( initialize( mb ) );
		}

		/////////////////////////////////////////////////////////////////////////////////////////

		// 解像度の変更

        /// <summary>
        /// 設定に伴わず、set解像度が強制的に戻されるのを防ぐため
        /// 全てのresolution変更を行う加工メソッドに
        /// この変更を適用させる
        /// </summary>
		public void SetResolution( float scale )
		{
			if ( scale > 1.0f ) scale = 1.0f;

    		int nWidth  = (int)( m_DefaultWidth   * scale );
			int nHeight = (int)( m_DefaultHeight  * scale );

			// (Maxに合わなくても) 特定の解像度を指定する場合
        	// Screen横  Screen縦  フルスクリーン    推奨リフレッシュレート
			Screen.SetResolution( nWidth, nHeight, true, 30 );
		}

        /// <summary>
        /// 現在の解像度を獲得
        /// </summary>
        public float GetResolution()
        {
            return (float)Screen.width / (float)m_DefaultWidth;
        }

		// HI設定だったら最適解像度、LOW設定はこの値にする
		public void ChangeResolution( bool hi )
		{
			if ( hi )
			{
				SetResolution( 1.0f );
				return;
			}

        	float scale = Mathf.Sqrt( 0.5f );
			SetResolution( scale );
		}
		
		/////////////////////////////////////////////////////////////////////////////////////////

        public void setSmartBeatExtraFootprint(string message, string labelPrefix = "")
		{
		}

		public static void SetSmartBeatExtraFootprint(string message = null, string labelPrefix = "", bool forceStacktrace = false )
		{
#if DEVELOPMENT_BUILD
			GameObject obj = GameObject.Find( "SmartBeat" );
			if ( obj != null )
			{
				if ( forceStacktrace )
				{
					message = message + "\n" + StackTraceUtility.ExtractStackTrace();
				}

				SmartBeat.SmartBeat.addExtraData( "ExtraFootprint" + labelPrefix, message );
			}
#endif
        }

		/////////////////////////////////////////////////////////////////////////////////////////

        public static void SetSmartBeatExtraFootprintProduction(string message = null, string labelPrefix = "", bool forceStacktrace = false )
        {
            GameObject obj = GameObject.Find( "SmartBeat" );
			if ( obj != null )
			{
                if(forceStacktrace)
                {
                    message = message + "\n" + StackTraceUtility.ExtractStackTrace();
                }

				SmartBeat.SmartBeat.addExtraData( "ExtraFootprint" + labelPrefix, message );
			}
        }
        

		/////////////////////////////////////////////////////////////////////////////////////////

		// 破棄
		private void Destroy()
		{
			SetResolution( 1.0f );
			InitializeStaticComponents();

			m_GenericMain.ResetAppearance();
			m_GenericMain = null;

			Mb.StopAllCoroutines();
			m_coroutineList.Clear();

			GlobalAssetBundleBinder.Uninitialize();

			cDlcDownloader.DestroyInstance();
			Time.DeleteInstance();
			cResourceManager.DeleteInstance();
			Samurai.Sound.cSoundManager.DeleteInstance();
			aSceneController.DeleteInstance();
			aPrefabController.DeleteInstance();
			Samurai.Network.cNetworkManager.DeleteInstance();
			cSceneManager.DeleteInstance();

			m_Time				= null;
			m_resourceManager	= null;
			m_sceneManager		= null;
			m_ParamManager		= null;
			m_NetworkManager	= null;
			g_gameManager		= null;

			cCriticalSectionManager.Initialize();
			UnloadUnusedAssets();
			cCriticalSectionManager.Initialize();

			UnityEngine.Object.DestroyImmediate( Mb.gameObject );
		}

		/// <summary>
		/// HTTPエラー等における致命的なエラー通知
		/// 異常終了から動作を再開
		/// </summary>
        public static void Abort( System.Exception lastException = null )
		{
			if ( g_gameManager != null && g_gameManager.AbortDisable == true )
			{
				return;
			}

			if ( g_gameManager != null )
			{
				g_gameManager.Destroy();
			}

			g_gameManager = null;

			cUtility.ResetSleep();

            g_abortLastException    = lastException;
            if( g_abortLastException != null )
            {
                ++g_ExceptionCount;

                if( g_AbortEnough )
                {
                    g_ExceptionCount    = ExceptionCountMaxAbortEnough;
                }

                SetSmartBeatExtraFootprintProduction( "" + g_ExceptionCount, " Exception Count" );
                Debug.LogError( "Abort ... " + g_abortLastException.ToString() );

                if( g_ExceptionCount >= ExceptionCountMax )
                {
                    Quit();
                    return;
                }
            }

            g_AbortEnough   = true;
			UnityEngine.SceneManagement.SceneManager.LoadScene( cSceneFactory.BOOT_SCENE_NAME );
		}


		public static void AbortReserve( System.Exception lastException )
		{
			g_abortLastException = lastException;
			g_abortReserve = true;
		}


		// 初期化
		private IEnumerator initialize( aMb mb )
		{
			m_DefaultWidth  = Screen.width;
			m_DefaultHeight = Screen.height;

			m_GenericMain = Samurai.App.Generic.cSceneControllerGenericMain.GetInstance();

			if ( m_GenericMain == null )
			{
				m_GenericMain = new Samurai.App.Generic.cSceneControllerGenericMain();
			}

			m_GenericMain.Awake();

			while ( m_GenericMain.IsInitialize == false )
			{
				yield return null;
			}

			while ( m_GenericMain.ExecWait == false )
			{
				yield return null;
			}

            if(null != g_abortLastException )
            {
                string codeStr	= Text.Get( "HttpErrorCode_ExceptionRestarted" );
			    GenericUI.ShowOkDialog(
				    Text.Get( "HttpErrorCode_CommonDialogTitle" ),
				    codeStr );

			    while ( this.GenericUI.IsShowDialog == true )
			    {
				    yield return null;
			    }

                g_abortLastException    = null;
            }

            m_Notice.SetUI( m_GenericMain );
			
#if UNITY_IOS && !UNITY_TVOS && !UNITY_EDITOR
			cMbSupervisor.GenerateGameCenter();
#else
			yield return null;
#endif

			yield return mb.StartCoroutine( m_NetworkManager.RequestAuthRegister() );
			yield return mb.StartCoroutine( m_NetworkManager.RequestAccessToken() );

            while( true )
            {
				yield return mb.StartCoroutine( m_NetworkManager.GetMaintenanceInfo() );
				Samurai.Network.cMaintenanceInfomation info = m_NetworkManager.Maintenance;
				if ( info != null )
				{
					if ( info.IsMaintenance == true || info.IsHardwareMaintenance == true )
					{
						string codeStr			= Text.Get( ( info.IsHardwareMaintenance == false ? "HttpErrorCode_SoftMaintenanceCode" : "HttpErrorCode_HardMaintenanceCode" ) );
						string titleText		= Text.Get( "TitleMaintenanceTitle" );
						GenericUI.ShowRetryDialog( titleText, info.Text + "\n" + codeStr );
						while ( this.GenericUI.IsShowDialog == true )
						{
							yield return null;
						}
						continue;
					}
				}

                break;
            }
            
            yield return mb.StartCoroutine( m_NetworkManager.RequestGameStatusGet() );

			// 通信用Coroutine
			mb.StartCoroutine( m_NetworkManager.apply() );		// コネクタ要走らせ

			m_SoundManager.initialize();

			m_sceneManager.Init( mb );
            SceneManager.CurrentSceneController.AddLoadCoroutine( m_SoundManager.LoadCueSheetProcess );
			SceneManager.CurrentSceneController.Awake();

			m_initialize = true;

		}

        /// <summary>
        /// オンラインパラメータを初期化
        /// </summary>
        public  IEnumerator initializeRegister()
        {
            if( m_isInitializeRegister )
            {
                yield break;
            }

            yield return StartCoroutine( m_resourceManager.Initialize() );

            while( !m_resourceManager.IsInitialize )
            {
                yield return null;
            }

            m_ParamManager.initialize();

            while( m_ParamManager.IsLoading )
            {
                yield return null;
            }

            m_isInitializeRegister = true;
        }

		public void Update()
		{
			if ( g_abortReserve )
			{
				Abort( g_abortLastException );
				g_abortReserve = false;

				return;
			}

			cUtility.WrappingProfile( "cGameManager.Update() : m_GenericMain", delegate()
				{
					if ( m_GenericMain != null )
					{
						m_GenericMain.Update();
					}
				} );
			cUtility.WrappingProfile( "cGameManager.Update() : m_Time", delegate()
				{
					if ( m_Time != null )
					{
						m_Time.Update();
					}
				} );

            if ( m_initialize == false )
			{
				return;
			}

#if ! DEVELOPMENT_BUILD_ERROR_DISABLE
			try
#endif
			{
                cUtility.WrappingProfile( "cGameManager.Update() : m_SoundManager", delegate()
				    {
				        if ( m_SoundManager != null )
					    {
						    m_SoundManager.Update();
					    }
				    } );
                cUtility.WrappingProfile( "cGameManager.Update() : m_sceneManager", delegate()
				    {
				        if ( m_sceneManager != null )
					    {
						    m_sceneManager.Update();
					    }
				    } );
                cUtility.WrappingProfile( "cGameManager.Update() : m_NetworkManager", delegate()
				    {
				        if ( m_NetworkManager != null )
					    {
						    m_NetworkManager.Update();
					    }
				    } );

                UIWidgetFadeInManager.Update();

                g_coroutineGenerateCount            += 1;
			}
#if ! DEVELOPMENT_BUILD_ERROR_DISABLE
			catch ( System.Exception e )
			{
				#if UNITY_EDITOR
				Debug.LogError("-------- Exception of " + e.Message);
				Debug.LogError("-------- asserted @ " + e.StackTrace);
				#endif

				Abort(e);
			}
#endif
		}

		public void FixedUpdate()
		{
			if ( m_initialize == false )
			{
				return;
			}

#if ! DEVELOPMENT_BUILD_ERROR_DISABLE
			try
#endif
			{
				if ( m_SoundManager != null )
				{
					m_SoundManager.FixedUpdate();
				}
			}
#if ! DEVELOPMENT_BUILD_ERROR_DISABLE
			catch ( System.Exception e )
			{
				#if UNITY_EDITOR
				Debug.LogError("-------- Exception of " + e.Message);
				Debug.LogError("-------- asserted @ " + e.StackTrace);
				#endif

				Abort(e);
			}
#endif
		}


		public void LateUpdate()
		{
			if ( m_initialize == false )
			{
				return;
			}

#if ! DEVELOPMENT_BUILD_ERROR_DISABLE
			try
#endif
			{
				if ( m_sceneManager != null )
				{
					m_sceneManager.LateUpdate();
				}
			}
#if ! DEVELOPMENT_BUILD_ERROR_DISABLE
			catch ( System.Exception e )
			{
				#if UNITY_EDITOR
				Debug.LogError("-------- Exception of " + e.Message);
				Debug.LogError("-------- asserted @ " + e.StackTrace);
				#endif

				Abort(e);
			}
#endif
		}
		////////////////////////////////////////////////////////////////////////////////////////

		public IEnumerator Exec()
		{
			yield return 0;
		}
		
        public void AddDebugScreenText( string str )
        {
        }
		
		////////////////////////////////////////////////////////////////////////////////////////

        public static void Quit()
		{
            Application.Quit();
		}

		public static cGameManager GetInstance()
		{
			return g_gameManager;
		}

		public static cGeneralError GetGeneralError()
		{
			return g_generalError;
		}

        public static   long            coroutineGenerateCount{ get{ return g_coroutineGenerateCount; } }

        public static   int             CheckCoroutineSameGenerateCount( long generateCount )
        {
            if( g_gameManager == null )
            {
                return 0;
            }

            int sameCount = 0;

            for( int i = g_gameManager.m_coroutineList.Count - 1; i >= 0; i-- )
            {
                cCoroutine coroutine = g_gameManager.m_coroutineList[ i ];

                if( generateCount == coroutine.generateCount )
                {
                    sameCount++;
                }
                else
                {
                    break;
                }
            }

            return sameCount;
        }

        public static   int             NowCoroutineSameGenerateCount()
        {
            return CheckCoroutineSameGenerateCount( g_coroutineGenerateCount );
        }


        /// <summary>
        /// マネージャーが生成されていなくてもコルーチンを起動できるかどうかを判定する
        /// </summary>
		public static UnityEngine.Coroutine StartCoroutine( IEnumerator routine )
		{
			if( g_gameManager != null )
			{
				return g_gameManager.Mb.StartCoroutine( routine );
			}

			cMbEntryManager _instance	= cMbEntryManager.GetInstance();
			if( _instance != null )
			{
				return _instance.StartCoroutine( routine );
			}

			return null;
		}

		public static void GCCollect( bool withResourceUnloadAsset )
		{
			if( g_gameManager != null )
			{
			    cGlobalAssetBundleBinder assetBundleBinder  = g_gameManager.GlobalAssetBundleBinder;

				if( !assetBundleBinder.HighSpecMode )
				{
					cMbMemoryWarningReciever.GCCollect();

					if( withResourceUnloadAsset )
					{
						UnloadUnusedAssets();
					}
				} 
			}
		}

		public static void UnloadUnusedAssets()
		{
			if( g_gameManager != null )
			{
			    cGlobalAssetBundleBinder assetBundleBinder  = g_gameManager.GlobalAssetBundleBinder;

				if( !assetBundleBinder.HighSpecMode )
				{
					StartCoroutine( cMbMemoryWarningReciever.UnloadUnusedAssets() );
				}
			}
		}
	}
}
