/*
 * Runs a debug menu scene. Load builds the cPrefabControllerCommonDebug menu, and Exec fades in,
 * shows the menu, then checks the pressed button once per frame and runs the matching test
 * (tutorial, notification, clipboard, payment, GameCenter and others). Tests that stay in this
 * scene hide the menu, run to completion and show it again. The movie, demo and 2D demo tests hand
 * off to another scene and end Exec with yield break. The Exit button calls Destroy; once
 * IsDestroy is true the loop ends, the screen fades out and cGameManager.Abort(null) is called.
 */
namespace Samurai.App.Common
{
    using System.Collections;
    
    using Samurai;
    using Samurai.ErrorLog;
    using Samurai.App.Test;
    
    /// <summary>コモンメインのシーンコントローラー</summary>
    public class cSceneControllerCommonMain : aSceneController
    {
        private cPrefabControllerCommonDebug m_Debug;
        cPrefabControllerTestUIPaymentTest m_Payment;
        
        /// <summary>Awake</summary>
        public override void Awake()
        {
            base.Awake();
            // 初期化
        }

        /// <summary>Update</summary>
        public override void Update()
        {
            // The base update is skipped before ExecWait turns true, and again once the scene is
            // destroyed.
            if(ExecWait == false){return ;}
            if(IsDestroy == false)
            {
                base.Update();
            }
        }
        
        /// <summary>ロード</summary>
        public override IEnumerator Load()
        {
            while(LoadWait == false)
            {
                yield return null;
            }
            
            // The menu is created in Load so that Exec can wait on its IsInitialize flag before
            // anything is shown.
            m_Debug = new cPrefabControllerCommonDebug( this );
            yield return cGameManager.StartCoroutine( m_Debug.Create() );
            
            // ロード終了
            LoadEnd();
        }
        
