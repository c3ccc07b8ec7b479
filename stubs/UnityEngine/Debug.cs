// Stand-in for Unity's UnityEngine.Debug: log lines go to the console; drawing and breaks do nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// The kind is written as a text prefix, and context is not used. Unity keeps the log type
		/// apart from the message text and uses context to select that object from the console
		/// entry.
		/// </summary>
		static void Write(string kind, object message, Object context)
		{
			string text = message == null ? "Null" : message.ToString();
			if (kind != null) text = kind + ": " + text;
			Console.Out.WriteLine(text);
		}

		public static void Log(object message) { Write(null, message, null); }
		public static void Log(object message, Object context) { Write(null, message, context); }
		public static void LogWarning(object message) { Write("Warning", message, null); }
		public static void LogWarning(object message, Object context) { Write("Warning", message, context); }
		public static void LogError(object message) { Write("Error", message, null); }
		public static void LogError(object message, Object context) { Write("Error", message, context); }
		public static void LogException(Exception exception) { Write("Exception", exception, null); }
		public static void LogException(Exception exception, Object context) { Write("Exception", exception, context); }
		public static void LogFormat(string format, params object[] args) { Write(null, string.Format(format, args), null); }
		public static void LogFormat(Object context, string format, params object[] args) { Write(null, string.Format(format, args), context); }

		public static void Assert(bool condition)
		{
			if (!condition) Write("Error", "Assertion failed", null);
		}
		public static void Assert(bool condition, object message)
		{
			if (!condition) Write("Error", message, null);
		}

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
		public static void Break() { }
	}
}
