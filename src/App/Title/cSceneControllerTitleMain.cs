/*
 * Loads and runs the title main scene. Load makes sure the UI_Over root exists, loads the UI/Title
 * directory and instantiates the main menu, name input and dialog prefabs, wiring the last two
 * into the main menu, and loads the title BGM cue sheet if it is missing. Exec removes any payment
 * object, applies options, plays the BGM and runs the main menu. It then quits if exit was
 * confirmed, and otherwise releases the BGM before a first download and moves to
 * cTutorialTable.DataDownloadSceneName. The static BGM helpers are shared with the other title
 * scenes.
 */
using UnityEngine;
using System.Collections;
using Samurai.Sound;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Title
{
	/// <summary>
	/// タイトルメインのシーンの制御像.
	/// </summary>
	public class cSceneControllerTitleMain : aSceneController 
	{
		public const string BgmName = "BGM_0001";

		/// <summary>
		/// コースト.
		/// </summary>
		public cSceneControllerTitleMain() 
		{
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Awake()
		{
			base.Awake();
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
			if( !ExecWait ) 
			{
				return;
			}

			base.Update();
		}

		/// <summary>
		/// シーンロード処理.
		/// </summary>
		/// <returns>The load.</returns>
		public override IEnumerator Load() 
		{
			while( !LoadWait ) 
			{
				yield return null;
			}
			
			if( cUtility.GetRoot( eLayer.UI_Over, true ) == null ) 
			{
				// The root is created first because two prefabs below are placed on the UI_Over
				// layer.
				yield return cGameManager.StartCoroutine( cUtility.CreateRoot( eLayer.UI_Over ) );
			}
			
			cAssetBundle ab = ResourceManager.LoadDirectory( "UI/Title", false, false );
			
			while( ab.IsLoading ) 
			{
				yield return null;
			}
			
			// All three prefabs are requested in one call, and none is instantiated until
			// IsLoadingAssets clears.
			ab.LoadAssetAsync( "UIMain", "UINameInput", "UIDialog" );
			
			while( ab.IsLoadingAssets ) 
			{
				yield return null;
			}
			
			m_Main 		= new cPrefabControllerTitleUIMain( this );
			ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName( "UIMain" ),    m_Main, 		eLayer.UI, 		string.Empty );
			
			m_NameInput = new cPrefabControllerTitleUINameInput( this );
			ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName( "UINameInput" ), m_NameInput, eLayer.UI_Over, string.Empty );
			
			m_Dialog 	= new cPrefabControllerTitleUIDialog( this );
			ResourceManager.InstantiatePrefabUI( ab.GetObjectFromName( "UIDialog" ), m_Dialog, 		eLayer.UI_Over, string.Empty );
			
			// The bundle is unloaded only after all three prefabs have been instantiated.
			ab.Unload( false );
			
			// These must be wired before execute runs, since its later phases call both
			// controllers.
			m_Main.UINameInput = m_NameInput;
			m_Main.UIDialog    = m_Dialog;
			
			if( !SoundManager.HasCueSheet( BgmName ) ) 
			{
				yield return cGameManager.StartCoroutine( SoundManager.LoadCueSheet( BgmName ) );
			}
			
			LoadEnd();
		}

		/// <summary>
		/// 実行.
		/// </summary>
		/// <returns>The exec.</returns>
		public override IEnumerator Exec() 
		{
			while( !ExecWait )
			{
				yield return null;
			}
			
			cMbPayment payment = cMbPayment.getInstance();
			if( payment != null ) 
			{
				GameObject.Destroy( payment.gameObject );
			}
			
			// メタップスインストール
            cMetaps.TrackEventInstall();

			cGameManager.GetInstance().ParamManager.Option.Apply();
			
			while( IsFirstShowWait() ) 
			{
				yield return null;
			}

			// BGM再生
			PlayBgm();

			// The break means the body runs at most once; if IsDestroy is already true, the menu
			// is skipped.
			while( !IsDestroy ) 
			{
				yield return cGameManager.StartCoroutine( m_Main.execute() );
				break;
			}
			
			while( IsLastHideWait() ) 
			{
				yield return null;
			}

			// When exit was confirmed in the menu, the BGM is released before the game quits.
			if( m_Main.Exit ) 
			{
				if( cSceneControllerTitleMain.IsBgmLoaded() ) 
				{
					cSceneControllerTitleMain.StopBgm();
					
					yield return cGameManager.StartCoroutine( cSceneControllerTitleMain.ReleaseBgm() );
				}

				cGameManager.Quit();
				
				Debug.LogInfo(">>> QUIT !! <<<");
			}
			
			// データダウンロードシーンに遷移する前にBGMを開放する 
			if( cTutorialTable.CheckFirstDownload() ) 
			{
				// Before a first download the BGM is released here, matching the release the
				// download scene makes for that mode.
				if( cSceneControllerTitleMain.IsBgmLoaded() ) 
				{
					cSceneControllerTitleMain.StopBgm();
					
					yield return cGameManager.StartCoroutine( cSceneControllerTitleMain.ReleaseBgm() );
				}
			}
			
			SceneManager.NextScene( cTutorialTable.DataDownloadSceneName );
		}

		/// <summary>
		/// （シーンの処理より）最初の表示処理で待機があるかどうかを判定する.
		/// </summary>
		/// <returns>The first show wait.</returns>
		protected override bool IsFirstShowWait() 
		{
			return false;
		}

		/// <summary>
		/// （シーンの処理より）最後の破棄処理で待機があるかどうかを判定する.
		/// </summary>
		/// <returns>The last hide wait.</returns>
		protected override bool IsLastHideWait() 
		{
			return false;
		}
		
		/// <summary>
		/// BGM開放
		/// </summary>
		public static IEnumerator ReleaseBgm() 
		{
			cSoundManager sm = cSoundManager.GetInstance();
			
			// Waits until the last BGM has stopped before releasing the cue sheet and running
			// initializeRegister.
			while( sm.IsPlayLastBGM ) 
			{
				yield return null;
			}

			sm.ReleaseCueSheet( BgmName );
			
			yield return cGameManager.StartCoroutine( sm.initializeRegister() );
		}
		
		/// <summary>
		/// BGM再生
		/// </summary>
		public static void PlayBgm() 
		{
			// Plays the title cue with the loop flag set.
			cSoundManager.GetInstance().PlayBGM( BgmName, true );
		}
		
		/// <summary>
		/// BGM停止
		/// </summary>
		public static void StopBgm() 
		{
			cSoundManager.GetInstance().StopBGM();
		}

		/// <summary>
		/// BGMロード完了か
		/// </summary>
		public static bool IsBgmLoaded() 
		{
			return cSoundManager.GetInstance().HasCueSheet( BgmName );
		}
	
		private cPrefabControllerTitleUIMain 	 m_Main;
		
		private cPrefabControllerTitleUINameInput m_NameInput;
		
		private cPrefabControllerTitleUIDialog    m_Dialog;
	}
}
