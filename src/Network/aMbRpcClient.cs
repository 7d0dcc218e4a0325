/*
 * A Unity component base that opens a TCP socket to m_ip:m_port, hands its stream to m_client and
 * runs the client's coroutine. It then watches readiness so it can reconnect. Subclasses must
 * assign m_ip, m_port and m_client before Start runs, because Setup is called on m_client without
 * a check. Start resolves the address and connects with silent retries, then asks the subclass
 * through OnStartedException whether to go on. checkReady detects a dropped client and reruns
 * Start plus the subclass Reauth. RequestAndWaitResponse waits on a request and resends it once
 * after a reconnect if the response callback throws.
 */
using RpcClient;
using RpcClient.Define;
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace Samurai.Network
{
    public abstract class aMbRpcClient : MonoBehaviour
    {
        /// <summary>
        /// Bounds both the silent connect retries in Start and the reconnect rounds in checkReady.
        /// With 2, Start makes three connect attempts (retryCount 0, 1, then 2) before it prompts.
        /// </summary>
        private const Int32 MaxReauthNum = 2;
        protected String m_ip;
        protected Int32 m_port;
        protected TcpClient m_tcp;
        protected RpcClient.ClientBase m_client;
        public String error { get { return this.m_error; } }
        protected String m_error;
        public bool abort { get { return this.m_abort; } set { this.m_abort = value; } }
        protected Boolean m_abort;
        protected enum eException
        {
            InitializedAbortion, // 初期化中止
            Invalid,             // 無効
        }
        public bool ready
        {
            get
            {
                if (this.m_client == null) return false;
                return this.m_client.Ready;
            }
        }
        public bool disconnected
        {
            get
            {
                // True only when the flag is set and the client is absent or not Ready. If the
                // flag stays set while a reconnect has made the client Ready again, this reads
                // false.
                return (this.m_disconnected && (this.m_client == null || (this.m_client != null && this.m_client.Ready == false)));
            }
        }
        public Client client
        {
            get
            {
                // The as-cast yields null when m_client is not a Client.
                return this.m_client as Client;
            }

        }
        protected Boolean m_disconnected;
        protected Boolean m_stop;
        protected iRpcClientListener m_Listener;

        IEnumerator Start()
        {
            System.Net.IPAddress ip = new IPAddress(0);
            Int32 retryCount = 0;
            this.m_starterr = false;
            Boolean failed = false;
            try
            {
                // A literal address is tried first. If parsing throws, m_ip is taken as a host
                // name and the first DNS address is used.
                ip = System.Net.IPAddress.Parse(this.m_ip);
            }
            catch (Exception)
            {
                try
                {
                    var hostinfo = Dns.GetHostEntry(this.m_ip);
                    ip = hostinfo.AddressList[0];
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    // Stores the exception's Source, not its message. Setting failed skips the
                    // connect attempt on the first loop pass.
                    this.m_error = e.Source;
                    failed = true;
                }
            }
            // Address resolution runs once, before this loop, so each retry connects to the same
            // ip.
            while (true)
            {
                if (failed == false)
                {
                    // A fresh TcpClient is made on every pass, built for the resolved address
                    // family so that IPv4 and IPv6 addresses both connect.
                    this.m_tcp = new TcpClient(ip.AddressFamily);
                    Debug.LogWarning(this.m_ip + ":" + this.m_port);
                    try
                    {
                        this.m_tcp.Connect(new System.Net.IPEndPoint(ip, this.m_port));
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        this.m_error = e.Source;
                        failed = true;
                    }
                    if (failed == false)
                    {
                        NetworkStream stream = this.m_tcp.GetStream();
                        // The same NetworkStream serves as both the read side and the write side.
                        // The client's own coroutine and the checkReady watcher start here, and
                        // Start ends.
                        this.m_client.Setup(stream, stream);
                        StartCoroutine(this.m_client.Start());
                        StartCoroutine(this.checkReady());
                        Debug.Log(eTTY.Network, "finish Start() on ChatScript " + this.m_tcp.Connected);
                        Debug.Log(eTTY.Network, "finish Start() on ChatScript " + stream.CanRead);
                        yield break;
                    }
                }
                failed = false;
                // During a reconnect (m_reauth set by checkReady) there is no retry and no prompt.
                // m_starterr tells checkReady that this round failed, and it is reset to false at
                // the top of each Start.
                if (this.m_reauth)
                {
                    this.m_starterr = true;
                    yield break;
                }
                if (retryCount < MaxReauthNum)
                {
                    ++retryCount;
                    // Thread.Sleep runs on the thread driving this coroutine, so that thread is
                    // held for one second between attempts.
                    Thread.Sleep(1000);
                    continue;
                }
                Boolean retry = false;
                // retryCount is not reset when the subclass asks for a retry. After the first
                // prompt, every further failure therefore goes straight back to
                // OnStartedException.
                yield return Samurai.App.cGameManager.StartCoroutine(this.OnStartedException((r) => { retry = r; }));
                if (retry == false)
                {
                    this.m_disconnected = true;
                    this.abort = true;
                    yield break;
                }
            }
        }/// Start
        /// <summary>
        /// 初期接続失敗！
        /// </summary>
        protected abstract IEnumerator OnStartedException(Action<bool> retryCallback);
        protected abstract IEnumerator OnException();
        protected abstract IEnumerator Reauth(Action<bool> success);

        void Update()
        {
            // This is a direct cast, so m_client must implement iRpcClientExtraInterface, as
            // cRpcClientForUnity does. Its Update flushes the buffered client logs.
            if (this.m_client != null) ((iRpcClientExtraInterface)this.m_client).Update();
            if (this.m_Listener != null) this.m_Listener.Update();
        }
        void OnDestroy()
        {
            if (this.m_client != null) this.m_client = null;
            if (this.m_tcp != null)
            {
                this.m_tcp.Close();
                this.m_tcp = null;
            }
        }

        /// <summary>
        /// Each pass calls requestMethod for a fresh RequestResult, yields every value of its Wait
        /// enumerator, then passes Result to responseMethod. With a null responseMethod the
        /// coroutine ends once the wait is over. If the callback throws, the request is sent again
        /// only when m_reauth shows a reconnect happened. Otherwise OnException runs, and the
        /// socket is closed and marked aborted and disconnected.
        /// </summary>
        IEnumerator RequestAndWaitResponseCoroutine<ResponseData>(Func<RequestResult<ResponseData>> requestMethod, Action<ResponseData> responseMethod)
        {
            while (true)
            {
                var request = requestMethod();
                while (request.Wait.MoveNext())
                {
                    yield return request.Wait.Current;
                }
                if (responseMethod == null) yield break;
                Exception exception = null;
                try
                {
                    responseMethod(request.Result);
                }
                catch (Exception e)
                {
                    exception = e;
                    Debug.LogException(e);
                }
                if (exception == null) yield break;
                // Consuming m_reauth here means one reconnect allows exactly one resend. A second
                // throw with no new reconnect falls through to the failure path.
                if (this.m_reauth == true) this.m_reauth = false;
                else break;
            }
            yield return Samurai.App.cGameManager.StartCoroutine(this.OnException());
            if (this.m_tcp != null)
            {
                this.m_tcp.Close();
                this.m_tcp = null;
            }
            this.abort = true;
            ((iRpcClientExtraInterface)this.m_client).OnDisconnectMessage("disconnected");
            this.m_disconnected = true;
        }
        public Coroutine RequestAndWaitResponse<ResponseData>(Func<RequestResult<ResponseData>> requestMethod, Action<ResponseData> responseMethod)
        {
            Debug.Log("request:" + requestMethod);
            return StartCoroutine(this.RequestAndWaitResponseCoroutine(requestMethod, responseMethod));
        }/// RequestAndWaitResponse

        public void Request(Action requestMethod)
        {
            Debug.Log("request:" + requestMethod);
            requestMethod();
        }/// Request

        protected Boolean m_reauth;
        protected Boolean m_starterr;
        /// <summary>
        /// Waits one second for the client coroutine to become Ready, then polls each frame while
        /// it stays Ready. If it is still not Ready after that second, polling ends at once.
        /// </summary>
        IEnumerator checkReady()
        {
            yield return new WaitForSeconds(1);
            while (this.m_client.Ready == true)
            {
                yield return null;
            }
            // A reconnect is tried only for an unplanned drop, where nothing has yet marked the
            // connection disconnected and the client recorded an Exception. Otherwise the code
            // goes straight to the disconnect notice.
            if ((this.m_disconnected == false) && this.m_client.Exception != null)
            {
                this.m_disconnected = true;
                this.m_reauth = true;
                // Each round closes the old socket, reruns Start (one attempt, since m_reauth is
                // set) and then asks the subclass Reauth. A successful Start launches a new
                // checkReady to watch the new connection. For example: round 1 connect fails and
                // it continues; round 2 connects, Reauth reports false, and OnException follows.
                for (var i = 0; i < MaxReauthNum; ++i)
                {
                    if (this.m_tcp != null)
                    {
                        this.m_tcp.Close();
                        this.m_tcp = null;
                    }
                    yield return Samurai.App.cGameManager.StartCoroutine(this.Start());
                    if (this.m_starterr) continue;
                    Boolean success = false;
                    yield return Samurai.App.cGameManager.StartCoroutine(this.Reauth((s) => { success = s; }));
                    // Success returns early and skips the disconnect notice below.
                    if (success) yield break;
                }
                yield return Samurai.App.cGameManager.StartCoroutine(this.OnException());
                if (this.m_tcp != null)
                {
                    this.m_tcp.Close();
                    this.m_tcp = null;
                }
                this.abort = true;
            }
            ((iRpcClientExtraInterface)this.m_client).OnDisconnectMessage("disconnected");
            this.m_disconnected = true;
        }

        IEnumerator OnApplicationPause(bool pauseStatus)
        {
            // m_Listener is dereferenced directly here, unlike in Update, so it must be assigned
            // before pause or quit messages arrive.
            yield return StartCoroutine(this.m_Listener.ApplicationPause(pauseStatus));
        }
        IEnumerator OnApplicationQuit()
        {
            yield return StartCoroutine(this.m_Listener.ApplicationQuit());
        }
    }/// aMbRpcClient
}
