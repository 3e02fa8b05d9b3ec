/*
 * Shows text on a TextMesh that either scrolls right to left across the band between
 * ScrollRegionMin and ScrollRegionMax or sits centred in it. The On, Scroll and Text setters each
 * reposition the text and start or stop the scroll coroutine, so a change takes effect at once.
 * The text width they rely on is measured from a clone in MeasureTextBounds, at Awake and on every
 * Text change.
 */
using UnityEngine;
using System.Collections;

public class DotMatrixDisplay : MonoBehaviour
{
	public TextMesh DisplayTextMesh;
	public float ScrollPauseSeconds = 0.1f;
	public float ScrollStepSize = 0.0152089f;

	public float ScrollRegionMin;
	public float ScrollRegionMax;

	protected bool scroll = true; // should the text scroll
	protected bool on;
	protected Bounds localTextBounds;

	public bool On
	{
		get { return on; }
		set
		{
			// Returning on an unchanged value keeps a second ScrollText coroutine from being
			// started.
			if (on == value)
				return;

			on = value;
			DisplayTextMesh.gameObject.SetActive (on);
			ResetTextOffset ();
			if (on) {
				if (scroll)
					StartCoroutine (ScrollText ());
				else
					CenterText ();
			} else {
				StopAllCoroutines ();
			}
		}
	}

	public bool Scroll
	{
		get { return scroll; }
		set
		{
			if (scroll == value)
				return;

			scroll = value;
			if (scroll) {
				if (on)
					StartCoroutine (ScrollText ());
			} else {
				StopAllCoroutines ();
				CenterText ();
			}
		}
	}

	public string Text
	{
		get { return DisplayTextMesh.text; }
		set
		{
			DisplayTextMesh.text = value;
			MeasureTextBounds ();
			if (scroll)
				ResetTextOffset ();
			else
				CenterText ();
		}
	}

	protected virtual void Awake()
	{
		MeasureTextBounds ();
		On = true;
	}

	protected virtual void MeasureTextBounds()
	{
		// The clone sits at identity rotation and origin, so renderer.bounds gives the text's
		// unrotated extents whatever the display's pose.
		var clone = Instantiate (DisplayTextMesh) as TextMesh;
		clone.transform.localRotation = Quaternion.identity;
		clone.transform.localPosition = Vector3.zero;
		localTextBounds = clone.renderer.bounds;
		Destroy (clone.gameObject);
	}

	public virtual void ResetTextOffset()
	{
		var textOffset = DisplayTextMesh.transform.localPosition;
		textOffset.x = ScrollRegionMax;
		DisplayTextMesh.transform.localPosition = textOffset;
	}

	public virtual void CenterText()
	{
		var textOffset = DisplayTextMesh.transform.localPosition;
		// Subtracting half the text width places the text's middle at the region's middle, e.g.
		// region -0.1..0.1 with extents.x 0.04 gives x = -0.04.
		textOffset.x = (ScrollRegionMin + ScrollRegionMax) / 2f - localTextBounds.extents.x;
		DisplayTextMesh.transform.localPosition = textOffset;
	}

	protected virtual IEnumerator ScrollText()
	{
		while (true) {
			yield return new WaitForSeconds (ScrollPauseSeconds);

			var newPosition = DisplayTextMesh.transform.localPosition;
			newPosition.x -= ScrollStepSize;
			// The text restarts at ScrollRegionMax only after moving a full text width (2 ×
			// extents.x) past ScrollRegionMin, so it has left the region entirely.
			if (newPosition.x < ScrollRegionMin - localTextBounds.extents.x * 2f)
				ResetTextOffset ();
			else
				DisplayTextMesh.transform.localPosition = newPosition;
		}
	}

	protected virtual void OnDrawGizmosSelected()
	{
		Gizmos.DrawLine (transform.position - (Vector3.right * -1 * ScrollRegionMin + Vector3.forward * 0.025f), transform.position - (Vector3.right * -1 * ScrollRegionMin - Vector3.forward * 0.025f));
		Gizmos.DrawLine (transform.position - (Vector3.right * -1 * ScrollRegionMax + Vector3.forward * 0.025f), transform.position - (Vector3.right * -1 * ScrollRegionMax - Vector3.forward * 0.025f));
	}

	public string debugText;

	[ContextMenu ("Debug text")]
	protected virtual void DebugText()
	{
		Text = debugText;
	}

	[ContextMenu ("Debug Toggle")]
	protected virtual void DebugToggleOnOff()
	{
		On = !on;
	}

	[ContextMenu ("Debug Toggle Scroll")]
	protected virtual void DebugToggleScroll()
	{
		Scroll = !scroll;
	}
}
