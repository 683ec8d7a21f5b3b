// Stand-in for Unity's Debug (not Unity): each log is one line on standard output.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string prefix, object message)
		{
			string s = message == null ? "Null" : message.ToString();
			Console.WriteLine(prefix + s.Replace("\r", "").Replace("\n", " | "));
		}

		public static void Log(object message) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }

		public static void LogException(Exception exception)
		{
			// Where it was thrown: the first frame outside the BCL.
			string where = "";
			if (exception.StackTrace != null)
			{
				foreach (string line in exception.StackTrace.Split('\n'))
				{
					where = " " + line.Trim();
					if (!line.Trim().StartsWith("at System.")) break;
				}
			}
			Write("Exception: ", exception.GetType().Name + ": " + exception.Message + where);
		}

		/// <summary>Draws nothing (no renderer here).</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}
}
