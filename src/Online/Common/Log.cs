/*
 * Immutable record of one log call, stamped with local time at construction; ToString renders it
 * as one tab-separated line followed by the stack trace.
 */
using System;

namespace Online.Common
{
  /// <summary>
  /// ロガーに渡されたデータ
  /// </summary>
  public class Log
  {
    public readonly LogLevel Level;
    public readonly string Category;
    public readonly string State;
    public readonly string Format;
    public readonly object[] Args;
    public readonly DateTime DateTime;
    public readonly string Stacktrace;
    public Log( LogLevel level, string category, string state, string stacktrace, string format, object[] args )
    {
      Level = level;
      Category = category;
      State = state;
      Format = format;
      Args = args;
      DateTime = DateTime.Now;
      Stacktrace = stacktrace;
    }
    public override string ToString()
    {
      // Format is applied here and not at construction, so a mismatch between the format and its
      // arguments throws only when the log is rendered.
      return string.Join( "\t", new string[] {
        DateTime.ToString( "yyyy-MM-ddTHH:mm:ss.fffffffzzz" )
      , Level.ToString()
      , Category
      , string.Format( Format, Args)
      , State
      , "\n" + Stacktrace } );
    }
  }
}
