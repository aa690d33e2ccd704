// Stand-in for the engine's UnityEngine.Time: simulated clocks advanced by Engine.Step(), one fixed
// frame step (Engine.FrameStep, 1/30 s by default) per frame, scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Time, s_DeltaTime, s_UnscaledTime, s_FixedTime, s_LevelLoadTime;
		internal static bool s_InFixedStep;
		internal static int s_FrameCount;
		static float s_TimeScale = 1f;
		static float s_FixedDeltaTime = 0.02f;

		// inside FixedUpdate the engine reports the fixed step, as Unity does
		public static float time { get { return s_InFixedStep ? s_FixedTime : s_Time; } }
		public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }
		public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }
		// the stand-in's clock is simulated, so "real" time is the unscaled frame time (loads take no time)
		public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
		public static int frameCount { get { return s_FrameCount; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
		}

		internal static void Reset()
		{
			s_Time = s_DeltaTime = s_UnscaledTime = s_FixedTime = s_LevelLoadTime = 0f;
			s_InFixedStep = false;
			s_FrameCount = 0;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
		}

		internal static void BeginFrame(float step)
		{
			s_FrameCount++;
			s_UnscaledTime += step;
			s_DeltaTime = step * s_TimeScale;
			s_Time += s_DeltaTime;
		}
	}
}
