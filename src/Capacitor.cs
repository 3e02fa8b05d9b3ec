/*
 * Swaps the capacitor's intact model for its exploded one and plays a one-shot 3D pop at its
 * transform; Intact reports whether that has happened.
 */
using UnityEngine;

using DarkTonic.MasterAudio;

public class Capacitor : MonoBehaviour
{
	public GameObject IntactCapacitor;
	public GameObject ExplodedCapacitor;

	private bool isIntact = true;

	public bool Intact()
	{
		return this.isIntact;
	}

	[ContextMenu("Explode")]
	public void Explode()
	{
		this.isIntact = false;
		this.IntactCapacitor.gameObject.SetActive(false);
		this.ExplodedCapacitor.gameObject.SetActive(true);

		#region MasterAudio asset
		MasterAudio.PlaySound3DAtTransformAndForget("capacitorpop", transform);
		#endregion
	}
}
