/*
 * Builds a hidden highlight object for a mesh and switches it on or off, with a pulse animation
 * per highlight type. In Awake, if this object has a MeshFilter, a "Highlight" prefab is loaded
 * from Resources, made a child, given a copy of this object's mesh and one material repeated in
 * every slot, and left inactive. On and Off route to the protected On(bool, type), which activates
 * the highlight, plays the matching animator state, sets the outline amount, and passes the same
 * call down to descendant Highlightables that have not opted out.
 */
using System;
using UnityEngine;


public class Highlightable : MonoBehaviour
{
    public enum HighlightType
    {
        Selection,
        Interaction,
    }

    [Range(0f, 0.01f)]
    public float OutlineAmount;

    [Tooltip("If true, this highlight will only activate directly: it will not be activated when a parent highlight is activated.")]
    public bool IgnoreAsChildHighlight;

    public Material MaterialOverride;

    public Vector3 HighlightScale = Vector3.zero;

    protected GameObject highlight;

    protected Animator highlightAnimator;

    protected static readonly string interactionAnimationState = "InteractionPulse";

    protected static readonly string selectionAnimationState = "SelectionPulse";

    void Awake()
    {
        // Objects without a MeshFilter never get a highlight object, so On and Off on them only
        // reach their child highlights.
        if (highlight == null && GetComponent<MeshFilter>() != null)
        {
            GameObject gObj = Resources.Load("Highlight") as GameObject;
            highlight = Instantiate(gObj) as GameObject;
            highlight.transform.parent = transform;
            highlight.tag = "Highlight";

            highlightAnimator = highlight.GetComponent<Animator>();

            // A zero HighlightScale means no explicit scale was set. The fallback then depends on
            // OutlineAmount: 0 gives the fixed (1.1, 0.56, 1.1), any other value gives (1, 1, 1).
            if (HighlightScale == Vector3.zero)
            {
                if (OutlineAmount == 0)
                {
                    highlight.transform.localScale = new Vector3(1.1f, 0.56f, 1.1f);
                }
                else
                {
                    highlight.transform.localScale = Vector3.one;
                }
            }
            else
            {
                highlight.transform.localScale = HighlightScale;
            }
            highlight.transform.localPosition = new Vector3(0, 0, 0);
            highlight.transform.localRotation = Quaternion.identity;

            MeshFilter meshFilter = highlight.AddComponent<MeshFilter>();
            // The highlight gets its own copy of the shared mesh rather than a reference to it.
            meshFilter.mesh = Instantiate(GetComponent<MeshFilter>().sharedMesh) as Mesh;

            // Both the mesh copy and, below, the material array are registered with
            // InstanceDestroyer together with the highlight object.
            InstanceDestroyer.AddObjectToDestroy(highlight.gameObject, meshFilter.mesh);

            // One slot per material on this object's renderer, and at least one, so each submesh
            // is drawn with the highlight material. For example, 3 shared materials give an array
            // of 3 identical entries.
            int materialCount = 1;
            if (renderer != null)
            {
                materialCount = Mathf.Max(renderer.sharedMaterials.Length, materialCount);
            }
            Material material = MaterialOverride;
            if (MaterialOverride == null)
            {
                material = highlight.renderer.sharedMaterial;
            }
            Material[] newMaterials = new Material[materialCount];
            for (int i = 0; i < materialCount; i++)
            {
                newMaterials[i] = material;
            }
            highlight.renderer.materials = newMaterials;

            InstanceDestroyer.AddObjectToDestroy(highlight.renderer.gameObject, highlight.renderer.materials);

            // The highlight stays hidden until On(type) is called.
            highlight.SetActive(false);
        }
    }

    public void Off()
    {
        // The type only matters when turning on, so Selection is simply a placeholder here.
        On(false, HighlightType.Selection);
    }

    public void On(HighlightType type)
    {
        On(true, type);
    }

    protected void On(bool on, HighlightType type)
    {
        if (highlight != null)
        {
            highlight.SetActive(on);
            if (on)
            {
                switch (type)
                {
                    case HighlightType.Selection:
                        highlightAnimator.Play(selectionAnimationState);
                        break;
                    case HighlightType.Interaction:
                    default:
                        highlightAnimator.Play(interactionAnimationState);
                        break;
                }
                // Applied on every activation, so a changed OutlineAmount takes effect the next
                // time the highlight is shown.
                highlight.renderer.sharedMaterial.SetFloat("_Outline", OutlineAmount);
            }
        }

        // GetComponentsInChildren also returns this component, hence the self check. It searches
        // all descendant levels, not just direct children.
        Highlightable[] childHighlights = GetComponentsInChildren<Highlightable>();
        foreach (Highlightable childHighlight in childHighlights)
        {
            if (childHighlight != this && !childHighlight.IgnoreAsChildHighlight)
            {
                childHighlight.On(on, type);
            }
        }
    }
}
