/*
 * Multiplayer result codes, with None as 0 and the default, and the listener that aMbRpcClient
 * updates each frame and notifies on pause and quit.
 */
using System.Collections;
using RpcClient;

namespace Samurai.Network
{
  public enum eMultiplayResult
  {
    None,
    Clear,
    Failure,          // 全滅
    ReauthFailure,    // 接続失敗
    Sucess,           // 認証済み
  }

  public interface iRpcClientListener
    {
        void Update();
        IEnumerator ApplicationPause(bool pauseStatus);
        IEnumerator ApplicationQuit();
    }
}
