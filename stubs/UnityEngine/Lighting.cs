// Stand-in for the engine's lights and lightmap settings: state holders, nothing is lit.
using System;

namespace UnityEngine
{
	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }

	public enum LightmapsMode { Single = 0, Dual = 1, Directional = 2 }

	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public bool alreadyLightmapped { get; set; }
	}

	/// <summary>One baked lightmap: its far (and near, for dual lightmaps) texture.</summary>
	public sealed class LightmapData
	{
		public Texture2D lightmapFar { get; set; }
		public Texture2D lightmapNear { get; set; }
	}

	/// <summary>Baked light probes (asset).</summary>
	public sealed class LightProbes : Object
	{
		public LightProbes() { }
	}

	/// <summary>The scene's lightmaps; emptied by EngineHost.Reset.</summary>
	public sealed class LightmapSettings : Object
	{
		static LightmapData[] maps = new LightmapData[0];

		static LightmapSettings()
		{
			EngineHost.ResetPhase += Defaults;
		}

		static void Defaults()
		{
			maps = new LightmapData[0];
			lightProbes = null;
			lightmapsMode = LightmapsMode.Single;
		}

		LightmapSettings() { }

		public static LightmapData[] lightmaps
		{
			get { return maps; }
			set { maps = value ?? new LightmapData[0]; }
		}

		public static LightProbes lightProbes { get; set; }
		public static LightmapsMode lightmapsMode { get; set; }
	}
}
