// Stand-in for Unity's UnityEngine.Time: frame times, advanced by EngineLoop by a fixed step each frame.
namespace UnityEngine
{
	public static class Time
	{
		/// <summary>Real length of one frame of the stand-in loop.</summary>
		public const float FrameStep = 1f / 60f;

		static float s_TimeScale = 1f;

		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void Reset()
		{
			s_TimeScale = 1f;
			deltaTime = 0f;
			time = 0f;
			unscaledDeltaTime = 0f;
			unscaledTime = 0f;
			realtimeSinceStartup = 0f;
			timeSinceLevelLoad = 0f;
			fixedTime = 0f;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 0.3333333f;
		}

		/// <summary>Moves the clocks on by one frame of FrameStep real seconds.</summary>
		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = FrameStep;
			unscaledTime += FrameStep;
			realtimeSinceStartup += FrameStep;
			deltaTime = System.Math.Min(FrameStep, maximumDeltaTime) * s_TimeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}
	}
}
