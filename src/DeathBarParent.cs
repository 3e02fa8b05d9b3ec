/*
 * Gives every subclass a DeathBar, instantiated from the shared prefab in Awake and attached as a
 * child at the object's origin with unit scale and no rotation, so overrides of Awake must call
 * the base.
 */
using UnityEngine;

/// <summary>
/// A pseudo base class.
/// </summary>
public class DeathBarParent : MonoBehaviour
{
	public DeathBar DeathBar { get; protected set;  }

	protected virtual void Awake()
	{
		DeathBar = (Instantiate(Prefabs.Instance.DeathBarPrefab) as DeathBar);
		
		DeathBar.transform.parent = transform;
		DeathBar.transform.localScale = Vector3.one;
		DeathBar.transform.localPosition = Vector3.zero;
		DeathBar.transform.localRotation = Quaternion.identity;
	}
}
