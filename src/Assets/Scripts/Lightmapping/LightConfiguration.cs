/*
 * Serializable data for one lighting setup of a LightmapRoom: its lights, baking and runtime
 * ambient colours, objects to hide while baking or at runtime, and baked lightmap data.
 * LightmapRoom.SetConfig selects a configuration by index, by Name or directly. RefreshLightMaps
 * fills LightMaps from LightMapTextures. RoomLightsOn decides which environment event is raised.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Lightmapping
{
	[Serializable]
	public class LightConfiguration
	{
		/// <summary>
		/// Compared with == by LightmapRoom.SetConfig(string), so the match is exact and
		/// case-sensitive.
		/// </summary>
		public string Name;
		public Light[] Lights;

		[Tooltip("Baking abmient light colour.")]
		public Color BakingAmbient;
		[Tooltip("Realtime abmient light colour.")]
		public Color Ambient;

		[Tooltip("Game Objects in this list will be deactivated when baking. Also, they will be activated for any other light configuration which does not also include the game object in its list.")]
		public GameObject[] LightmapInactiveGameObjects;
		[Tooltip("Game Objects in this list will be deactivated when at runtime. Also, they will be activated for any other light configuration which does not also include the game object in its list.")]
		public GameObject[] RealtimeInactiveGameObjects;

		[Tooltip("Instead of using the BeastSettings.xml found in the scene's lightmap folder, lightmapping will use this settings file instead. Especially useful for UV Pass where you don't want to use the high quality settings.")]
		public TextAsset BeastSettingsOverride;

		[HideInInspector]
		public LightmapData[] LightMaps;
		/// <summary>
		/// RefreshLightMaps sorts these by name and wraps each one in a LightmapData. Configuration
		/// 0's count alone decides whether lightmapping is used.
		/// </summary>
		[HideInInspector]
		public Texture2D[] LightMapTextures;
		[HideInInspector]
		public LightProbes LightProbes;

		/// <summary>
		/// Also read by LightmapRoom.LightsOn, which reports this value for the current
		/// configuration.
		/// </summary>
		[Tooltip("Meta-data used to determine which light events to send out when the active configuration changes.")]
		public bool RoomLightsOn = true;
	}
}
