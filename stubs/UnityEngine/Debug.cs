// Stand-in for UnityEngine.Debug (engine not available here): log lines go to Host.Logs, and to the
// console when Host.Echo is set; the drawing helpers draw nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string level, object message)
		{
			string line = level + (message == null ? "Null" : message.ToString());
			Host.Logs.Add(line);
			if (Host.Echo) Console.WriteLine(line);
		}

		public static void Log(object message, Object context = null) { Write("", message); }
		public static void LogWarning(object message, Object context = null) { Write("Warning: ", message); }
		public static void LogError(object message, Object context = null) { Write("Error: ", message); }
		public static void DrawLine(Vector3 start, Vector3 end) {}
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) {}
	}
}
