/*
 * Fades a ChildTransparency toward 1 when Visible is true and toward 0 otherwise, at FadeSpeed per
 * second, clamped to 0..1. UpdateImmediate jumps straight to the target, and Pause stops the
 * per-frame steps.
 */
using UnityEngine;

[RequireComponent(typeof(ChildTransparency))]
public class FadeOnOff : MonoBehaviour
{
	public float FadeSpeed = 10f;
	[HideInInspector]
	public bool Visible = true;

	protected ChildTransparency childTransparency;
	protected bool paused;

	protected void Awake()
	{
        childTransparency = GetComponent<ChildTransparency>();
	}

	protected void Update()
	{       
		if (!paused)
		{
			// With FadeSpeed 10, a full fade from 0 to 1 takes about 0.1 s.
			float transparency = childTransparency.Transparency + (Visible ? 1f : -1f) * FadeSpeed * Time.deltaTime;
			transparency = Mathf.Clamp(transparency, 0f, 1f);

			childTransparency.Transparency = transparency;
		}
	}

	public void UpdateImmediate()
	{
		childTransparency.Transparency = Visible ? 1f : 0f;
	}

	public void Pause()
	{
		paused = true;
	}

	public void Resume()
	{
		paused = false;
	}
}
