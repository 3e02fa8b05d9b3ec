using UnityEngine;

public class ShadowSource : MonoBehaviour
{
	public Shadow ShadowPrefab;
	
	protected void Start ()
	{
        // One shadow is spawned per source, with no parent. It only follows this transform through
        // Shadow.LateUpdate.
        Shadow shadow = Instantiate(ShadowPrefab) as Shadow;
		shadow.ShadowSource = transform;
	}
}
