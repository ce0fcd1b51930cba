// Stand-in for UnityEngine.Debug: log lines to standard error (unless Host.Quiet); errors are also kept in Host.Errors.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string level, string text)
		{
			if (!Host.Quiet) Console.Error.WriteLine(level + text);
		}
		public static void Log(object message) { Write("", message == null ? "Null" : message.ToString()); }
		public static void LogError(object message)
		{
			string m = message == null ? "Null" : message.ToString();
			Host.Errors.Add(m);
			Write("Error: ", m);
		}
		public static void LogException(Exception exception)
		{
			Host.Errors.Add(exception.ToString());
			Write("Exception: ", exception.ToString());
		}
	}
}
