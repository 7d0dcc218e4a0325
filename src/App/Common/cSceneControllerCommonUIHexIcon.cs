/*
 * A scene controller with no content of its own. Load only signals LoadEnd. Exec waits for
 * ExecWait, then yields every frame until the scene is destroyed, and then calls NextScene with an
 * empty name.
 */
namespace Samurai.App.Common
{
    using System.Collections;
    
    /// <summary>コモンメインのシーンコントローラー</summary>
    public class cSceneControllerCommonUIHexIcon : aSceneController
    {
        /// <summary>Awake</summary>
        public override void Awake()
        {
            base.Awake();
        }

        /// <summary>Update</summary>
        public override void Update()
        {
            // The base update is skipped until ExecWait turns true.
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

            // ロード終了
            LoadEnd();
        }
        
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
            
            // Nothing happens per frame here; the scene stays open until IsDestroy reports true.
            while(IsDestroy == false)
            {
                yield return null;
            }
            
            while( IsLastHideWait() )
            {
                yield return null;
            }

            // シーン遷移
            SceneManager.NextScene( string.Empty );
        }

        /// <summary>画面終了ウェイト</summary>
        protected override bool IsFirstShowWait()
        {   
            // The show and hide waits both return false, so only ExecWait and IsDestroy hold the
            // scene.
            return false;
        }

        /// <summary>画面終了ウェイト</summary>
        protected override bool IsLastHideWait()
        {
            return false;
        }
    }
}
