// Stand-in for the engine's Screen, QualitySettings and SystemInfo: settings held, nothing drawn.
using System;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; }
		public static bool showCursor { get; set; } = true;
		public static bool lockCursor { get; set; }
		public static float dpi { get { return 96f; } }
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static Resolution[] resolutions { get { return new[] { currentResolution }; } }

		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}

		/// <summary>
		/// The preferred refresh rate is ignored in this stub, whereas Unity uses it where the
		/// display allows.
		/// </summary>
		public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
		public static int antiAliasing { get; set; }
		/// <summary>
		/// Quality level stays 0 here and SetQualityLevel ignores its index, unlike Unity, which
		/// switches to and reports the chosen level.
		/// </summary>
		public static int GetQualityLevel() { return 0; }
		public static void SetQualityLevel(int index) { }
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
		public static string deviceModel { get { return "PC"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static int systemMemorySize { get { return 24000; } }
		public static string graphicsDeviceName { get { return "None"; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
	}
}
