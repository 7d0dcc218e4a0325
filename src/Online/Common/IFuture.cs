/*
 * A pending operation that can be cancelled or failed, and that reports completion and its
 * exception.
 */
using System;
using RpcClient;

namespace Online.Common
{
  public interface IFuture
  {
    bool IsComplated { get; }
    void Cancel();
    void Fail(Exception ex);
    IFuture Eval();
    Exception Exception { get; }
  }
}
