/*
 * Runs an Action on a thread-pool worker and lets a coroutine wait for it, either by yielding the
 * cThread itself as a CustomYieldInstruction or by iterating Wait. The worker stores any thrown
 * exception in Error and sets Done in a finally block, so Done becomes true whether or not the
 * action throws. The exception callback runs on the polling side, never on the worker, once Done
 * is observed.
 */
using UnityEngine;
using System;
using System.Threading;
using System.Collections;

namespace Samurai
{
    public class cThread : CustomYieldInstruction
    {
        readonly Action process;
        readonly Action<Exception> exceptionCallback;

        cThread( Action _process, Action<Exception> _exceptionCallback )
        {
            this.process = _process;
            this.exceptionCallback = _exceptionCallback;
        }

        public Exception Error { get; private set; }
        public bool Done { get; private set; }


        /// <summary>
        /// Unity polls this each frame while the instruction is yielded; the first poll after Done
        /// fires the callback and ends the wait.
        /// </summary>
        public override bool keepWaiting {
            get {
                if (Done ) {
                    callExceptionCallback();
                    return false;
                } else {
                    return true;
                }
            }
        }

        public void callExceptionCallback(){
            if( Error != null ) {
                exceptionCallback( Error );
            }
        }

        public static cThread Start(Action _process, Action<Exception> _exceptionCallback = null)
        {
            // Without a caller-supplied handler, failures are logged with the exception's message
            // and source.
            if (_exceptionCallback == null ) {
                _exceptionCallback = (e) => {
                    Debug.LogError(e.Message + ", " + e.Source);
                };
            }
            var o = new cThread(_process, _exceptionCallback);
            // The cThread itself is the work item's state object, which the static detach callback
            // casts back and runs.
            ThreadPool.QueueUserWorkItem(new WaitCallback(detach), o);
            return o;
        }

        void proc()
        {
            try {
                process();
            }
            catch (Exception e) {
                Error = e;
            }
            finally {
                // Setting Done in finally guarantees that waiters are released even when process
                // throws.
                Done = true;
            }
        }


        static void detach(object o)
        {
            var t = (cThread)o;
            t.proc();
        }

        /// <summary>
        /// Coroutine alternative to yielding the instruction: it checks Done once per frame, then
        /// reports any stored error.
        /// </summary>
        public static IEnumerator Wait(cThread thread){
            while( !thread.Done ){
                yield return null;
            }
            thread.callExceptionCallback();
        }
    }
}
