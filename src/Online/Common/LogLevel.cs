/*
 * Log severities with explicit values from Debug 0 to Record 4, so a higher value compares
 * greater.
 */
namespace Online.Common
{
  public enum LogLevel
  {
    Debug = 0,
    Info = 1,
    Warn = 2,
    Error = 3,
    Record = 4,
  }
}
