/*
 * Hooks that aMbRpcClient casts its client to, for the per-frame update and the disconnect notice.
 */
using System;
using RpcClient;
using UnityEngine;

namespace Samurai.Network
{
    public interface iRpcClientExtraInterface
    {
        void Update();
        void OnDisconnectMessage(String message);
    }
}
