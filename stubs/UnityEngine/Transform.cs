// Stand-in for the engine's Transform: the hierarchy and local/world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentRef;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		[NonSerialized] Vector3 localPos = Vector3.zero;
		[NonSerialized] Quaternion localRot = Quaternion.identity;
		[NonSerialized] Vector3 localScl = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 localEulerAngles
		{
			get { return localRot.eulerAngles; }
			set { localRot = Quaternion.Euler(value); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(localPos, localRot, localScl);
				return parentRef == null ? m : parentRef.localToWorldMatrix * m;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position
		{
			get { return parentRef == null ? localPos : parentRef.localToWorldMatrix.MultiplyPoint3x4(localPos); }
			set { localPos = parentRef == null ? value : parentRef.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}

		public Quaternion rotation
		{
			get { return parentRef == null ? localRot : parentRef.rotation * localRot; }
			set { localRot = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			// Multiplies scales axis by axis here, ignoring rotations between levels, which Unity
			// folds in by deriving lossyScale from the world matrix.
			get { return parentRef == null ? localScl : Vector3.Scale(parentRef.lossyScale, localScl); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		public Transform parent
		{
			get { return parentRef; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (newParent == parentRef) return;
			for (Transform t = newParent; t != null; t = t.parentRef)
				if (t == this) throw new InvalidOperationException("A transform cannot be its own ancestor.");
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			GameObject go = gameObject;
			bool wasActive = go.activeInHierarchy;
			if (wasActive && newParent != null && !newParent.gameObject.activeInHierarchy) Lifecycle.Deactivate(go);
			if (parentRef != null) parentRef.children.Remove(this);
			parentRef = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
				if (newParent.gameObject.isTemplate) MarkTemplate(go);
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (!wasActive && go.activeInHierarchy) Lifecycle.Activate(go);
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		static void MarkTemplate(GameObject go)
		{
			go.isTemplate = true;
			foreach (Transform c in go.transform.children) MarkTemplate(c.gameObject);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentRef != null) t = t.parentRef;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		/// <summary>
		/// A root transform gives 0 here, whereas Unity gives its place among the scene's root
		/// objects.
		/// </summary>
		public int GetSiblingIndex() { return parentRef == null ? 0 : parentRef.children.IndexOf(this); }

		/// <summary>
		/// Root transforms are left where they are here and in SetAsFirstSibling, unlike Unity,
		/// which reorders them among the scene's roots.
		/// </summary>
		public void SetAsLastSibling()
		{
			if (parentRef == null) return;
			parentRef.children.Remove(this);
			parentRef.children.Add(this);
		}

		public void SetAsFirstSibling()
		{
			if (parentRef == null) return;
			parentRef.children.Remove(this);
			parentRef.children.Insert(0, this);
		}

		public void DetachChildren()
		{
			foreach (Transform c in children.ToArray()) c.parent = null;
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.parentRef)
				if (t == p) return true;
			return false;
		}

		/// <summary>Finds a child by name, or by a path such as "a/b".</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (!c.destroyed && c.gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 TransformVector(Vector3 v) { return localToWorldMatrix.MultiplyVector(v); }
		public Vector3 InverseTransformVector(Vector3 v) { return worldToLocalMatrix.MultiplyVector(v); }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}

		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }

		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, relativeTo == Space.Self ? TransformDirection(axis) : axis);
			rotation = q * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
		}

		internal void CopyLocal(Transform other)
		{
			localPos = other.localPos;
			localRot = other.localRot;
			localScl = other.localScl;
		}
	}
}
