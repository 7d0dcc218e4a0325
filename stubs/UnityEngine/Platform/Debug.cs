// Stand-in for Unity's engine: Debug (logs to standard output and raises Application.logMessageReceived), LogType, StackTraceUtility.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return false; }
		}

		public static void Log(object message)
		{
			Write(LogType.Log, message);
		}

		public static void Log(object message, Object context)
		{
			Write(LogType.Log, message);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message);
		}

		public static void LogWarning(object message, Object context)
		{
			Write(LogType.Warning, message);
		}

		public static void Assert(bool condition, object message)
		{
			if (!condition) Write(LogType.Error, message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message);
		}

		public static void LogError(object message, Object context)
		{
			Write(LogType.Error, message);
		}

		public static void LogException(Exception exception)
		{
			string condition = exception.GetType().Name + ": " + exception.Message;
			Console.WriteLine("Exception: " + exception);
			Application.CallLogCallback(condition, exception.StackTrace ?? "", LogType.Exception);
		}

		public static void Break()
		{
		}

		public static void ClearDeveloperConsole()
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir)
		{
		}

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			switch (type)
			{
				case LogType.Warning:
					Console.WriteLine("Warning: " + text);
					break;
				case LogType.Error:
					Console.WriteLine("Error: " + text);
					break;
				default:
					Console.WriteLine(text);
					break;
			}
			if (Application.HasLogCallback)
				Application.CallLogCallback(text, StackTraceUtility.ExtractStackTrace(), type);
		}
	}

	public static class StackTraceUtility
	{
		public static string ExtractStackTrace()
		{
			return new System.Diagnostics.StackTrace(1, true).ToString();
		}
	}
}
