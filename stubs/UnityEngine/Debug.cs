// Stand-in for the engine's UnityEngine.Debug: log lines go to standard output (warnings and errors
// prefixed); the drawing helpers draw nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		// Receives every log line as well (tests may listen); the line is written to stdout in any case.
		public static event Action<LogType, string> LogWritten;

		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void Log(object message, Object context) { Write(LogType.Log, message, context); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, context); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, context); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception, null); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception, context); }

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Break() { }

		static void Write(LogType type, object message, Object context)
		{
			string text = message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Error ? "Error: " : "Exception: ";
			// one line per message
			string line = prefix + text.Replace("\r", "").Replace("\n", " | ");
			Console.Out.WriteLine(line);
			Action<LogType, string> handler = LogWritten;
			if (handler != null) handler(type, text);
		}
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}
}