        /// <summary>実行</summary>
        public override IEnumerator Exec()
        {   
            bool exec = false;

            while(ExecWait == false)
            {
                yield return null;
            }
            
            while(m_Debug.IsInitialize == false)
            {
                yield return null;
            }

            while( IsFirstShowWait() )
            {
                yield return null;
            }
            
            // The screen is first forced to black and then faded in with a duration of 0.0. The
            // menu is shown only after IsFadePlaying clears.
            GenericUI.SetFadeDefaultProperty();
            GenericUI.FadeBlackOut();
            GenericUI.FadeIn( 0.0f );
            while( GenericUI.IsFadePlaying )
            {
                yield return null;
            }
            
            m_Debug.Show( 0.0f );
            while(IsDestroy == false)
            {
                if( exec == false )
                {
                    // Continue is the idle value. The loop yields one frame and polls again,
                    // skipping the yield at the bottom so that each pass waits only a single
                    // frame.
                    if( m_Debug.Press == cPrefabControllerCommonDebug.eButton.Continue )
                    {
                        yield return null;
                        continue;
                    }
                    
                    // チュートリアル
                    else if( m_Debug.Press == cPrefabControllerCommonDebug.eButton.Tutorial )
                    {
                        // The menu is hidden while the tutorial runs. The tutorial prefab is
                        // created from the No001 first-tutorial entry, executed to completion and
                        // destroyed, and then the menu is shown again.
                        m_Debug.Hide( 0.0f );
                        
                        cTutorialData data = cGameManager.GetInstance().ParamManager.TutorialTable.getFirstTutorial( eFirstTutorial.No001 );
                        cPrefabControllerCommonUITutorial prefab = new cPrefabControllerCommonUITutorial( this );
                        yield return cGameManager.StartCoroutine( prefab.create( data, false ) );
                        yield return cGameManager.StartCoroutine( prefab.execute() );
                        
                        prefab.Destroy( true );
                        prefab = null;
                        
                        m_Debug.Show( 0.0f );
                    }
                    
                    // ムービー再生
                    else if( m_Debug.Press == cPrefabControllerCommonDebug.eButton.Movie )
                    {
                        // The movie scene is entered with 'CommonMain' as its second argument.
                        // yield break then ends Exec here, so the fade-out and Abort at the end of
                        // the method are not reached.
                        while( IsLastHideWait() )
                        {
                            yield return null;
                        }
                        
                        GenericUI.FadeOut( 0.0f );
                        while( GenericUI.IsFadePlaying )
                        {
                            yield return null;
                        }
                        
                        SceneManager.NextMovieScene(
                            "Movie0000",
                            "CommonMain"
                        );
                        
                        // シーン遷移
                        yield break;
                    }
                    
                    // ローカル通知
                    else if( m_Debug.Press == cPrefabControllerCommonDebug.eButton.LocalNortification )
                    {
                        string[] dummyTexts = new string[]{
                            "通知１","通知２","通知３","通知４"
                        };
                        string dummyText = dummyTexts[UnityEngine.Random.Range( 0, 3 )];
                        
                        // The notification is scheduled 30 seconds ahead (a TimeSpan of 0 h, 0
                        // min, 30 s), and a dialog reports the chosen text. The loop waits until
                        // the dialog closes before it polls the buttons again.
                        cLocalNotification.send("ローカル通知テスト", dummyText, new System.TimeSpan(0,0,30));
                        
                        GenericUI.ShowCommonDialog(
                            "clipboard test",
                            dummyText + "\n をローカル通知しました。",
                            3,
                            false
                        );
                        while( GenericUI.IsShowDialog )
                        {
                            yield return null;
                        }
                    }
                    
                    // エラーログテスト
                    else if( m_Debug.Press == cPrefabControllerCommonDebug.eButton.ErrorLogTest )
                    {
                        cLog log = cLog.Get();
                        string errorstring = string.Empty;
                        // This builds a 10,000-character string of '+' by repeated concatenation
                        // and pools it as a single error log entry.
                        for(int i = 0; i < 10000; i++)
                        {
                            errorstring += "+";
                        }
                        log.PoolErrorLog("error test", errorstring);
                    }
                    // デモストーリー
                    else if( m_Debug.Press == cPrefabControllerCommonDebug.eButton.DemoScene )
                    {
    
                        // Both demo identifiers are '001', 'CommonMain' is passed as the third
                        // argument and the extra string array is empty. Exec then ends without
                        // reaching the exit path.
                        SceneManager.NextDemoScene(
                            "001",
                            "001",
                            "CommonMain",
                            new string[0]
                        );
                        
                        // シーン遷移
                        yield break;
                    }
                    
                    // Demo2Dムービー再生
                    else if( m_Debug.Press == cPrefabControllerCommonDebug.eButton.Demo2D )
                    {
                        // シーン遷移
                        SceneManager.NextScene( "CommonDemo2DMain" );
                        // The black fade is set after NextScene has been requested, and Exec ends
                        // at once.
                        GenericUI.FadeBlackOut();
                        yield break;
                    }
                    
                    // リーダーボード
                    else if( m_Debug.Press == cPrefabControllerCommonDebug.eButton.Leaderboard )
                    {                        
                        // GetInstance may return null, and then nothing is requested. Otherwise
                        // the leaderboard 'LeaderboardTest1' is requested with 100 as the second
                        // argument.
                        cMbGameCenter gameCenter = cMbGameCenter.GetInstance();
                        if( gameCenter != null )
                        {
                            gameCenter.RequestLeaderboard("LeaderboardTest1", 100);
                        }
                    }
                    
                    // 決済
                    else if( m_Debug.Press == cPrefabControllerCommonDebug.eButton.Payment )
                    {   
                        // This follows the same pattern as the tutorial. The menu is hidden, the
                        // payment test prefab is created, and the code waits for IsInitialize. The
                        // prefab is then shown, run through execute to completion, hidden and
                        // destroyed, and the menu is shown again. The prefab is held in a local
                        // variable, so each press creates a fresh one.
                        m_Debug.Hide( 0.0f );
                        
                        cPrefabControllerTestUIPaymentTest Payment = new cPrefabControllerTestUIPaymentTest( this );
                        yield return cGameManager.StartCoroutine( Payment.Create() );
                        
                        while( Payment.IsInitialize == false )
                        {
                            yield return null;
                        }

                        // 表示
                        Payment.Show( 0.0f );

                        // 決済テストポップアップ実行
                        yield return cGameManager.StartCoroutine( Payment.execute() );
                        
                        // 非表示
                        Payment.Hide( 0.0f );
                        
                        // 破棄
                        Payment.Destroy( true );
                    
                        m_Debug.Show( 0.0f );
                    }
                   
                    // クリップボード使用テスト
                    else if(m_Debug.Press == cPrefabControllerCommonDebug.eButton.Clipboard )
                    {
                        string[] dummyTexts = new string[]{
                            "もんげー","イカよろしくー","ちょっと待ってちょっと待ってお兄さん","ほげ"
                        };
                        string dummyText = dummyTexts[UnityEngine.Random.Range( 0, 3 )];
                        // One of the sample strings is copied to the clipboard, then a dialog is
                        // shown and the loop waits until it closes.
                        cClipboard.ExportText( dummyText );
                        
                        GenericUI.ShowCommonDialog(
                            "clipboard test",
                            dummyText + "\n をクリップボードにコピーしました",
                            3,
                            false
                        );
                        while( GenericUI.IsShowDialog )
                        {
                            yield return null;
                        }
                    }
                     
                    // Twitter使用テスト
                    else if(m_Debug.Press == cPrefabControllerCommonDebug.eButton.Twitter )
                    {
                        // This button only shows a dialog and waits for it to close; no Twitter
                        // call is made.
                        GenericUI.ShowCommonDialog(
                            "廃止",
                            "廃止",
                            3,
                            false
                        );
                        while( GenericUI.IsShowDialog )
                        {
                            yield return null;
                        }
                    }
                   
                    // GameCenter認証テスト
                    else if(m_Debug.Press == cPrefabControllerCommonDebug.eButton.GameCenter )
                    {
                        // This uses the same create, wait, show, execute, hide and destroy
                        // sequence as the payment test, with the GameCenter test prefab.
                        m_Debug.Hide( 0.0f );
                        
                        cPrefabControllerTestUIGameCenterTest GameCenter = new cPrefabControllerTestUIGameCenterTest( this );
                        yield return cGameManager.StartCoroutine( GameCenter.Create() );
                        
                        while( GameCenter.IsInitialize == false )
                        {
                            yield return null;
                        }

                        // 表示
                        GameCenter.Show( 0.0f );

                        // 実行
                        yield return cGameManager.StartCoroutine( GameCenter.execute() );
                        
                        // 非表示
                        GameCenter.Hide( 0.0f );
                        
                        // 破棄
                        GameCenter.Destroy( true );
                    
                        m_Debug.Show( 0.0f );
                    }
                    
                    // 終了
                    else if( m_Debug.Press == cPrefabControllerCommonDebug.eButton.Exit )
                    {
                        // Exit hides the menu and calls Destroy. The loop keeps yielding until
                        // IsDestroy reports true, then falls through to the fade-out and the
                        // application abort below.
                        m_Debug.Hide( 0.0f );
                        
                        // 破棄完了
                        Destroy();
                    }
                }
                
                // Each pass that does not continue or break yields one frame here before Press is
                // checked again.
                yield return null;
            }
            
            while( IsLastHideWait() )
            {
                yield return null;
            }

            
            // フェードアウト
            GenericUI.FadeOut( 0.0f );
            // The application is aborted only after the fade-out has finished playing.
            while( GenericUI.IsFadePlaying )
            {
                yield return null;
            }
            
            // アプリケーション終了
            cGameManager.Abort(null);
        }
        
        /// <summary>画面終了ウェイト</summary>
        protected override bool IsFirstShowWait()
        {   
            // Returning false lets the wait loops in Exec pass without yielding.
            return false;
        }

        /// <summary>画面終了ウェイト</summary>
        protected override bool IsLastHideWait()
        {
            return false;
        }
    }
}
