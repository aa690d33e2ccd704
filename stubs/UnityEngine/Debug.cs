// Stand-in for the engine's UnityEngine.Debug: log lines go to standard output (warnings and errors
// prefixed); the drawing helpers draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Debug
	{
		// Receives every log line as well (tests may listen); the line is written to stdout in any case.
		public static event Action<LogType, string> LogWritten;

		public static void Log(object message) { Write(LogType.Log, message, null); }
		public static void Log(object message, Object context) { Write(LogType.Log, message, context); }
		public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message, context); }
		public static void LogError(object message) { Write(LogType.Error, message, null); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message, context); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception, null); }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

		static void Write(LogType type, object message, Object context)
		{
			Exception e = message as Exception;
			string text = e != null ? Describe(e) : message == null ? "Null" : message.ToString();
			string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Error ? "Error: " : "Exception: ";
			// one line per message
			string line = prefix + text.Replace("\r", "").Replace("\n", " | ");
			Console.Out.WriteLine(line);
			Action<LogType, string> handler = LogWritten;
			if (handler != null) handler(type, text);
		}

		// "Type: message" and the script's stack frames, without the reflection frames of the engine's calls
		static string Describe(Exception e)
		{
			List<string> lines = new List<string> { e.GetType().Name + ": " + e.Message };
			foreach (string frame in (e.StackTrace ?? "").Split('\n'))
			{
				string f = frame.Trim();
				if (f.Length == 0 || f.StartsWith("at System.Reflection.") || f.StartsWith("at InvokeStub_")) continue;
				lines.Add(f);
			}
			if (e.InnerException != null) lines.Add("---> " + Describe(e.InnerException));
			return string.Join("\n", lines);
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
