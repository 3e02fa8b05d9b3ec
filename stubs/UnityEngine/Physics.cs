// Stand-in for the engine's physics: colliders, rigidbodies (state only, nothing is simulated) and ray casts against box colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		/// <summary>The rigidbody on this object or its nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		/// <summary>The world-space box around the collider.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		/// <summary>Where a world ray first enters the collider, within maxDistance; a ray that starts inside does not hit.</summary>
		internal virtual bool Intersect(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			return false;
		}
	}

	public sealed class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size;
		[SerializeField] bool m_Fitted;

		/// <summary>
		/// As the engine does when the collider is added, the box takes the bounds of the object's mesh
		/// (a unit cube without one). The object model tells engine components nothing when they are
		/// added, so this happens on the first use of the box.
		/// </summary>
		void Fit()
		{
			if (m_Fitted) return;
			m_Fitted = true;
			MeshFilter filter = gameObject == null ? null : GetComponent<MeshFilter>();
			if (filter != null && filter.sharedMesh != null)
			{
				Bounds b = filter.sharedMesh.bounds;
				m_Center = b.center;
				m_Size = b.size;
			}
			else
			{
				m_Center = Vector3.zero;
				m_Size = Vector3.one;
			}
		}

		public Vector3 center
		{
			get { Fit(); return m_Center; }
			set { Fit(); m_Center = value; }
		}

		public Vector3 size
		{
			get { Fit(); return m_Size; }
			set { Fit(); m_Size = value; }
		}

		public override Bounds bounds
		{
			get { return WorldBox.Of(new Bounds(center, size), transform.localToWorldMatrix); }
		}

		/// <summary>Slab test in the box's local space (scale and rotation included), distance in world units.</summary>
		internal override bool Intersect(Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 o = toLocal.MultiplyPoint3x4(ray.origin);
			Vector3 d = toLocal.MultiplyVector(ray.direction);
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				float oi = o[i], di = d[i], lo = Math.Min(min[i], max[i]), hi = Math.Max(min[i], max[i]);
				if (Math.Abs(di) < 1e-12f)
				{
					if (oi < lo || oi > hi) return false;
					continue;
				}
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				float near = Math.Min(t1, t2), far = Math.Max(t1, t2);
				if (near > enter)
				{
					enter = near;
					axis = i;
					sign = di > 0f ? -1f : 1f;
				}
				exit = Math.Min(exit, far);
				if (enter > exit) return false;
			}
			if (axis < 0 || enter < 0f || enter > maxDistance) return false;

			Vector3 localNormal = Vector3.zero;
			localNormal[axis] = sign;
			hit.collider = this;
			hit.distance = enter;
			hit.point = ray.GetPoint(enter);
			hit.normal = toLocal.transpose.MultiplyVector(localNormal).normalized;
			return true;
		}
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;

		/// <summary>The body's position: the transform's, which it moves directly here.</summary>
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void MovePosition(Vector3 position) { this.position = position; }
		public void MoveRotation(Quaternion rot) { rotation = rot; }

		/// <summary>Stops the body: its velocities are cleared.</summary>
		public void Sleep()
		{
			velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
		}

		public void WakeUp() { }

		static Vector3 Change(Vector3 amount, ForceMode mode, float mass)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: return amount * (Time.fixedDeltaTime / m);
				case ForceMode.Acceleration: return amount * Time.fixedDeltaTime;
				case ForceMode.Impulse: return amount / m;
				default: return amount;
			}
		}

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			velocity += Change(force, mode, mass);
		}

		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }

		/// <summary>Changes the angular velocity (a unit inertia tensor scaled by mass).</summary>
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (isKinematic) return;
			angularVelocity += Change(torque, mode, mass);
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	/// <summary>Ray casts against the enabled box colliders (triggers too) of active scene objects.</summary>
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Ray r = new Ray(ray.origin, ray.direction);
			if (r.direction == Vector3.zero) return hits;
			foreach (Object o in Object.SceneObjects(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				RaycastHit hit;
				if (c.Intersect(r, maxDistance, out hit)) hits.Add(hit);
			}
			return hits;
		}

		static bool Nearest(Ray ray, float maxDistance, int layerMask, out RaycastHit hit)
		{
			List<RaycastHit> hits = Cast(ray, maxDistance, layerMask);
			hit = new RaycastHit();
			if (hits.Count == 0) return false;
			hit = hits.OrderBy(h => h.distance).First();
			return true;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Nearest(new Ray(origin, direction), distance, layerMask, out hit);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Nearest(new Ray(origin, direction), distance, layerMask, out hitInfo);
		}

		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Nearest(ray, distance, layerMask, out hit);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Nearest(ray, distance, layerMask, out hitInfo);
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray, distance, layerMask).ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(new Ray(origin, direction), distance, layerMask).ToArray();
		}
	}

	/// <summary>A set of layers; the names are the engine's built-in layers and the game's "Selection" layer (11).</summary>
	public struct LayerMask
	{
		static readonly string[] names = MakeNames();

		static string[] MakeNames()
		{
			string[] n = new string[32];
			n[0] = "Default";
			n[1] = "TransparentFX";
			n[2] = "Ignore Raycast";
			n[4] = "Water";
			n[5] = "UI";
			n[11] = "Selection";
			return n;
		}

		int mask;

		public int value { get { return mask; } set { mask = value; } }

		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { mask = intVal }; }

		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }

		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer >= 0) m |= 1 << layer;
			}
			return m;
		}
	}
}
