/*
 * On each enable, shows the renderer at full vertex-colour alpha, tweens the alpha from 1 to 0
 * over DimTime, then hides the renderer.
 */
using UnityEngine;

public class Flash : MonoBehaviour
{
	public float DimTime = 1.0f;

	protected VertexColor vertColour;

	protected void Awake()
	{
		vertColour = GetComponent<VertexColor>();
	}

	protected void OnEnable()
	{
		renderer.enabled = true;
		var vertCol = vertColour.VertColor;
		vertCol.a = 1.0f;
		vertColour.VertColor = vertCol;

		LeanTween.value(gameObject, newValue => {
			var vertCol2 = vertColour.VertColor;
			vertCol2.a = newValue;
			vertColour.VertColor = vertCol2; },1f,0f,DimTime).setOnComplete(()=>renderer.enabled = false);
	}
}
