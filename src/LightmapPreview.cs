/*
 * Debug tool that survives scene loads and changes how the scene looks. Bumpers or triggers on the
 * active InControl device step the first LightmapRoom found through its LightingConfigs, wrapping
 * at both ends. One context menu item swaps the shader on every matching material in the active
 * scene, cycling Normal, Preview, NoLightmap. Another toggles the assigned EmergencyLight. The
 * config index and the emergency flag are kept here and are not read back from the room or the
 * light.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Props;
using Assets.Scripts.Services.Internal;
using Assets.Scripts.Services;

public class LightmapPreview : MonoBehaviour 
{
	public Shader NormalShader;
	public Shader PreviewShader;
	public Shader NoLightmapShader;
	[Tooltip ("Warning: This will cause a null exception when activated if the scene manager isn't present. Just temporarily change the EmergencyLight script to fix it.")]
	public EmergencyLight EmergencyLight;

	protected enum ShaderEnum
	{
		Normal,
		Preview,
		NoLightmap

	}

	protected ShaderEnum currentShader;
	protected int currentLightConfig;
	/// <summary>
	/// Starts false, so the first toggle calls Activate; it flips only when EmergencyLight is
	/// assigned.
	/// </summary>
	protected bool emergActive = false;
	
	public void Awake () 
	{
		// Make sure this object doesn't get destroyed on load.
		DontDestroyOnLoad (gameObject);
	}

	public void Update ()
	{
		if (InControl.InputManager.ActiveDevice != null) 
		{
			// The forward and backward checks are independent, so pressing both sides in one frame
			// steps forward and then back, ending on the same config.
			if (InControl.InputManager.ActiveDevice.RightBumper.WasPressed || 
			    InControl.InputManager.ActiveDevice.RightTrigger.WasPressed) 
			{
				SwitchLightmapsForward();
			}

			if (InControl.InputManager.ActiveDevice.LeftBumper.WasPressed || 
			    InControl.InputManager.ActiveDevice.LeftTrigger.WasPressed) 
			{
				SwitchLightmapsBackward();
			}
		}
	}

	[ContextMenu("Toggle Emergency")]
	public void ToggleEmeergency()
	{
		if (EmergencyLight != null)
		{
			if (emergActive)
			{
				EmergencyLight.Deactivate();
			}
			else
			{
				EmergencyLight.Activate();
			}
			
			emergActive = !emergActive;

		}
	}

	[ContextMenu ("Swap Shaders")]
	public void SwapShaders ()
	{
		Shader oldShader, newShader;
		
		// Increment which shader we use. Cycle back around to start when we get to the end.
		switch (currentShader)
		{
		case ShaderEnum.Normal:
			oldShader = NormalShader;
			currentShader = ShaderEnum.Preview;
			newShader = PreviewShader;
			break;
		case ShaderEnum.Preview:
			oldShader = PreviewShader;
			currentShader = ShaderEnum.NoLightmap;
			newShader = NoLightmapShader;
			break;
		case ShaderEnum.NoLightmap:
		default:
			oldShader = NoLightmapShader;
			currentShader = ShaderEnum.Normal;
			newShader = NormalShader;
			break;
		}
		
		// Get all objects in the current scene.
		List<GameObject> rootObjects = ObjectFinder.GetActiveRootGameObjectsInScene ();
		
		// For all those objects
		foreach (GameObject o in rootObjects) 
		{
			// For all renderers that belong to those objects
			foreach (Renderer oRender in o.GetComponentsInChildren<Renderer> (true)) 
			{
				// Check for any of the old shader.
				bool hasOld = false;
				// sharedMaterials is read only for the check. The per-renderer materials array,
				// which Unity fills with instances, is touched only for renderers already known to
				// use the old shader.
				foreach (Material m in oRender.sharedMaterials) {
					if (m != null && m.shader != null && m.shader == oldShader) 
					{
						hasOld = true;
					}
				}
				
				// If so, update shader
				if (hasOld) 
				{
					// Change the renderers materials only if they use the old shader
					foreach (Material m in oRender.materials) 
					{
						if (m != null && m.shader != null && m.shader == oldShader) 
						{
							m.shader = newShader;
						}
					}
				}
			}
		}
	}

	[ContextMenu("SwitchLightmapsForward")]
	public void SwitchLightmapsForward()
	{
		// Example with three configs: index 2 steps to 3, which is not below Length, so it wraps
		// to 0 and SetConfig(0) is called.
		LightmapRoom roomLight = FindObjectsOfType<LightmapRoom>()[0];

		currentLightConfig++;
		if (currentLightConfig >= roomLight.LightingConfigs.Length)
		{
			currentLightConfig = 0;
		}

		roomLight.SetConfig(currentLightConfig);
	}

	[ContextMenu("SwitchLightmapsBackward")]
	public void SwitchLightmapsBackward()
	{
		LightmapRoom roomLight = FindObjectsOfType<LightmapRoom>()[0];

		currentLightConfig--;
		if (currentLightConfig < 0)
		{
			// Going back from 0 wraps to the last config, e.g. 2 when there are three.
			currentLightConfig = roomLight.LightingConfigs.Length-1;
		}

		roomLight.SetConfig(currentLightConfig);
	}


}
