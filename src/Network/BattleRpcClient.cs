/*
 * Drives one client connection to the battle server as a chain of futures: connect, send an auth
 * request, wait for the start response, then stay logged in until a failure leads to the retry
 * decision. Begin starts the chain, and the owner must call Update repeatedly, because Update
 * pumps received packets, which runs the RPC handlers, and advances the current future. Incoming
 * RPCs are forwarded to the public On* delegates, and chat notifications go to the Chat logic.
 * After the first successful login, the next auth request is sent as a reauth carrying the battle
 * id from the start response.
 */
using System;
using System.Net;
using Online;
using Online.IO;
using Online.Common;
using Online.RPC;
using Real = Battle.BattleRpc;
using ChatLogic = Chat.ChatClientLogic;

namespace Samurai.Network
{
    /// <summary>
    /// クライアント <--> バトルサーバー(Online) 間用の通信
    /// </summary>
    /// <remarks><seealso cref="Battle.BattleRpc"/>の通信を行う<seealso cref="Online.IO.ClientForUnity"/></remarks>
    public sealed class BattleRpcClient : IDisposable
    {
        public System.Action<Exception, Action<bool>> OnRetry;
        public System.Action OnMultiplayReauthFailure = () => {};
        
        public System.Action<string> OnMaintenance = _ => {};
        public readonly ChatLogic Chat = new ChatLogic();
        public readonly Logger Logger;

        private readonly ClientForUnity client;
        private readonly string json;
        private readonly int connectTimeoutMillseconds;
        private readonly int enemyId;
        private readonly int kunoichiHp;
        /// <summary>
        /// Holds None unless the caller passes another value, Continue after SetContinue, and
        /// Reauth once a start response has arrived. It is sent with every auth request.
        /// </summary>
        private Real.ReauthStatus reauthStatus;
        
        private Exception exception = null;
        private bool running = false;
        private bool logined = false;
        
        private Peer peer = null;
        /// <summary>
        /// Holds Future.Infinity until Begin replaces it, and null once the chain ends, for example
        /// after abortFuture.
        /// </summary>
        private IFuture process;
        
        private Real.BattleClientToBattleServer rpc;
        private Real.MultiplayBattleStartInfo startInfo = null;

        private bool reauthFailure = false;

        private bool abort = false;

        public System.Action<Real.MultiplayBattleStartInfo> OnLogin = _ => {};
        public System.Action<Real.MultiplayBattlePlayerLogin[], int[]> OnAssign = (x, y) => {};
        public System.Action<Real.MultiplayBattleRewardList> OnExitBattle = _ => {};
        public System.Action<int> OnExitBattleEscape = _ => {};
        public System.Action<int> OnExitBattleLose = _ => {};
        public System.Action<Real.MultiplayBattleQueue[]> OnQueue = _ => {};
        
        /// <summary>
        /// Zero until a start response supplies BattleID; later auth requests send it back.
        /// </summary>
        private int battleId;

        public BattleRpcClient(
            IPEndPoint end,
            int enemyId,
            int kunoichiHp,
            string json,
            string app_version,
            string dlc_version,
            Real.ReauthStatus reauthStatus = Real.ReauthStatus.None,
            int connectTimeoutMillseconds = 10000)
            : this(
                end.Address.ToString(),
                end.Port,
                enemyId,
                kunoichiHp,
                json,
                app_version,
                dlc_version,
                reauthStatus,
                connectTimeoutMillseconds)
        {
        }
        
        public BattleRpcClient(
            string host,
            int port,
            int enemyId,
            int kunoichiHp,
            string json,
            string app_version,
            string dlc_version,
            Real.ReauthStatus reauthStatus = Real.ReauthStatus.None,
            int connectTimeoutMillseconds = 10000)
        {
            // With the default, any failure ends in abort rather than a reconnect; callers replace
            // OnRetry to decide.
            this.OnRetry = this.defaultRetry;
            this.enemyId = enemyId;
            this.kunoichiHp = kunoichiHp;
            // ClientForUnity calls handle from its own constructor, so peer, rpc and the handler
            // wiring exist before the rest of this constructor runs. handle therefore must not use
            // Logger or the other fields assigned below.
            this.client = new ClientForUnity(host, port, handle);
            // Background socket errors are only recorded here; ClientForUnity.Update delivers them
            // during Update.
            this.client.OnException = (x) => this.exception = x;
            this.process = Future.Infinity();
            this.Logger = Logger.Instance("BattleRpcClient").Copy(this.ToString);
            this.json = json;
            this.connectTimeoutMillseconds = connectTimeoutMillseconds;
            this.reauthStatus = reauthStatus;
            this.battleId = 0;
        }
        
