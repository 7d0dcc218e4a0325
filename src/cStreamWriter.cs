/*
 * Copies one stream into another on a thread-pool thread. Start returns at once, and the caller
 * then polls Done before reading Error, ErrorState and length. The copy reads chunks of up to
 * bufferSize bytes (default 2048) and writes each one, until Read returns zero or less. Neither
 * stream is closed here.
 */
using System;
using System.Threading;
using System.IO;

namespace Samurai
{
    public class cStreamWriter
    {
        // 入力ストリーム
        private readonly Stream m_readStream;

        // 出力ストリーム
        private readonly Stream m_writeStream;

        // バッファサイズ
        private readonly int m_bufferSize;

        /// <summary>
        /// エラー情報.
        /// </summary>
        public enum eErrorState : int
        {
            None = 0,
            WriteStreamIOException,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="readStream"></param>
        /// <param name="writeStream"></param>
        private cStreamWriter(Stream readStream, Stream writeStream, int bufferSize)
        {
            m_readStream = readStream;
            m_writeStream = writeStream;
            m_bufferSize = bufferSize;
        }

        private void DebugIOExceptionCheck(string label)
        {
        }

        /// <summary>
        /// 開始.
        /// </summary>
        public static cStreamWriter Start(Stream readStream, Stream writeStream, int bufferSize=2048)
        {
            cStreamWriter loader = new cStreamWriter(readStream, writeStream, bufferSize);
            // The new object is passed as the work item's state, and detach runs the copy on that
            // object.
            System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(detach), loader);

            return loader;
        }

        private static void detach(object o) 
        {
            cStreamWriter loader = (cStreamWriter)o;
            loader.get();
        }


        public Exception Error { get; private set; }

        public eErrorState ErrorState { get; private set; }

        public bool Done { get; private set; }


        public int length { get; private set; }

        void get()
        {
            this.Error = null;

            try
            {
                internalGet();
            }
            catch (Exception ex)
            {
                // Any exception from the copy ends up here, so it never escapes the worker thread.
                this.Error = ex;
            }
            finally
            {
                // Done is set in finally, so it also becomes true after a failure. Callers must
                // check Error.
                this.Done = true;
            }
        }

        void internalGet()
        {
            this.Error = null;
            this.ErrorState = eErrorState.None;
            this.length = 0;

            byte[] data = new byte[m_bufferSize];
            while( true ){
                int readSize = m_readStream.Read(data, 0, m_bufferSize);
                // length counts bytes read, including a chunk whose write then failed. Example: a
                // 5000-byte source with full reads gives 2048, 2048, 904 and then 0, so length is
                // 5000.
                this.length += readSize;
                if( readSize <= 0 ){
                    break;
                }
                try{
                    m_writeStream.Write(data, 0, readSize);
                    DebugIOExceptionCheck("zip data decompressing.");
			    }catch( System.IO.IOException ioex ){
                    // Only a write IOException sets this state before rethrowing. Read failures
                    // and other exceptions leave ErrorState at None.
                    ErrorState = eErrorState.WriteStreamIOException;
				    throw ioex;
			    }catch( Exception ex ){
				    throw ex;
			    }
            }
        }
    }
}
