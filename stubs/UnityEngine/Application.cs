// Stand-in for the Unity engine's application, screen, quality and log (no registry serves the engine).
// The start and the tests say which player this is; a call to the hosting page is printed.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer,
		WindowsPlayer,
		OSXWebPlayer,
		WindowsWebPlayer
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;

		public static bool isEditor = false;

		public static bool isPlaying = true;

		// the folder or URL that relative URLs resolve against
		public static string dataPath = "";

		public static void ExternalCall(string functionName, params object[] args)
		{
			Console.WriteLine("ExternalCall " + functionName + "(" + string.Join(", ", args) + ")");
		}

		public static void PreloadAndGarbageCollect()
		{
			GC.Collect();
		}
	}

	public static class Screen
	{
		public static int width = 1024;

		public static int height = 768;
	}

	public enum QualityLevel
	{
		Good
	}

	public static class QualitySettings
	{
		public static QualityLevel currentLevel = QualityLevel.Good;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}
}
