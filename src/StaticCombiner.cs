/*
 * Static-batches the descendants of a root object.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticCombiner
{
    /// <summary>
    /// Only descendants are collected, and the root serves as the batch root.
    /// </summary>
    public static void CombineStatic(GameObject root)
    {
        List<GameObject> staticChildren = new List<GameObject>();

        //for each child
        AddStaticChildren(root, ref staticChildren);

        //combine children
        StaticBatchingUtility.Combine(staticChildren.ToArray(), root);
    }

    /// <summary>
    /// Depth-first. A child with ExcludeFromStaticBatch is skipped together with its whole subtree,
    /// including descendants that lack the marker.
    /// </summary>
    protected static void AddStaticChildren(GameObject go, ref List<GameObject> staticChildren)
    {
        for (int i = 0; i < go.transform.childCount; i++)
        {
            GameObject child = go.transform.GetChild(i).gameObject;

            if (child.GetComponent<ExcludeFromStaticBatch>() == null)
            {
                //add as static
                staticChildren.Add(child);

                //run on children of child
                AddStaticChildren(child, ref staticChildren);
            }
        }
    }
}
