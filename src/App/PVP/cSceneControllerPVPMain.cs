/*
 * Drives the PvP scene. Load gets PvP data, either from GameServer.bootPvP or from the cached
 * ApiInfo. It then creates one UI prefab per State from the "UI/PVP" asset bundle and waits until
 * every screen reports it is initialized. Exec plays the BGM, gives each screen the shared header
 * and background objects, fades in, and then passes control from screen to screen through each
 * one's NextState until a screen sets NextScene. m_prefab_list is indexed by casting a State to
 * int, so it has to be filled in enum order, and m_now holds the screen that is currently running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.PVP {

    /// <summary>
    /// PvP シーンコントローラ　メイン
    /// </summary>
    public class cSceneControllerPVPMain : aSceneController {

        /// <summary>
        /// ステート定義
        /// </summary>
        public enum State {
            /// <summary>
            /// Declaration order matters. GetBasicUIList creates prefabs in this order and the code
            /// reads m_prefab_list[(int)State.X], so reordering or inserting values changes which
            /// prefab each index returns.
            /// </summary>
            Top,        // TOP
            VS,         // VS
            Result,     // リザルト
            Ranking,    // ランキング詳細
            BackGround, // 背景
            Generic,    // 汎用
        }

        /// <summary>
        /// BGM 
        /// </summary>
        public static readonly string BgmName = "BGM_0013";

        /// <summary>
        /// Screen whose Execute the Exec loop is currently awaiting. Load sets it to Result or Top
        /// depending on Mode.
        /// </summary>
        private cMbPrefabControllerPvPBase m_now = null;
        /// <summary>
        /// Set in Load when the Mode scene value contains "Result". It also makes playBGM play the
        /// home BGM before this scene's BGM.
        /// </summary>
        private bool m_IsResult = false;

        // PvP はけっこう最適化されてるので、切替の時に表示を消すオブジェクトは決められたもの含めて全部表示をきる
        private Samurai.App.Common.cPrefabControllerCommonBackground m_Background = null;
        /// <summary>
        /// One controller per State, in enum order. Load fills it, and InitGenericButton and the
        /// screen switch in Exec read it.
        /// </summary>
        private List<cMbPrefabControllerPvPBase> m_prefab_list = new List<cMbPrefabControllerPvPBase>();

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update() {
            // The base update is skipped on every frame until ExecWait becomes true.
            if( !this.ExecWait ) {
                return;
            }
            base.Update();
        }

        /// <summary>
        /// ロード
        /// </summary>
        /// <returns>コルーチン</returns>
        public override IEnumerator Load() {

            // The loading indicator stays visible through all asset loading and screen
            // initialization, and is hidden only at the end of Load.
            this.GenericUI.ShowLoading( true );
            while( !this.LoadWait ) {
                yield return null;
            }
            // Mode flags come from substrings. For example, "ResultReturn" sets both m_IsResult
            // and isResultRet, while an empty mode sets neither but still forces the server boot
            // through isBootApi.
            string mode                   = this.SceneManager.GetValue( "Mode", false );
            this.m_IsResult               = ( mode.IndexOf( "Result" ) == -1 ) ? false : true;
            bool isResultRet              = ( mode.IndexOf( "Return" ) == -1 ) ? false : true;
            bool isBootApi                = string.IsNullOrEmpty( mode ) || isResultRet;
            Samurai.SDebug.cLoadCheck log = new SDebug.cLoadCheck( eTTY.PvP );

            cPvPGenericInfo info = new cPvPGenericInfo();
            info.IsResultReturn = isResultRet;
            // When returning from a result, the result data is loaded into info and the cached
            // result data is then deleted.
            if( isResultRet ) {
                info.LoadResultData();
                Common.cPvPResultData.DeleteCache();
            }
            // The server is called on a fresh boot, on a return from a result, or when no cached
            // ApiInfo exists. Otherwise the cached info object replaces the one built above.
            if( isBootApi || cGameManager.GetInstance().ParamManager.PvPData.ApiInfo == null ) {
                this.GenericUI.ShowConnecting( true );
                yield return this.GameManager.ParamManager.GameServer.bootPvP( info );
                this.GenericUI.ShowConnecting( false );
                log.TimeLog( "connect : api" );
            } else {
                info = cGameManager.GetInstance().ParamManager.PvPData.ApiInfo;
            }
            // Cleared on both paths, so any non-null ApiInfo that Exec sees later was set after
            // this point.
            cGameManager.GetInstance().ParamManager.PvPData.ApiInfo = null; // 破棄しましょう

            // グローバルでつくっておく
            if( cUtility.GetRoot( eLayer.UI_Over, true ) == null ) {
                yield return cUtility.CreateRoot( eLayer.UI_Over );
            }
            cAssetBundle ab = this.ResourceManager.LoadDirectory( "UI/PVP", false, false );
            while( ab.IsLoading ) {
                yield return null;
            }
            // uiList holds only the per-State prefabs that get instantiated. loadUIList adds the
            // dialog prefabs, so a single async load covers every name that screens later look up
            // in the bundle.
            string[] uiList       = this.GetBasicUIList();
            string[] loadUIList   = this.CreateLoadList( uiList );
            ab.LoadAssetAsync( loadUIList );
            while( ab.IsLoadingAssets ) {
                yield return null;
            }
            log.TimeLog( "load : assetbundle" );

            foreach( string uiName in uiList ) {
                GameObject prefab = ab.GetObjectFromName( uiName ) as GameObject;
                GameObject uiObject = GameObject.Instantiate( prefab ) as GameObject;
                uiObject.name = prefab.name; // (Clone) をとる
                // Only the Generic screen goes under the UI_Over root; every other screen goes
                // under the UI root.
                CSTransform.SetParentNoChangeLocalTransform(
                    uiObject,
                    cUtility.GetRoot( ( uiName == this.GetUIName( State.Generic ) ) ? eLayer.UI_Over : eLayer.UI, true ),
                    true );
                cMbPrefabControllerPvPBase pcp = uiObject.GetComponent<cMbPrefabControllerPvPBase>();
                // The State is recovered from the prefab name, so "UIPvPVS" becomes State.VS.
                // Every screen receives the same info object.
                pcp.SetParam( this.GetUIState( uiName ), info );
                this.m_prefab_list.Add( pcp );
                log.TimeLog( "create : " + uiName );
            }
            // Indexing by (int)State works only because uiList was built in enum order.
            this.m_now = ( m_IsResult ) ? this.m_prefab_list[(int)cSceneControllerPVPMain.State.Result] : this.m_prefab_list[(int)cSceneControllerPVPMain.State.Top];

            // セレクトボタンだけ特別
            cPrefabControllerPvPSelectSamuraiButton ssbPrefab = new cPrefabControllerPvPSelectSamuraiButton( this );
            // A single select-samurai button instance is created and then shared by the Top and VS
            // screens.
            this.ResourceManager.InstantiatePrefabUI(
                ab.GetObjectFromName( cMbPrefabControllerPVPUIPvPTop.SelectSamuraiPrefabName ),
                ssbPrefab,
                eLayer.UI_Over,
                string.Empty
                );
            ( this.m_prefab_list[(int)cSceneControllerPVPMain.State.Top] as cMbPrefabControllerPVPUIPvPTop ).SetSelectSamuraiPrefab( ssbPrefab );
            ( this.m_prefab_list[(int)cSceneControllerPVPMain.State.VS] as cMbPrefabControllerPVPUIPvPVS ).SetSelectSamuraiPrefab( ssbPrefab );

            // 背景
            this.m_Background = new Common.cPrefabControllerCommonBackground( this );
            // Background creation and each screen's Load are pooled into one list and stepped
            // together by cCoroutine.Run until it returns false.
            ArrayList alCorountine = new ArrayList();
            cCoroutine.Pool( this.m_Background.create(), alCorountine, false );
            // プレハブ読み込みも並列処理
            foreach( cMbPrefabControllerPvPBase pcp in this.m_prefab_list ) {
                if( pcp != null ) {
                    cCoroutine.Pool( pcp.Load( ab, this ), alCorountine, false );
                }
            }
            while( cCoroutine.Run( alCorountine, 50 ) ) {
                yield return null;
            }
            log.TimeLog( "resource load" );

            // 明示的なメモリ解放
            ab.Unload( false );

            // generic の init 特別処理
            if( this.GenericUI.IsNotExistGenericMenu ) {
                yield return this.GenericUI.LoadGenericMenu();
            }

            // Waits frame by frame until every non-null screen reports IsInitialize. init_wait
            // stays true only when no screen is still pending.
            while( true ) {
                bool init_wait = true;
                foreach( cMbPrefabControllerPvPBase pcp in this.m_prefab_list ) {
                    if( pcp != null ) {
                        if( !pcp.IsInitialize ) {
                            init_wait = false;
                        }
                    }
                }
                if( init_wait ) {
                    break;
                }
                yield return null;
            }
            log.TimeLog( "initailize wait" );

            this.GenericUI.ShowLoading( false );

            this.LoadEnd();
        }

        /// <summary>
        /// 実行
        /// </summary>
        /// <returns>コルーチン</returns>
        public override IEnumerator Exec() {
        
            // BGM
            yield return this.playBGM();

            // The BGM starts before this wait, so music can play while the scene is still waiting
            // for ExecWait.
            while( !this.ExecWait ) {
                yield return null;
            }
            
            // 汎用的な初期化
            cMbPrefabControllerPVPUIPvPGeneric pcg        = this.m_prefab_list[(int)cSceneControllerPVPMain.State.Generic] as cMbPrefabControllerPVPUIPvPGeneric;
            cMbPrefabControllerPVPUIPvPBackGround pcbg    = this.m_prefab_list[(int)cSceneControllerPVPMain.State.BackGround] as cMbPrefabControllerPVPUIPvPBackGround;

            // Runs before any screen executes. It gives every screen the shared header and
            // background objects and registers each screen's OnMenu and OnBack on the Generic
            // screen.
            this.InitGenericButton( pcg, pcbg );

            // 安全のため wait しましょう
            while( !m_Background.IsInitialize ) {
                yield return null;
            }

            // 背景表示
            m_Background.Show( 0f );
            // The common background's object is handed to the BackGround screen only after the
            // IsInitialize wait above.
            pcbg.AddSelectSamuraiBgObject( m_Background.Object );

            // 背景画像をだす
            this.m_prefab_list[(int)cSceneControllerPVPMain.State.BackGround].Show( 0f );
            pcg.Show( 0f );
            this.GenericUI.SetFadeDefaultProperty();
            this.GenericUI.FadeIn( 0f );

            while( this.GenericUI.IsFadePlaying ) { yield return null; }

            // Part tutorial No012 runs only while its flag is not yet set.
            if( !Common.cPrefabControllerCommonUITutorial.checkPartTutorialFlag( Common.ePartTutorial.No012 ) ) {
                yield return Common.cPrefabControllerCommonUITutorial.execute( this, Common.ePartTutorial.No012 );
            }

            // 各画面のメインはもう呼び出し方が決まっているのでコルーチンにする必要ないかも
            // 上から呼んでいく
            while( true ) {
                // Each screen runs to completion and then either names a scene to leave to or a
                // NextState to switch to.
                yield return this.m_now.Execute();

                // 次のシーン名が入ってきていたら、シーン切替
                if( !string.IsNullOrEmpty( m_now.NextScene ) ) {
                    break;
                }

                // The outgoing screen is hidden and the incoming one receives its State as the
                // back state. For example, going from Top to VS gives VS the back state Top.
                this.m_now.SetSafeActive( false );

                // 前の情報をひきついでいき
                State back_state = this.m_now.State;
                this.m_now = this.m_prefab_list[(int)this.m_now.NextState];
                this.m_now.SetBackState( back_state );

                // 新規にいった際のみ、現在の情報を渡していこう
                if( cGameManager.GetInstance().ParamManager.PvPData.ApiInfo != null ) {
                    foreach( cMbPrefabControllerPvPBase prefab in this.m_prefab_list ) {
                        prefab.SetApiInfo( cGameManager.GetInstance().ParamManager.PvPData.ApiInfo );
                    }
                    cGameManager.GetInstance().ParamManager.PvPData.ApiInfo = null;
                }

                // Yields one frame between screens.
                yield return null;
            }

            // BGM
            yield return this.stopBGM();

            // フェードアウト後、シーン遷移
            this.GenericUI.SetFadeProperty(
                new Color( 0.0f, 0.0f, 0.0f, 0.0f ),
                new Color( 0.0f, 0.0f, 0.0f, 1.0f ),
                this.m_now.FadeOutTime );
            // Fades to opaque black using the leaving screen's own fade time and delay, then
            // restores the default fade before changing scene.
            this.GenericUI.FadeOut( this.m_now.FadeOutDelayTime );
            while( this.GenericUI.IsFadePlaying ) { yield return null; }
            this.GenericUI.SetFadeDefaultProperty();

            this.SceneManager.NextScene( this.m_now.NextScene );
        }


        /// <summary>
        /// Returns prefabList in its original order followed by seven dialog prefab names. Load
        /// instantiates only the prefabList entries as screens.
        /// </summary>
        private string[] CreateLoadList( string[] prefabList ) {
            List<string> load_path = new List<string>();

            foreach( string path in prefabList ) {
                load_path.Add( path );
            }

            load_path.Add( cMbPrefabControllerPVPUIPvPReward.DialogPrefabName );
            load_path.Add( cMbPrefabControllerPVPUIPvPTop.RecordDialogPrefabName );
            load_path.Add( cMbPrefabControllerPVPUIPvPTop.SelectSamuraiPrefabName );
            load_path.Add( cMbPrefabControllerPVPUIPvPVS.BPRecoveryDialogPrefabName );
            load_path.Add( cMbPrefabControllerPVPUIPvPVS.BPRecoveryResultDialogPrefabName );
            load_path.Add( cMbPrefabControllerPVPUIPvPResult.RankUpDialog );
            load_path.Add( cMbPrefabControllerPVPUIPvPResult.ResultSamuraiDialog );

            return load_path.ToArray();
        }

        /// <summary>
        /// 汎用 Button
        /// </summary>
        /// <param name="pcg"></param>
        /// <param name="pcbg"></param>
        private void InitGenericButton( cMbPrefabControllerPVPUIPvPGeneric pcg, cMbPrefabControllerPVPUIPvPBackGround pcbg ) {
            // Every screen receives the same set of shared objects together with the Generic title
            // callback and the BackGround color callback.
            GameObject[] set_objs = {
                pcg.MenuObject,
                pcg.BackObject,
                pcg.BpObject,
                pcg.TitleObject,
                pcbg.NormalBgObject,
                pcbg.SelectSamuraiBgObject,
                pcg.FullTouchObject,
            };

            foreach( cMbPrefabControllerPvPBase pcp in this.m_prefab_list ) {
                // Null entries are skipped both for SetGenericObject and for button registration.
                if( pcp == null ) {
                    continue;
                }

                // 汎用は？
                pcp.SetGenericObject(
                    set_objs,
                    pcg.ChangeTitleMain,
                    pcbg.SetBackGroundColorMain );

                // Menu は汎用のタイプのみ
                pcg.AddOnButton( pcp.OnMenu, pcp.OnBack );
            }
        }

        /// <summary>
        /// Produces "UIPvP" plus the name of each State in declaration order. For example, Top
        /// gives "UIPvPTop" and Generic gives "UIPvPGeneric".
        /// </summary>
        private string[] GetBasicUIList() {
            List<string> load_path = new List<string>();
            foreach( cSceneControllerPVPMain.State s in Enum.GetValues( typeof( cSceneControllerPVPMain.State ) ) ) {
                load_path.Add( this.GetUIName( s ) );
            }
            return load_path.ToArray();
        }

        private cSceneControllerPVPMain.State GetUIState( string s ) {
            // Inverse of GetUIName. Enum.Parse throws ArgumentException when the remaining text is
            // not a State name.
            s = s.Replace( "UIPvP", string.Empty );
            return (cSceneControllerPVPMain.State)Enum.Parse( typeof( cSceneControllerPVPMain.State ), s );

        }
        private string GetUIName( cSceneControllerPVPMain.State val ) {
            return "UIPvP" + val.ToString();
        }

        private IEnumerator playBGM() {

            // リザルトからだったら戻すために、貼り直し
            if( this.m_IsResult ) {
                // When the scene is entered from a result, the home BGM is played first and is
                // then replaced by BgmName below.
                yield return Home.cSceneControllerHomeMain.PlayHomeBgm( true );
            }

            // The cue sheet is loaded only if it is absent, and stopBGM releases it on exit.
            if( !SoundManager.HasCueSheet( BgmName ) ) {
                yield return SoundManager.LoadCueSheet( BgmName, false );
            }
            SoundManager.PlayBGM( BgmName, true, string.Empty, string.Empty );
        }

        private IEnumerator stopBGM() {
            SoundManager.StopBGMReserved();
            SoundManager.ReleaseCueSheet( BgmName );
            // Finishes at once; being an iterator lets Exec call it with yield return.
            yield break;
        }
    }
}
