/*
 * Ties the lifetime of any Unity objects to a GameObject. The static helpers find or attach a
 * single destroyer component on the given GameObject and queue objects on it. When that GameObject
 * is destroyed, OnDestroy destroys every queued object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using log4net;

public class InstanceDestroyer : MonoBehaviour
{
	protected static ILog logger = LogManager.GetLogger(typeof(InstanceDestroyer));
    /// <summary>
    /// Entries are appended by the AddObjectToDestroy overloads and are never removed. Duplicates
    /// are kept as they were added.
    /// </summary>
    public List<UnityEngine.Object> ObjectsToCleanUp = new List<UnityEngine.Object>();

    public static InstanceDestroyer AddObjectToDestroy(GameObject go, UnityEngine.Object obj)
    {
        // An existing destroyer is reused, so repeated calls on one GameObject share a single
        // list.
        InstanceDestroyer instanceDestroyer = go.GetComponent<InstanceDestroyer>();
        if (instanceDestroyer == null)
        {
            instanceDestroyer = go.AddComponent<InstanceDestroyer>();
        }

        instanceDestroyer.ObjectsToCleanUp.Add(obj);

        return instanceDestroyer;
    }

    public static InstanceDestroyer AddObjectToDestroy(GameObject go, UnityEngine.Object[] objs)
    {
        InstanceDestroyer instanceDestroyer = go.GetComponent<InstanceDestroyer>();
        if (instanceDestroyer == null)
        {
            instanceDestroyer = go.AddComponent<InstanceDestroyer>();
        }

        instanceDestroyer.ObjectsToCleanUp.AddRange(objs);

        return instanceDestroyer;
    }

    protected void OnDestroy()
    {
        foreach (var v in ObjectsToCleanUp)
        {
            UnityEngine.Object.Destroy(v);
        }
    }
}
