// Stand-in for the Unity engine's Debug log: writes to standard error with a prefix and counts errors for the tests.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		// LogError and LogException calls so far (tests check that nothing in the log failed).
		public static int errorCount;
		public static bool isDebugBuild = true;

		/// <summary>
		/// Context is ignored; Unity uses it to highlight the object in the editor.
		/// </summary>
		static void Write(string prefix, object message, Object context)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Error.WriteLine(prefix + text);
		}

		public static void Log(object message) { Write("[Log] ", message, null); }
		public static void Log(object message, Object context) { Write("[Log] ", message, context); }
		public static void LogWarning(object message) { Write("[Warning] ", message, null); }
		public static void LogWarning(object message, Object context) { Write("[Warning] ", message, context); }
		public static void LogError(object message) { errorCount++; Write("[Error] ", message, null); }
		public static void LogError(object message, Object context) { errorCount++; Write("[Error] ", message, context); }
		public static void LogException(Exception exception) { errorCount++; Write("[Exception] ", exception, null); }
		public static void LogException(Exception exception, Object context) { errorCount++; Write("[Exception] ", exception, context); }

		/// <summary>
		/// Draws nothing; Unity shows these lines in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		/// <summary>
		/// Only logs; Unity pauses the editor.
		/// </summary>
		public static void Break() { Write("[Break] ", "Debug.Break", null); }
	}
}
