/*
 * Shows the intimacy screen for one kunoichi over a shared background. Load creates the UI_Over
 * root if it is missing, loads the background bundle to create the background prefab, then creates
 * the intimacy prefab. Exec reads the kunoichi ID from the scene argument, hands that kunoichi to
 * the prefab and shows everything. It then runs the prefab's execute each frame until the prefab
 * names a scene, fades out and moves there.
 */
namespace Samurai.App.Common
{
    using System.Collections;

    /// <summary>共通UI親密度のシーンコントローラー</summary>
    public class cSceneControllerCommonUIKunoichiIntimacy : aSceneController
    {
        private cPrefabControllerCommonUIKunoichiIntimacy m_Intimacy;
        private cPrefabControllerCommonBackground m_UIBackground;
        
        private cKunoichi m_Kunoichi;
        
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
                        
            // ルートがなければ生成
            if(cUtility.GetRoot( eLayer.UI_Over , true ) == null )
            {
                yield return cGameManager.StartCoroutine(cUtility.CreateRoot( eLayer.UI_Over ));
            }
            
            cResourceManager rm = ResourceManager;
            cAssetBundle ab = rm.Load( "UI/Common/Background" , false );
            while( ab.IsLoading )
            {
                yield return ab;
            }
            
            // 背景作成
            m_UIBackground = new cPrefabControllerCommonBackground( this );
            yield return cGameManager.StartCoroutine(m_UIBackground.create());
            
            // The bundle is unloaded once the background prefab's create has finished.
            ab.Unload(false);
            
            m_Intimacy = new cPrefabControllerCommonUIKunoichiIntimacy( this );
            yield return cGameManager.StartCoroutine( m_Intimacy.create() );
            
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
            
            while( m_Intimacy.IsInitialize == false )
            {
                yield return null;
            }
            
            // くの一ＩＤ取得
            eKunoichi ID = (eKunoichi)SceneManager.Argument;
            
            // くの一パラメータ
            m_Kunoichi = GameManager.ParamManager.Player.findKunoichi( ID );
            // The kunoichi ID arrives as the scene argument; cSceneControllerCommonKunoichiDetail
            // passes it as '?Argument=<id>' in the scene name. The prefab receives the kunoichi
            // found by findKunoichi before its samurai icon is loaded.
            yield return cGameManager.StartCoroutine( m_Intimacy.SetKunoichi(m_Kunoichi) );
            yield return cGameManager.StartCoroutine( m_Intimacy.LoadSamuraiIcon() );
            while( IsFirstShowWait() )
            {
                yield return null;
            }
            
            m_UIBackground.Show( 0.0f );
            m_Intimacy.Show( 0.0f );
            GenericUI.FadeIn( 0.0f );

            // The previous scene is the default destination, used when the loop ends without the
            // prefab naming a scene.
            string sceneName = SceneManager.PreviousSceneName;
            while(IsDestroy == false)
            {
                yield return cGameManager.StartCoroutine( m_Intimacy.execute() );
                
                // A scene name from the prefab is acted on only while the generic menu is not
                // shown; otherwise execute runs again on the next frame. Returning to a detail
                // scene keeps that scene's stored return target, since 'CommonUIKunoichiIntimacy'
                // is one of the detail's sub-scene names.
                if( !string.IsNullOrEmpty( m_Intimacy.SceneName ) && !GenericUI.IsGenericMenuShow )
                {
                    sceneName = m_Intimacy.SceneName;
                    break;
                }
                yield return null;
            }
            
            // The fade-out finishes before the prefab is hidden, so the hide is not seen on
            // screen.
            GenericUI.FadeOut( 0.0f );
            while(GenericUI.IsFadePlaying)
            {
                yield return null;
            }
            
            m_Intimacy.Hide( 0.0f );
            
            while( IsLastHideWait() )
            {
                yield return null;
            }
            SceneManager.NextScene(sceneName);
        }

        /// <summary>最終ウェイト</summary>
        protected override bool IsFirstShowWait()
        {   
            return false;
        }

        /// <summary>最終ウェイト</summary>
        protected override bool IsLastHideWait()
        {
            return false;
        }
    }
}
