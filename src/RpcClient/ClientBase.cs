/*
 * Runs an RPC connection over a read stream and a write stream. Setup must come before Start,
 * which launches a thread-pool loop reading packet headers and then runs, one per step, the
 * callbacks that loop queues for incoming requests. Replies to our own requests are decoded by
 * parse functions registered under their packet id, stored in a shared table, and claimed by the
 * polling function handed back in a RequestResult. Stop clears Ready, closes the read stream and
 * yields until the background loop has exited.
 */
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace RpcClient
{
    public abstract class ClientBase
    {
        class ConcurrentDictionary<T1, T2>
        {
            Dictionary<T1, T2> dict = new Dictionary<T1, T2>();
            object lockObject = new object();
            /// <summary>
            /// Lookup and removal happen under one lock, so a stored value is handed to only one
            /// caller.
            /// </summary>
            public bool TryRemove(T1 k, out T2 v)
            {
                lock (lockObject)
                {
                    if (dict.TryGetValue(k, out v))
                    {
                        dict.Remove(k);
                        return true;
                    }
                    return false;
                }
            }

            /// <summary>
            /// An existing key is left unchanged and false is returned; sendRequest&lt;T&gt; treats
            /// that as a bug.
            /// </summary>
            public bool TryAdd(T1 k, T2 v)
            {
                lock (lockObject)
                {
                    if (dict.ContainsKey(k) == false)
                    {
                        dict[k] = v;
                        return true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Backed by a FIFO queue, so callbacks run in the order the background loop added them.
        /// </summary>
        class ConcurrentBag<T>
        {
            Queue<T> queue = new Queue<T>();
            object lockObject = new object();

            public void Add(T v)
            {
                lock (lockObject)
                {
                    queue.Enqueue(v);
                }
            }

            /// <summary>
            /// Never blocks: when empty it yields default(T) and false.
            /// </summary>
            public bool TryTake(out T v)
            {
                lock (lockObject)
                {
                    if (queue.Count > 0)
                    {
                        v = queue.Dequeue();
                        return true;
                    }
                    v = default(T);
                    return false;
                }
            }
        }

        public Action<Exception> OnException = Console.WriteLine;

        /// <summary>
        /// Parse functions keyed by 16-bit packet id, added before a request is written and removed
        /// by the background loop when the matching response header arrives.
        /// </summary>
        ConcurrentDictionary<int, Func<StreamExtention, object>> reserveResponse = new ConcurrentDictionary<int, Func<StreamExtention, object>>();
        /// <summary>
        /// Parsed response objects waiting for a RequestResult poll to claim them.
        /// </summary>
        ConcurrentDictionary<int, object> waitResponse = new ConcurrentDictionary<int, object>();
        ConcurrentBag<Action> toMainThread = new ConcurrentBag<Action>();

        public bool Ready;
        public Exception Exception;
        public Action<byte[]> OnReply;
        public Action<byte[]> OnRequest;
        public Action<Define.MethodId, int, object> OnResponse;

        /// <summary>
        /// Shared by all instances; each Start takes the next value with Interlocked, so ids differ
        /// between starts.
        /// </summary>
        static int globalClientId;
        int sequenceId;
        int clientId;
        bool backgroundReady;

        StreamExtention readStream;
        StreamExtention writeStream;

        /// <summary>
        /// Reads a request body from the stream and returns the work to run on Start's thread;
        /// returning null ends the background loop.
        /// </summary>
        protected abstract Action parseInBackground(PacketHeader header, StreamExtention s);
        protected abstract void ResetByPeerException(Exception e);

        protected ClientBase()
        {
        }

        /// <summary>
        /// With a single stream, both reading and writing use it.
        /// </summary>
        public void Setup(Stream readStream, Stream writeStream = null)
        {
            writeStream = writeStream ?? readStream;
            this.readStream = new StreamExtention(readStream);
            this.writeStream = new StreamExtention(writeStream);
        }

        /// <summary>
        /// Each step runs at most one queued callback and then yields, so the caller must keep
        /// advancing the enumerator for any request to be handled.
        /// </summary>
        public IEnumerator Start()
        {
            clientId = Interlocked.Increment(ref globalClientId);
            Ready = true;
            Exception = null;
            ThreadPool.QueueUserWorkItem(_ => background());
            while (Ready)
            {
                try
                {
                    Action callback;
                    if (toMainThread.TryTake(out callback))
                    {
                        callback();
                    }
                }
                catch (IOException ex)
                {
                    // IO, NotSupported and ObjectDisposed exceptions from a callback are treated
                    // as a lost connection and passed to the subclass; the loop keeps running.
                    ResetByPeerException(ex);
                }
                catch (NotSupportedException ex)
                {
                    ResetByPeerException(ex);
                }
                catch (ObjectDisposedException ex)
                {
                    ResetByPeerException(ex);
                }
                catch (Exception ex)
                {
                    // Any other exception is recorded, reported and ends the loop.
                    Exception = ex;
                    OnException(ex);
                    break;
                }

                yield return null;
            }
            // Also reached after a break, so the background loop stops at its next check of Ready.
            Ready = false;
        }

        [System.Diagnostics.Conditional("DEBUG")]
        protected virtual void trace(string x)
        {
            Console.WriteLine(x);
        }

        protected virtual void bug(string x)
        {
            throw new InvalidProgramException("[BUG] " + x);
        }

        /// <summary>
        /// Closing the read stream makes the blocked header read in the background fail; because
        /// Ready is already false, that error is not recorded. The loop then yields until
        /// backgroundReady is cleared.
        /// </summary>
        public IEnumerator Stop()
        {
            Ready = false;
            if (readStream != null)
                readStream.Close();

            while (backgroundReady)
                yield return null;
        }

        /// <summary>
        /// Fire-and-forget: no parse function is reserved, so no response is awaited.
        /// </summary>
        protected void sendRequest(Define.MethodId methodId, Action<BufferUtil> fill)
        {
            var packetId = Interlocked.Increment(ref sequenceId);
            var buf = new BufferUtil();
            // The header depends on the body size, so the returned action is called only after
            // fill has written the body.
            var headerForward = buf.DelayWriteHeader(size => PacketHeader.Request(size, methodId, packetId));
            fill(buf);
            headerForward();
            buf.CopyTo(writeStream);
            if (OnRequest != null)
                OnRequest(buf.GetBuffer());
        }

        protected RequestResult<T> sendRequest<T>(Define.MethodId methodId, Action<BufferUtil> fill, Func<StreamExtention, object> parse, int millsecondsTimeout)
        {
            // The header holds only 16 bits of packet id, so the counter wraps, e.g. 65537 becomes
            // 1. The parser is registered before the bytes are written, so the response cannot
            // arrive before its parser is known.
            var packetId = Interlocked.Increment(ref sequenceId) & 0xFFFF;
            if(reserveResponse.TryAdd(packetId, parse) == false)
            {
                bug("fail reserveResponse.TryAdd");
            }

            var buf = new BufferUtil();
            var headerForward = buf.DelayWriteHeader(size => PacketHeader.Request(size, methodId, packetId));
            fill(buf);
            headerForward();
            
            buf.CopyTo(writeStream);
            if (OnRequest != null)
                OnRequest(buf.GetBuffer());
            // Each poll returns default(T) without success until the background loop has stored
            // the response; the first successful poll removes it, reports it and casts it to T.
            return new RequestResult<T>(ret =>
            {
                object rsp;
                if (waitResponse.TryRemove(packetId, out rsp) == false)
                {
                    return default(T);
                }
                if (OnResponse != null)
                    OnResponse(methodId, packetId, rsp);
                ret.Success = true;
                return (T)rsp;
            }, millsecondsTimeout);
        }

        protected void sendResponse(PacketHeader header, Action<BufferUtil> fill)
        {
            var buf = new BufferUtil();
            // Reusing the request's method id and packet id lets the peer match this reply to its
            // request.
            var headerForward = buf.DelayWriteHeader(size => PacketHeader.Response(size, header.MethodId, header.PacketId));
            fill(buf);
            headerForward();
            buf.CopyTo(writeStream);

            if (OnReply != null)
                OnReply(buf.GetBuffer());
        }

        /// <summary>
        /// Runs on a thread-pool thread and blocks on reads from readStream.
        /// </summary>
        void background()
        {
            backgroundReady = true;
            try
            {
                while (Ready)
                {
                    var header = PacketHeader.Parse(readStream);

                    if(header.IsRequest)
                    {
                        // Requests are only decoded here; the returned work runs later on Start's
                        // thread.
                        var callback = parseInBackground(header, readStream);
                        if(callback != null)
                        {
                            toMainThread.Add(callback);
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        Func<StreamExtention, object> parse;
                        // Removing the parser frees the packet id for reuse after the counter
                        // wraps.
                        if(reserveResponse.TryRemove(header.PacketId, out parse))
                        {
                            var parsed = parse(readStream);
                            if(parsed == null)
                            {
                                bug("convert but null " + header);
                            }
                            else if (waitResponse.TryAdd(header.PacketId, parsed) == false)
                            {
                            }
                        }
                        else
                        {
                            bug("unknown packetId recieve " + header);
                        }
                    }
                }
                // Reached when Ready was cleared or a request produced no callback.
                readStream.Close();
            }
            catch (Exception e)
            {
                // Errors arriving after Ready is cleared come from the closed stream during Stop,
                // so they are not recorded.
                if (Ready)
                {
                    Exception = e;
                }
            }
            finally
            {
                // Clearing Ready also ends Start's loop, and clearing backgroundReady lets Stop
                // finish.
                Ready = false;
                backgroundReady = false;
            }
        }

        public override string ToString()
        {
            return string.Format("[Client] Id={0} Sequence={1}", clientId, sequenceId);
        }

        public int getClientId()
        {
            return clientId;
        }
    }
}
