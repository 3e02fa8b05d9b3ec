/*
 * Creates a status light from the shared prefab and parents it here with an identity local
 * transform, exposing it through StatusLight.
 */
using UnityEngine;

/// <summary>
/// Because the depth of a status light...
/// </summary>
public class StatusLightParent : MonoBehaviour
{
	public StatusLight StatusLight { get; protected set; }

	protected virtual void Awake()
	{
		StatusLight = Instantiate(Prefabs.Instance.StatusLightPrefab) as StatusLight;
		StatusLight.transform.parent = transform;
		StatusLight.transform.localScale = Vector3.one;
		StatusLight.transform.localPosition = Vector3.zero;
		StatusLight.transform.localRotation = Quaternion.identity;
	}
}
