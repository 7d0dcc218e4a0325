/*
 * Drives the kunoichi detail screen as a scene. Load builds the UI roots, syncs scenario quest
 * flags and loads two asset binders, then has cMbPrefabControllerCommonUIKunoichiDetailMain create
 * the detail prefabs. Exec waits for that controller, loads the chosen kunoichi, runs it and moves
 * to the scene the controller picks. The static m_PreviousSceneName remembers the outer scene the
 * player came from, and it survives trips through the detail's own sub-scenes (spa, intimacy,
 * another detail). When the controller returns index 0, Exec goes back to that outer scene;
 * otherwise GetNextSceneName turns the index into a scene name.
 */
namespace Samurai.App.Common
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using UnityEngine;
    using Samurai.App.Home;

    /// <summary>くの一詳細のシーンコントローラー</summary>
    public class cSceneControllerCommonKunoichiDetail : aSceneController
    {
        /// <summary>遷移先シーンインデックス</summary>
        public enum TransScene
        {
            /// <summary>
            /// These values double as indices into m_TransSceneNameFromDetail. Material (4) has no
            /// entry there, so GetNextSceneName takes its name from the main controller instead.
            /// </summary>
            None = 0, //!< HomeMain へ

            Spa,       //!< HomeSpa へ

            Intimate,  //!< CommonUIKunoichiIntimacy へ
            
            Generic,   //!< CommonKunoichiDetail へ

            Material  //!< HomeMaterialShop or HomeItemShop へ
        }

        /// <summary>
        /// 遷移先シーン名リスト!
        /// 遷移先シーンインデックスと、要素インデックスが対応する
        /// </summary>
        private static readonly ReadOnlyCollection<string> m_TransSceneNameFromDetail = new List<string>()
            {
                "None",
                "HomeSpa",
                "CommonUIKunoichiIntimacy",
                "CommonKunoichiDetail"
            } . AsReadOnly()
        ;
        
        /// <summary>くの一パラメータ</summary>
        private cKunoichi m_Kunoichi;
                
        /// <summary>詳細画面プレハブ</summary>
        private cPrefabControllerCommonUIKunoichiDetail m_Detail;

        /// <summary>くの一詳細画面メインコントローラー</summary>
        private cMbPrefabControllerCommonUIKunoichiDetailMain m_Main;
        
        /// <summary> くの一ID </summary>
        eKunoichi m_ID;

        // 収穫クエスト遷移の際、変更前の詳細画面に戻すための文字列
        private static string m_PreviousSceneName = string.Empty;
            

        /// <summary> くのいIDの変更 </summary>
        public void ChangeKunoichiID( eKunoichi id )
        {
            // eKunoichi.None means there is no explicit choice, so the player's own current
            // kunoichi is used. Load applies the same fallback to the scene argument.
            if (id == eKunoichi.None)
            {
                m_ID = GameManager.ParamManager.Player.Kunoichi.ID;
            }
            else
            {
                m_ID = id;
            }
        }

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
            
            // The loading indicator stays up until every prefab is built and the BGM check is
            // done, and is hidden just before LoadEnd.
            GenericUI.ShowLoading( true );
            
            // ルートがなければ生成
            if(cUtility.GetRoot( eLayer.UI_Over , true ) == null )
            {
                // Both the UI_Over and UIEffect3D_Over roots must exist before the detail
                // controller is built. CreateRoot runs only when GetRoot finds no root, so an
                // existing root is reused.
                yield return cGameManager.StartCoroutine(cUtility.CreateRoot( eLayer.UI_Over ));
            }
                
            // ルートがなければ生成
            if(cUtility.GetRoot( eLayer.UIEffect3D_Over , true ) == null )
            {
                yield return cGameManager.StartCoroutine(cUtility.CreateRoot( eLayer.UIEffect3D_Over ));
            }
            cQuestTable qtable = GameManager.ParamManager.QuestTable;
            yield return cGameManager.StartCoroutine( qtable.syncQuestFlag( eQuestGenre.Scenario ) );

            // くのＩＤ取得
            m_ID = (eKunoichi)SceneManager.Argument;
            
            // 0の場合はパラメータから取得
            if( m_ID == eKunoichi.None )
            {
                m_ID = GameManager.ParamManager.Player.Kunoichi.ID;
            }
            
            // くの一詳細(共通UIPrefab、Uniと一体化しない)
            cAssetBundleBinder commonBinder = ResourceManager.LoadBinder( "UI/Common" , new string[]{ "UIKunoichiDetail" , "UIHexIcon" , "UISkillIcon" , "UICommandSkillButton" , "UIKunoichiDetailDialog", "Background" } );
            
            // ホーム内共有「くの一詳細」
            cAssetBundleBinder homeBinder = ResourceManager.LoadBinder( "UI/Home" , new string[]{ "UIKunoichiDetailSkillPopup", "UIKunoichiDetailCommon" } );
            
            // ロード待ち
            while( commonBinder.IsLoading || homeBinder.IsLoading)
            {
                // Both binders must finish loading before the main controller is built. The loop
                // yields one frame at a time until neither reports IsLoading.
                yield return null;
            }
                        
            m_Main = new cMbPrefabControllerCommonUIKunoichiDetailMain( this );
                        
            // くの一詳細作成
            yield return cGameManager.StartCoroutine( m_Main.CreateDetail() );
            yield return cGameManager.StartCoroutine( m_Main.CreatePrefabNeededResource() );
            
            // The binders are released only after CreateDetail and CreatePrefabNeededResource have
            // completed, so the release never comes before prefab creation.
            commonBinder.Release();
            homeBinder.Release();

            // ホームBGM再生
            if ( false == cSceneControllerHomeMain.IsBgmPlaying )
            {
                // The home BGM is started only when it is not already playing, so a track that is
                // already playing is left alone.
                yield return cSceneControllerHomeMain.PlayHomeBgm(true);
            }
            
            GenericUI.ShowLoading( false );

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
            
            // 詳細画面初期化待ち
            while(m_Main.IsDetailInitializeEnd == false)
            {
                yield return null;
            }
            
            // くの一パラメータ読み込み
            yield return cGameManager.StartCoroutine( m_Main.CreateKunoichi( m_ID ) );
            
            while( IsFirstShowWait() )
            {
                yield return null;
            }
            
            // This decides whether the previous scene is an outer scene. Each entry of
            // m_TransSceneNameFromDetail is tested with Contains, so a name with a query such as
            // 'HomeSpa?x' still counts as a sub-scene. Coming from an outer scene, its name is
            // stored as the return target. Coming back from a sub-scene, the stored target is kept
            // and is filled in only when empty. Example: HomeMain, then detail, then HomeSpa, then
            // detail keeps 'HomeMain'.
            if( !m_TransSceneNameFromDetail.Any( x => SceneManager.PreviousSceneName.Contains( x ) ) )
            {
                m_PreviousSceneName = SceneManager.PreviousSceneName;
                
                if( m_PreviousSceneName.IndexOf( "TowerMain" ) != -1 )
                {
                    // Returning to TowerMain carries a query, so 'TowerMain' becomes
                    // 'TowerMain?fromKunoichiDetail=true'.
                    m_PreviousSceneName += "?fromKunoichiDetail=true";
                }
                // 収穫クエスト遷移からの場合
                else if( m_PreviousSceneName.IndexOf( "FieldResult" ) != -1 )
                {
                    // クエスト終了時の情報を取得
                    cQuestEntryResultParam resultParam = this.ParamManager.QuestEntryResult;
                    // The quest result's caller scene replaces the FieldResult name, so leaving
                    // the detail returns to that recorded caller instead of the result screen.
                    m_PreviousSceneName = resultParam.GetCallerSceneName();

                    // 遷移予備シーンの値が無い場合(現状はホームからしか入れないが、保険でいれておく)→ホームに戻る
                    if( string.IsNullOrEmpty( m_PreviousSceneName ) )
                    {
                        m_PreviousSceneName = "HomeMain";
                    }
                }
            }
            // 遷移シーン一覧の中に前シーンがあった場合
            else if( string.IsNullOrEmpty( m_PreviousSceneName ) )
            {
                // Example: when the static target is still empty and the previous scene is
                // 'HomeSpa', that sub-scene name itself becomes the return target.
                m_PreviousSceneName = SceneManager.PreviousSceneName;
            }
            
            yield return cGameManager.StartCoroutine(m_Main.Execute());
            
            // 遷移シーン名
            string sceneName;
            // Index 0 (TransScene.None) means leaving the detail for the stored outer scene. A
            // stored target that starts with CommonKunoichiDetail would reopen a detail screen, so
            // HomeMain is used instead.
            if( m_Main.NextSceneIndex == 0 )
            {
                // 一旦HomeMainに遷移するパターンであれば、
                // HomeMainに向かわせる
                if( m_PreviousSceneName.StartsWith( "CommonKunoichiDetail" ) )
                {
                    sceneName = "HomeMain";
                }
                else
                {
                    sceneName = m_PreviousSceneName;
                }
                // The home kunoichi list flag is true only when the target is exactly 'HomeMain'.
                // A HomeMain name with a query, or the HomeMain fallback chosen for a detail
                // target, leaves it false.
                cSceneControllerHomeMain.isShowKunoichiList = m_PreviousSceneName == "HomeMain";
                // Clearing the static target means the next entry records a fresh return target.
                // Nonzero indices keep the target for the round trip through a sub-scene.
                m_PreviousSceneName = string.Empty;
            }
            else
            {
                sceneName = GetNextSceneName( m_Main.NextSceneIndex );
            }
            
            while( IsLastHideWait() )
            {
                yield return null;
            }

            // シーン遷移
            SceneManager.NextScene( sceneName );
        }

        // 遷移予約シーンインデックスを元に次のシーン名を取得する
        string GetNextSceneName( int transSceneIndex )
        {
            string ret = string.Empty;
            
            switch( transSceneIndex )
            {
                // 親密度詳細へ遷移する場合(くのＩＤをためる必要がある)
                case ( (int)TransScene.Intimate )  :
                    // Example: with m_ID 7 the result is 'CommonUIKunoichiIntimacy?Argument=7',
                    // which carries the kunoichi ID to the intimacy scene.
                    ret = m_TransSceneNameFromDetail[ transSceneIndex ];
                    ret += string.Format( "?Argument={0}", (int)m_ID );
                    break;
                case ( (int)TransScene.Generic ) :
                    // @memo 一旦ホームへ遷移するケース
                    ret = m_Main.NextSceneName;
                    break;
                // アイテムショップへ遷移する場合(シーン名を保持している)
                case ( (int)TransScene.Material ) :
                    ret = m_Main.NextSceneName;
                    break;
                // ただ遷移するだけ
                default :
                    // The remaining indices are looked up directly; for example, 1 (Spa) gives
                    // 'HomeSpa'. Index 0 does not reach here, because Exec handles it before
                    // calling this method.
                    ret = m_TransSceneNameFromDetail[ transSceneIndex ];
                    break;
            }
            
            return ret;
        }
        
        // くの一詳細画面か否か
        public static bool IsKunoichiDetailScene( string scene )
        {
            if (scene == null) return false;
            // This matches by prefix, so a detail scene name followed by a query still counts. A
            // null name yields false instead of throwing.
            return scene.StartsWith( "CommonKunoichiDetail" );
        }
            
        
        /// <summary>画面終了</summary>
        protected override bool IsFirstShowWait()
        {
            return false;
        }

        /// <summary>画面終了</summary>
        protected override bool IsLastHideWait()
        {
            return false;
        }
    }
}
