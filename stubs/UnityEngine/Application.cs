// Stand-in for the Unity engine (UnityEngine): Application, AsyncOperation, Screen, QualitySettings, SleepTimeout,
// RuntimePlatform, NetworkReachability, Debug.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		internal static RuntimePlatform platformValue = RuntimePlatform.Android;
		internal static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		internal static string levelName = "";

		/// <summary>
		/// Reports platformValue, which is Android unless set internally, rather than the platform
		/// actually running, as Unity does.
		/// </summary>
		public static RuntimePlatform platform { get { return platformValue; } }
		public static NetworkReachability internetReachability { get { return reachability; } }

		// Both load at the start of the next frame.
		public static void LoadLevel(string name) { Engine.QueueLoad(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.QueueLoad(name); }

		/// <summary>
		/// Records and logs the URL instead of opening it, and Quit below only sets a flag, where
		/// Unity quits the player.
		/// </summary>
		public static void OpenURL(string url) { StandIn.OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
		public static void Quit() { StandIn.QuitRequested = true; }
	}

	public static class Screen
	{
		internal static int w = 1280;
		internal static int h = 720;

		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class QualitySettings
	{
		internal static int level;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; Debug.Log("Quality level " + index); }
		public static int GetQualityLevel() { return level; }
	}

	public static class Debug
	{
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Write("Error: " + message); }

		static void Write(string line)
		{
			StandIn.Log.Add(line);
			if (StandIn.LogToConsole)
				Console.Error.WriteLine(line);
		}
	}
}
