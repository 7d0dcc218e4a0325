/*
 * Loads and runs the data download scene, then picks the next scene. Load starts the asset bundle
 * binder booting, and in high-spec mode also starts loading gacha data without waiting for it. It
 * decides from the Mode parameter whether this is the first download, then creates the download UI
 * plus either the first-download panel or a web headline panel. Exec waits for the chosen panel,
 * gives it to the download UI and runs that UI. It then finishes binder initialization and chooses
 * the destination from a return to the catalog, the resumption flags or the headline's target,
 * releasing the title BGM when needed.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.Network;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.App.Generic;

namespace Samurai.App.Title
{
	/// <summary>
	/// タイトル基本データのダウンロードのシーンの制御像.
	/// </summary>
	public class cSceneControllerTitleDataDownloadMain : aSceneController
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cSceneControllerTitleDataDownloadMain() 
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
			GameManager.GlobalAssetBundleBinder.Booting();
			if( GameManager.HighSpecMode )
			{
				// Started without being waited for, so it runs alongside the rest of the load.
				cGameManager.StartCoroutine( GameManager.ParamManager.GachaOperationData.load() );
			}
			while( !LoadWait ) 
			{
				yield return null;
			}
			
			// This is the first download only when the scene's Mode parameter is "BeforeTutorial".
			m_FirstDownloadFlag = SceneManager.GetValue( "Mode", false ) == "BeforeTutorial";
			
			m_BackToCatalog = SceneManager.PreviousSceneName == "HomeCatalog" ? true : false;
			
			// For a first download that is not a return to the catalog, the title BGM is released
			// before the download UI is created.
			if( m_FirstDownloadFlag && !m_BackToCatalog && cSceneControllerTitleMain.IsBgmLoaded() ) 
			{
				cSceneControllerTitleMain.StopBgm();
		
				yield return cGameManager.StartCoroutine( cSceneControllerTitleMain.ReleaseBgm() );
			}
			
			m_UIDownloadMain = new cPrefabControllerTitleUIDownloadMain( this );

			yield return cGameManager.StartCoroutine( m_UIDownloadMain.create() );
			
			if( m_FirstDownloadFlag ) 
			{
				m_UIFirstDownload = new cPrefabControllerTitleUIFirstDownload( this );

				yield return cGameManager.StartCoroutine( m_UIFirstDownload.Create() );
			}
			else 
			{
				m_Headline = new cPrefabControllerGenericUIWebViewHeadline( this );
				// The headline URL is the game URL followed by the OfficialInfoPath text.
				m_Headline.URL = cNetworkManager.GetInstance().gameURL + Text.Get( "GenericWebView_OfficialInfoPath" );
				yield return cGameManager.StartCoroutine( m_Headline.Create( eHeadline.DataDownload, 0 ) );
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
			
			while( IsFirstShowWait() ) 
			{
				yield return null;
			}
				
			if( m_FirstDownloadFlag ) 
			{
				while( !m_UIFirstDownload.IsInitialize ) 
				{
					yield return null;
				}
				// Only the panel created for this mode is handed over; the other panel field stays
				// null.
				m_UIDownloadMain.UIFirstDownload = m_UIFirstDownload;
				
				yield return cGameManager.StartCoroutine( m_UIDownloadMain.execute() );
			}
			else 
			{
				while( !m_Headline.IsInitialize ) 
				{
					yield return null;
				}
				
				m_UIDownloadMain.UIHeadline = m_Headline;
				
				yield return cGameManager.StartCoroutine( m_UIDownloadMain.execute() );
			}
			
			while( IsLastHideWait() ) 
			{
				yield return null;
			}
			
			// Binder initialization finishes only after the download UI has completed.
			yield return GameManager.GlobalAssetBundleBinder.Initialize();
			
			// By default the BGM stops unless this was a first download; the headline and tutorial
			// branches override this.
			bool stopbgm = !m_FirstDownloadFlag;
			
			// 遷移先を求める
			string NextScene = string.Empty;
			// The checks run in a fixed order: catalog return, quest, PvP result, tower home,
			// tower battle, headline target, then tutorial. For example, questResumption with
			// isWave set gives "FieldWaveMain?Mode=Resumption".
			if( m_BackToCatalog ) 
	        {
	            NextScene = SceneManager.PreviousSceneName;
	        }
	        else if( m_UIDownloadMain.questResumption ) 
	        {
				// The field asset cache is loaded without waiting, alongside the scene change.
				cGameManager.StartCoroutine( cFieldAssetCacheFromHome.get().load( ResourceManager ) );
	            if( m_UIDownloadMain.isWave ) 
				{
					NextScene = "FieldWaveMain?Mode=Resumption";
				}
				else 
				{
					NextScene = "FieldMain?Mode=Resumption";
				}
	        } 
			else if( m_UIDownloadMain.PvPResultResumption ) 
			{
				NextScene = "PVPMain?Mode=ResultReturn";
			}
			else if( m_UIDownloadMain.TowerHomeResumption ) 
			{
				NextScene = "TowerMain";
			}
			else if( m_UIDownloadMain.TowerResumption ) 
			{
				NextScene = "BattleMain?Tower=true";
			}
	        else if( m_Headline != null && m_Headline.NextScene != string.Empty ) 
	        {
				// A headline target always stops the title BGM.
				stopbgm = true;
				NextScene = m_Headline.NextScene;
	        }
	        else 
	        {
				// Going to the tutorial keeps the title BGM playing.
				stopbgm = false;
				NextScene = "TitleTutorial";
	        }
			
			if( stopbgm && cSceneControllerTitleMain.IsBgmLoaded() ) 
			{
				cSceneControllerTitleMain.StopBgm();
				
				yield return cGameManager.StartCoroutine( cSceneControllerTitleMain.ReleaseBgm() );
			}
			
			SceneManager.NextScene( NextScene );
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

		private cPrefabControllerTitleUIDownloadMain 	 m_UIDownloadMain;
		
		private cPrefabControllerTitleUIFirstDownload 	 m_UIFirstDownload;
		
		private cPrefabControllerGenericUIWebViewHeadline m_Headline;

		private bool m_FirstDownloadFlag;

		private bool m_BackToCatalog;
	}
}
