// Stand-in for the engine's clocks: simulated, advanced by each frame's step so runs repeat exactly.
namespace UnityEngine
{
	public static class Time
	{
		static float frameDelta;
		internal static bool inFixedStep;

		public static float time { get; private set; }
		/// <summary>
		/// timeScale and maximumDeltaTime are stored but never applied here, so deltaTime and time
		/// run unscaled and unclamped, unlike Unity.
		/// </summary>
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
		public static float unscaledDeltaTime { get { return frameDelta; } }
		public static float smoothDeltaTime { get { return frameDelta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime { get { return time; } }
		public static float unscaledTime { get { return time; } }
		/// <summary>
		/// Advances only by simulated frame steps here, not by wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;

		static float levelLoadTime;

		internal static void BeginFrame(float seconds)
		{
			frameCount++;
			frameDelta = seconds;
			time += seconds;
			realtimeSinceStartup += seconds;
			AudioSettings.dspTime += seconds;
		}

		internal static void LevelLoaded() { levelLoadTime = time; }

		internal static void Reset()
		{
			time = 0f;
			frameDelta = 0f;
			realtimeSinceStartup = 0f;
			levelLoadTime = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			AudioSettings.dspTime = 0.0;
		}
	}

	/// <summary>Stand-in for the engine's seedable random numbers (xorshift; Range(int,int) excludes its max).</summary>
	public static class Random
	{
		static uint x, y, z, w;

		static Random() { seed = 0; }

		public static int seed
		{
			get { return (int)x; }
			set
			{
				x = (uint)value;
				y = x * 1812433253u + 1u;
				z = y * 1812433253u + 1u;
				w = z * 1812433253u + 1u;
			}
		}

		static uint Next()
		{
			uint t = x ^ (x << 11);
			x = y; y = z; z = w;
			return w = w ^ (w >> 19) ^ t ^ (t >> 8);
		}

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value { get { return (Next() & 0x7FFFFF) / (float)0x7FFFFF; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return min + (int)(Next() % (uint)(max - min));
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while (v.sqrMagnitude > 1f);
				return v;
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				Vector2 v;
				do { v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); } while (v.sqrMagnitude > 1f);
				return v;
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 v;
				do { v = insideUnitSphere; } while (v.sqrMagnitude < 1e-6f);
				return v.normalized;
			}
		}

		public static Quaternion rotation { get { return Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f)); } }
	}

	public static class AudioSettings
	{
		/// <summary>The audio clock in seconds, advanced with game time.</summary>
		public static double dspTime { get; internal set; }
		public static int outputSampleRate { get { return 48000; } }
	}
}
