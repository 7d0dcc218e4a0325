/*
 * Keeps one client connection to a multiplayer field server as a chain of futures: connect, send
 * the auth request, then wait indefinitely while server pushes arrive through the RPC callbacks. A
 * caller builds it, hooks the public callbacks, calls Begin once and then calls Update repeatedly.
 * Each Update pumps the network client and evaluates the current future, which may replace itself
 * with the next one. Failures in the chain go to retryFuture, which asks OnRetry whether to
 * rebuild the chain from a fresh connect or stop with Abort set.
 */
using System;
using System.IO;
using System.Net;
using Online.RPC;
using Online.IO;
using Online.Common;
using Field.FieldRpc;
using Chat.RpcDefine;

namespace Samurai.Network
{
	public sealed class FieldRpcClient : IDisposable
	{
		/// <summary>
		/// Receives the failure and a continuation: calling it with true reconnects and logs in
		/// again, false aborts. Until replaced it is defaultRetry, which always aborts.
		/// </summary>
		public Action<Exception,Action<bool>> OnRetry;
		/// <summary>
		/// The public callbacks start as no-ops, so handlers can invoke them without null checks.
		/// </summary>
		public Action<MultiplayField> OnMultiplayFieldRutine = _ => { };
		public Action<MultiplayFieldPlayerLogin[]> OnMultiplayFieldPlayerLoginRutine = _ => { };
		public Action OnMultiplayTimeout = () => { };
		public Action<DateTime,DateTime> OnMultiplaySyncTime = (_1, _2) => { };
		public Action OnMultiplayReauthFailure = () => { };
		public Action<string> OnMaintenance = _ => { };
		
		public readonly global::Chat.ChatClientLogic Chat = new global::Chat.ChatClientLogic();
		public readonly Logger Logger;
		private readonly ClientForUnity client;
		private readonly string json;
		private readonly string app_version;
		private readonly string dlc_version;
		private bool disposed;
		private readonly int multiplayQuestID;
		private readonly int connectTimeoutMillseconds;
		
		private Exception exception;
		private bool logined;
		private Peer peer;
		private IFuture process;
		/// <summary>
		/// Replaced each time handle receives a peer, so a reference taken from Rpc may not be the
		/// current one after a reconnect.
		/// </summary>
		private FieldClientToFieldServer rpc;
		private MultiplayField lastField;
		private MultiplayFieldPlayerLogin[] lastLogins;
		/// <summary>
		/// Once true, it makes Update return early; nothing in this class resets it.
		/// </summary>
		private bool reauthFailure;
		private bool abort;

		public FieldRpcClient(IPEndPoint end, string json, string app_version, string dlc_version, int multiplayQuestID, int connectTimeoutMillseconds = 10000) : this(end.Address.ToString(), end.Port, json, app_version, dlc_version, multiplayQuestID, connectTimeoutMillseconds) { }
		public FieldRpcClient(string host, int port, string json, string app_version, string dlc_version, int multiplayQuestID, int connectTimeoutMillseconds = 10000) 
		{
			OnRetry = defaultRetry;
			client = new ClientForUnity(host, port, handle);
			// Exceptions from the network client are only stored for Exception and ToString; they
			// do not fail the process here.
			client.OnException = x => exception = x;
			process = null;
			Logger = Logger.Instance("FieldRpcClient").Copy(ToString);
			this.json = json;
			this.app_version = app_version;
			this.dlc_version = dlc_version;
			this.multiplayQuestID = multiplayQuestID;
			this.connectTimeoutMillseconds = connectTimeoutMillseconds;
		}

		public MultiplayField LastField { get { return lastField; } }
		public MultiplayFieldPlayerLogin[] LastLogins { get { return lastLogins; } }
		public bool Connected { get { return client.Connected; } }
		public bool Logined { get { return logined; } }
		public Exception Exception { get { return exception; } }

		public FieldClientToFieldServer Rpc { get { return rpc; } }
		public bool ReauthFailure{ get { return reauthFailure; } }
		public bool Abort { get { return abort; } }
		
		public override string ToString ()
		{
			return string.Format ("FieldRpcClient(process={0} login={1}) {2}", process, Logined, exception);
		}

		public void Begin()
		{
			Logger.Debug("begin");
			changeProcess(rootFuture());
		}

		public void Update ()
		{
			// With no process the chain has ended, whether finished, aborted or closed, so nothing
			// is pumped.
			if (process == null) { logined = false; return; }
			if (reauthFailure) { return; }
			// A dropped TCP connection after login fails the current future, and its Catch sends
			// it to retryFuture on the next evaluation.
			if (logined && !peer.Connected) { process.Fail(new ApplicationException("Observe disconnected TCP connetion")); }
			client.Update ();
			changeProcess (process);
		}

		private void changeProcess(IFuture current)
		{
			if (current == null) { process=null; return; }
			// Eval returns the same future while it waits, a follow-up future once it settles, or
			// null when the chain ends; an exception thrown by a fault callback propagates out of
			// Update.
			var p=current.Eval();
			if (process != p) { Logger.Debug("change process from={0} to={1}", process, p); }
			if (p == null) { logined = false; }
			process=p;
		}

		public void Dispose()
		{
			if (disposed) { return; }
			disposed = true;
			TcpClose();
		}

