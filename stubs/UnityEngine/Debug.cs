// Stand-in for Unity's Debug (the engine is not here): Log/LogWarning to the console when Host.verboseLog; errors and exceptions always, to stderr, and kept in Host.errors.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { if (UnityHost.Host.verboseLog) Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { if (UnityHost.Host.verboseLog) Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }

		public static void LogError(object message)
		{
			UnityHost.Host.errors.Add(message?.ToString());
			Console.Error.WriteLine("Error: " + message);
		}
		public static void LogError(object message, Object context) { LogError(message); }

		public static void LogException(Exception exception)
		{
			UnityHost.Host.errors.Add(exception.ToString());
			Console.Error.WriteLine(exception);
		}
	}
}
