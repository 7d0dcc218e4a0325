/*
 * Runs one multiplayer field session. auth builds a FieldRpcClient, hands it the public callback
 * fields, and waits on connect, which pumps the client each frame until it logs in or fails, then
 * reports a MultiplayAuthResult built from the client's last logins and field. Update must be
 * called every frame to pump the client, the field listener and the quest timer. Moves and
 * encounters are sent only after connect has set the result status to Sucess. A persistent monitor
 * GameObject, named per bot index, is removed by logout, finish, TcpClose and Abort; Abort also
 * aborts the game manager.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Net.Sockets;

namespace Samurai.Network
{
    /// <summary>
    /// Implements the listener interface so the monitor component created in createMonitor can call
    /// back into this controller.
    /// </summary>
    public class cMultiplayFieldController : iMultiplayClientListener
    {
        //==========================================================================
        // ■■■ StaticField ■■■
        //==========================================================================
        private static cMultiplayFieldController g_instance = null;

        /// <summary>
        /// Last value returned by MultiplayFieldData.updateTime; it only changes once the field
        /// data reports isInit.
        /// </summary>
        private int m_questTimeCount;
        /// <summary>
        /// Becomes Sucess only at the end of a successful connect and Failure when the connection
        /// error dialog closes; the Request methods do nothing unless it is Sucess.
        /// </summary>
        private eMultiplayResult m_ResultStatus;

        /// <summary>
        /// Set by popupCommon when the connection error dialog appears, so ApplicationPause skips
        /// reconnecting; unlike the abort property, it does not look at the socket.
        /// </summary>
        bool m_Abort = false;
        public bool IsAbort { get { return m_Abort; } }

		/// <summary>
		/// Returns null before auth has created the client and after Abort has cleared it.
		/// </summary>
		public Chat.ChatClientLogic ChatLogic() {
			return m_client != null ? m_client.Chat : null;
		}

        private string m_playerId = string.Empty;
        private string m_ip;
        private int m_port;

        /// <summary>
        /// Server ticks from the last syncTimecount, kept even before the field data is
        /// initialised.
        /// </summary>
        private long m_lastServerTicks;
		/// <summary>
		/// Read through the game manager on every access rather than cached, so it always reflects
		/// the current param manager.
		/// </summary>
		public cMultiplayFieldData MultiplayFieldData {
			get{
	            Samurai.App.cGameManager gmng = Samurai.App.cGameManager.GetInstance();
	            Samurai.App.cGameParamManager paramMng = gmng.ParamManager;
	            return paramMng.MultiplayFieldData;
			}
		}

        private int m_questID;

        private iMultiplayFieldControlListener m_FieldListener;

        /// <summary>
        /// These default to empty lambdas so they can be invoked without null checks; auth passes
        /// their current values to the client, so assign them before calling auth.
        /// </summary>
        public System.Action<Field.FieldRpc.MultiplayField> OnMultiplayFieldRutine = _ => { };
        public System.Action<Field.FieldRpc.MultiplayFieldPlayerLogin[]> OnMultiplayFieldPlayerLoginRutine = _ => { };
        public System.Action OnMultiplayTimeout = () => { };
        public System.Action<System.DateTime, System.DateTime> OnMultiplaySyncTime = (_1, _2) => { };
        public System.Action OnMultiplayReauthFailure = () => { };
        public System.Action OnSuspendedReauthFailure = () => { };
        /// <summary>
        /// Receives a continuation; calling it with true asks the client to retry.
        /// </summary>
        public System.Action<System.Action<bool>> OnRetry = _ => { };

        private int m_botIndex = -1;

        /// <summary>
        /// A non-negative bot index retries silently, while the default -1 (as used by Generate)
        /// routes each retry through the connection error dialog.
        /// </summary>
        public cMultiplayFieldController(int botIndex = -1) {
            m_botIndex = botIndex;
            if (m_botIndex >= 0) {
                OnRetry = retry => { retry(true); };
            } else {
                // Once shown, this dialog always ends the session: on close it calls retry with
                // the negated dialog result, marks Failure and calls Abort.
                OnRetry = retry => { popupCommon("MultiFieldDlgTitleConnectionError", "MultiFieldDlgTextConnectionError", retry); };
            }
        }

        public int botIndex {
            get { return m_botIndex; }
        }

        FieldRpcClient m_client;

        cMultiplayClientMonitor m_Monitor;


        //--------------------------------------------------------------------------
        // ■ ログイン中になっている。
        //--------------------------------------------------------------------------
        public bool isLogin {
            get { return m_client != null && m_client.Logined; }
        }
        //--------------------------------------------------------------------------
        // ■ ログアウト中になっている。
        //--------------------------------------------------------------------------
        public bool isLogout {
            get { return ! isLogin; }
        }
        //--------------------------------------------------------------------------
        // ■ マルチを順調に行えなくなっている。
        //--------------------------------------------------------------------------
        public bool abort {
            // True when there is no client or its socket is down; this is separate from IsAbort.
            get { return m_client == null || ! m_client.Connected; }
        }
        public Field.FieldRpc.MultiplayField LastField {
            get {
                return m_client == null ? null : m_client.LastField;
            }
        }
        public Field.FieldRpc.MultiplayFieldPlayerLogin[] LastLogins {
            get {
                return m_client == null ? null : m_client.LastLogins;
            }
        }

        public eMultiplayResult ResultStatus { get{ return m_ResultStatus; } set{ m_ResultStatus = value; } }
        public string playerId { get { return m_playerId; } }
        public string ip { get { return m_ip; } }
        public int port { get { return m_port; } }
        

        //==========================================================================
        // ■ インスタンス取得
        //==========================================================================
        public static cMultiplayFieldController GetInstance()
        {
            return g_instance;
        }

        /// <summary>
        /// Replaces the singleton with a new non-bot controller without logging out the previous
        /// one.
        /// </summary>
        public static cMultiplayFieldController Generate()
        {
            g_instance = new cMultiplayFieldController();
            return g_instance;
        }


        public bool exitMulti { get; set; }
        public bool maintenance { get; set; }
        public bool isInitQuestTime { get { return MultiplayFieldData != null && MultiplayFieldData.isInit; } }

        public int questTimeCount { get { return m_questTimeCount; } }

        /// <summary>
        /// Called with server ticks so the quest timer is resynchronised to server time rather than
        /// advanced locally as in Update.
        /// </summary>
        public void syncTimecount(long Ticks)
        {
            m_lastServerTicks = Ticks;
            if (isInitQuestTime)
            {
                m_questTimeCount = MultiplayFieldData.updateTime(m_lastServerTicks);
            }
        }

        private string MonitorName {
            // For example, bot index -1 gives "Multiplay:FieldControllerMonitor" and bot index 2
            // gives "Multiplay:FieldControllerMonitor(bot2)", so each bot keeps its own monitor.
            get{ return string.Format("Multiplay:FieldControllerMonitor{0}", m_botIndex < 0 ? string.Empty : string.Format("(bot{0})", m_botIndex)); }
        }
        private void createMonitor()
        {
            // An existing object with the same name is reused, so repeated reauth does not stack
            // monitors; DontDestroyOnLoad keeps it alive across scene loads.
            GameObject obj = GameObject.Find( MonitorName );
            if(obj == null)   {
                obj = new GameObject(MonitorName);
                GameObject.DontDestroyOnLoad(obj);
            }
            m_Monitor = obj.GetComponent<cMultiplayClientMonitor>();
            if( m_Monitor == null )   {
                m_Monitor = obj.AddComponent<cMultiplayClientMonitor>();
            }
            m_Monitor.Listener = this;
        }
        private void deleteMonitor()
        {
            // Lookup is by name, so this removes whichever object carries this controller's
            // monitor name.
            GameObject obj = GameObject.Find( MonitorName );
            if( obj != null )
                GameObject.Destroy( obj );
        }

        /// <summary>
        /// Stored by reauth so that connect, which may run again from ApplicationPause, can report
        /// to the same callbacks.
        /// </summary>
        private System.Action<RpcClient.Define.MultiplayAuthResult> resultCallback = null;
        private System.Action<RpcClient.Define.AuthResult, string> authresult = null;
        public IEnumerator auth(string host, int port, string playerId,  int questID, uint questUniqueID,
            string json, iMultiplayFieldControlListener fieldListener, System.Action<RpcClient.Define.MultiplayAuthResult> resultCallback)
        {
            m_ip = host;
            m_port = port;
            m_questID = questID;
            m_FieldListener = fieldListener;
        	m_client = new FieldRpcClient( host, port, json, cRevision.AppVersion, cNetworkManager.GetInstance().DlcVersion, questID, 10000 );
            // The first retry happens automatically; the handler then replaces itself, so every
            // later retry goes through OnRetry, which is automatic for bots and a dialog
            // otherwise.
            m_client.OnRetry = (ex, retry) => {
                retry(true);
                m_client.OnRetry = (ex2, retry2) => { OnRetry(retry2); };
            };
            m_playerId = playerId;
            m_client.OnMultiplayFieldPlayerLoginRutine = OnMultiplayFieldPlayerLoginRutine;
            m_client.OnMultiplayFieldRutine = OnMultiplayFieldRutine;
            m_client.OnMultiplayTimeout = OnMultiplayTimeout;
            m_client.OnMultiplaySyncTime = OnMultiplaySyncTime;
            m_client.OnMultiplayReauthFailure = OnMultiplayReauthFailure;
            // During a normal session a maintenance notice shows a dialog that ends in Abort;
            // after exitMulti has been set it only raises the maintenance flag.
            m_client.OnMaintenance = x => { if (!exitMulti) popupMaintenance("メンテナンス中", x); else maintenance = true; };
            // auth passes an empty authresult, so its caller learns the outcome only through
            // resultCallback.
            yield return Samurai.App.cGameManager.StartCoroutine( reauth( resultCallback, (auth_result, arg) => {} ) );
            yield break;
		}

        /// <summary>
        /// Not an iterator itself, so the monitor is created and the callbacks are stored as soon
        /// as this is called, before the returned connect enumerator is run.
        /// </summary>
        private IEnumerator reauth(System.Action<RpcClient.Define.MultiplayAuthResult> resultCallback, System.Action<RpcClient.Define.AuthResult, string> authresult)
        {
            createMonitor();
            this.resultCallback = resultCallback;
            this.authresult = authresult;
            return connect();
        }

        private IEnumerator connect() {
            // An already connected client ends here without invoking either callback.
            if (m_client.Connected) {
                yield break;
            }

            // After Begin, the client is updated once per frame until it reports Logined or one of
            // the exits below is taken.
            m_client.Begin();
            while (! m_client.Logined) {
                // A reauth failure is checked before a general abort; both pass null to
                // resultCallback together with a distinct AuthResult code.
                if (m_client.ReauthFailure) {
                    resultCallback(null);
                    authresult(RpcClient.Define.AuthResult.ReauthFailed, string.Empty);
                    yield break;
                }
                if (m_client.Abort) {
                    resultCallback(null);
                    authresult(RpcClient.Define.AuthResult.Failed, string.Empty);
                    yield break;
                }
                // Leaving the multiplayer session ends the wait without invoking any callback.
                if (exitMulti) {
                    yield break;
                }
                m_client.Update();
                yield return null;
            }

            // The login Id is converted to an int through GetHashCode to fit the result type.
            var logins = m_client.LastLogins.Select(x => new RpcClient.Define.MultiplayFieldPlayerLogin {
                Id = x.Id.GetHashCode(), Name = x.Name, ResourceId = x.ResourceId, playerId = x.playerId })
                .ToArray();
            var enemies = m_client.LastField.Enemys.Select(x => new RpcClient.Define.MultiplayFieldEnemyUnit {
                Id = x.Id, EnemyPartyId = x.EnemyPartyId, Disappear = x.Disappear, Direction = x.Direction, X = x.X, Y = x.Y, Encount = x.Encount })
                .ToArray();
            // Only logins and enemies come from the server; the other fields are fixed values, and
            // questResult is an empty array.
            var result = new RpcClient.Define.MultiplayAuthResult {
                clientId = 0, nowHp = 100, encountId = 255, battleLose = false,
                result = RpcClient.Define.AuthResult.Succeed, authTicks = 0, nowTicks = 0,
                logins = logins, enemies = enemies, questResult = new RpcClient.Define.MultiplayQuestResult[0]
            };

            // Set before the callbacks run, so a callback can already send moves or encounters.
            m_ResultStatus = eMultiplayResult.Sucess;
            resultCallback(result);
            authresult(result.result, string.Empty);
        }

        //==========================================================================
        // ■ 更新
        //==========================================================================
        public void Update()
        {
            // Does nothing before auth and after Abort, since both leave the client null.
            if (m_client == null)
            {
                return;
            }
            m_client.Update();

            if (m_FieldListener != null)
            {
                m_FieldListener.Update();
            }
            if (isInitQuestTime)
            {
                m_questTimeCount = MultiplayFieldData.updateTime();
            }
        }
        //==========================================================================
        // ■ 終了
        //==========================================================================
        private void Destroy()
        {
            // 自身を無効にする。
            if( g_instance == this )  g_instance = null;
        }
        //-----------------------------------------------------------
        //  ログアウトする。
        //-----------------------------------------------------------
        public void logout()
        {
            //ログアウト処理
            if (m_client != null) {
                m_client.Finish();
                deleteMonitor();
            }
            
            Destroy();
        }
        //-----------------------------------------------------------
        //  通信を無視して終わる。
        //-----------------------------------------------------------
        public void finish()
        {
            //ログアウト処理
            if (m_client != null) {
                m_client.Finish();
                deleteMonitor();
            }
        }
        //-----------------------------------------------------------
        //  本当に終わる。
        //-----------------------------------------------------------
        public void TcpClose()
        {
            if (m_client != null) {
                m_client.TcpClose();
                deleteMonitor();
            }
            Destroy();
        }

        public void RequestFieldPlayerMove(int x, int y, Samurai.App.Field.eDir dir, bool warp, bool[] itembox, bool[] moneybox)
        {
            if (m_ResultStatus != eMultiplayResult.Sucess)
                return;

            var info = new Field.FieldRpc.MultiplayFieldPlayerInfo();
            // Values are narrowed to bytes, so a coordinate of 300 is sent as 44.
            info.newX = (byte)x;
            info.newY = (byte)y;
            info.newDirection = (byte)dir;
            // The warp flag is sent as 1 for true and 0 for false.
            info.warp = (byte)(warp ? 1 : 0);
            info.itembox = itembox;
            info.moneybox = moneybox;
                
            m_client.Rpc.MultiplayFieldPlayerMove(info);
        }

        public void RequestFieldEncount(int enemyPartyId)
        {
            if (m_ResultStatus != eMultiplayResult.Sucess)
                return;
            m_client.Encount(enemyPartyId);
        }

		/// <summary>
		/// First waits until no dialog is open, and stops if the game manager or its UI is gone; a
		/// session already flagged by the error dialog is then left alone.
		/// </summary>
		public IEnumerator ApplicationPause( bool pauseStatus ) {
			while( true ) {
				if( Samurai.App.cGameManager.GetInstance() == null ) {
					yield break;
				}
				if( Samurai.App.cGameManager.GetInstance().GenericUI == null ) {
					yield break;
				}
				if( ! Samurai.App.cGameManager.GetInstance().GenericUI.IsShowDialog ) {
					break;
				}
				yield return null;
			}
			if( IsAbort ) {
				yield break;
			}
			if( ! pauseStatus ) {
				// Resuming reconnects with the callbacks stored by the last reauth; an already
				// connected client returns at once.
				yield return Samurai.App.cGameManager.StartCoroutine( connect() );
                if( m_client.ReauthFailure ) {
                    OnSuspendedReauthFailure();
                }
			}
			else {
				// Pausing only closes the socket and keeps the client, so the next resume can
				// reconnect it.
				m_client.TcpClose();
			}
			yield break;
		}

		public void ApplicationQuit() {
			TcpClose();
		}

        private void popupYesNo(string title, string text, System.Action<bool> callback)
        {
			// Each key is looked up in the text table, and the key itself is shown when no entry
			// is found.
			title = Samurai.App.Text.Get( title ) ?? title;
			text = Samurai.App.Text.Get( text ) ?? text;
            // Declining the retry calls Abort right after the callback has been invoked.
            Samurai.App.cGameManager.GetInstance().GenericUI.ShowRetryReturnDialog( title, text, retry => {
                callback(retry);
                if (!retry) {
                    Abort();
                }
            } );
        }

        private void popupCommon(string title, string text, System.Action<bool> callback)
        {
			title = Samurai.App.Text.Get( title ) ?? title;
			text = Samurai.App.Text.Get( text ) ?? text;
			m_Abort = true;
			Samurai.App.cGameManager.GetInstance().GenericUI.ShowCommonDialog( title, text, Samurai.App.Generic.cPrefabControllerGenericCommonDialog.eType.Ok,
                retry => { callback(!retry); m_ResultStatus = eMultiplayResult.Failure; Abort(); } );
        }

        private void popupMaintenance(string title, string text)
        {
            Samurai.App.cGameManager.StartCoroutine(MaintenanceDialog(title, text));
        }

        private IEnumerator MaintenanceDialog(string title, string text)
        {
            var gmng = Samurai.App.cGameManager.GetInstance();
            gmng.GenericUI.ShowReturnDialog(title, text);
            // Abort runs only after the player has closed the maintenance dialog.
            while (gmng.GenericUI.IsShowDialog) {
                yield return null;
            }
            Abort();
        }

		public void RequestChatList( long index ) {
			m_client.Rpc.ChatList( index );
		}

        //-----------------------------------------------------------
        //  動けなくなり処理を止めることです。
        //-----------------------------------------------------------
        public void Abort()
        {
            // Clearing the client makes Update a no-op and isLogin false; the game-wide abort runs
            // even when there was no client.
            if( m_client != null ) {
                m_client.TcpClose();
                m_client = null;
                deleteMonitor();
            }
            Samurai.App.cGameManager.Abort();
        }
    }
}