		public void TcpClose()
		{
			client.Close("FieldRpcClient.TcpClose()");
			changeProcess(null);
		}

		public void Encount(int enemyPartyId)
		{
			Logger.Debug("encount");
			rpc.MultiplayFieldEncount(enemyPartyId);
			// The process is cleared before the socket closes, so Update returns early and the
			// disconnect is never treated as a failure to retry.
			changeProcess(null);
			client.Close("encount");
		}

		public void Finish()
		{
			Logger.Debug("finish");
			// Unlike Encount, this leaves the socket open; only TcpClose or Dispose closes it.
			rpc.MultiplayFinish();
			changeProcess(null);
		}

		private void handle(Peer peer)
		{
			this.peer = peer;
			rpc = new FieldClientToFieldServer(peer.Write);
			rpc.OnMultiplayFieldPlayerLoginRutine = onMultiplayFieldPlayerLoginRutine;
			rpc.OnMultiplayFieldRutine = onMultiplayFieldRutine;
			rpc.OnMultiplayTimeout = onMultiplayTimeout;
			rpc.OnChatNotify = Chat.OnChatNotify;
			rpc.OnMaintenance = onMaintenance;
			Chat.SetChatInterface(rpc);
			// Outgoing calls go straight to peer.Write; each incoming buffer is parsed into a
			// message and dispatched to the handlers set above.
			peer.SetHandle(buffer => { rpc.Parse(new MemoryStream(buffer)).Dispatch(); });
		}

		private void onMultiplayFieldPlayerLoginRutine(MultiplayFieldPlayerLogin[] logins)
		{
			Logger.Debug("onMultiplayFieldPlayerLoginRutine");
			lastLogins = logins;
			OnMultiplayFieldPlayerLoginRutine(logins);
		}
		private void onMultiplayFieldRutine(MultiplayField field)
		{
			Logger.Debug("onMultiplayFieldRutine");
			lastField = field;
			OnMultiplayFieldRutine(field);
		}
		private void onMultiplaySyncTime(DateTime startTime, DateTime nowTime)
		{
			OnMultiplaySyncTime(startTime, nowTime);
		}
		private void onMultiplayTimeout()
		{
			Logger.Debug("onMultiplayTimeout");
			OnMultiplayTimeout();
			peer.Close("field timeout");
		}

		private void onMultiplayReauthFailure()
		{
			Logger.Debug("onMultiplayReauthFailure");
			OnMultiplayReauthFailure();
			logined = false; 
			// Setting this freezes Update, so no retry follows this close.
			reauthFailure = true;
			peer.Close("field reauth fail");
		}

		private void onMaintenance(string message)
		{
			Logger.Debug("onMaintenance");
			// The socket is closed and the process cleared before the callback runs, so handlers
			// see a stopped client.
			TcpClose();
			OnMaintenance(message);
		}

		private IFuture rootFuture()
		{
			return connectFuture().Then(() => loginFuture().Then(
				result => {
					// The login result is replayed through the same handlers as server pushes, so
					// LastLogins and LastField are set and the public callbacks fire before
					// logined turns true.
					onMultiplayFieldPlayerLoginRutine(result.logins);
					onMultiplaySyncTime(result.startTime, result.nowTime);
					onMultiplayFieldRutine(result.field);
					rpc.OnMultiplayFieldPlayerLoginRutine = onMultiplayFieldPlayerLoginRutine;
					rpc.OnMultiplayFieldRutine = onMultiplayFieldRutine;
					if (!reauthFailure) {
						logined = true;
					}
					// Infinity has timeout 0, so its timer never starts; it waits until Fail, for
					// example on a disconnect seen in Update, sends it to retryFuture.
					return Future.Infinity().Catch(retryFuture);
				})
			);
		}

		private Future connectFuture()
		{
			var r = client.Connect(connectTimeoutMillseconds);
			r.Catch(retryFuture);
			return r;
		}

		private Future<MultiplayAuthResult> loginFuture()
		{
			var r = new Future<MultiplayAuthResult>("FieldRpcClient.login");
			r.Catch(retryFuture);
			rpc.OnMultiplayAuthResult = r.Complate;
			// The reply arrives through OnMultiplayAuthResult and completes r; with the default
			// 3000 ms timeout, a missing reply fails r into retryFuture.
			rpc.MultiplayAuth(new MultiplayAuthRequest(){ multiplayQuestID = multiplayQuestID, FieldID = 0, dlc_version = this.dlc_version, app_version = this.app_version, json = json});
			return r;
		}

		private IFuture retryFuture(Exception ex)
		{
			logined = false;
			// A timeout of 0 lets the retry future wait as long as OnRetry takes to answer.
			var next=new Future("FieldRpcClient.retry", 0);
			OnRetry(ex, retry => {
				// The continuation is attached before Complate, so the next Eval runs rootFuture
				// for a fresh chain or abortFuture.
				next.Then(() => (retry)? rootFuture() : abortFuture());
				next.Complate();
			});
			return next;
		}

		private IFuture abortFuture()
		{
			abort=true;
			// Returning null ends the chain: changeProcess stores null and Update does nothing
			// after that.
			return null;
		}

		private void defaultRetry(Exception ex, Action<bool> retry)
		{
			Logger.Error("retry out");
			retry(false);
		}
	}
}
