/*
 * Hands out one pooled logger per category and filters calls by level before building a Log and
 * passing it to the shared Output delegate. Output discards everything until it is replaced. Copy
 * makes an unpooled logger that attaches a state string to each record.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Online.Common
{
  /// <summary>
  /// ロガー
  /// </summary>
  public class Logger
  {
    static public Dictionary<string, Logger> Pool = new Dictionary<string, Logger>();
    static public Action<Log> Output = defaultOutput;
    static object lockObject = new object();
    static LogLevel defaultLogLevel = LogLevel.Info;
    static public Logger Instance( string category )
    {
      lock ( lockObject )
      {
        Logger logger;
        if ( !Pool.TryGetValue( category, out logger ) )
        {
          logger = new Logger( category );
          Pool.Add( category, logger );
        }
        return logger;
      }
    }
    /// <summary>
    /// This also becomes the level of loggers created later; copies made with Copy are outside the
    /// pool and keep their own level.
    /// </summary>
    static public void SetAllLogLevel( LogLevel level )
    {
      lock ( lockObject )
      {
        defaultLogLevel = level;
        foreach ( var logger in Pool.Values )
        {
          logger.Level = level;
        }
      }
    }
    public LogLevel Level;
    private Func<string> stateFunc = () => string.Empty;
    private readonly string category;
    private Logger( string category )
    {
      this.category = category;
      this.Level = defaultLogLevel;
    }
    private static void defaultOutput( Log log )
    {
    }
    /// <summary>
    /// The state function runs for every written record, so its value reflects the moment of
    /// logging.
    /// </summary>
    public Logger Copy( Func<string> state )
    {
      var xs = new Logger( category );
      xs.Level = this.Level;
      xs.stateFunc = state;
      return xs;
    }
    public void Debug( string format, params object[] xs )
    {
      write( LogLevel.Debug, format, xs );
    }
    public void Info( string format, params object[] xs )
    {
      write( LogLevel.Info, format, xs );
    }
    public void Warn( string format, params object[] xs )
    {
      write( LogLevel.Warn, format, xs );
    }
    public void Error( string format, params object[] xs )
    {
      write( LogLevel.Error, format, xs );
    }
    public void Bug( string format, params object[] xs )
    {
      // Same level as Error, marked by a BUG: prefix on the format.
      write( LogLevel.Error, "BUG:" + format, xs );
    }
    public void Record( string format, params object[] xs )
    {
      write( LogLevel.Record, format, xs );
    }
    public void Exception( Exception e )
    {
      if ( e == null )
      {
        // stacktrace(2) skips the stacktrace helper and this method, so the trace starts at the
        // caller.
        write( LogLevel.Error, "exception is null\n{0}", stacktrace( 2 ) );
      }
      else
      {
        write( LogLevel.Error, "{0} {1}\n{2}", e.GetType().Name, e.Message, e.StackTrace );
      }
    }
    void write( LogLevel level, string format, params object[] xs )
    {
      // Levels compare by the enum's order, so records at or above Level pass.
      if ( level >= Level )
      {
        var log = new Log( level, category, stateFunc(), stacktrace( 3 ), format, xs );
        Output( log );
      }
    }
    private static string stacktrace( int start )
    {
      var xs = new StringBuilder();
      var stacktrace = new StackTrace( true );
      // start drops the innermost frames: write passes 3 to skip stacktrace, write and the public
      // logging method. Frames without a file name, as when no debug symbols exist, are skipped.
      for ( var i = start ; i < stacktrace.FrameCount ; ++i )
      {
				var frame = stacktrace.GetFrame(i);
				var filename = frame.GetFileName ();
				if (filename == null) {
					continue;

				}
        xs.Append ("    ");
				xs.Append ( filename );
        xs.Append ( ":" );
        xs.Append ( frame.GetFileLineNumber() );
        xs.Append ( " " );
        xs.Append ( frame.GetMethod() );
        xs.AppendLine();
      }
      return xs.ToString();
    }
  }
}
