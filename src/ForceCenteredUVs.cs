/*
 * At Awake, sets every UV of this object's mesh to the texture centre (0.5, 0.5), so the whole
 * mesh samples a single texture point, and registers the mesh with InstanceDestroyer.
 */
using UnityEngine;


public class ForceCenteredUVs : MonoBehaviour
{
    void Awake()
    {
        MeshFilter mf = GetComponent<MeshFilter>();

        if (mf != null)
        {
            Mesh mesh = mf.mesh;

            if(mesh !=null)
            {
                Vector2[] uvs = mesh.uv;

                for (int i = 0; i < uvs.Length;++i)
                {
                    uvs[i] = new Vector2(0.5f, 0.5f);
                }

                mesh.uv = uvs;
                InstanceDestroyer.AddObjectToDestroy(gameObject, mesh);
            }
        }
    }
}
