// Stand-in for UnityEngine.Application (paths set by the host/tests through StandIn, a player
// build: isEditor is false; Quit only records the request) and UnityEngine.Debug (the log goes to
// StandIn.LogHandler; nothing is drawn).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		private static string persistentPath = Path.Combine(Path.GetTempPath(), "StandIn", "persistent");

		public static string dataPath { get; internal set; } = Directory.GetCurrentDirectory();

		/// <summary>Made on first use, as the engine does.</summary>
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(persistentPath);
				return persistentPath;
			}
			internal set { persistentPath = value; }
		}

		public static bool isEditor { get { return false; } }

		public static void Quit()
		{
			StandIn.QuitRequested = true;
		}
	}

	public enum LogType
	{
		Error,
		Warning,
		Log,
		Exception
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Write(LogType.Log, message);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message);
		}

		internal static void LogException(Exception exception)
		{
			StandIn.LogHandler?.Invoke(LogType.Exception, exception.ToString());
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		private static void Write(LogType type, object message)
		{
			StandIn.LogHandler?.Invoke(type, message == null ? "Null" : message.ToString());
		}
	}
}
