/*
 * An ApplicationException subclass taking only a message, for cancelled futures.
 */
namespace Online.Common {
  /// <summary>
  /// キャンセルされた際に投げる例外
  /// </summary>
  public class FutureCancelException : System.ApplicationException {
    public FutureCancelException( string message )
      : base( message ) {
    }
  }
}
