/*
 * Frames outgoing messages with a four-byte big-endian length, writes them to a stream, and passes
 * incoming payloads to a settable handler. Write serializes into a shared buffer and flushes it at
 * once under one lock; open and close change the connection state under the same lock. The logger
 * is a copy whose state is this peer's ToString, so each record carries the connection state and
 * counters.
 */
using System;
using System.IO;
using Online.Common;
using Debug = UnityEngine.Debug;

namespace Online.RPC
{
  public class Peer
  {
    public readonly Logger Logger;
    object lockObject = new object();
    string name;
    Action<byte[]> handle;
    // cache of writing data
    MemoryStream writeBuffer = new MemoryStream();
    // reason of last disconnected
    string lastCloseReason = string.Empty;
    bool connected;
    Stream stream;
    // counter
    int writeCount;
    int flushCount;
    int recvCount;
    int opnenCount;
    int closeCount;
    public Peer( string name )
    {
      this.name = name;
      var logger = Logger.Instance( "Peer" );
      this.Logger = logger.Copy( ToString );
      // Until SetHandle is called, received data is only logged.
      handle = noop;
    }
    /// <summary>
    /// Four zero bytes: a length header announcing an empty payload, the same signal Handle treats
    /// as close.
    /// </summary>
    private static readonly byte[] closePacket = new byte[ 4 ];
    public void Open( Stream stream )
    {
      if ( connected )
      {
        Logger.Warn( "already opend" );
      }
      else
      {
        Logger.Debug( "open" );
      }
      // Opening while connected still replaces the stream; the previous stream is not closed here.
      this.open( stream );
    }
    public void Close( string reason )
    {
      close( reason );
      if ( stream != null )
      {
        stream.Close();
      }
    }
    /// <summary>
    /// データを受け取り
    /// </summary>
    /// <param name="buffer">データ</param>
    public void Handle( byte[] buffer )
    {
      if ( buffer.Length == 0 )
      {
        // zero packet is considered as close
        Close( "close by peer" );
        return;
      }
      System.Threading.Interlocked.Increment( ref recvCount );
      Logger.Debug( "handle length={0}", buffer.Length );
      handle( buffer );
    }
    public void SetHandle( Action<byte[]> handle )
    {
      this.handle = handle;
    }
    /// <summary>
    /// データを送る
    /// </summary>
    /// <param name="write">シリアライズされたデータを投げる</param>
    public void Write( Action<Stream> write )
    {
      lock ( lockObject )
      {
        // Data written while disconnected is dropped, not queued.
        if ( !connected )
        {
          Logger.Warn( "broken pipe" );
          return;
        }
        System.Threading.Interlocked.Increment( ref this.writeCount );
        // get current position of buffer
        var startPosition = writeBuffer.Position;
        // proceed 4 for store packet length
        writeBuffer.Position += PacketHeader.HeaderLength;
        write( writeBuffer );
        // mark end of packet
        var endPosition = writeBuffer.Position;
        // Example: a writer adding 10 bytes from position 0 ends at 14, so length is 14, size is
        // 10, and the header becomes 00 00 00 0A.
        var length = ( int )( endPosition - startPosition );
        var size = length - PacketHeader.HeaderLength;
        // Converts to big-endian so the header bytes go out most significant first.
        var networkSize = System.Net.IPAddress.HostToNetworkOrder( size );
        var lengthBuffer = BitConverter.GetBytes( networkSize );
        writeBuffer.Position = startPosition;
        writeBuffer.Write( lengthBuffer, 0, lengthBuffer.Length );
        writeBuffer.Position = endPosition;
        var flushLength = flush();
        if ( flushLength == 0 )
        {
          Logger.Debug( "write buffer length={0}", length );
        }
        else
        {
          Logger.Debug( "flush length={0}", writeBuffer.Length );
        }
      }
    }
    private int flush()
    {
      if ( !connected || writeBuffer.Position == 0 )
      {
        return 0;
      }
      System.Threading.Interlocked.Increment( ref this.flushCount );
      try
      {
        var result = ( int )writeBuffer.Position;
        // GetBuffer returns the backing array without copying, and only the bytes up to Position
        // are sent.
        stream.Write( writeBuffer.GetBuffer(), 0, ( int )writeBuffer.Position );
        // If the stream write throws, Position is not reset, so the unsent frames stay buffered
        // and open flushes them on the next connection.
        writeBuffer.Position = 0;
        return result;
      }
      catch ( Exception e )
      {
        // Runs while Write still holds the lock; the lock is reentrant for the same thread, so
        // close can take it again.
        Close( !connected ? "fail flush before called close" : e.Message );
        return 0;
      }
    }
    public bool Connected
    {
      get { return connected; }
    }
    public override string ToString()
    {
      return string.Format( "peer({0} {1}{2}, write={3}, flush={4}, recv={5}, open={6}, close={7})", name, connected ? "open" : "close", lastCloseReason, writeCount, flushCount, recvCount, opnenCount, closeCount );
    }
    private void open( Stream stream )
    {
      System.Threading.Interlocked.Increment( ref this.opnenCount );
      lock ( lockObject )
      {
        this.stream = stream;
        this.connected = true;
        this.lastCloseReason = string.Empty;
      }
      var c = this.flush();
      if ( c > 0 )
      {
        Logger.Debug( "flush length={0} on open", c );
      }
    }
    private void close( string reason )
    {
      bool hadconnect;
      lock ( lockObject )
      {
        hadconnect = this.connected;
        // A second close returns here, so the close packet and the counter change happen once per
        // connection.
        if ( !this.connected )
        {
          return;
        }
        // The close packet is best effort; a failed write is only logged.
        if ( stream.CanWrite )
        {
          try
          {
            stream.Write( closePacket, 0, closePacket.Length );
          }
          catch ( Exception e )
          {
            Logger.Warn( "close packet not sent {0}", e.Message );
          }
        }
        this.lastCloseReason = reason;
        this.connected = false;
      }
      System.Threading.Interlocked.Increment( ref this.closeCount );
      if ( hadconnect )
      {
        Logger.Debug( "close {0}", reason );
      }
      else
      {
        Logger.Warn( "already closed {0}", reason );
      }
    }

    void noop( byte[] _ )
    {
      Logger.Debug( "peer noop" );
    }
  }
}
