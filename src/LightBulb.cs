/*
 * The Brightness setting controls the glow child's visibility and uniform scale, and passes the
 * same value to the bulb material's _Blend property.
 */
using UnityEngine;

/// <summary>
/// Simple class which controls an incandescent light bulb.
/// </summary>
public class LightBulb : MonoBehaviour
{
	public VertexColor Glow;
			
	protected static readonly string blendPropertyName = "_Blend";

	/// <summary>
	/// Starting at -1 makes the Brightness = 0 in Awake count as a change, so the glow starts
	/// hidden.
	/// </summary>
	protected float brightness = -1;
	public float Brightness
	{
		get { return this.brightness; }
		set
		{
			if(this.brightness != value)
			{
				this.brightness = value;
				if(this.brightness > 0)
				{
					this.Glow.renderer.enabled = true;
					this.Glow.transform.localScale = Vector3.one * this.brightness;
				}
				else
				{
					this.Glow.renderer.enabled = false;
				}

				this.renderer.material.SetFloat(blendPropertyName, this.brightness);
			}
		}
	}

	protected void Awake()
	{
		Brightness = 0;
		// Reading renderer.material gives this object its own material copy, which is handed to
		// InstanceDestroyer along with the object.
		InstanceDestroyer.AddObjectToDestroy(gameObject, renderer.material);
	}
}
