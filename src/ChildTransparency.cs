/*
 * Sets one alpha value on every TextMeshPro and VertexColor beneath this object, inactive ones
 * included, so a group of graphics fades as a unit. Awake caches both child lists once. The
 * Transparency setter relies on those lists: it clamps the value to 0..1 and writes the alpha to
 * each child, and it also calls ApplyColor on VertexColor children.
 */
using UnityEngine;

public class ChildTransparency : MonoBehaviour
{
    protected TMPro.TextMeshPro[] textChildren;
    protected VertexColor[] vertexColourChildren;

    protected void Awake()
    {
        this.textChildren = GetComponentsInChildren<TMPro.TextMeshPro> (true);
        this.vertexColourChildren = GetComponentsInChildren<VertexColor> (true);
    }

    /// <summary>
    /// Starts at -1, outside the clamped range, so a first assignment of any value from 0 to 1
    /// differs from it and is applied.
    /// </summary>
    private float transparency = -1f;
    public float Transparency
    {
        get
        {
            return this.transparency;
        }
        set
        {
            // Compares the raw value with the stored clamped one, so setting 1.3 twice reapplies
            // alpha 1 both times, because 1.3 never equals the stored 1.
            if(value != this.transparency)
            {
                this.transparency = Mathf.Clamp(value, 0f, 1f);

                for (int i = 0; i < this.textChildren.Length; i++)
                {
                    TMPro.TextMeshPro text = this.textChildren [i];
                    Color col = text.color;
                    col.a = this.transparency;
                    text.color = col;
                }

                for (int i = 0; i < this.vertexColourChildren.Length; i++)
                {
                    VertexColor vertColor = this.vertexColourChildren [i];
                    Color col = vertColor.VertColor;
                    col.a = Mathf.Clamp(transparency, 0f, 1f);
                    vertColor.VertColor = col;
                    vertColor.ApplyColor ();
                }
            }
        }
    }
}
