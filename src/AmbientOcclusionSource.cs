using UnityEngine;

/// <summary>
/// Instantiates the ambient occlusion prefab and provides the AmbientOcclusion
/// component inside it a reference to this object's transform, so it can
/// follow this object. The instantiated prefab is destroyed along with this object.
/// </summary>
public class AmbientOcclusionSource : MonoBehaviour
{
    public GameObject AmbientOcclusionPrefab;

    protected GameObject occlusionParent;

	// Use this for initialization
	protected void Start () {
        // The instance is spawned at the origin with no parent, so it outlives this object unless
        // OnDestroy removes it.
        occlusionParent = Instantiate(AmbientOcclusionPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        AmbientOcclusion occlusion = occlusionParent.GetComponentInChildren<AmbientOcclusion>();
        occlusion.SetAmbientOcclusionSource(this.transform);
	}

    protected void OnDestroy()
    {
        // This is null if Start never ran, for example when the object is destroyed first.
        if (occlusionParent != null)
        {
            Destroy(occlusionParent);
            occlusionParent = null;
        }
    }    
}