        public bool Running { get { return this.running; } }
        public Real.MultiplayBattleStartInfo StartInfo { get { return this.startInfo; } }

        public bool Connected { get { return this.client.Connected; } }
        public bool Logined { get { return this.logined; } }
        public Exception Exception { get { return this.exception; } }
        public Real.BattleClientToBattleServer Rpc { get { return this.rpc; } }

        public bool ReauthFailure { get { return this.reauthFailure; } }
        public bool Abort { get { return this.abort; } }

        public override string ToString()
        {
            return string.Format("BattleRpcClient({0} {1}) {2} {3}", this.running, this.process, this.Logined, this.exception);
        }

        public void SetContinue()
        {
            this.reauthStatus = Real.ReauthStatus.Continue;
        }

        public void Begin()
        {
            this.Logger.Debug("begin");
            // Cancels whatever chain was running, so calling Begin again restarts from the connect
            // step.
            this.process.Cancel();
            this.process = this.rootFuture();
            this.running = true;
        }

        public void Update()
        {
            // process becomes null when abortFuture ends the chain; nothing more runs until Begin
            // is called again.
            if (this.process == null)
            {
                this.logined = false;
                return;
            }
            
            // After a reauth rejection the client stays stopped: no packets are pumped and no
            // future advances.
            if (this.reauthFailure) { return; }
            
            // If the TCP connection drops while logged in, this fails the ready future, and its
            // Catch hands control to retryFuture.
            if (this.logined && !this.peer.Connected)
            {
                this.process.Fail(new System.ApplicationException("Observe disconnected TCP connetion"));
            }
            
            // Pumps queued packets on this thread, so the RPC handlers and On* delegates run
            // inside Update, before the future is advanced.
            this.client.Update();
            this.changeProcess(this.process);
        }

        private void changeProcess(IFuture current)
        {
            if (current == null) { return; }
            // Eval returns the future to track from now on; the same instance means the step has
            // not changed, and null means the chain has ended.
            IFuture next = current.Eval();
            if (this.process != next)
            {
                this.Logger.Debug("change process from={0} to={1}", this.process, next);
            }
            if (next == null) { this.logined = false; }
            this.process = next;
        }

        public void Escape()
        {
            this.Logger.Debug("finish");
            if (!this.running) { return; }
            this.logined = false;
            this.running = false;
            // The escape RPC is written while the connection is still open, before Close.
            this.rpc.MultiplayBattleEscape();
            this.client.Close("battle escape api");
            this.process = Future.Infinity();
        }

        public void Close(string reason)
        {
            this.Logger.Debug("close");
            // running stays false until Begin, so Close and Dispose do nothing on a client that
            // was never started.
            if (!this.running) { return; }
            this.running = false;
            this.logined = false;
            this.client.Close(reason);
            this.process = Future.Infinity();
        }

        public void Dispose()
        {
            this.Close("dispose");
        }

