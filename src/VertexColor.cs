using UnityEngine;

/// <summary>
/// Tints an object through its mesh's vertex colours, or through its renderer's material colour
/// when it has no mesh. Setting VertColor shows the new colour at once.
/// </summary>
public class VertexColor : MonoBehaviour
{
    [SerializeField]
    protected Color vertColor = Color.white;

    public Color VertColor
    {
        get
        {
            return this.vertColor;
        }
        set
        {
            this.vertColor = value;
            this.ApplyColor();
        }
    }

    protected void Awake()
    {
        // Shows the serialized colour from the start.
        this.ApplyColor();
    }

    /// <summary>
    /// Writes the colour into every vertex of this object's own copy of its mesh.
    /// </summary>
    public void ApplyColor()
    {
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        if (meshFilter != null && meshFilter.sharedMesh != null)
        {
            Mesh mesh = meshFilter.mesh;
            Color[] colors = new Color[mesh.vertices.Length];
            for (int i = 0; i < colors.Length; i++)
            {
                colors[i] = this.vertColor;
            }
            mesh.colors = colors;
        }
        else if (this.renderer != null && this.renderer.sharedMaterial != null)
        {
            this.renderer.material.color = this.vertColor;
        }
    }
}
