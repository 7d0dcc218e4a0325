/*
 * Wraps UnityEngine.Debug in static methods. Log, LogInfo, Break and the drawing and console calls
 * do nothing outside a debug build, while LogError and the single-argument LogWarning forward in
 * every build. The guarded log calls compare the caller with mainThread: main-thread calls go
 * straight to Unity, and other threads pass the message and a captured stack trace to
 * cThreadSafeDebugLog. mainThread is set by Initialize, which runs lazily on first use, and it
 * also serves as the lock object. Initialize caches the debug-build flag and, for each eTTY value,
 * whether a TTYPRINTF_ PlayerPrefs key exists; the eTTY overloads filter messages through that
 * cache, and setTTY writes the key and rebuilds the cache. The class also holds PlayerPrefs key
 * names, readers for bundled build and revision text, and a /proc based memory reader.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Samurai
{
	/// <summary>
	/// 独自のデバック用設定クラス.
	/// </summary>
	/// <remarks>
	/// Logを出力するクラス
	/// </remarks>
	public static class Debug
	{
		//! playerPrefs プロジェクトとは関係ないアプリが残らないようなkeyはinternalと書いておいて下さい.internal は頭にお願いします.
		public const string PlayerPrefsKeyAuthServerURL = "Debug_PlayerPrefsKeyAuthServerURL";
		public const string PlayerPrefsKeyGameServerURL = "Debug_PlayerPrefsKeyGameServerURL";
		public const string PlayerPrefsKeyCDNServerURL = "Debug_PlayerPrefsKeyCDNServerURL";
		public const string PlayerPrefsKeyBannerServerURL = "Debug_PlayerPrefsKeyBannerServerURL";
		public const string PlayerPrefsKeyChatServerURL = "Debug_PlayerPrefsKeyChatServerURL";
		public const string PlayerPrefsKeyMultiplayServerURL = "Debug_PlayerPrefsKeyMultiplayServerURL";
		public const string PlayerPrefsKey_HTML_LOG                   = "HTML_LOG";
		public const string PlayerPrefsKey_HTML_LOG_ALL               = "HTML_LOG_ALL";
		public const string PlayerPrefsKey_HTML_LOG_WEB				= "HTML_LOG_WEB";
		public const string PlayerPrefsKey_DEBUG_DISPLAY_HIDE			= "DEBUG_DISPLAY_HIDE";
		public const string PlayerPrefsKey_DEBUG_DISPLAY_SCALE			= "DEBUG_DISPLAY_SCALE";
		public const string PlayerPrefsKey_DEBUG_MULTIPLAY_BOT		= "DEBUG_MULTIPLAY_BOT";
		public const string PlayerPrefsKey_DEBUG_MULTIPLAY_SERVER_OVERRIDE		= "DEBUG_MULTIPLAY_SERVER_OVERRIDE";
		public const string PlayerPrefsKey_DEBUG_MULTIPLAY_SERVER_CHATUNUSED	= "DEBUG_MULTIPLAY_SERVER_CHATUNUSED";
        public const string PlayerPrefsKey_DEBUG_DEBUG_LOG_CONNECTION_URLIP	= "DEBUG_DEBUG_LOG_CONNECTION_URLIP";
		public const string PlayerPrefsKey_DEBUG_DEBUG_LOG_CONNECTION			= "DEBUG_DEBUG_LOG_CONNECTION";
		public const string PlayerPrefsKey_TUTORIAL_DLCLOGGING			= "TUTORIAL_DLCLOGGING";
		public const string PlayerPrefsKey_TUTORIAL_DLCLOGGING_BEFORE_TUTORIAL = "TUTORIAL_DLCLOGGING_BeforeTutorial_";
		public const string PlayerPrefsKey_TUTORIAL_DLCLOGGING_TUTORIAL_NOW	= "TUTORIAL_DLCLOGGING_TutorialNow_";
		public const string PlayerPrefsKey_DLC_CONFIGS_OVERRIDE		= "DLC_CONFIGS_OVERRIDE";
		public const string PlayerPrefsKey_PAYMENT_SHOW_DEBUG_MESSAGE	= "PAYMENT_SHOW_DEBUG_MESSAGE";
		public const string PlayerPrefsKey_DEBUG_ABORT_CHECKER = "ABORT_CHECKER";
		public const string PlayerPrefsKey_HIGH_SPEC_MODE_OFF = "HIGH_SPEC_MODE_OFF";
		public const string PlayerPrefsKey_WEB_VIEW_DEBUG_MODE = "WEB_VIEW_DEBUG_MODE";
		public const string PlayerPrefsKey_DUMMY_TOKEN_USED = "DUMMY_TOKEN_USED";
		public const string PlayerPrefsKey_DUMMY_TOKEN = "DUMMY_TOKEN";
		public const string DEFAULT_DUMMYTOKEN = "aaaaaaaa-aaaa-aaaa-aaaa-000000000001";//localdirにあるGoogleAndroidV1StoreTestProject.jsonで定義されている物

		//! ---------------------------
		public static string PlayerIDSettingsPath {
			get{
				// The file name is appended directly to the documents path, with no separator
				// added here.
				return cAssetBundle.GetDocumentsPath()+ "playerID_settings.txt";
			}
		}
		public static void ClearDebugPlayerSettings(){
		}
		
		public static void SavePlyaerSettingsName( string name, string gameURL ){
		}
		
		public static bool HasPlayerSettings( string gameURL ){
			return false;
		}
		
		//debug
		public static Dictionary<string,string> GetPlayerSettings( string gameURL ){
			return null;
		}

		//debug
		public static void SavePlayerSettings( string udid, string secret_key, string device_id, string gameURL ){
		}
		
		//debug
		public static void LoadPlayerSettings( string gameURL ){
		}
		

        /// <summary>
        /// Stays false until Initialize copies Unity's debug-build flag into it, and is read only
        /// under the mainThread lock.
        /// </summary>
        private static bool m_isDebugBuild = false;

        public const string PlayerPrefsKey_SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_INFINITY_SAMURAI = "SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_INFINITY_SAMURAI";
        public const string PlayerPrefsKey_SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_INFINITY_ENEMY = "SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_INFINITY_ENEMY";
        public const string PlayerPrefsKey_SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_MOTAL_SAMURAI = "SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_MOTAL_SAMURAI";
        public const string PlayerPrefsKey_SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_MOTAL_ENEMY = "SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_MOTAL_ENEMY";
        public const string PlayerPrefsKey_SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_COST_FREE = "SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_COST_FREE";
        public const string PlayerPrefsKey_SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_SAMURAI_SKILL_100 = "SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_SAMURAI_SKILL_100";
        public const string PlayerPrefsKey_SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_FIXED_COMMAND_ENABLE_PVP = "SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_FIXED_COMMAND_ENABLE_PVP";
        public const string PlayerPrefsKey_SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_FIXED_COMMAND_NUMBER_PVP = "SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_FIXED_COMMAND_NUMBER_PVP";
        public const string PlayerPrefsKey_SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_SKILL5_FLAG = "SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_SKILL5_FLAG";
        public const string PlayerPrefsKey_SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_COLLABO_FLAG = "SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_COLLABO_FLAG";
        public const string PlayerPrefsKey_SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_RANDOM_SAMURAI_FLAG = "SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_RANDOM_SAMURAI_FLAG";
        public const string PlayerPrefsKey_SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_RANDOM_ENEMY_FLAG = "SAMURAI_UNITY_EDITORPREFS_BATTLE_TEST_RANDOM_ENEMY_FLAG";
		
		public const string PlayerPrefsKey_PLAYERID_SAVED = "DEBUG_PLAYERID_SAVED";

		public static bool isDebugBuild
		{
			get
			{
				// A first read from any thread runs Initialize, which makes that thread
				// mainThread.
				if( mainThread == null ){
					Initialize ();
				}
				lock( mainThread ){
					return m_isDebugBuild;
				}
			}
		}
		
		/// <summary>
		/// Serves as the lock object for the guarded members and as the thread that callers are
		/// compared against; it is null until Initialize runs.
		/// </summary>
		private static Thread mainThread = null;

		public static void Initialize()
		{
			// Each call reassigns this field, so the most recent caller of Initialize, including a
			// caller of setTTY, becomes the thread that later calls treat as main.
			mainThread = Thread.CurrentThread;
			
			lock( mainThread ){
				m_isDebugBuild = UnityEngine.Debug.isDebugBuild;
				
				// The cache is rebuilt with one entry per eTTY value, so hasTTY finds every key
				// afterwards, but it reflects PlayerPrefs only as of the last Initialize.
				playerPlefsHasKey.Clear();
				foreach( eTTY tty in System.Enum.GetValues( typeof( eTTY ) ) ){
					playerPlefsHasKey.Add( tty, PlayerPrefs.HasKey( "TTYPRINTF_" + tty.ToString() ) );
				}
			}
		}

		public static void Log(object message)
		{
			if( mainThread == null ){
				Initialize ();
			}
			lock( mainThread ){
				// Reading isDebugBuild locks mainThread again; C# locks are reentrant for the
				// thread that owns them, so this nesting does not block.
				if( isDebugBuild == true ){

					Thread thread = Thread.CurrentThread;
					
					if( mainThread == thread ){					
						UnityEngine.Debug.Log( message );
					}
					else{
						// Passing true captures file and line information, which the receiving
						// logger gets as a string because it runs away from this thread.
						StackTrace trace = new StackTrace( true );
						
						cThreadSafeDebugLog.GetInstance().Log( message, trace.ToString () );
					}

				}			
			}
		}

		public static void PoolLog (string condition, string body, string stackTrace = null)
		{
			// Serialises callers of PoolErrorLog on the cLog singleton.
			Samurai.ErrorLog.cLog l = Samurai.ErrorLog.cLog.Get();
			
			lock( l ){
				l.PoolErrorLog( condition, body, stackTrace );
			}
		}

		/// <summary>
		/// Unlike the single-argument Log, this overload neither checks the calling thread nor
		/// takes the lock.
		/// </summary>
		public static void Log(object message, Object context)
		{
			if (isDebugBuild == true)
			{
				UnityEngine.Debug.Log( message, context);
			}
		}

		/// <summary>
		/// Errors are forwarded in every build type, not only in debug builds.
		/// </summary>
		public static void LogError(object message)
		{
			if( mainThread == null ){
				Initialize ();
			}
			lock( mainThread ){
				Thread thread = Thread.CurrentThread;
				
				if( mainThread == thread ){					
					UnityEngine.Debug.LogError (message);
				}
				else{
					StackTrace trace = new StackTrace( true );
					
					cThreadSafeDebugLog.GetInstance().LogError( message, trace.ToString () );
				}
			}
		}

		public static void LogError(object message, Object context)
		{
            UnityEngine.Debug.LogError(message, context);				
		}
		
		public static void LogException(System.Exception exception)
		{
			if( mainThread == null ){
				Initialize ();
			}
			lock( mainThread ){
				Thread thread = Thread.CurrentThread;
				
				if( mainThread == thread ){					
					UnityEngine.Debug.LogException (exception);
				}
				else{
					StackTrace trace = new StackTrace( true );
					
					cThreadSafeDebugLog.GetInstance().LogException( exception, trace.ToString () );
				}
			}
		}

		public static void LogWarning(object message)
		{
			if( mainThread == null ){
				Initialize ();
			}
			lock( mainThread ){
				Thread thread = Thread.CurrentThread;
				
				if( mainThread == thread ){					
					UnityEngine.Debug.LogWarning (message);
				}
				else{
					StackTrace trace = new StackTrace( true );
					
					cThreadSafeDebugLog.GetInstance().LogWarning( message, trace.ToString () );
				}
			}
		}
		
		public static void LogWarning(object message, Object context)
		{
			if (isDebugBuild == true)
			{
				UnityEngine.Debug.LogWarning (message, context);
			}
			else{
				// Outside a debug build the warning is queued as an error report instead. The
				// message becomes the subject, and the body is the context's text or "no context",
				// followed by a stack trace that PoolErrorLog captures because none is passed.
				PoolLog( message.ToString(), context != null ? context.ToString() : "no context" );
			}

		}

		public static void LogInfo(object message)
		{
			if( mainThread == null ){
				Initialize ();
			}
			lock( mainThread ){
				if (isDebugBuild == true)
				{

					Thread thread = Thread.CurrentThread;
					
					if( mainThread == thread ){						
						// For example, LogInfo("ok") logs "[disp]<color=yellow>ok</color>", which
						// shows in yellow in the Unity console.
						UnityEngine.Debug.Log ("[disp]<color=yellow>" + message + "</color>");
					}
					else{
						StackTrace trace = new StackTrace( true );
						
						cThreadSafeDebugLog.GetInstance().Log( "[disp]<color=yellow>" + message + "</color>", trace.ToString () );
					}
					

				}
			}
		}

		public static void LogInfo(object message, Object context)
		{
			if (isDebugBuild == true)
			{
				UnityEngine.Debug.Log ("[disp]<color=yellow>" + message + "</color>", context);
			}
		}
		
		public static void LogInfo(eTTY tty, object message)
		{
			// Logs only when a TTYPRINTF_ key for this eTTY existed at the last Initialize.
			if( hasTTY( tty ) ){
				LogInfo( message );
			}
		}

		public static void LogInfo(eTTY tty, object message, UnityEngine.Object context)
		{
			if( hasTTY( tty ) ){
				LogInfo( message, context );
			}
		}

		public static void Break(){
			if (isDebugBuild == true){
				UnityEngine.Debug.Break ();				
			}
		}
		
		/// <summary>
		/// Maps each eTTY value to whether its TTYPRINTF_ PlayerPrefs key existed when Initialize
		/// last ran.
		/// </summary>
		private static Dictionary<eTTY,bool> playerPlefsHasKey = new Dictionary<eTTY, bool>();
		
		public static bool hasTTY( eTTY tty ){
			
			if( mainThread == null ){
				Initialize ();
			}
			lock( mainThread ){
				lock( playerPlefsHasKey ){
					return playerPlefsHasKey[tty];
				}
			}
		}
		
		public static void setTTY( eTTY tty, bool enable ){
			
			string key = "TTYPRINTF_" + tty.ToString();

			if( enable ){
				// Only the key's presence matters; the stored "enable" value is never read back
				// here.
				PlayerPrefs.SetString( key, "enable" );				
			}
			else{
				PlayerPrefs.DeleteKey( key );
			}
			// Refreshes the cache so that hasTTY sees the change at once; this also makes the
			// calling thread mainThread.
			Initialize();
		}

		public static void Log(eTTY tty, object message)
		{
			if( hasTTY( tty ) )
				Log( message );			
		}

		public static void Log(eTTY tty, object message, UnityEngine.Object context)
		{
			if( hasTTY( tty ) )
				Log( message, context );			
		}
		
		public static void LogWarning(eTTY tty, object message)
		{
			if( hasTTY( tty ) )
				LogWarning( message);			
		}

		public static void LogWarning(eTTY tty, object message, UnityEngine.Object context)
		{
			if( hasTTY( tty ) )
				LogWarning( message, context );
		}

		public static void DrawLine( Vector3 start, Vector3 end) {
			if( isDebugBuild == true){
				UnityEngine.Debug.DrawLine (start, end);				
			}
		}

		public static void DrawBox2D( Vector2 mn, Vector2 mx ){
			if( isDebugBuild == true){
				// mn and mx are opposite corners, and all four edges lie at z = 0; e.g. mn (0,0)
				// and mx (2,1) draw the rectangle through (0,0), (0,1), (2,1) and (2,0).
				DrawLine( new Vector3( mn.x, mn.y, 0 ), new Vector3( mn.x, mx.y, 0 ) );
				DrawLine( new Vector3( mn.x, mn.y, 0 ), new Vector3( mx.x, mn.y, 0 ) );
				DrawLine( new Vector3( mx.x, mx.y, 0 ), new Vector3( mn.x, mx.y, 0 ) );
				DrawLine( new Vector3( mx.x, mx.y, 0 ), new Vector3( mx.x, mn.y, 0 ) );				
			}
		}

		public static void DrawBox2D( UIWidget widget ){
			if( isDebugBuild == true ){
				if( widget != null ){
					Vector2[] range = cCoordinates.GetUIWidgetWorldPositionBox( widget );				
					// range[0] and range[1] are used as the two opposite corners.
					DrawBox2D( range[0], range[1] );
				}				
			}
		}
		
		public static void DrawBox2D( Rect r ){
			if( isDebugBuild == true ){
				Vector2 mn = new Vector2( r.x, r.y );
				// Converts position and size to corners; e.g. Rect(1, 2, 3, 4) gives mn (1,2) and
				// mx (4,6).
				Vector2 mx = new Vector2( r.x + r.width, r.y + r.height );
				
				DrawBox2D( mn, mx );
			}
		}

		public static void DrawRay( Vector3 start, Vector3 dir)
		{
			if( isDebugBuild == true){
				UnityEngine.Debug.DrawRay (start, dir);
			}
		}

		public static void ClearDeveloperConsole ()
		{
			if( isDebugBuild == true){
				UnityEngine.Debug.ClearDeveloperConsole ();
			}
		}

		public static string GetLastBuildDateString ()
		{
			TextAsset txt = Resources.Load<TextAsset >("build_time");			
			if( txt != null ){
				// Returns the build_time text asset with its line breaks removed, or an empty
				// string when the asset is absent.
				return txt.text.Replace ("\r\n", string.Empty).Replace ("\n", string.Empty);
			}
			return string.Empty;
		}

		public static string GetRevisionString ()
		{
			TextAsset txt = Resources.Load<TextAsset >("revision");
			if( txt != null ){
				// Rewrites the Japanese revision sentence into shorter English text, drops line
				// breaks and adds a leading space; when the asset is absent, the result is an
				// empty string with no space.
				return " " + txt.text.Replace ("リビジョン", "revision").Replace ("に更新しました。", string.Empty).Replace ("です。", string.Empty).Replace ("\r\n", string.Empty).Replace ("\n", string.Empty);
			}
			return string.Empty;
		}

		public static bool IsMainThread ()
		{
			// Nothing here initializes mainThread, so if Initialize has never run, lock throws
			// ArgumentNullException.
			lock( mainThread ){
				return mainThread == Thread.CurrentThread;
			}
		}

		/// <summary>
		/// プロセスのメモリ使用量を取得
		/// </summary>
		/// <returns>The used memory size.</returns>
		public static uint getUsedMemorySize()
		{
			int id = System.Diagnostics.Process.GetCurrentProcess().Id;
			
			// Reads the Linux procfs status file for this process; where that file does not exist,
			// opening it throws.
			string path = string.Format("/proc/{0}/status", id);

			using( FileStream fs = new FileStream( path, FileMode.Open, FileAccess.Read, FileShare.Read )){
				
				using( StreamReader sr = new StreamReader( fs ) ){
					
					string line = null;
					while ((line = sr.ReadLine()) != null){
						if (line.IndexOf("VmRSS:") != -1){
							// VmRSS is the resident set size in kilobytes; e.g. "VmRSS:    123456
							// kB" is trimmed to "123456", and the result is 123456 * 1024 =
							// 126418944 bytes.
							string use_rss_memory_kb_str = line.Replace("VmRSS:", string.Empty).Replace("kB", string.Empty).Trim();
							
							uint use_rss_memory_kb = 0;
							// A failed parse leaves 0, so 0 is returned. The uint multiply is
							// unchecked, so 4194304 kB (4 GiB) or more wraps around.
							uint.TryParse(use_rss_memory_kb_str, out use_rss_memory_kb);
							return use_rss_memory_kb * 1024;
						}
					}					
					sr.Close();
				}				
				fs.Close();
			}
			// Reached when no line contains VmRSS.
			return 0; // 取得失敗			
		}

	}
}
