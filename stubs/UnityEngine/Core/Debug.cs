// Stand-in for Unity's Debug (UnityEngine is not on this machine): messages go to standard error
// and, on the main thread, to Application.logMessageReceived.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return true; }
		}

		public static void Log(object message) { Write(message, LogType.Log); }
		public static void Log(object message, Object context) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogError(object message, Object context) { Write(message, LogType.Error); }

		public static void LogException(Exception exception)
		{
			string condition = exception.GetType().Name + ": " + exception.Message;
			Console.Error.WriteLine(exception.ToString());
			Application.Raise(condition, exception.StackTrace ?? string.Empty, LogType.Exception);
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}

		static void Write(object message, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Warning ? "Warning: " : type == LogType.Error ? "Error: " : string.Empty;
			Console.Error.WriteLine(prefix + text);
			// Like Unity, the handler gets a script stack trace; the first frames are the stand-in's own.
			Application.Raise(text, new System.Diagnostics.StackTrace(2, false).ToString(), type);
		}
	}
}
