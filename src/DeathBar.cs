/*
 * Shows a 0..1 value as a bar whose fill is moved and scaled along its length.
 */
using UnityEngine;

/// <summary>
/// The death bar used to replace colon death.
/// </summary>
public class DeathBar : MonoBehaviour
{
	public Transform Fill;

	protected Vector3 fullLocalPosition;
	protected Vector3 zeroLocalPosition;
	protected float fullScale;

	/// <summary>
	/// Starting at -1 makes the Value = 0 in Awake count as a change, so the fill starts hidden.
	/// </summary>
	protected float value = -1;
	public float Value
	{
		get { return value; }
		set
		{
			// Only a changed clamped value redraws; for example, 0.5 puts the fill midway between
			// the two positions at half of its full Y scale.
			var clampedValue = Mathf.Clamp(value, 0, 1);
			if (this.value != clampedValue)
			{
				this.value = clampedValue;
				if(this.value <= 0)
				{
					this.Fill.renderer.enabled = false;
				}
				else
				{
					this.Fill.renderer.enabled = true;
					this.Fill.localPosition = Vector3.Lerp(this.zeroLocalPosition, this.fullLocalPosition, clampedValue);
					var scale = this.Fill.localScale;
					scale.y = Mathf.Lerp(0, this.fullScale, clampedValue);
					this.Fill.localScale = scale;
				}
			}
		}
	}

	protected void Awake()
	{
		this.fullLocalPosition = this.Fill.localPosition;
		this.zeroLocalPosition = this.Fill.localPosition;
		this.zeroLocalPosition.z += this.Fill.lossyScale.y / 2;

		this.fullScale = this.Fill.localScale.y;

		this.Value = 0;
	}
}
