/*
 * Collects log entries from any thread into four ArrayLists, one per severity, each guarded by a
 * lock on its own SyncRoot. Nothing reaches Unity's console until Update runs; Update then replays
 * every buffered entry and clears the list. Entries therefore appear only as often as some caller
 * invokes Update on the shared instance.
 */
using UnityEngine;
using System;
using System.Collections;

namespace Samurai
{
    public class cThreadSafeDebugLog
    {
        ArrayList m_logs = new ArrayList();
        ArrayList m_logWarnings = new ArrayList();
        ArrayList m_logErrors = new ArrayList();
        ArrayList m_logExceptions = new ArrayList();
        /// <summary>
        /// The static initializer creates the single shared instance before first use, and
        /// GetInstance always returns it.
        /// </summary>
        static cThreadSafeDebugLog instance = new cThreadSafeDebugLog();

        public static cThreadSafeDebugLog GetInstance(){
            return instance;
        }

        public void Log ( object message, string stackTrace ) { 
            // Each severity has its own lock, so threads writing different severities do not block
            // one another.
            lock (m_logs.SyncRoot)
            {
                m_logs.Add( new cLog { message = message, stackTrace = stackTrace } );
            }
        }

        public void LogWarning ( object message, string stackTrace ) {        
            lock (m_logWarnings.SyncRoot)
            {
                m_logWarnings.Add( new cLog { message = message, stackTrace = stackTrace } );
            }
        }
        
        public void LogError( object message, string stackTrace ) {
            lock (m_logErrors.SyncRoot)
            {
                m_logErrors.Add( new cLog { message = message, stackTrace = stackTrace } );
            }
        }
        
        public void LogException ( Exception exception, string stackTrace ) {
            lock (m_logExceptions.SyncRoot)
            {
                m_logExceptions.Add( new cLog { message = exception, stackTrace = stackTrace } );
            }
        }

        public void Update(){
            // The lock is held while the entries are written out, so a thread adding to this list
            // waits until the list has been drained and cleared.
            lock (m_logs.SyncRoot)
            {
                foreach( cLog log in m_logs ) {
                    // A "[anotherthread]" marker and the captured stack trace are appended to each
                    // message.
                    UnityEngine.Debug.Log( log.message + "\n[anotherthread]" + log.stackTrace );
                }
                m_logs.Clear();
            }

            lock (m_logWarnings.SyncRoot)
            {
                foreach( cLog log in m_logWarnings ) {
                    // Warnings are routed through Debug.PoolLog with the message text, an empty
                    // string and the stack trace, rather than through the UnityEngine.Debug calls
                    // used for the other lists.
                    Debug.PoolLog( log.message.ToString(), string.Empty, log.stackTrace );
                }
                m_logWarnings.Clear();
            }

            lock (m_logErrors.SyncRoot)
            {
                foreach( cLog log in m_logErrors ) {
                    UnityEngine.Debug.LogError( log.message + "\n[anotherthread]" + log.stackTrace );
                }
                m_logErrors.Clear();
            }

            lock (m_logExceptions.SyncRoot)
            {
                foreach( cLog log in m_logExceptions ) {
                    // The cast is valid because LogException stores only Exception objects in this
                    // list. The original exception becomes the inner exception of a UnityException
                    // whose message is the captured stack trace.
                    UnityEngine.Debug.LogException( new UnityException( log.stackTrace, (Exception)log.message ) );
                }
                m_logExceptions.Clear();
            }
        }

        /// <summary>
        /// Holder for one buffered entry; message carries an Exception for the exception list and
        /// any object otherwise.
        /// </summary>
        class cLog {
            public object message;
            public string stackTrace;
        }
    }
}
