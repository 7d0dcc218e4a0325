/*
 * Buffers log and error strings in two lists, each locked on its own SyncRoot, so Log and LogError
 * can be called from any thread. Update writes every buffered entry to the Unity console and then
 * clears the list.
 */
using System;
using System.Collections;
using RpcClient;
using UnityEngine;

namespace Samurai.Network
{
    public class cRpcClientUtility
    {
        public cRpcClientUtility()
        {
        }

        private ArrayList m_logs = new ArrayList();
        private ArrayList m_logErrors = new ArrayList();
        
        public void Log(String message)
        {
            lock (this.m_logs.SyncRoot)
            {
                this.m_logs.Add(message);
            }
        }

        public void LogError(String message)
        {
            lock (this.m_logErrors.SyncRoot)
            {
                this.m_logErrors.Add(message);
            }
        }

        public void Update()
        {
            lock (this.m_logs.SyncRoot)
            {
                // Entries print in the order they were added. Errors print after all normal logs
                // in the same Update, so the order between the two kinds is not kept.
                foreach (String message in this.m_logs)
                {
                    Debug.Log(message);
                }
                this.m_logs.Clear();
            }

            lock (this.m_logErrors.SyncRoot)
            {
                foreach (String message in this.m_logErrors)
                {
                    Debug.LogError(message);
                }
                this.m_logErrors.Clear();
            }
        }
    }
}
