/*
 * Builds this face's list of component spawn points in Awake by pairing each anchor transform with
 * the backing at the same index and storing that index as the selectable index.
 */
using System.Collections.Generic;
using UnityEngine;

public class BombFace : MonoBehaviour
{
    public List<Transform> Anchors;
    public List<ComponentSpawnPoint> ComponentSpawnPoints;
    public List<BombComponentBacking> Backings;

    public struct ComponentSpawnPoint
    {
        public Transform Transform;
        public int SelectableIndex;
        /// <summary>
        /// Left false when built here.
        /// </summary>
        public bool IsUsed;
        public BombComponentBacking Backing;
    }

    private void Awake()
    {
        // Any serialized contents are replaced. Backings needs at least as many entries as
        // Anchors, or the indexing throws.
        ComponentSpawnPoints = new List<ComponentSpawnPoint>();
        for (int i = 0; i < Anchors.Count; i++)
        {
            ComponentSpawnPoint newPoint = new ComponentSpawnPoint
            {
                Transform = Anchors[i],
                SelectableIndex = i,
                Backing = Backings[i]
            };
            ComponentSpawnPoints.Add(newPoint);
        }
    }
}
