using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.Sound
{
	/// <summary>
	/// サウンド制御クラス
	/// </summary>
	public class cSoundManager
	{
		private static cSoundManager g_instance = null;
		private CriAtom						m_criAtom;					//! Criサウンドオブジェクト

		private List<cSoundCueSheet>		m_CueSheets = null;			//! キュー情報 

		private System.Collections.ArrayList m_BGMPool = new System.Collections.ArrayList();		//! BGM再生プール

		private System.Collections.ArrayList m_AtomSourceList = new System.Collections.ArrayList();

		private cMbCriAtomSource			m_ActiveBGM = null;			//! 再生中のBGM
		private cMbCriAtomSource m_beforeActiveBGM = null;
		private cMbCriAtomSource m_lastStopBGM = null;
		private cMbCriAtomSource			m_ActiveJingle = null;		//! 再生中のJingle
		private bool						m_BGMAutoMuteOff = false;	//! ジングル再生に伴うBGM制御

		private int							m_QueSheetIsLoadingCounter= 0;//! キューのロード中フラグ兼カウンター。1以上はロード中状態

		private int							m_CueSheetPreloadCounter= 0;	//! キューのプリロード中フラグ兼カウンター。1以上はプリロード中状態

		private float						m_TotalBGMVolume = 1.0f;	//! BGMの最終マスターボリューム
		private float m_TotalSEVolume = 1.0f;	//! SEの最終マスターボリューム

		private float m_BGMVolume = 1.0f;			//! BGMのマスターボリューム
		private float m_SEVolume = 1.0f;			//! SEのマスターボリューム
		private float m_VoiceVolume = 1.0f;			//! Voiceのマスターボリューム
		
		private float m_SubBGMVolume = 1.0f;			//! BGMのマスターボリューム補正
		private float m_SubSEVolume = 1.0f;			//! SEのマスターボリューム補正
		private float m_SubVoiceVolume = 1.0f;			//! Voiceのマスターボリューム補正
		
		private GameObject					m_CriObj = null;			//! Criオブジェクト
		private GameObject					m_CRIWARE = null;			//! CRIWAREオブジェクト　※永続化とc#のステージ影響を合わせるため、リソースのまま配置する

		//! デストラクタ
		private void DestructorSetting()
		{
			UnityEngine.Object.DestroyImmediate (m_CriObj);
			UnityEngine.Object.DestroyImmediate (m_CRIWARE);

			m_CRIWARE = null;
			m_CriObj = null;
		}
		
		//! デストラクタ（外から呼ぶ）
		public static void DeleteInstance()
		{
			if(null != g_instance) {
				g_instance.DestructorSetting ();
			}
			g_instance = null;
		}

		//! コンストラクタ
		public cSoundManager()
		{
			if( g_instance != null ) {
				Debug.LogException( new System.Exception( "cSoundManager が二重生成されました" ) );
				return;
			}
			g_instance = this;
		}

		private string GetSeName(int id)
		{
			return string.Format ("se{0:000}", id);
		}

		public List<cSoundCueSheet> CueSheets{
			get{
				return m_CueSheets;
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public void initialize()
		{
			//! Unityのプロライセンスがないと動かせない
#if UNITY_EDITOR || UNITY_IPHONE || UNITY_STANDALONE || UNITY_ANDROID || UNITY_WIN
			if( HasUnityProLicense() )
			{
				m_CueSheets = new List<cSoundCueSheet>();
				UnityEngine.Object obj = Resources.Load( "Cri" );
				UnityEngine.Object nObj = UnityEngine.Object.Instantiate( obj );
				
				nObj.name = "Cri";
				UnityEngine.Object.DontDestroyOnLoad( nObj );
				
				m_CriObj = (GameObject)nObj;
				
				GameObject CRIWARE = GameObject.Find( "CRIWARE" );
				if( CRIWARE == null )
				{
					CRIWARE = new GameObject( "CRIWARE" );
				}
				
				CriAtom criAtom = CRIWARE.GetComponent<CriAtom>();
				if( criAtom == null )
				{
					criAtom = CRIWARE.AddComponent<CriAtom>();
					criAtom.dontDestroyOnLoad = true;
					criAtom.dspBusSetting = "SamuraiDspBusSetting_0";
					criAtom.acfFile = string.Empty;
					string acfPath = streamingAssetsPathFromStreamingAssets + "PresetADX2/Samurai.acf";
					CriFsBinder acfbinder = null;
					CriAtomEx.RegisterAcf(acfbinder, acfPath);
					UnityEngine.Object.DontDestroyOnLoad( CRIWARE );
					CriAtom.AttachDspBusSetting( "SamuraiDspBusSetting_0" );
				}
				
				m_CRIWARE = CRIWARE;
				m_criAtom = criAtom;
			}
			
			LoadCueSheetBackground( "PermanentlySE" );
#endif
		}

		bool m_isInitializeRegister = false;
		/// <summary>
		/// サウンド登録初期化処理
		/// </summary>
		public IEnumerator initializeRegister()
		{
			if( m_isInitializeRegister )
			{
				Debug.LogInfo( "cSoundManager.initializeRegister() is done already." );
				yield break;
			}
			m_isInitializeRegister = true;
			
			bool dataBroken = false;
			//! Unityのプロライセンスがないと動かせない
#if UNITY_EDITOR || UNITY_IPHONE || UNITY_STANDALONE || UNITY_ANDROID || UNITY_WIN
			if( HasUnityProLicense() )
			{
				ReleaseCueSheet( "PermanentlySE" );
				
				// 格納されたサウンドを解放しておきます
				yield return ClearCueSheet();
				
				yield return cCriticalSectionManager.Lock<eCriticalSection>( eCriticalSection.SoundInitialize, true, string.Empty );
				
				// ADX2のリソースをダウンロードして刷新します
				bool downloadUsed = true;
				
				Samurai.App.cResourceManager rmng = Samurai.App.cResourceManager.GetInstance();
				string data_name = "ADX2/ACF";
				cDlcManifest crc = rmng.getDlcManifestFromCpkPath( data_name );
				if( crc != null && !rmng.editorMode )
				{
					if( downloadUsed != false )
					{
						while( true ){
							string url = string.Empty;
							cAssetBundle ab = rmng.LoadCPK( data_name );
							while( ab.IsLoading ){
								yield return null;
							}
							try{
								url = ab.url.Replace( "file://", string.Empty );
							}
							catch( System.Exception e ){
								Debug.LogError(e.Message);
								dataBroken = true;
							}
							ab.Unload( false );
							ab = null;
							
							if( dataBroken ){
								dataBroken = false;
								Samurai.Network.cDlcErrorHandler broken = new Samurai.Network.cDlcErrorHandler( Samurai.Network.cDlcErrorHandler.eDialogMode.DataBroken );
								yield return broken.ErrorDialog();
								if( !broken.isRetrySelected ){
									cCriticalSectionManager.Unlock<eCriticalSection>( eCriticalSection.SoundInitialize );
									Samurai.App.cGameManager.Abort( null );
									yield break;
								}
							}
							else{
								CriFsBinder binder = null;
								CriFsBindRequest bindRequest = null;
								try{
									binder = new CriFsBinder();
									bindRequest = CriFsUtility.BindCpk( binder, url );
								}
								catch( System.Exception e ){
									Debug.LogError(e.Message);
									dataBroken = true;
								}
								
								if( dataBroken ){
									cAssetBundle.DeleteDlcContents( true, data_name );
									
									dataBroken = false;
									Samurai.Network.cDlcErrorHandler broken = new Samurai.Network.cDlcErrorHandler( Samurai.Network.cDlcErrorHandler.eDialogMode.DataBroken );
									yield return broken.ErrorDialog();
									if( !broken.isRetrySelected ){
										cCriticalSectionManager.Unlock<eCriticalSection>( eCriticalSection.SoundInitialize );
										Samurai.App.cGameManager.Abort( null );
										yield break;
									}
								}
								else{
									yield return bindRequest.WaitForDone( Samurai.App.cResourceManager.GetMb() );
									
									try{
										if (bindRequest.error != null)
										{
											dataBroken = true;
										}
										else{
											
											string acfPath = "Samurai.acf";
											
											CriAtom.DetachDspBusSetting ();
											CriAtomEx.UnregisterAcf ();
											CriAtomEx.RegisterAcf (binder, acfPath);
											
											// DSPの設定ファイル情報を登録し、使用するバスのDSP情報を設定する
											CriAtom.AttachDspBusSetting ("SamuraiDspBusSetting_0");
											
											// ペンディングになっているロードリクエストとバインダを破棄
											// ※登録時は解放してはいけない
											bindRequest.Dispose ();
											bindRequest = null;
											
											binder.Dispose ();
											binder = null;
										}
									}
									catch( System.Exception e ){
										Debug.LogError(e.Message);
										dataBroken = true;
									}
									if( !dataBroken ){
										break;
									}
									else{
										cAssetBundle.DeleteDlcContents( true, data_name );
										
										if( bindRequest != null ){
											bindRequest.Dispose();
											bindRequest = null;
										}
										if( binder != null ){
											binder.Dispose();
											binder = null;
										}
										dataBroken = false;
										Samurai.Network.cDlcErrorHandler broken = new Samurai.Network.cDlcErrorHandler( Samurai.Network.cDlcErrorHandler.eDialogMode.DataBroken );
										yield return broken.ErrorDialog();
										if( !broken.isRetrySelected ){
											cCriticalSectionManager.Unlock<eCriticalSection>( eCriticalSection.SoundInitialize );
											Samurai.App.cGameManager.Abort( null );
											yield break;
										}
									}
								}
							}
						}
					}
				}
				
				cCriticalSectionManager.Unlock<eCriticalSection>( eCriticalSection.SoundInitialize );
				
				LoadCueSheetBackground( "PermanentlySE" );
			}
#endif
		}
		
		// CriAtom.AddCueSheet にそのまま指定できる場所を返す
		private string streamingAssetsPath
		{
			get {
				return	UnityEngine.Application.platform ==
					RuntimePlatform.Android
						? string.Empty : CriWare.streamingAssetsPath + "/";
			}
		}

		private string streamingAssetsPathFromStreamingAssets
		{
			get {
				return	UnityEngine.Application.platform ==
					RuntimePlatform.Android
						? string.Empty : CriWare.streamingAssetsPath + "/";
			}
		}

		/// <summary>
		/// Unityプロライセンス情報を取得
		/// </summary>
		/// <returns>利用可能ならtrue</returns>
		private bool HasUnityProLicense()
		{
			return UnityEngine.Application.HasProLicense();
		}
		
		/// <summary>
		/// ボイスを再生しない状態かどうか
		/// </summary>
		public static bool VoiceIgnored(string name)
		{
			Samurai.App.cResourceManager rmng = Samurai.App.cResourceManager.GetInstance();
			cDlcManifest dms = rmng.getDlcManifestFromCpkPath( "ADX2/" + name );
			return (!rmng.voiceEnabled && ((dms != null && dms.ignoreCategory == eIgnoreCategories.Voice) || name.IndexOf("VO_") != -1));
		}
		

		/// <summary>
		/// キューロードの内部処理
		/// </summary>
		private IEnumerator LoadCueSheetPrivateProcess( string name, bool DLCDownloadMode = false )
		{
			m_QueSheetIsLoadingCounter++;
			 
			cSoundCueSheet myCueSheet = new cSoundCueSheet();
			myCueSheet.AddReference();
			myCueSheet.DetermineName = name;
			
			m_CueSheets.Add( myCueSheet );
			
			string acbPath = name + ".acb";
			string awbPath = name + ".awb";
			CriFsBinder binder = null;
			
			
			string data_name = "ADX2/" + name;
			bool downloadUsed = true;
			Samurai.App.cResourceManager rmng = Samurai.App.cResourceManager.GetInstance();
			CriAtomCueSheet cuesheet = null;
			cDlcManifest crc = rmng.getDlcManifestFromCpkPath( data_name );
			
			if( crc != null && !rmng.editorMode && downloadUsed != false )
			{
				// DLC
				string url = string.Empty;

				if (cYieldSlicer.globalSlicer.isYield)
				{
					yield return null;
				}

				if (DLCDownloadMode && rmng.IsExistsCPKFromPathCache(data_name))
				{
					m_CueSheets.Remove( myCueSheet );
					m_QueSheetIsLoadingCounter--;
					yield break;
				}

				if (rmng.IsExistsCPKFromPathCache(data_name)) {
					if (crc.cache == eCacheType.Documents) {
						url = cAssetBundle.GetDocumentsPath() + crc.fileName;
					}
					else{
						url = cAssetBundle.GetCachePath() + crc.fileName;
					}
				}
				else{
					cAssetBundle ab = rmng.LoadCPK( data_name );
					while( ab.IsLoading ){
						yield return null;
					}
					url = ab.url.Replace( "file://", string.Empty );
					ab.Unload( false );
				}

				if (DLCDownloadMode)
				{
					m_CueSheets.Remove( myCueSheet );
					m_QueSheetIsLoadingCounter--;
					yield break;
				}

				yield return cCriticalSectionManager.Lock<eCriticalSection>( eCriticalSection.AssetBundleRequest, true, "cSoundManager.LoadCueSheetPrivateProcess() ... [" + name + "]," );
				
				if (cYieldSlicer.globalSlicer.isYield)
				{
					yield return null;
				}

				CriFsBindRequest bindRequest = null;
				binder = new CriFsBinder();
				bindRequest = CriFsUtility.BindCpk( binder, url );
				while( !bindRequest.isDone ){
					yield return null;
				}

				if (cYieldSlicer.globalSlicer.isYield)
				{
					yield return null;
				}
				
				if( bindRequest.error != null ){
					Debug.LogError( "sound cue sheet load error! : " + bindRequest.error );
					cCriticalSectionManager.Unlock<eCriticalSection>( eCriticalSection.AssetBundleRequest );
					m_QueSheetIsLoadingCounter--;
					yield break;
				}
				
				long acbFileSize = 0;
				long awbFileSize = 0;
				
				// ADX2のSampleコードで確認した結果、異なるスレッドからファイル情報を取得すると、重くなる事が確認できたので、スレッドにしています
				//! NOTE スレッドの中でC#やGameObjetにアクセスできない
				//! C#の情報にアクセスする可能性がある場合は、ロック下さい
				//! そもそも利用しない場合は、この関数内で改めて定義ください
				yield return cThread.Start( () => {
					
					acbFileSize = binder.GetFileSize( acbPath );
					awbFileSize = binder.GetFileSize( awbPath );
					if( acbFileSize < 0L ){
						acbPath = string.Empty;
					}
					if( awbFileSize < 0L ){
						awbPath = string.Empty;
					}
					
					myCueSheet.setMemChecker( (uint)acbFileSize, data_name );
				} );
				
				if (cYieldSlicer.globalSlicer.isYield)
				{
					yield return null;
				}

				Debug.Log( eTTY.Sound, "acb file size = " + acbFileSize );
				Debug.Log( eTTY.Sound, "awb file size = " + awbFileSize );
				
				cuesheet = CriAtom.AddCueSheet( name, acbPath, awbPath, binder );
				cCriticalSectionManager.Unlock<eCriticalSection>( eCriticalSection.AssetBundleRequest );
				
			}
			else{
				// AssetBundle を使わない
				acbPath = streamingAssetsPath + "ADX2/" + name + "/" + acbPath;
				awbPath = streamingAssetsPath + "ADX2/" + name + "/" + awbPath;
				cuesheet = CriAtom.AddCueSheet( name, acbPath, awbPath );
				yield return null;
			}
			
			myCueSheet.binder = binder;
			
			m_QueSheetIsLoadingCounter--;
			m_CueSheetPreloadCounter++;
			yield return cThread.Start (() => {
				myCueSheet.preloadCueNameList(name, cuesheet);
			});
			m_CueSheetPreloadCounter--;
		}

		Dictionary<string, string> m_SpeedingNamePool = new Dictionary<string, string>();

		/// <summary>
		/// キューネームとキューシート名の参照テーブルを作成します。
		/// ※for文による全検索が重いので、このタイミングで辞書型を作成します
		/// ※現状、キューシート内の同名キューは想定していません。
		/// </summary>
		public IEnumerator generateSpeedingNamePool()
		{
			if( m_criAtom == null ){ yield break; }

			Dictionary<string, string> SpeedingNamePool = new Dictionary<string, string> ();
			yield return cThread.Start (() => {
				Array.ForEach( m_criAtom.cueSheets, (CriAtomCueSheet cs) => {
						CriAtomExAcb acb = cs.acb;
						if( acb != null ){
							Array.ForEach( acb.GetCueInfoList(), (CriAtomEx.CueInfo x) => {
									if( !SpeedingNamePool.ContainsKey( x.name ) ){
										SpeedingNamePool.Add( x.name, cs.name );
									}
								} );
						}
					} );
			});

			m_SpeedingNamePool = SpeedingNamePool;
		}

		public List<string> getCueNames(string cueSheetName)
		{
			List<string> cueNames = new List<string>();
			if (m_criAtom != null) {
				lock( m_criAtom.cueSheets ){
					
					int index = Array.FindIndex (m_criAtom.cueSheets, cs => cs.name == cueSheetName);
					if (0 <= index) {
						CriAtomExAcb acb = m_criAtom.cueSheets [index].acb;
						Array.ForEach (acb.GetCueInfoList(), x => {
							cueNames.Add( x.name );
						});
					}
				}
			}
			return cueNames;
		}

		public static IEnumerator generateSpeedingNamePool(List<string> SoundQueSheetNames, Action<Dictionary<string, string>> resultCallback)
		{
			if (g_instance == null) {
				yield break;
			}

			Dictionary<string, string> SpeedingNamePool = new Dictionary<string, string> ();
			yield return cThread.Start ( () => {
				SoundQueSheetNames.ForEach( cueSheetName =>
				                           g_instance.getCueNames(cueSheetName).ForEach(cueName => {
					if (!SpeedingNamePool.ContainsKey (cueName)) {
						SpeedingNamePool.Add (cueName, cueSheetName);
					}
				}) );
			});
			resultCallback.Invoke( SpeedingNamePool );
		}

		/// <summary>
		/// キューシートの読み込み
		/// </summary>
		/// <param name="name">acb/awb ファイル名</param>
		public IEnumerator LoadCueSheet( string name, bool DLCDownloadMode = false )
		{
			//! Unityのプロライセンスがないと動かせない
#if UNITY_EDITOR || UNITY_IPHONE || UNITY_STANDALONE || UNITY_ANDROID || UNITY_WIN
			if( !HasUnityProLicense() )
			{
				yield break;
			}
#endif
			if( VoiceIgnored(name) )
			{
				yield break;
			}
			
			cSoundCueSheet cueSheet = m_CueSheets.Find((s) => (s.DetermineName == name));
			if( cueSheet != null )
			{
				cueSheet.AddReference();
				yield break;
			}

			yield return LoadCueSheetPrivateProcess( name, DLCDownloadMode );
		}

		/// <summary>
		/// 裏キューシートの読み込み
		/// </summary>
		/// <param name="name">acb/awb ファイル名</param>
		public void LoadCueSheetBackground( string name )
		{
			//! Unityのプロライセンスがないと動かせない
#if UNITY_EDITOR || UNITY_IPHONE || UNITY_STANDALONE || UNITY_ANDROID || UNITY_WIN
			if( !HasUnityProLicense() )
			{
				return;
			}
#endif
			if( VoiceIgnored(name) )
			{
				return;
			}
			
			cSoundCueSheet cueSheet = m_CueSheets.Find((s) => (s.DetermineName == name));
			if( cueSheet != null )
			{
				cueSheet.AddReference();
				return;
			}
			
			Samurai.App.cResourceManager.GetMb().StartCoroutine( LoadCueSheetPrivateProcess( name ) );
		}

		/// <summary>
		/// キューシートの解放
		/// </summary>
		public void ReleaseCueSheet( string name )
		{
			//! Unityのプロライセンスがないと動かせない
#if UNITY_EDITOR || UNITY_IPHONE || UNITY_STANDALONE || UNITY_ANDROID || UNITY_WIN
			if( !HasUnityProLicense() )
			{
				return;
			}
#endif
			cSoundCueSheet cueSheet = m_CueSheets.Find((s) => (s.DetermineName == name));
			if (cueSheet != null)
			{
				cueSheet.AddReleaseCounter();
			}
		}

		public void ReleaseCueSheetImmediate( string name )
		{
#if UNITY_EDITOR || UNITY_IPHONE || UNITY_STANDALONE || UNITY_ANDROID || UNITY_WIN
			if( !HasUnityProLicense() )
			{
				return;
			}
#endif
			cSoundCueSheet trashCan = null;
			cSoundCueSheet cueSheet = m_CueSheets.Find((s) => (s.DetermineName == name));
			if (cueSheet != null)
			{
				int state = cueSheet.Release();
				if (state <= 0)
				{
					trashCan = cueSheet;
				}
			}
			
			if (trashCan != null)
			{
				m_CueSheets.Remove( trashCan );
				CriAtom.RemoveCueSheet( name );
				trashCan.Dispose();
				trashCan = null;

				if (IsReleaseAndRemove (name)
					&& m_AfterDeleteFileList.FindIndex (x => x == name) < 0) {
					m_AfterDeleteFileList.Add (name);
				}

			}
		}

		public static bool IsReleaseAndRemove(string name)
		{
			return (name.IndexOf( "VO_DL_" ) != -1);
		}

		private List<string> m_AfterDeleteFileList = new List<string> ();

		private List<cSoundCueSheet> m_ClearCueSheetNowait_keylist = new List<cSoundCueSheet>();

		public void ClearCueSheetNowait()
		{
			List<cSoundCueSheet> keylist = m_ClearCueSheetNowait_keylist;
			keylist.Clear();
			if( HasUnityProLicense() )
			{
				m_CueSheets.ForEach( sheet => {
					int releaseCount = sheet.ReleaseCounter;
					if( releaseCount > 0 ){
						keylist.Add( sheet );
					}
				} );
				keylist.ForEach( sheet => {
					int count = sheet.ReleaseCounter;
					for( int i = 0; i < count; ++i ){
						this.ReleaseCueSheetImmediate( sheet.DetermineName );
						sheet.DecReleaseCounter();
					}
				} );
				
				m_AfterDeleteFileList.ForEach (x => {
					cAssetBundle.DeleteDlcContents( true, "ADX2/" + x );
					Debug.Log(eTTY.Sound, "DLC removed! : " + x);
				});

				m_AfterDeleteFileList.Clear ();
			}
		}
		
		/// <summary>
		/// キューシートを全て解放
		/// </summary>
		/// <returns></returns>
		public IEnumerator ClearCueSheet()
		{
			while (true)
			{
				int ignoreCount = 0;

				foreach (cMbCriAtomSource source in m_AtomSourceList) {
					if (source.SceneChangeBehaviour == eSoundSourceSceneChangeBehaviour.AutoFade || source.SceneChangeBehaviour == eSoundSourceSceneChangeBehaviour.PlayBGMNextPlay) {
						ignoreCount++;
					}
					if (source.isAcrossScene && source.isAcrossSceneEnd) {
						ignoreCount++;
					}
					if( source.SceneChangeBehaviour == eSoundSourceSceneChangeBehaviour.PlayForcibility ) {
						source.StopLoop();
					}
				}

				if (m_AtomSourceList.Count <= ignoreCount) {
					break;
				}

				yield return null;
			}
			
			ClearCueSheetNowait();
			
			m_SpeedingNamePool.Clear();

			yield return null;
		}
		

		/// <summary>
		/// キュー名からCriAtomCueSheet.nameを割り出し、音を再生する
		/// ※Editorモードだと、Cueの自動列挙中に例外が発生するので、コストが増えるが自力編成
		/// </summary>
		/// <param name="queName">キューネーム</param>
		/// <param name="loop">ループするかどうか</param>
		/// <param name="selecter">Atomエクスプローラーのセレクタ名</param>
		/// <param name="selecterLabel">Atomエクスプローラーのセレクタラベル名</param>
		/// <returns></returns>
		private cMbCriAtomSource Play( string queName, bool loop, string selecter, string selecterLabel, float volume = 1.0f )
		{
			//! Unityのプロライセンスがないと動かせない
#if UNITY_EDITOR || UNITY_IPHONE || UNITY_STANDALONE || UNITY_ANDROID || UNITY_WIN
			if( !HasUnityProLicense() )
			{
				return null;
			}
#endif
			if( m_criAtom == null )
			{
				return	null;
			}
			string queSheetName = string.Empty;


			if( m_SpeedingNamePool.ContainsKey( queName ) ){
				if( HasCueSheet( m_SpeedingNamePool[queName] ) ){
					queSheetName = m_SpeedingNamePool[queName];
				}
				else{
					m_SpeedingNamePool.Remove(queName);
				}
			}

			if(	string.IsNullOrEmpty( queSheetName ) )
			{
				CriAtomCueSheet cueSheet = Array.Find( m_criAtom.cueSheets, (CriAtomCueSheet cs) => {
					var x = cs.acb;
					if( x != null ){
						return Array.FindIndex( x.GetCueInfoList(), (CriAtomEx.CueInfo y) => {
							return y.name == queName;
						} ) >= 0;
					}
					return false;
				});
				if( cueSheet != null ){
					queSheetName = cueSheet.name;
					m_SpeedingNamePool.Add( queName, queSheetName );
				}
			}

			if( !string.IsNullOrEmpty( queSheetName ) )
			{
				return Play( queSheetName, queName, loop, selecter, selecterLabel, volume );
			}
			return null;
		}

		/// <summary>
		/// キューシート有りで音を再生する
		/// </summary>
		/// <param name="queSheetName"></param>
		/// <param name="queName"></param>
		/// <param name="loop"></param>
		/// <param name="selecter"></param>
		/// <param name="selecterLabel"></param>
		/// <param name="volume"></param>
		/// <returns></returns>
		private cMbCriAtomSource Play( string queSheetName, string queName, bool loop, string selecter, string selecterLabel, float volume )
		{
			//! Unityのプロライセンスがないと動かせない
#if UNITY_EDITOR || UNITY_IPHONE || UNITY_STANDALONE || UNITY_ANDROID || UNITY_WIN
			if( !HasUnityProLicense() )
			{
				return null;
			}
#endif
			
			if( VoiceIgnored(queSheetName) )
			{
				return null;
			}
			
			GameObject obj = new GameObject( "sound : " + queName );
			obj.transform.parent = m_CriObj.transform;
			
			//! 音情報を取得
			CriAtomSourceExtra atomSource = obj.AddComponent<CriAtomSourceExtra>();
			
			// ADXのデジタイズデータを読み込みます！
			float pitch = 1.0f;
			atomSource.cueSheet = queSheetName;
			atomSource.cueName = queName;
			atomSource.loop = loop;
			atomSource.volume = volume;
			atomSource.pitch = pitch;

			if( selecter!=string.Empty && selecterLabel!=string.Empty )
			{
				atomSource.Player.SetSelectorLabel( selecter, selecterLabel );
			}
			
			//! 音を再生
			atomSource.Play( queName );
			
			
			cMbCriAtomSource addBehaviorSource = obj.AddComponent<cMbCriAtomSource>();
			
			CriAtomCueSheet cuesheet = Array.Find( m_criAtom.cueSheets, x => queSheetName == x.name );
			
			addBehaviorSource.cueSheet = cuesheet;

			if( atomSource.status==CriAtomSource.Status.Error )
			{
				Debug.LogWarning("PlaySound : cue name is failed! : " + queSheetName + ">" + queName);
				return null;
			}

			Debug.Log( eTTY.Network,
				"Sound Play : " + queSheetName + ">" + queName);

			m_AtomSourceList.Add( addBehaviorSource );
			
			return addBehaviorSource;
		}

		public void StopAllForSystemCall()
		{
			foreach( cMbCriAtomSource source in m_AtomSourceList ){
				source.AutoDestroy = true;

				if( source.SceneChangeBehaviour == eSoundSourceSceneChangeBehaviour.AutoFade 
				|| source.SceneChangeBehaviour == eSoundSourceSceneChangeBehaviour.PlayBGMNextPlay 
				|| source.isAcrossScene ){
					continue;
				}
				source.StopFade ();
			}
		}

		public void StopAccrossSceneAllForSystemCall()
		{
			foreach( cMbCriAtomSource source in m_AtomSourceList ){
				if (source.isAcrossScene) {
					source.acrossSceneAbort ();
				}
			}
		}

		/// <summary>
		/// 全ボイスとSEの停止
		/// </summary>
		public void StopAllVoiceAndSE()
		{
			foreach( cMbCriAtomSource source in m_AtomSourceList ){
				{
					bool isContinue = false;
					foreach( cMbCriAtomSource bgm in m_BGMPool ){
						if( source == bgm ){
							isContinue = true;
							break;
						}
					}
					if( isContinue ){
						continue;
					}
				}
				source.AutoDestroy = true;
				source.StopFade ();
			}
		}


		/// <summary>
		/// SEの再生
		/// </summary>
		/// <param name="name">キューシート上の名称</param>
		public cMbCriAtomSource PlaySE(string queName, bool loop = false, string selecter = "", string selecterLabel = "")
		{
			return Play(queName, loop, selecter, selecterLabel, m_TotalSEVolume);
		}

		/// <summary>
		/// SEの再生
		/// </summary>
		/// <param name="queSheetName">キューシート名</param>
		/// <param name="queName">キューシート上の名称</param>
		public cMbCriAtomSource PlaySE(string queSheetName, string queName, bool loop = false, string selecter = "", string selecterLabel = "")
		{
			return Play( queSheetName, queName, loop, selecter, selecterLabel, m_TotalSEVolume );
		}

		/// <summary>
		/// SE ID からの再生
		/// </summary>
		/// <param name="SEID">SE ID</param>
		public cMbCriAtomSource PlaySE( int SEID, bool loop = false )
		{
			if( SEID == 0 )
			{
				return null;
			}
			
			if( 1 <= SEID && SEID <= 99 )
			{
				return PlaySE(GetSeName(SEID), loop);
			}
			
			Debug.LogWarning("SE ID is failed! : " + SEID );
			return	null;
		}
		
		/// <summary>
		/// PermanentlySE ID からの再生
		/// </summary>
		/// <param name="SEID">PermanentlySE ID</param>
		public cMbCriAtomSource PlaySE( ePermanentlySE SEID, bool loop = false )
		{
			if( SEID == ePermanentlySE.None )
			{
				return null;
			}
			
			return PlaySE( (int)SEID, loop );
		}

		/// <summary>
		/// Voiceの再生
		/// </summary>
		/// <param name="name">キューシート上の名称</param>
		public cMbCriAtomSource PlayVoice(string queName, bool loop = false, string selecter = "", string selecterLabel = "")
		{
			cMbCriAtomSource source = Play(queName, loop, selecter, selecterLabel, m_VoiceVolume * m_SubVoiceVolume);
			if (source != null)
			{
				source.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.PlayForcibility;
				source.acrossScene(0);
			}
			return source;
		}
		
		/// <summary>
		/// Voiceの再生
		/// </summary>
		/// <param name="queSheetName">キューシート名</param>
		/// <param name="queName">キューシート上の名称</param>
		public cMbCriAtomSource PlayVoice(string queSheetName, string queName, bool loop = false, string selecter = "", string selecterLabel = "")
		{
			cMbCriAtomSource source = Play( queSheetName, queName, loop, selecter, selecterLabel, m_VoiceVolume * m_SubVoiceVolume );
			if (source != null)
			{
				source.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.PlayForcibility;
				source.acrossScene(0);
			}
			return source;
		}

		public cMbCriAtomSource PlayVoiceForDemo(string queSheetName, string queName, bool loop = false, string selecter = "", string selecterLabel = "")
		{
			cMbCriAtomSource source = Play( queSheetName, queName, loop, selecter, selecterLabel, m_VoiceVolume * m_SubVoiceVolume );
			if (source != null)
			{
				source.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.PlayForcibility;
			}
			return source;
		}

		/// <summary>
		/// ジングル再生の共通処理
		/// </summary>
		/// <param name="BGMAutoMuteOff">BGMの自動ミュート制御を有効にするかどうか</param>
		private bool PlayJingleCommonProcess( bool BGMAutoMuteOff )
		{
			m_BGMAutoMuteOff = BGMAutoMuteOff;
			if( m_ActiveBGM != null )
			{
				m_ActiveBGM.Mute();
			}
			return true;
		}

		public cMbCriAtomSource ActiveJingle{
			get{
				return m_ActiveJingle;
			}
		}

		/// <summary>
		/// Jingleの再生
		/// </summary>
		/// <param name="queName">キューシート上の名称</param>
		/// <param name="BGMAutoMuteOff">BGMの自動ミュート制御を有効にするかどうか</param>
		[Obsolete("unused!")]
		public void PlayJingle(string queName, bool BGMAutoMuteOff, string selecter = "", string selecterLabel = "")
		{
			PlayJingleCommonProcess( BGMAutoMuteOff );
			m_ActiveJingle = Play( queName, false, selecter, selecterLabel, m_TotalBGMVolume );
		}

		/// <summary>
		/// Jingleの再生
		/// </summary>
		/// <param name="queSheetName">キューシート名</param>
		/// <param name="queName">キューシート上の名称</param>
		/// <param name="BGMAutoMuteOff">BGMの自動ミュート制御を有効にするかどうか</param>
		[Obsolete("unused!")]
		public void PlayJingle(string queSheetName, string queName, bool BGMAutoMuteOff, string selecter = "", string selecterLabel = "")
		{
			PlayJingleCommonProcess( BGMAutoMuteOff );
			m_ActiveJingle = Play( queSheetName, queName, false, selecter, selecterLabel, m_TotalBGMVolume );
		}

		/// <summary>
		/// Jingleの停止
		/// </summary>
		[Obsolete("unused!")]
		public void StopJingle()
		{
			if( m_ActiveJingle != null )
			{
				m_ActiveJingle.StopFade();
			}
		}
		
		/// <summary>
		/// Jingleの再生中か
		/// </summary>
		/// <returns>true:再生中</returns>
		[Obsolete("unused!")]
		public bool IsPlayJingle
		{
			get { return ( m_ActiveJingle!=null && m_ActiveJingle.source.status==CriAtomSource.Status.Playing ); }
		}
		
		private bool PlayBGMCommonProcess( string queName, bool isAutoFadeIgnored )
		{
			if( m_ActiveBGM != null )
			{
				if (isPlayLastStopBGM () && m_lastStopBGM.source.name == "sound : " + queName) {
					m_lastStopBGM.cancelAcrossSceneBgm ();
					m_ActiveBGM = m_lastStopBGM;
					if (isAutoFadeIgnored) {
						m_ActiveBGM.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.None;
					}
					m_lastStopBGM = null;
					return true;
				}
				
				if( m_ActiveBGM.source.name == "sound : " + queName )
				{
					return true;
				}
				StopLastStopBGM ();
				foreach( cMbCriAtomSource bgm in m_BGMPool ){
					if( bgm.source.name == "sound : " + queName )
					{
						m_beforeActiveBGM = m_ActiveBGM;
						m_ActiveBGM = bgm;
						m_ActiveBGM.MuteOff();
						return true;
					}
				}
			}

			return false;
		}

		public cMbCriAtomSource ActiveBGM{
			get{
				return m_ActiveBGM;
			}
		}

		/// <summary>
		/// BGMの再生
		/// </summary>
		/// <param name="queName">キューシート上の名称</param>
		public cMbCriAtomSource PlayBGM(string queName, bool isAutoFadeIgnored = false, string selecter = "", string selecterLabel = "")
		{
			//! Unityのプロライセンスがないと動かせない
#if UNITY_EDITOR || UNITY_IPHONE || UNITY_STANDALONE || UNITY_ANDROID || UNITY_WIN
			if( !HasUnityProLicense() )
			{
				return null;
			}
#endif
			if( PlayBGMCommonProcess( queName, isAutoFadeIgnored ) ){
				return null;
			}
			m_beforeActiveBGM = m_ActiveBGM;
			m_ActiveBGM = Play( queName, true, selecter, selecterLabel, m_TotalBGMVolume );
			if( m_ActiveBGM != null )
			{
				m_ActiveBGM.StopRevert();
				if( isAutoFadeIgnored ){
					m_ActiveBGM.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.None;
				}
				m_BGMPool.Add( m_ActiveBGM );
			}
			return m_ActiveBGM;
		}
		
		/// <summary>
		/// BGMの再生
		/// </summary>
		/// <param name="queSheetName">キューシート名</param>
		/// <param name="queName">キューシート上の名称</param>
		public void PlayBGM(string queSheetName, string queName, bool isAutoFadeIgnored = false, string selecter = "", string selecterLabel = "")
		{
			//! Unityのプロライセンスがないと動かせない
#if UNITY_EDITOR || UNITY_IPHONE || UNITY_STANDALONE || UNITY_ANDROID || UNITY_WIN
			if( !HasUnityProLicense() )
			{
				return;
			}
#endif
			if( PlayBGMCommonProcess( queName, isAutoFadeIgnored ) ){
				return;
			}
			m_beforeActiveBGM = m_ActiveBGM;
			m_ActiveBGM = Play( queSheetName, queName, true, selecter, selecterLabel, m_TotalBGMVolume );
			if( m_ActiveBGM != null )
			{
				if( isAutoFadeIgnored ){
					m_ActiveBGM.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.None;
				}
				m_BGMPool.Add( m_ActiveBGM );
			}
		}
		
		/// <summary>
		/// BGMの停止
		/// </summary>
		public void StopBGM()
		{
			if( m_ActiveBGM != null )
			{
				m_ActiveBGM.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.AutoFade;
				m_ActiveBGM.StopFade();
				m_lastStopBGM = m_ActiveBGM;
			}
		}

		public void StopBGMReserved()
		{
			if( m_ActiveBGM != null )
			{
				m_ActiveBGM.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.PlayBGMNextPlay;
				m_ActiveBGM.acrossSceneBgm();
				m_lastStopBGM = m_ActiveBGM;
			}
		}

		private string[] m_bgmReservedScenes = null;
		public void SetStopBGMReservedScene( params string[] scenenames ){
			m_bgmReservedScenes = scenenames;
		}

		public bool isBgmReservedIgnoreScene(string sceneName){
			if( m_bgmReservedScenes == null ){
				return true;
			}
			return (m_bgmReservedScenes.FindIndex (x => x == sceneName) < 0);
		}

		public void StopLastStopBGM(){
			if (isPlayLastStopBGM()) {
				m_lastStopBGM.AutoDestroy = true;
				m_lastStopBGM.StopFade ();
				m_lastStopBGM = null;
			}
		}
		
		private bool isPlayLastStopBGM(){
			return (m_lastStopBGM != null && m_lastStopBGM.SceneChangeBehaviour == eSoundSourceSceneChangeBehaviour.PlayBGMNextPlay);
		}

		public void StopBGMAll()
		{
			StopLastStopBGM ();
			if( m_ActiveBGM != null )
			{
				m_ActiveBGM.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.AutoFade;
				m_ActiveBGM.StopFade();
				m_lastStopBGM = m_ActiveBGM;
			}
			if (m_beforeActiveBGM != null) {
				m_beforeActiveBGM.SceneChangeBehaviour = eSoundSourceSceneChangeBehaviour.None;
				m_beforeActiveBGM.StopImmediate();
				m_beforeActiveBGM = null;
			}
		}

		/// <summary>
		/// 停止したBGMが再生中かどうかを判定 (StopBGMを複数回呼ぶと、最新のactiveBGMが参照されてしまう為)
		/// </summary>
		/// <value><c>true</c> if this instance is play last BGM; otherwise, <c>false</c>.</value>
		public bool IsPlayLastBGM {
			get {
				if( m_ActiveBGM != m_lastStopBGM ){
					m_lastStopBGM = null;
					return false;
				}
				return IsPlayBGM;
			}
		}

		/// <summary>
		/// BGMの再生中か
		/// </summary>
		/// <returns>true:再生中</returns>
		public bool IsPlayBGM
		{
			get { return ( m_ActiveBGM!=null && m_ActiveBGM.IsPlaying ); }
		}
		
		/// <summary>
		/// BGMのミュート解除
		/// </summary>
		public void MuteOffBGM()
		{
			if( m_ActiveBGM != null )
			{
				m_ActiveBGM.MuteOff();
			}
		}
		
		/// <summary>
		/// BGMのミュート状態
		/// </summary>
		/// <returns>true:ミュート中</returns>
		public bool IsMuteBGM
		{
			get { return m_BGMAutoMuteOff; }
		}

		public bool HasCue(string queSheetName, string queName)
		{
			//! Unityのプロライセンスがないと動かせない
#if UNITY_EDITOR || UNITY_IPHONE || UNITY_STANDALONE || UNITY_ANDROID || UNITY_WIN
			if( !HasUnityProLicense() )
			{
				return false;
			}
#endif
			if( HasCueSpeeding( queSheetName, queName ) ){
				return true;
			}
			var cueSheet = m_CueSheets.Find( x => x.DetermineName == queSheetName );
			return (cueSheet != null) && (cueSheet.cueNameList.FindIndex( x => x == queName ) >= 0);
		}

		public bool HasCueSpeeding(string queSheetName, string queName)
		{
			return (m_SpeedingNamePool.ContainsKey( queName ) && m_SpeedingNamePool[queName] == queSheetName);
		}

		public bool HasCueSheet(string queSheetName)
		{
#if UNITY_EDITOR || UNITY_IPHONE || UNITY_STANDALONE || UNITY_ANDROID || UNITY_WIN
			if( !HasUnityProLicense() )
			{
				return false;
			}
#endif
			try{
				return Array.Find( m_criAtom.cueSheets, x => queSheetName == x.name ) != null;
			}
			catch( System.Exception e ){
				Debug.LogError( "cSoundManager.HasCueSheet().queSheetName=" + queSheetName + " ... " + e.Message );
			}
			return false;
		}
		
		/// <summary>
		/// 生成したサウンドを削除
		/// </summary>
		/// <param name="sound">生成したサウンドオブジェクト</param>
		public void DestroyActiveSound(cMbCriAtomSource sound)
		{
			if( m_ActiveBGM == sound )
			{
				m_ActiveBGM = m_beforeActiveBGM;
				m_beforeActiveBGM = null;
				if( m_ActiveBGM == null )
				{
					m_lastStopBGM = null;
				}
			}
			
			cMbCriAtomSource disposeSource = null;
			foreach( cMbCriAtomSource bgm in m_BGMPool ){
				if( bgm == sound ){
					disposeSource = sound;
					break;
				}
			}
			if( disposeSource != null ){
				m_BGMPool.Remove ( disposeSource );
			}
			
			if( m_ActiveJingle == sound )
			{
				m_ActiveJingle = null;
				if( m_BGMAutoMuteOff && m_ActiveBGM != null )
				{
					m_BGMAutoMuteOff = false;
					m_ActiveBGM.MuteOff();
				}
			}

			m_AtomSourceList.Remove( sound );
		}
		
		/// <summary>
		/// 更新（FixedUpdate）
		/// </summary>
		public void FixedUpdate()
		{
		}
		

		/// <summary>
		/// 更新（Update）
		/// </summary>
		public void Update()
		{
		}
		
		/// <summary>
		/// シングルトン インスタンス取得
		/// </summary>
		/// <returns>cSoundManager インスタンス</returns>
		public static cSoundManager GetInstance()
		{
			return g_instance;
		}

		/// <summary>
		/// キュー読み込みロック状態取得
		/// </summary>
		public bool IsLoadingCueSheat
		{
			get{ return m_QueSheetIsLoadingCounter > 0 || m_CueSheetPreloadCounter > 0; }
		}

		public IEnumerator LoadCueSheetProcess()
		{
			while( IsLoadingCueSheat ){
				yield return null;
			}
		}
		
		
		/// <summary>
		/// BGM 音量...設定時に、再生中BGMとジングル再生のボリューム調整を行います。
		/// </summary>
		public float BGMVolume
		{
			get{ return m_BGMVolume; }
			set{ 
				if( value < 0.0f ){
					value = 0.0f;
				}
				else if( value > 1.0f ){
					value = 1.0f;
				}
				m_BGMVolume = value;
				m_TotalBGMVolume = m_BGMVolume * m_SubBGMVolume;
				if( m_ActiveBGM != null ){
					m_ActiveBGM.Volume = m_TotalBGMVolume;
				}
				if( m_ActiveJingle != null ){
					m_ActiveJingle.Volume = m_TotalBGMVolume;
				}
			}
		}
		
		/// <summary>
		/// SE 音量
		/// </summary>
		public float SEVolume
		{
			get{ return m_SEVolume; }
			set{ 
				if( value < 0.0f ){
					value = 0.0f;
				}
				else if( value > 1.0f ){
					value = 1.0f;
				}
				m_SEVolume = value;
				m_TotalSEVolume = m_SEVolume * m_SubSEVolume;
			}
		}
		
		/// <summary>
		/// Voice 音量
		/// </summary>
		public float VoiceVolume
		{
			get{ return m_VoiceVolume; }
			set{ 
				if( value < 0.0f ){
					value = 0.0f;
				}
				else if( value > 1.0f ){
					value = 1.0f;
				}
				m_VoiceVolume = value;
			}
		}

		public float SubBGMVolume
		{
			get{ return m_SubBGMVolume; }
			set{ 
				if( value < 0.0f ){
					value = 0.0f;
				}
				else if( value > 1.0f ){
					value = 1.0f;
				}
				m_SubBGMVolume = value;
				m_TotalBGMVolume = m_BGMVolume * m_SubBGMVolume;
				if( m_ActiveBGM != null ){
					m_ActiveBGM.Volume = m_TotalBGMVolume;
				}
				if( m_ActiveJingle != null ){
					m_ActiveJingle.Volume = m_TotalBGMVolume;
				}
			}
		}
		public float SubSEVolume
		{
			get{ return m_SubSEVolume; }
			set{ 
				if( value < 0.0f ){
					value = 0.0f;
				}
				else if( value > 1.0f ){
					value = 1.0f;
				}
				m_SubSEVolume = value;
				m_TotalSEVolume = m_SEVolume * m_SubSEVolume;
			}
		}
		public float SubVoiceVolume
		{
			get{ return m_SubVoiceVolume; }
			set{ 
				if( value < 0.0f ){
					value = 0.0f;
				}
				else if( value > 1.0f ){
					value = 1.0f;
				}
				m_SubVoiceVolume = value;
			}
		}
		
		public void ResetSubVolume()
		{
			const float volume = 1.0f;
			this.SubVoiceVolume = volume;
			this.SubSEVolume = volume;
			this.SubBGMVolume = volume;
		}
	}
}
