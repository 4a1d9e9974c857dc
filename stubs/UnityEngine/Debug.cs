// Stand-in for Unity's Debug (UnityEngine): log lines go to standard output, one line each.
using System;

namespace UnityEngine
{
	/// <summary>The log.</summary>
	public static class Debug
	{
		/// <summary>True in a development build (a setting of the player).</summary>
		public static bool isDebugBuild { get; set; }

		static void Write(string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Console.Out.WriteLine(prefix + text.Replace("\r", "").Replace("\n", " | "));
		}

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception exception) { Write("Exception: ", exception.GetType().Name + ": " + exception.Message + " at " + FirstFrame(exception)); }

		static string FirstFrame(Exception e)
		{
			string trace = e.StackTrace ?? "";
			int nl = trace.IndexOf('\n');
			return (nl < 0 ? trace : trace.Substring(0, nl)).Trim();
		}
	}
}
