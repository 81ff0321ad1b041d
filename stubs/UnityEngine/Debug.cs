// Stand-in for Unity's Debug and LogType (UnityEngine): every log line goes to standard output and raises Application.logMessageReceived; a release player, so isDebugBuild is false.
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
		// Always false: no start or setting turns on a development build.
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message)
		{
			Write(Text(message), "", LogType.Log);
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: " + Text(message), "", LogType.Warning);
		}

		public static void LogError(object message)
		{
			Write("Error: " + Text(message), "", LogType.Error);
		}

		public static void LogException(Exception exception)
		{
			string message = exception.GetType().FullName + ": " + exception.Message;
			string stack = exception.StackTrace ?? "";
			Console.WriteLine("Exception: " + message);
			if (stack.Length > 0)
			{
				Console.WriteLine(stack);
			}
			Application.RaiseLog(message, stack, LogType.Exception);
		}

		public static void Break()
		{
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		// Prints the line; the callback gets the message without the printed prefix.
		static void Write(string line, string stack, LogType type)
		{
			Console.WriteLine(line);
			string message = line;
			if (type == LogType.Warning)
			{
				message = line.Substring("Warning: ".Length);
			}
			else if (type == LogType.Error)
			{
				message = line.Substring("Error: ".Length);
			}
			Application.RaiseLog(message, stack, type);
		}
	}
}
