// Stand-in for the engine's Camera: its settings, and the projection math that turns screen points into rays and back; nothing is rendered.
using System;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2 }

	public sealed class Camera : Behaviour
	{
		[SerializeField] float m_FieldOfView = 60f;
		[SerializeField] float m_NearClipPlane = 0.3f;
		[SerializeField] float m_FarClipPlane = 1000f;
		[SerializeField] float m_Aspect = -1f;
		[SerializeField] bool m_HasProjection;
		[SerializeField] Matrix4x4 m_Projection;

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public float depth { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(49f / 255f, 77f / 255f, 121f / 255f, 5f / 255f);
		public int cullingMask { get; set; } = -1;
		public RenderTexture targetTexture { get; set; }
		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
		public bool useOcclusionCulling { get; set; } = true;
		public bool hdr { get; set; }

		/// <summary>The first enabled camera on an active object tagged "MainCamera", else the first enabled camera.</summary>
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Object o in SceneObjects(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (!c.enabled) continue;
					if (c.gameObject.CompareTag("MainCamera")) return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		/// <summary>The enabled cameras on active objects.</summary>
		public static Camera[] allCameras
		{
			get { return SceneObjects(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToArray(); }
		}

		/// <summary>The pixel rectangle the camera draws to: its rect on the screen or on its target texture.</summary>
		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				Rect r = rect;
				float x0 = Mathf.Clamp01(r.xMin), y0 = Mathf.Clamp01(r.yMin);
				float x1 = Mathf.Clamp01(r.xMax), y1 = Mathf.Clamp01(r.yMax);
				return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
			}
		}

		/// <summary>Width over height of the pixel rectangle unless set.</summary>
		public float aspect
		{
			get
			{
				if (m_Aspect > 0f) return m_Aspect;
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			set { m_Aspect = value; }
		}

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_HasProjection) return m_Projection;
				if (orthographic)
				{
					float h = orthographicSize, w = h * aspect;
					return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
				}
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
			set
			{
				m_Projection = value;
				m_HasProjection = true;
			}
		}

		/// <summary>World to camera space: the camera looks down -Z there (the transform's forward is +Z).</summary>
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 camera = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
				return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * camera.inverse;
			}
		}

		public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

		/// <summary>Draws the camera's view: nothing is drawn here.</summary>
		public void Render() { }

		Vector2 ScreenToNdc(Vector3 p)
		{
			Rect r = pixelRect;
			float w = r.width > 0f ? r.width : 1f, h = r.height > 0f ? r.height : 1f;
			return new Vector2((p.x - r.x) / w * 2f - 1f, (p.y - r.y) / h * 2f - 1f);
		}

		Vector3 NdcToScreen(Vector3 ndc, float z)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + (ndc.x + 1f) * 0.5f * r.width, r.y + (ndc.y + 1f) * 0.5f * r.height, z);
		}

		/// <summary>The points on the near and far planes, in camera space, under a normalised device point.</summary>
		void Unproject(Vector2 ndc, out Vector3 near, out Vector3 far)
		{
			Matrix4x4 inv = projectionMatrix.inverse;
			near = inv.MultiplyPoint(new Vector3(ndc.x, ndc.y, -1f));
			far = inv.MultiplyPoint(new Vector3(ndc.x, ndc.y, 1f));
		}

		Ray NdcToRay(Vector2 ndc)
		{
			Vector3 near, far;
			Unproject(ndc, out near, out far);
			Matrix4x4 toWorld = cameraToWorldMatrix;
			Vector3 a = toWorld.MultiplyPoint3x4(near), b = toWorld.MultiplyPoint3x4(far);
			return new Ray(a, b - a);
		}

		/// <summary>The ray from the near plane through a screen point (pixels, origin bottom left).</summary>
		public Ray ScreenPointToRay(Vector3 position) { return NdcToRay(ScreenToNdc(position)); }

		/// <summary>The ray from the near plane through a viewport point (0..1 over the camera's rect).</summary>
		public Ray ViewportPointToRay(Vector3 position) { return NdcToRay(new Vector2(position.x * 2f - 1f, position.y * 2f - 1f)); }

		/// <summary>Screen pixels of a world point; z is its depth in world units along the camera's forward.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector3 ndc = projectionMatrix.MultiplyPoint(view);
			return NdcToScreen(ndc, -view.z);
		}

		/// <summary>The world point under a screen point at depth z (world units along the camera's forward).</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 near, far;
			Unproject(ScreenToNdc(position), out near, out far);
			float dn = -near.z, df = -far.z;
			float t = Mathf.Approximately(df, dn) ? 0f : (position.z - dn) / (df - dn);
			Vector3 view = near + (far - near) * t;
			return cameraToWorldMatrix.MultiplyPoint3x4(view);
		}
	}
}
