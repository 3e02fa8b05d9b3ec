/*
 * Switches a room between LightConfiguration sets. Awake builds LightmapData from each
 * configuration's textures and then applies DefaultLightingConfig. SetConfig makes a configuration
 * current: it installs its lightmaps and probes, enables its lights, activates or hides objects,
 * and raises the lights-on or lights-off environment event. An override can sit on top of the base
 * configuration. SetOverrideConfig remembers the configuration that was in effect. While the
 * override is set, name-based SetConfig calls only update that remembered base.
 * ClearOverrideConfig then applies the base.
 */
using System;
using System.Linq;
using Assets.Scripts.Utility;
using Assets.Scripts.Lightmapping;
using UnityEngine;
using log4net;
using Events;

[Serializable]
public class LightmapColourNotes {
	public string Name;
	public Color Color;
}
	
public class LightmapRoom : MonoBehaviour
{
	protected static ILog logger = LogManager.GetLogger( typeof( LightmapRoom ) );

	/// <summary>
	/// Applied in Awake only when it is below LightingConfigs.Length. Otherwise
	/// CurrentLightingConfig stays null and LightsOn reports true.
	/// </summary>
	public int DefaultLightingConfig;
	public LightConfiguration[] LightingConfigs;
	public Shader BakingShader;
	public Shader RuntimeShader;
	public Material[] ShaderSwappedMaterials;
	public LightmapTextureResolution[] LightmapTexResolutions;
	public LightmapColourNotes[] Notes;

	/// <summary>
	/// The configuration name ClearOverrideConfig returns to. Name-based SetConfig calls made
	/// during an override are stored here instead of applied.
	/// </summary>
	protected  string baseConfigName = null;
	protected string overrideConfigName = null;

	public LightConfiguration CurrentLightingConfig { 
		get;
		protected set;
	}
	public bool LightsOn { 
		get { 
			bool lightsOn = true;
			if( CurrentLightingConfig != null ) {
				lightsOn = CurrentLightingConfig.RoomLightsOn;
			}
			return lightsOn;
		}
	}

	public int AndroidMaxResolution = 2048;

	protected virtual void Awake()
	{
		RefreshLightMaps();

		if( LightingConfigs != null && LightingConfigs.Length > DefaultLightingConfig ) {
			SetConfig( LightingConfigs[DefaultLightingConfig], true );
		}
	}

	/// <summary>
	/// Also offered on the component's context menu. Does nothing unless configuration 0 has
	/// lightmap textures, and then rebuilds LightMaps for every configuration.
	/// </summary>
	[ContextMenu("Refresh LightMaps")]
	public void RefreshLightMaps() {
		// populate the LightmapData if we're doing lightmapping
		if( UseLightMapping() ) {
			foreach( LightConfiguration config in LightingConfigs ) {
				foreach( Light light in config.Lights ) {
					// to avoid Beast also baking each light, add the flag to 
					// make it think they’ve already been lightmapped
					light.alreadyLightmapped = true;
				}

				// The array position after sorting becomes the lightmap index renderers refer to.
				// Once configuration 0 has textures, every configuration needs a non-null texture
				// array here.
				config.LightMapTextures = config.LightMapTextures.OrderBy( t2d => t2d.name, new NaturalSortComparer<string>( true ) ).ToArray();
				config.LightMaps = new LightmapData[config.LightMapTextures.Length];
				for( int i=0; i<config.LightMapTextures.Length; ++i ) {
					config.LightMaps[i] = new LightmapData();
					config.LightMaps[i].lightmapFar = config.LightMapTextures[i]; // make sure to set only lightmapFar since we don't use near/dir/shadowmask
				}
			}
		}
	}
	
	/// <summary>
	/// Decided by the first configuration alone. It is false for a null or empty LightingConfigs.
	/// </summary>
	protected bool UseLightMapping() {
		return LightingConfigs != null && LightingConfigs.Length > 0 && LightingConfigs[0].LightMapTextures.Length > 0;
	}

	/// <summary>
	/// Ids at or beyond Length are ignored without a warning. This path bypasses override handling
	/// and passes initialState as false.
	/// </summary>
	public virtual void SetConfig(Int32 id) {

		if ( LightingConfigs.Length > id) {
			SetConfig(LightingConfigs[id]);
		}
	}

