// Stand-in for the engine's object model (UnityEngine.Object): names, destroyed objects that compare
// equal to null, instantiation, destruction and lookup of live objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }

	public class Object
	{
		static int nextInstanceId = 1;
		internal static readonly HashSet<Object> live = new HashSet<Object>(ReferenceEqualityComparer.Instance);

		[NonSerialized] internal bool destroyed;
		[NonSerialized] int instanceId;
		[NonSerialized] string objectName = "";

		public HideFlags hideFlags { get; set; }

		public Object()
		{
			instanceId = nextInstanceId++;
			live.Add(this);
		}

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID() { return instanceId; }

		internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (ReferenceEquals(o, null) && other != null) return false;
			return this == o;
		}

		/// <summary>
		/// Instance IDs here count up from 1 for every object made or cloned, assets included,
		/// while Unity gives objects created at runtime negative IDs.
		/// </summary>
		public override int GetHashCode() { return instanceId; }

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>A copy of an asset (material, mesh...). Scene objects are copied by Instantiate.</summary>
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceId = nextInstanceId++;
			live.Add(copy);
			return copy;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Instantiate(original, null, null);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			EngineHost.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			EngineHost.DestroyNow(obj);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			// allowDestroyingAssets is ignored in this stub, so any object is destroyed; Unity
			// refuses to destroy an asset unless that argument is true.
			DestroyImmediate(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		internal static IEnumerable<Object> SceneObjects(Type type)
		{
			foreach (GameObject go in GameObject.all.ToArray())
			{
				if (go.destroyed || go.isTemplate || !go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) yield return go;
				foreach (Component c in go.components.ToArray())
				{
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
				}
			}
		}

		internal static Array TypedArray(Type type, IEnumerable<Object> items)
		{
			List<Object> list = items.ToList();
			Array array = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) array.SetValue(list[i], i);
			return array;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return (Object[])TypedArray(type, SceneObjects(type));
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return SceneObjects(typeof(T)).Cast<T>().ToArray();
		}

		public static Object FindObjectOfType(Type type)
		{
			return SceneObjects(type).FirstOrDefault();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)SceneObjects(typeof(T)).FirstOrDefault();
		}
	}
}
