// Stand-in for Unity's Time (UnityEngine): game time that advances 1/60 s a frame (scaled by timeScale), never the wall clock.
using System;

namespace UnityEngine
{
	public static class Time
	{
		internal const double FrameSeconds = 1.0 / 60.0;
		// Timers compare with this slack, so 0.1 s is 6 frames whatever the float rounding.
		internal const double Tolerance = 1E-5;

		internal static double timeValue;
		internal static double unscaledTimeValue;
		internal static int frameCountValue;
		internal static bool inFixedStep;
		static float timeScaleValue = 1f;
		static float fixedDeltaTimeValue = 0.02f;

		public static float time { get { return (float)timeValue; } }

		public static float deltaTime
		{
			get { return inFixedStep ? fixedDeltaTimeValue : (float)(FrameSeconds * timeScaleValue); }
		}

		public static float unscaledTime { get { return (float)unscaledTimeValue; } }

		public static float unscaledDeltaTime { get { return (float)FrameSeconds; } }

		public static float realtimeSinceStartup { get { return (float)unscaledTimeValue; } }

		public static int frameCount { get { return frameCountValue; } }

		public static float timeScale
		{
			get { return timeScaleValue; }
			set { timeScaleValue = Math.Max(0f, value); }
		}

		public static float fixedDeltaTime
		{
			get { return fixedDeltaTimeValue; }
			set { fixedDeltaTimeValue = Math.Max(0.0001f, value); }
		}

		// Called by the player at the start of each frame.
		internal static void AdvanceFrame()
		{
			frameCountValue++;
			unscaledTimeValue += FrameSeconds;
			timeValue += FrameSeconds * timeScaleValue;
		}

		internal static void Reset()
		{
			timeValue = 0.0;
			unscaledTimeValue = 0.0;
			frameCountValue = 0;
			inFixedStep = false;
			timeScaleValue = 1f;
			fixedDeltaTimeValue = 0.02f;
		}
	}
}
