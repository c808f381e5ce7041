// Stand-in for the Unity engine (UnityEngine): Time (fixed 1/30 s frames, scaled and unscaled clocks).
namespace UnityEngine
{
	public static class Time
	{
		internal const double Frame = 1.0 / 30.0;
		internal static double now;
		internal static double realtime;
		static float scale = 1f;

		public static float deltaTime { get { return (float)Frame * scale; } }
		/// <summary>
		/// Advances by one fixed frame per Advance, not by wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)realtime; } }
		public static int frameCount { get; internal set; }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		internal static void Advance()
		{
			frameCount++;
			now += Frame * scale;
			realtime += Frame;
		}

		internal static void Reset()
		{
			now = 0.0;
			realtime = 0.0;
			scale = 1f;
			frameCount = 0;
		}
	}
}
