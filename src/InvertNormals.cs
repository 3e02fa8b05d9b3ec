using UnityEngine;

public class InvertNormals : MonoBehaviour {

	/// <summary>
	/// Turns the mesh inside out by inverting its normals and triangle winding order.
	/// </summary>
	void Awake() {
		// Without a MeshFilter the component does nothing.
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if ( meshFilter != null ) {
			// Reading .mesh gives this object its own mesh instance, so the shared asset is not
			// changed. That instance is handed to InstanceDestroyer below.
			Mesh m = meshFilter.mesh;

			Vector3[] normals = m.normals;
			for (int i = 0; i < normals.Length; ++i) {
				normals[i] = -normals[i]; // invert normals
			}
			m.normals = normals;

			for ( int subMeshIndex = 0; subMeshIndex < m.subMeshCount; ++subMeshIndex) {
				int[] triangles = m.GetTriangles(subMeshIndex);
				// Flipping the normals alone would leave the triangle winding, and so culling,
				// unchanged.
				for( int i = 0; i < triangles.Length; i += 3) {
					// swap the first two vertices of each triangle
					int tmp = triangles[i];
					triangles[i] = triangles[i + 1];
					triangles[i + 1] = tmp;
				}
				
				m.SetTriangles(triangles, subMeshIndex);
			}

			InstanceDestroyer.AddObjectToDestroy(gameObject, m);
		}
	}
}
