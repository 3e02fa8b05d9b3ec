// Stand-in for the engine's Mesh and MeshFilter: vertex data and bounds held in memory, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		[NonSerialized] Vector3[] verts = new Vector3[0];
		[NonSerialized] Vector3[] norms = new Vector3[0];
		[NonSerialized] Vector2[] uvs = new Vector2[0];
		[NonSerialized] Vector2[] uvs2 = new Vector2[0];
		[NonSerialized] Color[] cols = new Color[0];
		[NonSerialized] List<int[]> subMeshes = new List<int[]> { new int[0] };
		[NonSerialized] Bounds box;

		public Mesh() { }

		static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

		/// <summary>Assigning vertices (or triangles) recalculates the bounds.</summary>
		public Vector3[] vertices
		{
			get { return Copy(verts); }
			set
			{
				verts = Copy(value);
				RecalculateBounds();
			}
		}

		public Vector3[] normals { get { return Copy(norms); } set { norms = Copy(value); } }
		public Vector2[] uv { get { return Copy(uvs); } set { uvs = Copy(value); } }
		public Vector2[] uv2 { get { return Copy(uvs2); } set { uvs2 = Copy(value); } }
		public Color[] colors { get { return Copy(cols); } set { cols = Copy(value); } }

		public Color32[] colors32
		{
			get { return Array.ConvertAll(cols, c => (Color32)c); }
			set { cols = value == null ? new Color[0] : Array.ConvertAll(value, c => (Color)c); }
		}

		/// <summary>All sub-meshes' triangles in one list; assigning it makes a single sub-mesh (and recalculates the bounds).</summary>
		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				foreach (int[] t in subMeshes) all.AddRange(t);
				return all.ToArray();
			}
			set
			{
				subMeshes = new List<int[]> { Copy(value) };
				RecalculateBounds();
			}
		}

		public int subMeshCount
		{
			get { return subMeshes.Count; }
			set
			{
				int n = Math.Max(1, value);
				while (subMeshes.Count > n) subMeshes.RemoveAt(subMeshes.Count - 1);
				while (subMeshes.Count < n) subMeshes.Add(new int[0]);
			}
		}

		public int[] GetTriangles(int submesh)
		{
			if (submesh < 0 || submesh >= subMeshes.Count) throw new IndexOutOfRangeException("Failed getting triangles. Submesh index is out of bounds.");
			return Copy(subMeshes[submesh]);
		}

		/// <summary>
		/// Unlike Unity, whose SetTriangles recalculates the mesh bounds by default, this stub
		/// leaves the bounds unchanged; call RecalculateBounds afterwards if the box must match the
		/// new triangles.
		/// </summary>
		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh < 0 || submesh >= subMeshes.Count) throw new IndexOutOfRangeException("Failed setting triangles. Submesh index is out of bounds.");
			subMeshes[submesh] = Copy(triangles);
		}

		public Bounds bounds { get { return box; } set { box = value; } }

		public void RecalculateBounds()
		{
			if (verts.Length == 0)
			{
				box = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Bounds b = new Bounds(verts[0], Vector3.zero);
			for (int i = 1; i < verts.Length; i++) b.Encapsulate(verts[i]);
			box = b;
		}

		/// <summary>Each vertex gets the normalised sum of the face normals of its triangles.</summary>
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[verts.Length];
			foreach (int[] tris in subMeshes)
			{
				for (int i = 0; i + 2 < tris.Length; i += 3)
				{
					int a = tris[i], b = tris[i + 1], c = tris[i + 2];
					if (a >= verts.Length || b >= verts.Length || c >= verts.Length) continue;
					Vector3 face = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
					n[a] += face;
					n[b] += face;
					n[c] += face;
				}
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			norms = n;
		}

		public void Clear()
		{
			verts = new Vector3[0];
			norms = new Vector3[0];
			uvs = new Vector2[0];
			uvs2 = new Vector2[0];
			cols = new Color[0];
			subMeshes = new List<int[]> { new int[0] };
			box = new Bounds();
		}

		internal override Object CloneAsset()
		{
			Mesh copy = (Mesh)base.CloneAsset();
			copy.verts = Copy(verts);
			copy.norms = Copy(norms);
			copy.uvs = Copy(uvs);
			copy.uvs2 = Copy(uvs2);
			copy.cols = Copy(cols);
			copy.subMeshes = subMeshes.ConvertAll(Copy);
			return copy;
		}
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;

		/// <summary>The copy this filter made (mesh getter); a clone of the object does not own it.</summary>
		[NonSerialized] Mesh instance;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

		/// <summary>This object's own copy of its mesh: made on the first read, the same instance after.</summary>
		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null)
				{
					instance = m_Mesh = new Mesh();
				}
				else if (!ReferenceEquals(m_Mesh, instance))
				{
					Mesh copy = (Mesh)m_Mesh.CloneAsset();
					copy.name = m_Mesh.name + " Instance";
					instance = m_Mesh = copy;
				}
				return m_Mesh;
			}
			set { m_Mesh = value; }
		}
	}
}
