// Stand-in for Unity's engine: Time, advanced by the frame loop (Player.Step).
using System.Diagnostics;

namespace UnityEngine
{
	public class Time
	{
		static readonly Stopwatch s_stopwatch = Stopwatch.StartNew();

		internal static float s_time;
		internal static float s_deltaTime;
		internal static float s_unscaledTime;
		internal static float s_unscaledDeltaTime;
		internal static float s_fixedTime;
		internal static float s_levelLoadTime;
		internal static int s_frameCount;
		internal static bool s_inFixedStep;
		static float s_timeScale = 1f;
		static float s_fixedDeltaTime = 0.02f;
		static float s_maximumDeltaTime = 1f / 3f;

		public static float time
		{
			get { return s_inFixedStep ? s_fixedTime : s_time; }
		}

		public static float deltaTime
		{
			get { return s_inFixedStep ? s_fixedDeltaTime : s_deltaTime; }
		}

		public static float unscaledTime
		{
			get { return s_unscaledTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return s_unscaledDeltaTime; }
		}

		/// <summary>
		/// Here this is the raw deltaTime of the current frame, whereas Unity smooths it over
		/// recent frames.
		/// </summary>
		public static float smoothDeltaTime
		{
			get { return s_deltaTime; }
		}

		public static float fixedTime
		{
			get { return s_fixedTime; }
		}

		public static float fixedDeltaTime
		{
			get { return s_fixedDeltaTime; }
			set { s_fixedDeltaTime = value < 0.0001f ? 0.0001f : value; }
		}

		public static float maximumDeltaTime
		{
			get { return s_maximumDeltaTime; }
			set { s_maximumDeltaTime = value; }
		}

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		/// <summary>
		/// This stored value has no effect on frame timing here, whereas in Unity a nonzero value
		/// fixes the time step per frame.
		/// </summary>
		public static int captureFramerate { get; set; }

		public static int frameCount
		{
			get { return s_frameCount; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)s_stopwatch.Elapsed.TotalSeconds; }
		}

		public static float timeSinceLevelLoad
		{
			get { return s_time - s_levelLoadTime; }
		}

		internal static void BeginFrame(float frameTime)
		{
			s_frameCount++;
			s_unscaledDeltaTime = frameTime;
			s_unscaledTime += frameTime;
			s_deltaTime = (frameTime > s_maximumDeltaTime ? s_maximumDeltaTime : frameTime) * s_timeScale;
			s_time += s_deltaTime;
		}
	}
}
