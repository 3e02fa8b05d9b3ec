/*
 * Groups the colliders that form one Selectable's hit area so they can be switched on and off
 * together. Awake seeds the list with this GameObject's collider, and Selectable appends further
 * colliders.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectableArea : MonoBehaviour
{
    public Selectable Selectable;
    public List<Collider> Colliders = new List<Collider>();

    public void Awake()
    {
        if (this.collider != null)
        {
            Colliders.Add(this.collider);
        }
    }

    public void ActivateSelectableArea()
    {
        foreach (Collider collider in Colliders)
        {
            collider.enabled = true;
        }
    }

    public void DeactivateSelectableArea()
    {
        foreach (Collider collider in Colliders)
        {
            collider.enabled = false;
        }
    }
}
