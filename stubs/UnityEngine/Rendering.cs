// Stand-in for the engine's rendering types (Renderer, Material, Shader, Graphics, GUI, Gizmos, RenderSettings): state holders, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material[] m_Materials = new Material[0];
		[SerializeField] bool m_CastShadows = true;
		[SerializeField] bool m_ReceiveShadows = true;
		[SerializeField] int m_SortingLayerID;
		[SerializeField] int m_SortingOrder;

		/// <summary>The per-renderer copies this renderer made (material/materials getters); a clone does not own them.</summary>
		[NonSerialized] readonly List<Material> instances = new List<Material>();

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool castShadows { get { return m_CastShadows; } set { m_CastShadows = value; } }
		public bool receiveShadows { get { return m_ReceiveShadows; } set { m_ReceiveShadows = value; } }
		public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }

		/// <summary>Visible to some camera: here, enabled on an active object (nothing is culled).</summary>
		public bool isVisible { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }

		Material[] Slots { get { return m_Materials ?? (m_Materials = new Material[0]); } }

		public Material sharedMaterial
		{
			get { return Slots.Length == 0 ? null : Slots[0]; }
			set
			{
				if (Slots.Length == 0) m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])Slots.Clone(); }
			set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		/// <summary>This renderer's own copy of its first material: made on the first read, the same instance after.</summary>
		public Material material
		{
			get { return Slots.Length == 0 ? null : Instance(0); }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				Material[] result = new Material[Slots.Length];
				for (int i = 0; i < result.Length; i++) result[i] = Instance(i);
				return result;
			}
			set { sharedMaterials = value; }
		}

		Material Instance(int slot)
		{
			Material shared = m_Materials[slot];
			if (Object.IsNull(shared) || instances.Contains(shared)) return shared;
			Material copy = (Material)shared.CloneAsset();
			copy.name = shared.name + " (Instance)";
			instances.RemoveAll(Object.IsNull);
			instances.Add(copy);
			m_Materials[slot] = copy;
			return copy;
		}

		/// <summary>World-space bounds: the mesh's (or the text's) local bounds through the transform.</summary>
		public Bounds bounds
		{
			get
			{
				Bounds local;
				if (!LocalBounds(out local)) return new Bounds(transform.position, Vector3.zero);
				return WorldBox.Of(local, transform.localToWorldMatrix);
			}
		}

		bool LocalBounds(out Bounds local)
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null && filter.sharedMesh != null)
			{
				local = filter.sharedMesh.bounds;
				return true;
			}
			TextMesh text = GetComponent<TextMesh>();
			if (text != null)
			{
				local = text.LocalBounds();
				return true;
			}
			local = new Bounds();
			return false;
		}
	}

	public class MeshRenderer : Renderer { }

	/// <summary>Box arithmetic shared by renderers and colliders.</summary>
	internal static class WorldBox
	{
		/// <summary>The axis-aligned box around a local box's eight corners taken through a matrix.</summary>
		internal static Bounds Of(Bounds local, Matrix4x4 m)
		{
			Vector3 min = local.min, max = local.max;
			Bounds result = new Bounds(m.MultiplyPoint3x4(min), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
				result.Encapsulate(m.MultiplyPoint3x4(corner));
			}
			return result;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();

		[NonSerialized] int queue;

		Shader(string name, int queue)
		{
			this.name = name;
			this.queue = queue;
		}

		/// <summary>One shader object per name. The queue follows the name: transparent shaders 3000, overlays 4000, others 2000.</summary>
		public static Shader Find(string name)
		{
			if (name == null) return null;
			Shader shader;
			if (byName.TryGetValue(name, out shader) && shader) return shader;
			// Any name gives a shader here, made on first request, with a queue taken from the
			// name; Unity's Shader.Find returns null for a name it has no shader for and reads the
			// queue from the shader's own tags.
			int q = 2000;
			if (name.IndexOf("Transparent", StringComparison.OrdinalIgnoreCase) >= 0) q = 3000;
			if (name.IndexOf("Overlay", StringComparison.OrdinalIgnoreCase) >= 0) q = 4000;
			shader = new Shader(name, q);
			byName[name] = shader;
			return shader;
		}

		public int renderQueue { get { return queue; } }
	}

	public class Material : Object
	{
		const string MainTex = "_MainTex";
		const string MainColor = "_Color";

		[NonSerialized] Shader shaderRef;
		[NonSerialized] int customQueue = -1;
		[NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
		[NonSerialized] Dictionary<string, Color> colors = new Dictionary<string, Color>();
		[NonSerialized] Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		[NonSerialized] Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		[NonSerialized] Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		[NonSerialized] Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Material(Shader shader)
		{
			shaderRef = shader;
		}

		public Material(Material source)
		{
			shaderRef = source.shaderRef;
			name = source.name;
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader { get { return shaderRef; } set { shaderRef = value; } }

		/// <summary>The material's own queue once set, else its shader's.</summary>
		public int renderQueue
		{
			get { return customQueue >= 0 ? customQueue : (shaderRef != null ? shaderRef.renderQueue : 2000); }
			set { customQueue = value; }
		}

		public Color color { get { return GetColor(MainColor); } set { SetColor(MainColor, value); } }
		public Texture mainTexture { get { return GetTexture(MainTex); } set { SetTexture(MainTex, value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset(MainTex); } set { SetTextureOffset(MainTex, value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale(MainTex); } set { SetTextureScale(MainTex, value); } }

		/// <summary>A property set on this material, or the main colour and texture that every shader here has.</summary>
		public bool HasProperty(string propertyName)
		{
			// This stub answers from the values set on the material, plus _Color and _MainTex for
			// any shader; Unity answers from the properties the shader declares, whether or not
			// they were set.
			return propertyName == MainColor || propertyName == MainTex || floats.ContainsKey(propertyName) || colors.ContainsKey(propertyName)
				|| vectors.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }

		public Color GetColor(string propertyName)
		{
			Color c;
			if (colors.TryGetValue(propertyName, out c)) return c;
			return propertyName == MainColor ? Color.white : new Color(0f, 0f, 0f, 0f);
		}

		public void SetVector(string propertyName, Vector4 value) { vectors[propertyName] = value; }
		public Vector4 GetVector(string propertyName) { Vector4 v; return vectors.TryGetValue(propertyName, out v) ? v : Vector4.zero; }

		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }

		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }

		/// <summary>Copies every property value (not the shader) from another material.</summary>
		public void CopyPropertiesFromMaterial(Material mat)
		{
			floats = new Dictionary<string, float>(mat.floats);
			colors = new Dictionary<string, Color>(mat.colors);
			vectors = new Dictionary<string, Vector4>(mat.vectors);
			textures = new Dictionary<string, Texture>(mat.textures);
			offsets = new Dictionary<string, Vector2>(mat.offsets);
			scales = new Dictionary<string, Vector2>(mat.scales);
			customQueue = mat.customQueue;
		}

		internal override Object CloneAsset()
		{
			Material copy = (Material)base.CloneAsset();
			copy.CopyPropertiesFromMaterial(this);
			return copy;
		}
	}

	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

	/// <summary>Immediate drawing: nothing is drawn here.</summary>
	public static class Graphics
	{
		/// <summary>
		/// dest keeps its contents in this stub; Unity's Blit renders source, through mat if one is
		/// given, into dest.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
		public static void DrawTexture(Rect screenRect, Texture texture) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
	}

	public class GUI
	{
		/// <summary>
		/// Nothing is drawn in this stub; in Unity these calls draw the texture into the rectangle
		/// while OnGUI runs.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }
	}

	/// <summary>Editor gizmos: the colour is kept, nothing is drawn.</summary>
	public class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public class StaticBatchingUtility
	{
		/// <summary>
		/// Nothing is combined in this stub; Unity merges the static meshes under the root into
		/// static batches.
		/// </summary>
		public static void Combine(GameObject staticBatchRoot) { }
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
	}

	/// <summary>The scene's render settings; put back to their defaults by EngineHost.Reset.</summary>
	public sealed class RenderSettings : Object
	{
		static RenderSettings()
		{
			EngineHost.ResetPhase += Defaults;
			Defaults();
		}

		static void Defaults()
		{
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			fog = false;
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		}

		RenderSettings() { }

		public static Color ambientLight { get; set; }
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
	}
}
