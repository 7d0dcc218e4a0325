/*
 * Runs a TCP connection on a thread-pool thread and hands received packets to the caller's thread.
 * ClientForUnityBackground connects, opens the shared Peer on the stream, then reads
 * length-prefixed packets and passes each one to a callback that queues it under a lock.
 * ClientForUnity.Update swaps that queue out, feeds each buffer to Peer.Handle, and also reports
 * any exception the background thread stored. Connect returns a Future that the background thread
 * completes once the socket is open, and the same Peer is reused across reconnects.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using Online.Common;
using Online.RPC;

namespace Online
{
    namespace IO
    {
        /// <summary>
        /// Socket通信を行うExceptionもハンドリングする
        /// </summary>
        /// <remarks>
        /// バックグラウンドで通信を行ったり、Exceptionもupdateで検知できるようにしたい
        /// </remarks>
        public sealed class ClientForUnity : IDisposable
        {
            public readonly Logger Logger;

            private readonly string host;
            private readonly int port;
            private readonly object lockObject = new object();
            /// <summary>
            /// Created once and shared with every background instance, so reconnects reuse it; the
            /// logic callback wires it up during the constructor.
            /// </summary>
            private readonly Peer peer;

            /// <summary>
            /// Filled by the background thread and swapped out by Update under lockObject.
            /// </summary>
            private Queue<byte[]> queue = new Queue<byte[]>();

            public Action<Exception> OnException = (ex) => {};

            private ClientForUnityBackground background;
            private Future connector;

            public ClientForUnity(IPEndPoint end, Action<Peer> logic) : this(end.Address.ToString(), end.Port, logic)
            {
            }
            
            public ClientForUnity(string host, int port, Action<Peer> logic)
            {
                this.host = host;
                this.port = port;
                this.Logger = Logger.Instance("ClientForUnity").Copy(this.ToString);
                this.peer = new Peer(string.Format("{0}:{1}", host, port));
                logic(this.peer);
            }

            public override string ToString()
            {
                return string.Format(
                    "ClientForUnity(peer={0}, recv={1}, background={2})",
                    this.peer,
                    this.queue.Count,
                    this.background);
            }

            public Future Connect(int connectTimeoutMillseconds = 10000)
            {
                // A pending connect future from an earlier call is cancelled before being
                // replaced. The onConnected lambda reads the field when it runs, so it completes
                // whichever future is current at that moment.
                if (this.connector != null) { this.connector.Cancel(); }
                this.connector = new Future(
                    string.Format("ClientForUnity.Connect {0}:{1}", this.host, this.port), connectTimeoutMillseconds);
                // Each call makes a fresh background object, with its own stream and close flag,
                // around the same peer.
                this.background = new ClientForUnityBackground(
                    this.Logger,
                    this.host,
                    this.port,
                    this.peer,
                    () => this.connector.Complate(),
                    buffer => { lock (this.lockObject) { this.queue.Enqueue(buffer); } });
                this.background.Connect();
                return this.connector;
            }

            public bool Connected { get { return this.peer.Connected; } }
            
            public void Close(string reason)
            {
                this.connector?.Cancel();
                this.background?.Close(reason);
            }

            public void Dispose() => this.Close("dispose");
            
            public void Update()
            {
                // Nothing to do before the first Connect.
                if (this.connector == null || this.background == null) { return; }
                if (this.background.Exception != null)
                {
                    // An exception stored by the background thread is reported once and then
                    // cleared.
                    this.OnException(this.background.Exception);
                    this.background.Exception = null;
                }
                if (this.queue.Count == 0) { return; }

                try
                {
                    Queue<byte[]> q;
                    lock (this.lockObject)
                    {
                        // Swapping in a new queue keeps the lock short: buffers are handled from
                        // the drained copy while the background thread fills the new one.
                        q = this.queue;
                        this.queue = new Queue<byte[]>();
                    }
                    foreach (var buffer in q)
                    {
                        // A handler exception goes to OnException; the buffers after the failing
                        // one in this batch are not handled, because the copy is dropped.
                        this.peer.Handle(buffer);
                    }
                }
                catch (Exception ex)
                {
                    this.OnException(ex);
                }
            }
        }

        class ClientForUnityBackground
        {
            public Exception Exception { get; set; }
            
            private readonly Logger logger;
            private readonly string host;
            private readonly int port;
            private readonly Peer peer;
            private readonly Action onConnected;

            private Action<byte[]> handle;
            private NetworkStream stream;
            private bool safeClose = false;
            private object lockObject = new object();

            public ClientForUnityBackground(
                Logger logger,
                string host,
                int port,
                Peer peer,
                Action onConnected,
                Action<byte[]> handle)
            {
                this.logger = logger;
                this.host = host;
                this.port = port;
                this.peer = peer;
                this.handle = handle;
                this.onConnected = onConnected;
            }

            public override string ToString()
            {
                return string.Format(
                    "ClientForUnityBackground(connect={0}:{1}, connect={2}{3})",
                    this.host,
                    this.port,
                    !this.peer.Connected ? "CLOSE" : "connected",
                    this.Exception != null ? " exception=" + this.Exception.Message : string.Empty);
            }

            public void Connect()
            {
                // If the peer is already open, no thread is started and the connect callback fires
                // at once.
                lock (this.lockObject) { if (this.peer.Connected) { this.onConnected(); return; } }
                ThreadPool.QueueUserWorkItem(_ => this.enqueueThread());
            }

            public void Close(string reason)
            {
                lock (this.lockObject)
                {
                    if (!this.peer.Connected) { return; }
                    // safeClose makes closing happen once per connection; enqueueThread clears it
                    // after opening.
                    if (this.safeClose) { return; }
                    this.safeClose = true;
                    this.peer.Close(reason);
                    // Closing the stream ends a Read that is blocked in the background loop, which
                    // stops the thread.
                    this.stream?.Close();
                }
            }
            private void enqueueThread()
            {
                try
                {
                    using (var tcp = new TcpClient())
                    {
                        tcp.Connect(host, port);
                        var s = this.stream = tcp.GetStream();
                        try
                        {
                            // Opened under the lock so that Connect and Close see a consistent
                            // Connected state.
                            lock (this.lockObject) { this.peer.Open(s); }
                            this.safeClose = false;
                            // Runs on the pool thread, so the connect future is completed from
                            // there.
                            this.onConnected();
                            this.enqueueLoop();
                        }
                        finally
                        {
                            s?.Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Stored so that ClientForUnity.Update can report it on the caller's thread.
                    this.Exception = ex;
                    this.logger.Exception(ex);
                    this.Close(ex.Message);
                    return;
                }
                finally
                {
                    this.logger.Debug("stop thread in background {0}", this.Exception);
                }
            }
            private void enqueueLoop()
            {
                var header = new byte[4];
                // Each packet is a four-byte big-endian length followed by that many bytes; for
                // example, 00 00 00 10 announces 16 bytes.
                while (peer.Connected)
                {
                    int result = this.recv(this.stream, header, 0, header.Length);
                    // recv returns how many header bytes are still missing. All four means the
                    // stream ended before a new packet; one to three means it ended mid-header.
                    if (result == header.Length) { this.Close("close TCP"); return; }
                    if (result > 0) { this.Close("fail read packet length"); return; }
                    int length = System.Net.IPAddress.NetworkToHostOrder(BitConverter.ToInt32(header, 0));
                    if (length < 0) { this.Close("invalid packet length"); return; }
                    // A length of zero yields an empty array, not null; null only comes from the
                    // stream ending inside the body.
                    var recvbuf = this.recvPacket(this.stream, length);
                    if (recvbuf == null) { this.Close("packet length is zero"); return; }
                    this.handle(recvbuf);
                }
            }
            private byte[] recvPacket(NetworkStream s, int length)
            {
                // The buffer starts at no more than 65536 bytes and doubles as it fills, capped at
                // length; for 200000 bytes it grows 65536, 131072, then 200000.
                var buf = new byte[Math.Min(length, 65536)];
                var offset = 0;
                while (offset < length)
                {
                    if (offset == buf.Length)
                    {
                        Array.Resize(ref buf, (int)Math.Min((long)buf.Length * 2, (long)length));
                    }
                    // Read may return fewer bytes than asked, so the loop keeps going until offset
                    // reaches length.
                    int recved = s.Read(buf, offset, buf.Length - offset);
                    if (recved == 0) { return null; }
                    offset += recved;
                }
                return buf;
            }
            private int recv(NetworkStream s, byte[] buf, int offset, int length)
            {
                var remaining = length;
                while (remaining > 0)
                {
                    int recved = s.Read(buf, offset, remaining);
                    // A return of zero means the remote side closed; the shortfall is returned
                    // instead of throwing.
                    if (recved == 0) { return remaining; }
                    offset += recved;
                    remaining -= recved;
                }
                return remaining;
            }
        }
    }
}
