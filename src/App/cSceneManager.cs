/*
 * Drives scene transitions in this Unity app. The scene being left is snapshotted into a bounded
 * history stack, and the next scene's key/value parameters are held in the inherited parameter
 * dictionary. A load mode (Single, Additive, Recycle or Preload) is chosen and may be rewritten by
 * device spec and Home rules; it selects a row of load settings. The public NextScene,
 * NextDemoScene, NextMovieScene and BackScene calls all funnel into _NextScene. _NextScene swaps,
 * pools or preloads scene controllers, then starts the SceneChange coroutine through the
 * MonoBehaviour given to Init. That coroutine updates history, flushes sound and assets, unloads,
 * reuses or loads scenes, and wakes the new controller. Update and LateUpdate forward each frame
 * to the current controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Samurai.App.Common;
using Samurai.App.Demo;
using Samurai.Sound;
using Samurai.Network;
using Object = UnityEngine.Object;


namespace Samurai.App {
	//-------------------------------------------------------------
	/// <summary>
	/// シーン管理システム制御クラス
	/// </summary>
	/// 
	//シーン管理。シーン遷移構造（ステートマシン＋StrategyPattern）。
	//------------------------------------------------------------------
	public class cSceneManager : cSceneParamater {

	
		/// <summary>
		/// デモ用のシーン名
		/// </summary>
		private const string DEMO_SCENE_NAME = "CommonDemoMain";

		/// <summary>
		/// ムービー用のシーン名
		/// </summary>
		private const string MOVIE_SCENE_NAME = "CommonMovieMain";
		
		/// <summary>
		/// 履歴スタックの最大数
		/// </summary>
		private const int HISTORY_STACK_MAX = 10;

		/// <summary>
		/// One row of load behaviour. SceneChange uses it to pick Unity's LoadSceneMode.
		/// sceneChange gates the controller swap, sound stop and Awake; eraseOldScene destroys
		/// pooled controllers; recycleScene looks for an already-loaded target to reactivate.
		/// </summary>
		public struct sSceneModeSettings{
			public LoadSceneMode	loadSceneMode;
			public bool				sceneChange;
			public bool				eraseOldScene;
			public bool				recycleScene;
		}

		/// <summary>
		/// Assigned by every constructor call, so the newest manager replaces any earlier one.
		/// </summary>
		private static cSceneManager		g_instance = null;			// インスタンス

		aMb								m_Mb;						// モノビヘイビアへのアクセッサー
		cSceneParamater					m_SceneParamaterBackup;		// 前シーンのパラメータのバックアップ
		/// <summary>
		/// Holds cSceneParamater snapshots of scenes left behind, newest on top; SceneChange trims
		/// it to HISTORY_STACK_MAX entries.
		/// </summary>
		System.Collections.Stack		m_SceneHistoryStack;		// 履歴スタック
		/// <summary>
		/// Controllers kept alive across Additive or Recycle transitions, keyed by scene name, so
		/// returning to that scene can reuse them instead of building new ones.
		/// </summary>
		Dictionary<string, aSceneController>	m_PoolSceneController;	// シーンごとにユニークなSceneController
		/// <summary>
		/// Entries are only added when this is empty, so it holds at most one preloaded controller;
		/// that controller is also placed in m_PoolSceneController.
		/// </summary>
		Dictionary<string, aSceneController>	m_PreloadSceneController;	// プレロードされたり、されてなかったり
		aSceneController						m_currentSceneController;	// 現在のシーンに該当するSceneController/Update()を呼ぶ
		cSceneFactory							m_factory;						// シーンファクトリ処理
		/// <summary>
		/// Filled from an "Argument" parameter in _NextScene; a value that fails to parse leaves 0.
		/// </summary>
		int										m_Argument;						// 引数から受けっとった数値
		/// <summary>
		/// True when SceneChange reactivated an already-loaded scene instead of loading it; this
		/// selects ReloadAwake over Awake.
		/// </summary>
		public bool								isSceneReload { get; private set; } // シーンがリロードされているか.
		/// <summary>
		/// Set by BackScene so SceneChange does not push the scene being left, which keeps going
		/// back from regrowing the history; the worker thread resets it.
		/// </summary>
		bool									m_backSceneProcess;
		/// <summary>
		/// Scene name queued when no game manager exists yet; the next Update loads it
		/// synchronously and clears it.
		/// </summary>
		string									m_loadLebelUpdate;				// BGM開始フレームズレ修正用
		/// <summary>
		/// Set by each public entry point and possibly rewritten in _NextScene; SceneChange reads
		/// it to pick its settings row and resets it to Single after a real change.
		/// </summary>
		eSceneMode 								m_loadSceneMode;				// ロードインジケーター
		/// <summary>
		/// True while SceneChange drains its pooled coroutines; a touch during that window makes
		/// Update stop cross-scene sounds.
		/// </summary>
		bool 									m_isWaitSoundPlayEnd = false;	// シーン遷移リクエストがされたが、サウンド停止リクエストはされていないかも...


		/// 次のシーン開始時に受け取るパラメータを保持する一時バッファのキャッシュ
		/// 領域確保にかかるコストを削減するため、処理の重たいシーン遷移時に1度だけ領域を確保して、
		/// 以降はこれを使い回すようにしている
		List<string>							m_newParamatersTemp = new List<string>(); 
	
		/// <summary>
		/// Indexed by (int)eSceneMode, so the row order must match the enum's value order.
		/// </summary>
		private	readonly sSceneModeSettings[]	m_sceneModeSettings = new sSceneModeSettings[]{
			new sSceneModeSettings{ loadSceneMode = LoadSceneMode.Single,		sceneChange = true,		eraseOldScene = true,	recycleScene = false },
			new sSceneModeSettings{ loadSceneMode = LoadSceneMode.Additive,		sceneChange = true,		eraseOldScene = false,	recycleScene = true },
			new sSceneModeSettings{ loadSceneMode = LoadSceneMode.Single,		sceneChange = true,		eraseOldScene = true,	recycleScene = true },
			new sSceneModeSettings{ loadSceneMode = LoadSceneMode.Additive,		sceneChange = false,	eraseOldScene = false,	recycleScene = false },
		};
		
		/// コンストラクタ
		public cSceneManager(){
			// A push can briefly raise the count to HISTORY_STACK_MAX + 1 before SceneChange trims
			// it, hence this capacity.
			m_SceneHistoryStack = new System.Collections.Stack( HISTORY_STACK_MAX + 1 );	// 領域確保による実行速度低下を軽減する為に領域を確保しておく
			m_PoolSceneController = new Dictionary<string, aSceneController>();
			m_PreloadSceneController = new Dictionary<string, aSceneController>();
			m_loadLebelUpdate = string.Empty;

			// GetInstance relies on this assignment to hand out the instance it just built.
			g_instance = this;

			m_currentSceneController = null;
			m_factory = new cSceneFactory();
		}

		public bool Preload{
			get{
				// True while a preloaded controller waits to be taken over by the next transition
				// to its scene.
				return m_PreloadSceneController.Count > 0;
			}
		}

		public void ClearPreload(){
			// Only forgets the preloaded controller; the same controller stays in
			// m_PoolSceneController.
			m_PreloadSceneController.Clear();
		}
		
		/// 現在の有効なSceneController
		public aSceneController	CurrentSceneController	{
			get {
				return m_currentSceneController;
			}
		}
		
		
		/// <summary>
		/// The name of the previous scene.
		/// </summary>
		/// <value>The name of the previous scene.</value>
		public string PreviousSceneName{
			get{
				try{
					// The top of the history stack is the most recently left scene. Peek on an
					// empty stack throws InvalidOperationException, which is turned into an empty
					// string below.
					cSceneParamater sp = (cSceneParamater)( m_SceneHistoryStack.Peek() );
					if( sp != null ){
						return sp.GetValue("SceneName");
					}
				}
				catch( InvalidOperationException ){ 
					return string.Empty;	// 他に適当な値が無いので、空文字を返す
				}

				
				return string.Empty;			// 他に適当な値が無いので、空文字を返す
			}
		}
		
		
		/// <summary>
		/// The name of the current scene.
		/// </summary>
		/// <value>The name of the current scene.</value>
		public string CurrentSceneName{
			get{
				// Set in Init and by SceneChange's worker thread. _NextScene clears the parameter
				// dictionary, so this returns empty between that point and the worker thread
				// setting the new name.
				return GetValue ("SceneName");
			}
		}

		/// <summary>
		/// Gets the pool scene controller.
		/// </summary>
		/// <returns>The pool scene controller.</returns>
		/// <param name="name">Name.</param>
		public aSceneController GetPoolSceneController( string name ){
			aSceneController value=null;
			// Returns null when no controller is pooled under that name.
			m_PoolSceneController.TryGetValue(name,out value);
			return value;
		}

		
		/// <summary>
		/// The argument.
		/// </summary>
		/// <value>The argument.</value> 
		public int Argument{
			set{
				m_Argument = value;
			}
			get{
				return m_Argument;
			}
		}
		
		
		/// <summary>
		/// Gets the name of the current scene for matrix.
		/// </summary>
		/// <value>The name of the current scene for matrix.</value>
		public string CurrentSceneNameForMetaps{
			get{
				
				
				// Builds a query-style string with each non-SceneName key as key=value followed by
				// '&'. For example, SceneName=HomeMain and questID=5 give "HomeMain?questID=5&".
				// If SceneName is the only key, the result is "HomeMain?".
				string result = CurrentSceneName;
				if( Keys.Count > 0 ){
					result += ("?");
					
					foreach( string key in Keys ){
						// シーン名はもう文字列に入れてある
						if( key == "SceneName" ){ 
							continue;
						}
						
						string paramater = GetValue( key );
						
						result += key + "=" + paramater +"&";
					}
				}
				
				return result;
			}
		}
		
		
		
		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <returns>The instance.</returns>
		public static cSceneManager GetInstance(){
			// コンストラクタ内でセットされる
			if( g_instance == null ){
				return (new cSceneManager());
			}
			return g_instance;
		}
		
		/// <summary>
		/// Delete the instance.
		/// </summary>
		public static void DeleteInstance(){
			// Drops only the static reference; the next GetInstance builds a fresh manager with
			// empty history and pools.
			g_instance = null;
		}
		
		/// <summary>
		/// Init the specified mb.
		/// </summary>
		/// <param name="mb">Mb.</param>
		public void Init( aMb mb ){
			// The MonoBehaviour stored here starts every SceneChange coroutine, so Init must run
			// before a transition while a game manager exists.
			m_Mb = mb;

			string activeSceneName = SceneManager.GetActiveScene().name;

			// Matches the scene Unity currently has active against the factory list to build the
			// first controller. With no match, the controller stays null and SceneName is never
			// set.
			foreach (cSceneFactory.cContainer container in m_factory.List) {
				if (activeSceneName == container.SceneName) {
					m_currentSceneController = container.Factory();
					SetValue("SceneName", container.SceneName);
					break;
				}
			}
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		public void Update(){
			if( m_currentSceneController != null ){
				m_currentSceneController.Update();
			}
			if (!string.IsNullOrEmpty (m_loadLebelUpdate)) {
				string loadname=m_loadLebelUpdate;
				// Cleared before loading, so the deferred load fires only once.
				m_loadLebelUpdate=string.Empty;
				UnityEngine.SceneManagement.SceneManager.LoadScene(loadname);
			}
			if (m_isWaitSoundPlayEnd) {
				Vector2 touchPos = Vector2.zero;
				// Only touch index 0 is checked; the stop request goes out once, and the flag then
				// drops.
				if( cInput.GetTouchScreenPosition(ref touchPos, 0) ){
					cSoundManager sm = cSoundManager.GetInstance();
					if( sm != null ){
						sm.StopAccrossSceneAllForSystemCall();
					}
					m_isWaitSoundPlayEnd = false;
				}
			}
		}

		/// Update の後で実行
		public void LateUpdate(){
			if( m_currentSceneController != null ){
				m_currentSceneController.LateUpdate();
			}
		}
		
		
		/// <summary>
		/// Nexts the demo scene.
		/// </summary>
		/// <param name="filename">Filename.</param>
		/// <param name="paramaters">Paramaters.</param>
		public void NextDemoScene( string scene, string cut, string demoNextSceneName, params string[] paramaters ){
			NextDemoScene (scene, cut, demoNextSceneName, false, paramaters);
		}
			
		/// <summary>
		/// Nexts the demo scene.
		/// </summary>
		/// <param name="filename">Filename.</param>
		/// <param name="paramaters">Paramaters.</param>
		public void NextDemoScene( string scene, string cut, string demoNextSceneName, bool recycleScene, params string[] paramaters ){
			// Additive only when the demo returns to the current scene and recycling was asked
			// for, so the current scene stays loaded under the demo. The demo scene itself is
			// loaded with this same mode.
			m_loadSceneMode = demoNextSceneName == CurrentSceneName && recycleScene ? eSceneMode.Additive : eSceneMode.Single;

			// Reuses the cached list; ToArray below hands _NextScene its own copy.
			List<string> list = m_newParamatersTemp;
			list.Clear();

			// read sceneparamater.
			foreach( string param in paramaters ){
				list.Add( param );
			}
			
			// These keys are appended after the caller's, and _NextScene keeps the first copy of a
			// duplicate key. A caller-supplied DemoName would therefore win over this one.
			list.Add( cSceneParamaterKey.MakeParamater( cSceneParamaterKey.DemoName, aMbDemoScene.GetDemoSceneFilename(scene, cut) ) );
			list.Add( cSceneParamaterKey.MakeParamater( cSceneParamaterKey.NextSceneName, demoNextSceneName ) );
			// Tells the demo scene which mode to use when moving on to demoNextSceneName.
			list.Add( cSceneParamaterKey.MakeParamater( cSceneParamaterKey.NextSceneLoadMode, m_loadSceneMode.ToString() ) );
			
			// シーン切り替え
			_NextScene( DEMO_SCENE_NAME, list.ToArray() );
		}
		
		
		/// <summary>
		/// Nexts the movie scene.
		/// </summary>
		/// <param name="filename">Filename.</param>
		/// <param name="paramaters">Paramaters.</param>
		public void NextMovieScene( string filename, string demoNextSceneName ){
			// Movies always replace the current scene, and no caller parameters are forwarded.
			m_loadSceneMode = eSceneMode.Single;
			List<string> list = m_newParamatersTemp;
			list.Clear();
			
			list.Add( cSceneParamaterKey.MakeParamater( cSceneParamaterKey.DemoName, filename ) );
			list.Add( cSceneParamaterKey.MakeParamater( cSceneParamaterKey.NextSceneName, demoNextSceneName ) );
			// シーン切り替え
			_NextScene( MOVIE_SCENE_NAME, list.ToArray() );
		}
		
		/// <summary>
		/// Backs the scene.
		/// </summary>
		/// <returns><c>true</c>, if scene was backed, <c>false</c> otherwise.</returns>
		/// <param name="backCount">Back count.</param>
		public bool BackScene( int backCount = 1 ){
			cSceneParamater popgage = null;
			// Snapshot for restoring the history on underflow. Clone keeps the original order.
			Stack tmp = (Stack)m_SceneHistoryStack.Clone();//バックアップ

			//スタックから領域開始文字を取得
			while( (backCount = backCount - 1) >= 0 ){
				try{
					popgage = (cSceneParamater)m_SceneHistoryStack.Pop();
				}
				catch( InvalidOperationException ){
					m_SceneHistoryStack = tmp;
					return false;
				}
			}

			tmp.Clear();
			tmp = null;

			// Uses whatever m_loadSceneMode already holds; this flag only stops SceneChange from
			// pushing the scene being left.
			m_backSceneProcess = true;

			string	returnScne = string.Empty;
			List<string> list = m_newParamatersTemp;
			list.Clear();
			
			//次のシーンに引き継がせたいパラメータ
			foreach( string key in popgage.Keys ){
				if( key == "SceneName" ){ 
					returnScne = popgage.GetValue( key );
					continue;
				}
				
				// Rebuilt as "key=value" strings so _NextScene parses them like any other
				// parameters; SceneName is excluded because it becomes the target scene.
				list.Add (key + "=" + popgage.GetValue (key));
			}
			
			_NextScene( returnScne, list.ToArray() );
			return true;
		}
		
		/// <summary>
		/// Nexts the scene.
		/// </summary>
		/// <param name="sceneNameWithParamaters">Scene name with paramaters.</param>
		public void NextScene( string sceneNameWithParamaters ){
			m_loadSceneMode = eSceneMode.Single;
			_NextScene( sceneNameWithParamaters );
		}
		
		/// <summary>
		/// Nexts the scene.
		/// </summary>
		/// <param name="sceneNameWithParamaters">Scene name with paramaters.</param>
		public void NextScene( string sceneNameWithParamaters, eSceneMode loadSceneMode ){
			m_loadSceneMode = loadSceneMode;
			_NextScene( sceneNameWithParamaters );
		}
		
		
		/// <summary>
		/// Nexts the scene.
		/// </summary>
		/// <param name="sceneName">Scene name.</param>
		/// <param name="paramaters">Paramaters.</param>
		public void NextScene( string sceneName, params string[] paramaters ){
			// Backは混ざるので、呼べないように。
			// シーン切り替え
			m_loadSceneMode = eSceneMode.Single;
			_NextScene( sceneName, paramaters );
		}
		
		
		/// <summary>
		/// Nexts the scene.
		/// </summary>
		/// <param name="sceneName">Scene name.</param>
		/// <param name="paramaters">Paramaters.</param>
		public void NextScene( string sceneName, eSceneMode loadSceneMode, params string[] paramaters ){
			// Backは混ざるので、呼べないように。
			// シーン切り替え
			m_loadSceneMode = loadSceneMode;
			_NextScene( sceneName, paramaters );
		}
		
		/// <summary>
		/// _s the next scene.
		/// </summary>
		/// <param name="sceneNameWithParamaters">Scene name with paramaters.</param>
		private void _NextScene( string sceneNameWithParamaters ){
			string sceneName;
			
			// Splits on '?'. For example, "ShopIndex?Argument=3&tab=1" gives the scene "ShopIndex"
			// and the parameters ["Argument=3", "tab=1"]. Text after a second '?' is dropped.
			string[] splitScenes = sceneNameWithParamaters.Split( '?' );
			sceneName = splitScenes[0];
			// Parse paramater
			if( splitScenes.Length >= 2 ){
				string query = splitScenes[1];
				splitScenes = query.Split( '&' );
				_NextScene( sceneName, splitScenes );
			}
			else{
				// Passes a null array, which the parameter loop below skips.
				_NextScene( sceneName, null );
			}
		}
		
		
		/// <summary>
		/// _s the next scene.
		/// </summary>
		/// <param name="sceneName">Scene name.</param>
		/// <param name="paramaters">Paramaters.</param>
		private void _NextScene( string sceneName, params string[] paramaters ){
			// A null game manager means startup: all mode rewriting is skipped, and the load is
			// deferred to Update.
			cGameManager gm = cGameManager.GetInstance();
			
			if( gm != null ){

				cGlobalAssetBundleBinder global = gm.GlobalAssetBundleBinder;

				// On low-spec devices every mode becomes Single, and a Preload request is dropped
				// entirely.
				if( global.HighSpecMode == false ){
					eSceneMode backupMode = m_loadSceneMode;
					m_loadSceneMode = eSceneMode.Single;

					if( backupMode == eSceneMode.Preload ){
						return;
					}
				}
				else if( m_loadSceneMode == eSceneMode.Preload ){
					// ロード済み
					if( m_PoolSceneController.ContainsKey( sceneName ) ){
						return;
					}

					// プリロード済み
					if( m_PreloadSceneController.Count != 0 ){
						Debug.LogError( "preload reserved! failed preloadScene = " + sceneName );
						return;
					}
				}
				else if( m_loadSceneMode == eSceneMode.Recycle ){
					// Recycling into the scene already shown becomes a plain Single reload.
					if( CurrentSceneName == sceneName ){
						m_loadSceneMode = eSceneMode.Single;
					} 
				} 
				else if( m_loadSceneMode == eSceneMode.Single ){
					// Leaving HomeMain keeps it pooled through Additive, and coming back to
					// HomeMain reuses it through Recycle. Other Single transitions are left
					// unchanged.
					if( sceneName != CurrentSceneName ){
						// ホームから各メニューに移る場合、シーンを保存する
						if( CurrentSceneName == "HomeMain" ){		// HomeMain -> Shopindex.
							m_loadSceneMode = eSceneMode.Additive;
						}
						// 各メニューからホーム画面への遷移は再利用
						else if( sceneName == "HomeMain" ){		// Sub/ShopIndex... -> HomeMain.
							m_loadSceneMode = eSceneMode.Recycle;
						}
					}	
				}
			}
			
			// This row is fixed now. SceneChange reads a row again from m_loadSceneMode, so the
			// mode change made at the AfterTutorial redirect below only takes effect there.
			sSceneModeSettings setting = m_sceneModeSettings[ (int)m_loadSceneMode ];
			string prevSceneName = CurrentSceneName;					// 現在のシーン名
			// Snapshot of the outgoing parameters, SceneName included. It is taken before the
			// clear below and pushed to history by SceneChange.
			m_SceneParamaterBackup = new cSceneParamater( this );		// パラメータをバックアップ

			// 前のSceneのパラメータを全消し
			m_Paramater.Clear();
			
			if( setting.sceneChange )
			{
				// 遷移する前に、BGMでキューどっかいったものを保留するか判断するロジック
				if (gm != null && gm.SoundManager != null &&gm.SoundManager.isBgmReservedIgnoreScene (sceneName)) {
					gm.SoundManager.StopLastStopBGM ();
				}

				// While the tutorial table marks data download as AfterTutorial, entering Home or
				// the login bonus is redirected to the data download scene. The caller's
				// parameters are replaced with Mode=AfterTutorial.
				if( sceneName == "HomeMain" ||
					sceneName == "TitleLoginBonus" ){
					bool dataDownloadAfterTutorial = gm.ParamManager != null && gm.ParamManager.TutorialTable.DataDownload == cTutorialTable.eDataDownload.AfterTutorial;
					
					if( dataDownloadAfterTutorial ){
						sceneName = "TitleDataDownloadMain";
						m_Paramater.Clear();
						paramaters = new string[]{ "Mode=AfterTutorial" };
						m_loadSceneMode = eSceneMode.Single;
					}
				}
			}
			
			
			// シーンに渡す情報を保持.
			if( paramaters != null ){
				
				// Each entry is split on '='. "Argument=3" stores Argument="3" and sets m_Argument
				// to 3. "flag" stores an empty value. "a=b=c" stores "b", because only the second
				// piece is used. A repeated key keeps its first value and logs a warning.
				foreach( string v in paramaters ){
					
					// =で区切ります
					string[] keyParamater = v.Split('=');
					string key = keyParamater[0];
					string val = string.Empty;
					
					if( m_Paramater.TryGetValue( key, out val ) ){
						Debug.LogWarning( "cSceneController.NextScene(): Paramater is duplicate!: " + key );
						continue;
					}
				
					val = keyParamater.Length < 2 ? string.Empty : keyParamater[1];
					m_Paramater.Add( key, val );
					if( key == "Argument" ){
						Int32.TryParse ( val, out m_Argument );
					}
				}
			}
			
			if( setting.sceneChange == true ){
				bool isAdditive = false;
				bool isRecycle = false;
				aSceneController addition = null;
				
				aSceneController preloadController = null;
				// シーンコントローラの解放
				if( m_currentSceneController != null ){


					// In Additive mode the outgoing controller is pooled under the previous scene
					// name, unless one is already pooled there. Either way, it is not destroyed.
					if (m_loadSceneMode == eSceneMode.Additive && !m_PoolSceneController.TryGetValue(prevSceneName, out addition)) {
						isAdditive = true;
						m_PoolSceneController.Add( prevSceneName, m_currentSceneController );
					}
					else if( m_loadSceneMode == eSceneMode.Additive ){
						isAdditive = true;
					}

					// Any non-Single mode reuses a controller already pooled for the target scene.
					if( m_loadSceneMode != eSceneMode.Single && m_PoolSceneController.ContainsKey( sceneName ) ){
						isRecycle = true;
						addition = m_PoolSceneController[ sceneName ];
					}
					if( isAdditive == false && isRecycle == false ){
						m_currentSceneController.Destroy();
					}
	
					// Coroutines are stopped even for pooled controllers, so a reused controller
					// starts without leftovers.
					m_currentSceneController.StopExecCoroutine();
					m_currentSceneController = null;

					// A preloaded controller takes priority over recycling and over building a new
					// one.
					if( m_PreloadSceneController.TryGetValue( sceneName, out preloadController ) ){
						m_currentSceneController = preloadController;
					}
					else if( isRecycle == false ){
						// An unregistered scene name finds no container and leaves
						// m_currentSceneController null.
						cSceneFactory.cContainer container = Array.Find( m_factory.List, x => x.SceneName == sceneName );

						// 生成
						if( container != null ){
							m_currentSceneController = container.Factory();	

							// New controllers created in Additive mode are pooled too, so later
							// Recycle transitions can find them.
							if( m_loadSceneMode == eSceneMode.Additive && m_PoolSceneController.ContainsKey( sceneName ) == false ){
								m_PoolSceneController.Add( sceneName, m_currentSceneController );
							}
						}
					}
					else{
						m_currentSceneController = addition;
					}
					// Any preload is consumed or discarded by a real scene change.
					m_PreloadSceneController.Clear();
				}
				
				if( cSoundManager.GetInstance() != null ){
					cSoundManager.GetInstance().StopAllForSystemCall();
				}

				// Records the target scene name as a breadcrumb with the crash reporting library.
				SmartBeat.SmartBeat.leaveBreadcrumb( sceneName );	// scene changed
			}
			else if( m_loadSceneMode == eSceneMode.Preload && m_PreloadSceneController.Count == 0 ){
				// The Preload path pools the current controller under the previous name and
				// registers the new controller in both dictionaries with Preload set. It then
				// restores SceneName, because the shown scene does not change.
				m_PoolSceneController.Add( prevSceneName, m_currentSceneController );

				cSceneFactory.cContainer container = Array.Find( m_factory.List, x => x.SceneName == sceneName );

				// 生成
				aSceneController con = container.Factory();
				con.Preload = true;

				m_PreloadSceneController.Add( sceneName, con );
				m_PoolSceneController.Add( sceneName, con );

				// ヤッパ巻き戻し
				SetValue( "SceneName", prevSceneName );
			}

			// ゲーム起動最初の一回になる
			if( gm == null ){
				// With no game manager there is no coroutine, so no history push or asset flush
				// happens; Update performs a plain load next frame.
				m_loadLebelUpdate = sceneName;
				return;
			}
			
			// シーンコントローラ側で新しいシーンをロードするよ
			m_Mb.StartCoroutine( SceneChange( sceneName, prevSceneName ) );
		}
		
		/// <summary>
		/// Scenes the change.
		/// </summary>
		/// <returns>The change.</returns>
		/// <param name="nextSceneName">Next scene name.</param>
		private IEnumerator SceneChange( string nextSceneName, string prevSceneName ){			
			cGameManager gm = cGameManager.GetInstance();
			sSceneModeSettings setting = m_sceneModeSettings[ (int)m_loadSceneMode ];

			// A running player-info DLC download is told to abort; the coroutine waits until the
			// downloader reports that the abort is safe.
			cDlcDownloader playerInfoDLC = cDlcDownloader.Get(cDlcDownloader.eType.PlayerInfo);
			if ( playerInfoDLC != null) {
				playerInfoDLC.abort = true;
				while ( !playerInfoDLC.abortSafety ) {
					yield return null;
				}
			}


			// Held for the whole transition and released at the end. It is also released briefly
			// around the low-memory unload.
			yield return cCriticalSectionManager.Lock( eCriticalSection.SceneChange );

			ArrayList corList = new ArrayList(); // コルーチンプール

			// History bookkeeping runs on a worker thread under the stack's SyncRoot lock: push
			// the backup unless going back, drop the backup, then publish the new SceneName.
			cThread thread = cThread.Start(()=>{
				lock(m_SceneHistoryStack.SyncRoot)
				{
					// シーン切り替え直前に古いシーンコントローラの参照を取っておく
					if( !m_backSceneProcess) {
						m_SceneHistoryStack.Push( m_SceneParamaterBackup );
					}

					Interlocked.Exchange( ref m_SceneParamaterBackup, null );
				
					//次のシーンへパラメータ受け渡し
					SetValue("SceneName" , nextSceneName);

					m_backSceneProcess = false;

					// スタックが増えすぎるのもメモリ的に高負荷
					if( m_SceneHistoryStack.Count >= HISTORY_STACK_MAX ){
						System.Collections.Stack stack = new System.Collections.Stack(HISTORY_STACK_MAX);
						for( int i = 0; i < HISTORY_STACK_MAX; i++ ){
							stack.Push(m_SceneHistoryStack.Pop());
						}
						m_SceneHistoryStack.Clear();
						for( int j = 0; j < HISTORY_STACK_MAX; j++ ){
							m_SceneHistoryStack.Push(stack.Pop());
						}
						stack.Clear();
						stack = null;
					}
				}				
			});

			// The thread wait joins the cue-sheet clearing and the payment setup in one pool, and
			// they advance together.
			cCoroutine.Pool(cThread.Wait( thread ), corList, false);				// スレッドの終了待ち

			if( setting.sceneChange == true ){
				
				if( cSoundManager.GetInstance() != null ){
					cCoroutine.Pool( cSoundManager.GetInstance().ClearCueSheet(), corList, false );
				}
				if( cMbPayment.getInstance() == null && cGameManager.GetInstance() != null ){
					cCoroutine.Pool( cMbPayment.CreateInstance(), corList, false );
				}
				
				m_isWaitSoundPlayEnd = true;
				// Loops until cCoroutine.Run reports false, yielding a frame each time.
				while( cCoroutine.Run(corList,50) == true ){
					yield return null;
				}
				m_isWaitSoundPlayEnd = false;
				
				// Treated as low memory on low-spec devices or after a memory warning; this
				// selects the forced asset flush and the cache clearing below.
				bool checkLowMemory = (gm != null && gm.GlobalAssetBundleBinder != null && gm.GlobalAssetBundleBinder.HighSpecMode == false) ||
										(cMbMemoryWarningReciever.IsLowMemory());
				
				cResourceManager rm = cResourceManager.GetInstance();
				if( rm != null ){
					// アセットプールのアプデ情報を吐かないように
					if( checkLowMemory ){
						rm.flushForceAssetPool();
					}
					else{
						rm.flushAssetPool();
					}
				}
				
				if( checkLowMemory ){
					// HighSpecMode being true here means a memory warning triggered this branch;
					// only that case is logged.
					if( gm.GlobalAssetBundleBinder.HighSpecMode ){
						Debug.LogInfo( "memory warning: cMbMemoryWarningReciever.UnusedUnloadMemory() call." );
					}
					cEvaluateCaliculator.EvalCache.Clear();
					cEvaluateCaliculator.EvalIntCache.Clear();
					// The critical section is released for the unload call and re-acquired by
					// yielding on Lock before continuing.
					cCriticalSectionManager.Unlock( eCriticalSection.SceneChange );
					cMbMemoryWarningReciever.UnusedUnloadMemory();
					yield return cCriticalSectionManager.Lock( eCriticalSection.SceneChange );
				}

				yield return (null);
			}
			// 10フレーム固定だと、メモリリーク情報側から報告の出ないパターンが出るぽ。
			while( cCoroutine.Run(corList,50) == true ){
				yield return null;
			}
			
			
			//新しいシーンをロードする前に、メインのシーン以外のシーンを削除する。
			Object.DontDestroyOnLoad( gm.GenericUI.RootObject );
			Object.DontDestroyOnLoad( gm.GenericUI.Effect3DRootObject );

			// メインのシーン名
			Scene findMainScene = new Scene();
			// 新しくロードするシーン名
			Scene findScene = new Scene();
			
			// In recycle mode, the scene being left is remembered so it can be hidden later. If
			// the target is already loaded, it is made active and its root objects are shown
			// instead of loading it again.
			if( setting.recycleScene == true ){
				if( string.IsNullOrEmpty( prevSceneName ) == false ){
					findMainScene = SceneManager.GetSceneByName( prevSceneName );
				}
				else {
					// この実装よくないけど、Homeに復帰するから、一時しのぎ
					findMainScene = SceneManager.GetActiveScene();
				}
				findScene = SceneManager.GetSceneByName( nextSceneName );

				// 既にロードしているのでセットするのみ
				if( findScene.isLoaded ){
					this.isSceneReload = true;
					SceneManager.SetActiveScene( findScene );
					
					// 見えるようにする
					SetActiveRootObject( findScene, true );
				}
			}
			
			// Destroys every pooled controller. If the target was found loaded, it is spared, and
			// the others' scenes are unloaded. Otherwise all are destroyed and left for the load
			// below to replace. The pool is then emptied.
			if( setting.eraseOldScene == true ){
				ArrayList destroyController = new ArrayList();

				// シーン一覧のコントローラを削除
				foreach( string key in m_PoolSceneController.Keys ){
					// 既にロードしているシーンを検査する場合
					if( findScene.isLoaded ){
						if( nextSceneName != key ){
							destroyController.Add( m_PoolSceneController[key] );
							m_PoolSceneController[ key ].Destroy();
							
							// シーンをシステムからアンロード
							yield return cGameManager.StartCoroutine( m_PoolSceneController[ key ].DestroyOnBackground() );
	
							SceneManager.UnloadScene( key );
						}
					}
					// 確認せずに一気に削除、リロード
					else{
						destroyController.Add( m_PoolSceneController[key] );
						m_PoolSceneController[ key ].Destroy();
						
						// 全ての処理がバックグラウンドで削除される
						yield return cGameManager.StartCoroutine( m_PoolSceneController[ key ].DestroyOnBackground() );
					}
				}
				
				m_PoolSceneController.Clear();
			}
			
			// Loads only when nothing was reactivated above, using the row's LoadSceneMode, then
			// makes the new scene active.
			if( findScene.isLoaded == false ){
				this.isSceneReload = false;
				UnityEngine.AsyncOperation opp = SceneManager.LoadSceneAsync( nextSceneName, setting.loadSceneMode );
				
				while( opp.isDone == false ){
					yield return null;
				}
				
				Scene loadedNowScene = SceneManager.GetSceneByName( nextSceneName );
				if( loadedNowScene.isLoaded ){
					SceneManager.SetActiveScene( loadedNowScene );
				}
			}
			
			// Valid only when the recycle branch ran. It hides the left scene's lights and layer
			// roots while that scene stays loaded.
			if ( findMainScene.IsValid() ) {
				
				SetActiveRootObject( findMainScene, false );
			}
			
			if( setting.sceneChange == true ){
				m_loadSceneMode = eSceneMode.Single;
				
				if( cSoundManager.GetInstance() != null ){
					// 従来通りのCue解放
					yield return m_Mb.StartCoroutine( cSoundManager.GetInstance().ClearCueSheet() );

					// キューシートの読み込み予約(実際の読み込み作業は非同期で走る)
					m_currentSceneController.AddLoadCoroutine( cSoundManager.GetInstance().LoadCueSheetProcess );
				}
				
				// プレロード済みになる。
				if( m_currentSceneController.Preload == true ){
					m_currentSceneController.Preload = false;
				}
				else if( this.isSceneReload == false ){
					m_currentSceneController.Awake();
				}
				else{
					m_currentSceneController.ReloadAwake();
				}
			}
			else if( m_loadSceneMode == eSceneMode.Preload && m_PreloadSceneController.Count > 0 ){
				// The Preload path wakes the preloaded controller now, while it stays out of
				// m_currentSceneController.
				m_PreloadSceneController[ nextSceneName ].Awake();
			}
			
			if( gm != null ){
				gm.Mb.UpdateLayerByCamera();
			}
			
			cCriticalSectionManager.Unlock( eCriticalSection.SceneChange );
		}
		
		
		/// <summary>
		/// Sets the root objects of a scene active or inactive.
		/// </summary>
		/// <param name="scene">Scene.</param>
		/// <param name="enable">Active state.</param>
		public bool SetActiveRootObject( Scene scene, bool enable ){
			// Only root objects holding a Light, or named like a layer root from eLayer, are
			// toggled. The result is true if any SetSafeActive call reported true.
			bool result = false;
			
			// sceneが未ロードならGOもnull.
			GameObject[] gos = scene.GetRootGameObjects();
			if ( gos != null ) {
				// The lambda always returns true, so All visits every root object.
				gos.All( (x)=>{
					if ( x != null ) {
						if ( x.GetComponent<Light>() != null ) {
							if( CSTransform.SetSafeActive( x, enable ) ){
								result = true;
							}
						}
						else{
							// シーンにあるグローバルオブジェクトのレイヤー名を探す
							foreach( eLayer val in Enum.GetValues(typeof(eLayer))) {
								if ( cUtility.GetRootName(val) == x.name ) {
									
									if( CSTransform.SetSafeActive( x, enable ) ){
										result = true;
									}
									break;
								}
							}
						}
					}
					
					return true;
				});
			}
			
			return result;
		}
	}
}