        private void handle(Peer peer)
        {
            this.peer = peer;
            // Every RPC write goes to the peer, and each received buffer is parsed and dispatched
            // on the thread that hands it to the peer.
            this.rpc = new Real.BattleClientToBattleServer(peer.Write);
            // These lambdas read the public delegates at call time, so subscribers can replace
            // OnAssign and the others after construction.
            this.rpc.OnMultiplayBattleAssign = (x, y) => this.OnAssign(x, y);
            this.rpc.OnMultiplayBattleExitBattle = (x) => this.OnExitBattle(x);
            this.rpc.OnMultiplayBattleExitBattleEscape = (x) => this.OnExitBattleEscape(x);
            this.rpc.OnMultiplayBattleExitBattleLose = (x) => this.OnExitBattleLose(x);
            this.rpc.OnMultiplayBattleQueue = (x) => this.OnQueue(x);
            this.rpc.OnMultiplayReauthFailure = this.onMultiplayReauthFailure;
            this.rpc.OnMaintenance = this.onMaintenance;
            this.rpc.OnChatNotify = this.Chat.OnChatNotify;

            this.Chat.SetChatInterface(this.rpc);
            
            peer.SetHandle((buffer) =>
            {
                var action = rpc.Parse(new System.IO.MemoryStream(buffer));
                action.Dispatch();
            });
        }

        private void onMultiplayReauthFailure()
        {
            // The subscriber is told first; then the flags stop Update and the peer is closed.
            this.OnMultiplayReauthFailure();
            this.logined = false;
            this.reauthFailure = true;
            this.peer.Close("battle fail reauth");
        }

        private void onMaintenance(string message)
        {
            this.Logger.Debug("onMaintenance");
            // Close runs before the subscriber hears of maintenance, so the subscriber sees a
            // client that is already stopped.
            this.Close("onMaintenance");
            this.OnMaintenance.Invoke(message);
        }

        private IFuture rootFuture()
        {
            this.Logger.Debug("root future");
            return this.connectFuture()
                .Then(() => this.loginFuture()
                    .Then((Real.MultiplayBattleStartInfo startInfo) => {
                        this.startInfo = startInfo;
                        
                        this.logined = true;
                        // Any later pass through loginFuture, as after a retry, sends Reauth
                        // status together with the stored battleId.
                        this.reauthStatus = Real.ReauthStatus.Reauth;
                        
                        // Stands for the logged-in state; Update fails it on disconnect, and its
                        // Catch turns that failure into the retry path.
                        var readyFuture = Future.Infinity();
                        readyFuture.Catch(this.retryFuture);
                        return readyFuture;
                    }));
        }

        private Future connectFuture()
        {
            this.Logger.Debug("connect future");
            var f = this.client.Connect(this.connectTimeoutMillseconds);
            f.Catch(this.retryFuture);
            return f;
        }

        private Future<Real.MultiplayBattleStartInfo> loginFuture()
        {
            this.Logger.Debug("ready future");
            // Fails through its Catch if no start response completes it within 3000, the same unit
            // as the connect timeout given to this constructor.
            var f = new Future<Real.MultiplayBattleStartInfo>("FieldRpcClient.login", 3000);
            f.Catch(this.retryFuture);
            // Each attempt installs a new response handler, replacing the one from an earlier
            // attempt.
            this.rpc.OnMultiplayBattleStartResponse = (s) =>
            {
                this.OnLogin(s);
                f.Complate(s);
                this.battleId = s.BattleID;
            };
            this.rpc.MultiplayFieldEncount(new Real.MultiplayBattleAuthRequest()
            {
                Id = this.enemyId,
                hp = this.kunoichiHp,
                battleId = this.battleId,
                json = this.json,
                reauthStatus = this.reauthStatus,
            });
            return f;
        }

        private IFuture retryFuture(Exception ex)
        {
            this.Logger.Debug("retry future");
            this.logined = false;
            var next = new Future("FieldRpcClient.retry");
            // The chain waits on next until OnRetry calls the callback. true rebuilds the whole
            // connect-and-login chain; false ends it through abortFuture, which leaves process
            // null.
            this.OnRetry(ex, (retry) =>
            {
                next.Then(() => retry ? this.rootFuture() : this.abortFuture());
                next.Complate();
            });
            return next;
        }

        private IFuture abortFuture()
        {
            this.abort = true;
            // Returning null ends the future chain; Update then keeps logined false.
            return null;
        }

        private void defaultRetry(Exception ex, Action<bool> retry)
        {
            this.Logger.Error("retry out");
            // Always declines, so without a custom OnRetry the first failure aborts.
            retry(false);
        }
    }
}
