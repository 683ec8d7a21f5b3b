// Stand-in for Unity's Time (not Unity): follows EngineLoop's fixed 1/60 s frames, never the wall clock.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time, s_Unscaled;
		internal static int s_FrameCount;
		internal static bool s_InFixed;
		static float s_TimeScale = 1f;

		internal static void Reset()
		{
			s_Time = 0; s_Unscaled = 0; s_FrameCount = 0; s_InFixed = false;
			s_TimeScale = 1f;
		}

		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }
		public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : EngineLoop.FrameTime * s_TimeScale; } }
		public static float unscaledDeltaTime { get { return EngineLoop.FrameTime; } }
		/// <summary>
		/// This is the scaled frame time with no smoothing, unlike Unity.
		/// </summary>
		public static float smoothDeltaTime { get { return EngineLoop.FrameTime * s_TimeScale; } }
		/// <summary>
		/// This is fixed at Unity's default value and cannot be set here, unlike Unity.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float time { get { return (float)s_Time; } }
		public static float unscaledTime { get { return (float)s_Unscaled; } }
		public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
		public static int frameCount { get { return s_FrameCount; } }
	}
}