	/// <summary>
	/// Example: with override "Dark" active, SetConfig("Day") only stores "Day" as the base, and
	/// ClearOverrideConfig later applies it. An unknown name logs a warning and leaves the current
	/// configuration in place.
	/// </summary>
	public virtual void SetConfig(string configName, bool isOverride = false) {

		//Set the bulbs to the correct program
		if( string.IsNullOrEmpty(overrideConfigName) || isOverride ) {
			bool foundConfig = false;
			for( int lightConfigIndex = 0; lightConfigIndex < LightingConfigs.Length; ++lightConfigIndex ) {
				if( LightingConfigs[lightConfigIndex].Name == configName ) {
					SetConfig( LightingConfigs[lightConfigIndex] );
					foundConfig = true;
					break;
				}
			}
			if( !foundConfig ) {
				logger.WarnFormat( "Trying to set light config to \"{0}\", but no config of that name was found!", configName );
			}
		}
		else {
			baseConfigName = configName;
		}
	}

	public void SetOverrideConfig( string name ) {
		// The base is captured only for the first override, so overriding with A and then B still
		// returns to the configuration that preceded A.
		if( string.IsNullOrEmpty(overrideConfigName) ) {
			baseConfigName = CurrentLightingConfig != null ? CurrentLightingConfig.Name : null;
		}
		overrideConfigName = name;
		SetConfig( overrideConfigName, true );
	}

	public void ClearOverrideConfig() {
		overrideConfigName = null;
		// With a null base, no configuration matches (unless one has a null Name), so a warning is
		// logged and the override's lighting stays.
		SetConfig( baseConfigName );
	}

	/// <summary>
	/// initialState is true only when called from Awake, and it is passed on to the lights-on and
	/// lights-off listeners.
	/// </summary>
	public virtual void SetConfig(LightConfiguration config, bool initialState = false) {
		CurrentLightingConfig = config;

		if( UseLightMapping() ) {
			// An empty lightmap array is logged but still assigned.
			if( config.LightMaps.Length == 0 || config.LightMaps[0] == null ) {
				logger.ErrorFormat( "Trying to set lightmap with an empty texture array! Configuration: {0}", config.Name );
			}
			LightmapSettings.lightmaps = config.LightMaps;
			LightmapSettings.lightProbes = config.LightProbes;
			// Single mode uses only lightmapFar, which is the only slot RefreshLightMaps fills.
			LightmapSettings.lightmapsMode = LightmapsMode.Single;
		}

		ConfigureLightsAndObjects( config, false );

		if( config.RoomLightsOn ) {
			if( EnvironmentEvents.OnLightsOn != null ) {
				EnvironmentEvents.OnLightsOn(initialState);
			}
		}
		else {
			if( EnvironmentEvents.OnLightsOff != null ) {
				EnvironmentEvents.OnLightsOff(initialState);
			}
		}
	}

	/// <summary>
	/// Resets first, then applies. Example: object X is in config A's RealtimeInactiveGameObjects
	/// only. Switching to B reactivates X, and switching back to A hides it again. The reset must
	/// run before activation, or a light shared by two configurations would end up disabled.
	/// </summary>
	public virtual void ConfigureLightsAndObjects( LightConfiguration activeConfig, bool isBaking ) {
		// Set the ambient to the active configuration's settings
		if( isBaking ) {
			RenderSettings.ambientLight = activeConfig.BakingAmbient;
		}
		else {
			RenderSettings.ambientLight = activeConfig.Ambient;
		}

		// Deactivate everything associated with all configurations, if this is a runtime configuration (we'll turn it back on again if it's listed as active) 
		foreach( LightConfiguration config in LightingConfigs ) {
			foreach( Light light in config.Lights ) {
				light.enabled = false;
			}
			foreach( GameObject go in config.LightmapInactiveGameObjects ) {
				go.SetActive( true );
			}
			foreach( GameObject go in config.RealtimeInactiveGameObjects ) {
				go.SetActive( true );
			}
		}

		// Activate the active configuration's lights and game objects
		foreach( Light light in activeConfig.Lights ) {
			light.enabled = true;
		}

		// deactivate all objects in the game object's versions of this lighting configuration
		if( isBaking ) {
			foreach( GameObject go in activeConfig.LightmapInactiveGameObjects ) {
				go.SetActive( false );
			}
		}
		else {
			foreach( GameObject go in activeConfig.RealtimeInactiveGameObjects ) {
				go.SetActive( false );
			}
		}
	}
}
