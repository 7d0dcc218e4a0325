/*
 * Fetches a table of server endpoints from a gateway with a raw HTTP/1.0 request and indexes it
 * for lookup. Connect is a coroutine that runs the blocking fetch on a thread-pool worker and
 * polls each frame until the worker sets done or the timeout passes. The worker reports through
 * the public Success and Exception fields. Response records are sorted into field endpoints keyed
 * by field id and battle endpoints keyed by a combined field and enemy key, which Field and Enemy
 * then read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Samurai.Network {
  public class HostEndpoint {
    public readonly string Host;
    public readonly int Port;
    public HostEndpoint( string host, int port ) {
      Host = host;
      Port = port;
    }
  }
  public class GatewayClient {
    public System.Exception Exception;
    public bool Success;
    readonly string host;
    readonly int port;
    /// <summary>
    /// Starts true so the first Connect does not wait; the worker sets it when it ends, whether or
    /// not it succeeded.
    /// </summary>
    bool done = true;
    Dictionary<int, List<HostEndpoint>> fieldMap = new Dictionary<int, List<HostEndpoint>>();
    Dictionary<long, List<HostEndpoint>> battleMap = new Dictionary<long, List<HostEndpoint>>();
    public GatewayClient( string host, int port ) {
      this.host = host;
      this.port = port;
    }
    public IEnumerator Connect( int timeoutMillseconds = 5000 ) {
      var sw = System.Diagnostics.Stopwatch.StartNew();
      // A worker left running by an earlier timed-out call finishes before the results are reset.
      while ( !done ) {
        if ( sw.ElapsedMilliseconds > timeoutMillseconds ) {
          yield break;
        }
        yield return null;
      }
      Exception = null;
      Success = false;
      done = false;
      fieldMap.Clear();
      battleMap.Clear();
      ThreadPool.QueueUserWorkItem( get );
      // Completion and timeout both end here; callers tell them apart through Success and
      // Exception, since a timeout leaves Success false and Exception null at that moment.
      while ( !done ) {
        if ( sw.ElapsedMilliseconds > timeoutMillseconds ) {
          break;
        }
        yield return null;
      }
    }
    private void get( object state ) {
      try {
        internalGet();
      }
      catch ( System.Exception ex ) {
        // Any failure, including a refused connection or a record missing port, type or fieldId,
        // is kept here and leaves Success false.
        Exception = ex;
      }
      finally {
        done = true;
      }
    }
    private void internalGet() {
      // Builds the request with CRLF line endings plus a blank line to end the headers.
      var buffer = Encoding.UTF8.GetBytes( ( @"GET /app/gateway HTTP/1.0
Host: gateway.example
Connection: close
Accept: application/x-ltsv
User-Agent: samurai gateway client" ).Replace( "\n", "\r\n" ) + "\r\n" + "\r\n" );
      using ( var c = new TcpClient() ) {
        c.Connect( host, port );
        using ( var s = c.GetStream() ) {
          using ( var sr = new StreamReader( s ) ) {
            s.Write( buffer, 0, buffer.Length );
            // Skips the status line and headers; a stream that ends before the blank separator
            // returns without setting Success.
            while ( true ) {
              var line = sr.ReadLine();
              if ( line == null ) {
                return;
              }
              if ( line.Length == 0 ) {
                break;
              }
            }
            var ltsvs = sr.ReadToEnd().Split( '\n' );
            foreach ( var ltsv in ltsvs ) {
              var map = parseLTSV( ltsv );
              // The first line with no key/value pair ends the records, as the empty line after a
              // trailing newline does.
              if ( map.Count == 0 ) {
                break;
              }
              string h;
              // A record without host falls back to the gateway's own host.
              if ( !map.TryGetValue( "host", out h ) ) {
                h = host;
              }
              var point = new HostEndpoint( h, int.Parse( map[ "port" ] ) );
              var type = map[ "type" ];
              var fieldId = int.Parse( map[ "fieldId" ] );
              // Records whose type is neither field nor enemy are parsed but stored nowhere.
              if ( type == "field" ) {
                List<HostEndpoint> points;
                if ( !fieldMap.TryGetValue( fieldId, out points ) ) {
                  points = new List<HostEndpoint>();
                  fieldMap[ fieldId ] = points;
                }
                points.Add( point );
              }
              else if ( type == "enemy" ) {
                var enemyId = int.Parse( map[ "enemyId" ] );
                var index = toIndex( fieldId, enemyId );
                List<HostEndpoint> points;
                if ( !battleMap.TryGetValue( index, out points ) ) {
                  points = new List<HostEndpoint>();
                  battleMap[ index ] = points;
                }
                points.Add( point );
              }
            }
            Success = true;
          }
        }
      }
    }
    Dictionary<string, string> parseLTSV( string line ) {
      var map = new Dictionary<string, string>();
      foreach ( var xs in line.Split( '\t' ) ) {
        var kv = xs.Split( new[] { ':' }, 2 );
        // Splits at the first colon only, so values may themselves hold colons. A field without
        // a colon, such as the empty one of an empty line, is skipped.
        if ( kv.Length < 2 ) {
          continue;
        }
        map[ kv[ 0 ] ] = kv[ 1 ];
      }
      return map;
    }
    public HostEndpoint Field( int fieldId, int index ) {
      // Throws if the field id is unknown or index is past the end of its endpoint list.
      return fieldMap[ fieldId ][ index ];
    }
    /// <summary>
    /// battleId is used as the enemy-id part of the key, and index picks one endpoint from that
    /// key's list; an unknown key logs a warning and returns null.
    /// </summary>
    public HostEndpoint Enemy( int fieldId, int index, int battleId ) {
      var id = toIndex( fieldId, battleId );
      if ( !battleMap.ContainsKey( id ) ) {
        UnityEngine.Debug.LogWarning( string.Format( "not exist key(fieldId,battleId)=({0},{1})", fieldId, battleId ) );
        return null;
      }
      return battleMap[ id ][ index ];
    }
    long toIndex( int fieldId, int enemyId ) {
      // Packs two ids into one long: fieldId 2 and enemyId 5 give 2147483647*2+5 = 4294967299.
      // unIndex inverts this as long as enemyId lies between 0 and int.MaxValue-1.
      return ( long )int.MaxValue * fieldId + enemyId;
    }
    int[] unIndex( long v ) {
      var fieldId = v / int.MaxValue;
      return new int[] { ( int )fieldId, ( int )( v - fieldId * int.MaxValue ) };
    }
    int recv( NetworkStream s, byte[] buf, int offset, int length ) {
      var rest = length;
      while ( rest > 0 ) {
        int recieved = s.Read( buf, offset, rest );
        if ( recieved == 0 ) {
          return rest;
        }
        offset += recieved;
        rest -= recieved;
      }
      return rest;
    }
    public override string ToString() {
      // Lists each field endpoint as "fieldId host:port" on its own line; each battle entry prints
      // its two ids once, followed by each of its endpoints.
      var xs = new StringBuilder();
      foreach ( var kv in fieldMap ) {
        foreach ( var ep in kv.Value ) {
          xs.Append( kv.Key );
          xs.Append( ' ' );
          xs.Append( ep.Host );
          xs.Append( ':' );
          xs.AppendLine( ep.Port.ToString() );
        }
      }
      foreach ( var kv in battleMap ) {
        var ids = unIndex( kv.Key );
        xs.Append( ids[ 0 ] );
        xs.Append( ' ' );
        xs.Append( ids[ 1 ] );
        xs.Append( ' ' );
        foreach ( var ep in kv.Value ) {
          xs.Append( ep.Host );
          xs.Append( ':' );
          xs.AppendLine( ep.Port.ToString() );
        }
      }
      return string.Format( "endpoint={0}:{1}\texception={2}\n{3}"
        , host
        , port
        , Exception
        , xs.ToString()
      );
    }
  }
}
