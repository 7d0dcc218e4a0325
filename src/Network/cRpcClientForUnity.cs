/*
 * A Client subclass that sends its trace and bug output into a cRpcClientUtility buffer instead of
 * logging it at once. The buffer is written out when the owning component calls Update each frame.
 */
using System;
using RpcClient;
using UnityEngine;

namespace Samurai.Network
{
    public class cRpcClientForUnity : Client, iRpcClientExtraInterface
    {
        private cRpcClientUtility m_utility;

        public cRpcClientForUnity()
            :
            base()
        {
            this.m_utility = new cRpcClientUtility();
        }

        public void Update()
        {
            this.m_utility.Update();
        }

        public void OnDisconnectMessage(String message)
        {
            // With no handler attached, the message is dropped.
            if (this.OnNotifyMessage != null) this.OnNotifyMessage(message);
        }

        override protected void trace(String x) { this.m_utility.Log(x); }
        override protected void bug(String x) { this.m_utility.LogError(x); }
    }
}
