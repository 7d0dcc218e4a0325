/*
 * Combines several futures so that the result is the first one to succeed, failing only when every
 * one has failed. Callers poll Eval repeatedly; each call advances the unfinished children once
 * and returns this until one succeeds.
 */
using System.Linq;

namespace Online.Common {
  /// <summary>
  /// 複数の処理を同時実行し、誰か一つでも成功したら成功と扱う
  /// </summary>
  public class FutureAny : IFuture {
    private FutureError error;
    private IFuture[] futures;
    public FutureAny(params IFuture[] futures) {
      this.futures = futures;
    }
    public bool IsComplated {
      get { return futures.Any( x => x.IsComplated ); }
    }
    public void Cancel() {
      foreach ( var x in futures ) {
        x.Cancel();
      }
    }
    public IFuture Eval() {
      // True when every child has an exception, or when there are no children; the FutureError
      // built then is cached and returned on later calls.
      var noException = futures.All( x => x.Exception != null );
      if ( noException ) {
        if ( error == null ) {
          error = new FutureError( futures );
        }
        return error;
      }
      foreach ( var x in futures ) {
        if ( x.IsComplated && x.Exception == null ) {
          return x;
        }
      }
      // Advances each child once per call and hands back the first one that completes successfully
      // during this pass.
      foreach ( var x in futures ) {
        if ( x.Exception != null ) {
          continue;
        }
        var next = x.Eval();
        if ( x.IsComplated && x.Exception == null ) {
          return next;
        }
      }
      return this;
    }
    public System.Exception Exception {
      get {
        // Returns the first child exception, or null when none has failed.
        return futures.Select( x => x.Exception ).Where( x => x != null ).FirstOrDefault();
      }
    }
    public void Fail( System.Exception ex ) {
      foreach ( var x in futures ) {
        x.Fail( ex );
      }
    }
  }
}
