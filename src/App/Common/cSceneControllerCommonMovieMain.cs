/*
 * Plays one full-screen movie and then moves on. Load reads the 'DemoName' scene value. Exec
 * clears the fade, runs Play, fades to black and finally goes to the scene named by the
 * 'NextSceneName' value. Play uses a CDN URL when the resource manager has a DLC manifest for the
 * movie and is not in editor mode, and a file under the streaming assets folder otherwise.
 */
namespace Samurai.App.Common
{
    using System.Collections;
    using System.IO;
    using UnityEngine;
    
    /// <summary>コモンメインのシーンコントローラー</summary>
    public class cSceneControllerCommonMovieMain : aSceneController
    {
        private string m_MovieFile;

        /// <summary>Awake</summary>
        public override void Awake()
        {
            base.Awake();
            // 初期化
        }

        /// <summary>Update</summary>
        public override void Update()
        {
            if(ExecWait == false){return ;}
            base.Update();
        }
        
        /// <summary>ロード</summary>
        public override IEnumerator Load()
        {
            while(LoadWait == false)
            {
                yield return null;
            }
            
            // A null or empty value makes Exec skip playback and go straight to the scene
            // transition.
            m_MovieFile = SceneManager.GetValue("DemoName",false);
            
            // ロード終了
            LoadEnd();
        }
        
        #region スムーズムービー再生

	        private string streamingAssetsPath
	        {
	            get
	            {
		            return Application.streamingAssetsPath;
	            }
	        }
    
			public IEnumerator Play( string path )
			{
                // Both the manifest lookup and the local file path use this prefixed path; for
                // example, 'Movie0000' becomes 'Movie/Movie0000'.
                path = "Movie/" + path;

                bool downloadUsed  = true;
                cResourceManager rmng = cResourceManager.GetInstance();
                cDlcManifest DLCManifest = rmng.getDlcManifestFromCpkPath(path);
               	FullScreenMovieControlMode controlMode =  FullScreenMovieControlMode.CancelOnInput;
                FullScreenMovieScalingMode scalingMode = FullScreenMovieScalingMode.AspectFit;
              
				if(DLCManifest != null && !rmng.editorMode && downloadUsed != false)
                {
                    // The URL is the CDN base for the manifest's DlcVersion, followed by the
                    // manifest's fileName and '.mp4'.
                    string url = cAssetBundle.GetCdnURL(true,DLCManifest.DlcVersion) + DLCManifest.fileName + ".mp4";
						Handheld.PlayFullScreenMovie( url, Color.black, controlMode, scalingMode);
						yield return new WaitForEndOfFrame();
						yield return new WaitForEndOfFrame();
                }
                else
                {
	                string filename = Path.GetFileName(path);
					// Gives streamingAssetsPath + "/Movie/X/X.mp4", with a separator after
					// streamingAssetsPath.
					string localFilePath = streamingAssetsPath + "/" + path + "/" + filename + ".mp4";
                    
					Handheld.PlayFullScreenMovie( localFilePath, Color.black, controlMode, scalingMode );
					yield return new WaitForEndOfFrame();
					yield return new WaitForEndOfFrame();
                }
                yield break;
			}
		#endregion
        
        /// <summary>実行</summary>
        public override IEnumerator Exec()
        {
            while(ExecWait == false)
            {
                yield return null;
            }
            
            while( IsFirstShowWait() )
            {
                yield return null;
            }
            
			// The loop body always breaks, so the movie plays at most once.
			while(IsDestroy == false)
            {
	            if (m_MovieFile == null || m_MovieFile == string.Empty) {
		            break;
	            }

				// The fade is cleared before playback and set to black once Play has finished.
				GenericUI.FadeClear();
				// ムービー再生
				yield return cGameManager.StartCoroutine( Play( m_MovieFile ) );
				GenericUI.FadeBlackOut();

				break;
            }
            
            while( IsLastHideWait() )
            {
                yield return null;
            }
            
            // When changeQuestSequence returns true, Exec ends here without calling NextScene
            // itself.
            if (GameManager.ParamManager.changeQuestSequence())
            {
                yield break;
            }
            
            // シーン遷移
            SceneManager.NextScene( SceneManager.GetValue("NextSceneName", false) );
        }
        
        /// <summary>画面終了ウェイト</summary>
        protected override bool IsFirstShowWait()
        {   
            return false;
        }

        /// <summary>画面終了ウェイト</summary>
        protected override bool IsLastHideWait()
        {
            return false;
        }
    }

}
