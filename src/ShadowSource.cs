using UnityEngine;

public class ShadowSource : MonoBehaviour
{
	public Shadow ShadowPrefab;
	protected Shadow shadow;
	
	protected void Start ()
	{
        // One shadow is spawned per source, with no parent. It only follows this transform through
        // Shadow.LateUpdate, and is destroyed with this object.
        shadow = Instantiate(ShadowPrefab) as Shadow;
		shadow.ShadowSource = transform;
	}

	protected void OnDestroy()
	{
		if (shadow != null)
			Destroy(shadow.gameObject);
	}
}
