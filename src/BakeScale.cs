/*
 * Bakes the transform's local scale into the mesh on Awake by multiplying each vertex by it, then
 * resets the scale to one; the edited mesh is destroyed along with the component.
 */
using UnityEngine;


public class BakeScale : MonoBehaviour
{
    protected MeshFilter meshFilter;
    protected Mesh meshToDestroy;


    void Awake()
    {
        meshFilter = GetComponent<MeshFilter>();

        // NOTE: Accessing the mesh generates a copy; it is stored and destroyed later.
        Mesh newMesh = meshFilter.mesh;

        Vector3[] oldVerts = newMesh.vertices;
        Vector3[] newVerts = new Vector3[oldVerts.Length];
        Vector3 scale = transform.localScale;

        for (int i = 0; i < newVerts.Length; i++)
        {
            Vector3 vert = oldVerts[i];
            // Each axis is multiplied separately, so vertex (1, 2, 0) with scale (2, 0.5, 3)
            // becomes (2, 1, 0).
            newVerts[i] = new Vector3(vert.x * scale.x, vert.y * scale.y, vert.z * scale.z);
        }

        newMesh.vertices = newVerts;
        transform.localScale = Vector3.one;

        meshToDestroy = newMesh;
    }

    protected void OnDestroy()
    {
        Destroy(meshToDestroy);
    }
}
