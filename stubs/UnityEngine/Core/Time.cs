// Stand-in for Unity's Time (UnityEngine is not on this machine): simulated time advanced by
// EngineHost.FrameStep each frame, scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time;
		internal static double s_UnscaledTime;
		internal static double s_FixedTime;
		internal static bool s_InFixedUpdate;
		static float s_TimeScale = 1f;
		static float s_FixedDeltaTime = 0.02f;

		// Game time at the start of this frame.
		public static float time
		{
			get { return (float)(s_InFixedUpdate ? s_FixedTime : s_Time); }
		}

		// Inside FixedUpdate this is fixedDeltaTime, as in Unity.
		public static float deltaTime
		{
			get { return s_InFixedUpdate ? s_FixedDeltaTime : EngineHost.FrameStep * s_TimeScale; }
		}

		// Frames are all the same length, so the smoothed delta equals the delta.
		public static float smoothDeltaTime
		{
			get { return EngineHost.FrameStep * s_TimeScale; }
		}

		public static float unscaledDeltaTime
		{
			get { return EngineHost.FrameStep; }
		}

		public static float unscaledTime
		{
			get { return (float)s_UnscaledTime; }
		}

		// Simulated too: unscaled seconds since the engine started.
		public static float realtimeSinceStartup
		{
			get { return (float)s_UnscaledTime; }
		}

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value; }
		}

		public static float fixedTime
		{
			get { return (float)s_FixedTime; }
		}

		// Back to the start: time 0, scale 1, default fixed step.
		internal static void ResetClock()
		{
			s_Time = 0;
			s_UnscaledTime = 0;
			s_FixedTime = 0;
			s_InFixedUpdate = false;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
		}

		public static int frameCount
		{
			get { return EngineHost.s_Frame; }
		}
	}
}
