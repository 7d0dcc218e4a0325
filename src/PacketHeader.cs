using System;

public class PacketHeader {
  public const int HeaderLength = 4;
  public readonly bool IsResponse;
  public readonly int MethodId;
  public readonly int PacketId;
  /// <summary>
  /// Layout: bit 31 is the response flag, bits 16 to 30 hold methodId, bits 0 to 15 hold packetId.
  /// </summary>
  private PacketHeader( int binary ) {
    // MSB is 0 or 1
    IsResponse = ( binary & 0x80000000 ) != 0;
    // Clears the flag bit before the fields are read.
    var xs = binary << 1 >> 1;
    // 16bitの数値を隣のバイナリで上書きしないように、右にずらす
    MethodId = ( int )( ( xs & 0xffff0000 ) >> 16 );
    // LSB min 0x0000
    // LSB max 0x0000ffff
    PacketId = ( xs & 0x0000ffff );
  }
  /// <summary>
  /// Pack
  ///
  /// バイナリデータではなく 32bitの整数値で返す
  /// 最初のbitはリクエストかレスポンスか、下位2バイトはpacketId、上位2バイトはmethodIdの値が入っている
  /// バイナリにシリアライズしたい場合は System.BitConverter.GetBytes( 戻り値 ) で可能
  /// 逆にシリアライズは System.BitConverter.ToInt32( bytes, 0 ) とすれば、Unpackで戻すことができる
  /// </summary>
  /// <param name="response">０：リクエスト　１：レスポンス</param>
  /// <param name="methodId">メソッドの識別番号</param>
  /// <param name="packetId">同じメソッド内に複数のリクエストを識別する番号</param>
  public static int Pack( bool response, int methodId, int packetId ) {
    // Example: Pack(false, 3, 7) is 0x00030007. The fields are added, so packetId must fit in 16
    // bits or it spills into methodId.
    int responsePart = response ? ( 1 << 31 ) : 0;
    int methodPart = methodId << 16;
    int packetPart = packetId;
    return responsePart + methodPart + packetPart;
  }
  public static PacketHeader Unpack( int binary ) {
    return new PacketHeader( binary );
  }
  public override string ToString() {
    return string.Format( "methodId({0}) packetId({1}) type({2})", MethodId, PacketId, IsResponse ? ( "response" ) : ( "request" ) );
  }
}
