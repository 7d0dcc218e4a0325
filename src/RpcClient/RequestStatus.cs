namespace RpcClient
{
  // コネクションが切れても、リクエストは残る可能性がある
  public enum RequestStatus
  {
    Success,        // 成功
    RequestTimeout, // リクエストタイムアウト
    Proccessing,    // 処理待ち
  }
}
