using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists root objects by scanning every active Transform. Inactive roots are not returned.
/// </summary>
public class ObjectFinder 
{

	public static List<GameObject> GetActiveRootGameObjectsInScene ()
	{
		List<GameObject> rootObjects = new List<GameObject>();

		Transform[] transforms = GameObject.FindObjectsOfType<Transform>();

		foreach (Transform t in transforms)
		{
			// The parent gameobject is only null for root gameobjects
			if (t.parent == null)
			{
				rootObjects.Add(t.gameObject);
			}
		}

		return rootObjects;
	}
}
