// Stand-in for UnityEngine.Debug: Log to standard output, LogWarning too, LogError and LogException to
// standard error (and to Engine.Errors); drawing does nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild
		{
			get { return Engine.IsDebugBuild; }
		}

		public static void Log(object message)
		{
			Console.WriteLine(Text(message));
		}

		/// <summary>
		/// The context is ignored here, while Unity uses it to pick out that object from the
		/// console.
		/// </summary>
		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + Text(message));
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogError(object message)
		{
			Error("Error: " + Text(message));
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogException(Exception exception)
		{
			Error("Exception: " + exception);
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		static void Error(string text)
		{
			lock (Engine.Errors)
			{
				Engine.Errors.Add(text);
			}
			Console.Error.WriteLine(text);
		}

		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
		{
		}

		/// <summary>
		/// Does nothing here, whereas Unity pauses the editor.
		/// </summary>
		public static void Break()
		{
		}
	}
}
