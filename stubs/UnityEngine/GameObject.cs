// Stand-in for the engine's GameObject: components, activation and its messages, tags and layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();

		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool isTemplate;
		[NonSerialized] internal bool dontDestroyOnLoad;
		[NonSerialized] bool selfActive = true;
		[NonSerialized] Transform xform;

		/// <summary>
		/// Any int is kept as the layer here; Unity accepts only layers 0 to 31 and reports an
		/// error for others.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string can be set as the tag in this stub; Unity reports an error when the tag is
		/// not defined in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			isTemplate = EngineHost.BuildingTemplate;
			all.Add(this);
			xform = new Transform();
			Attach(xform);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		/// <summary>A raw object for Instantiate: no messages until the copy is complete.</summary>
		internal GameObject(string name, bool template, Transform copyTransform)
		{
			this.name = name;
			isTemplate = template;
			all.Add(this);
			xform = copyTransform;
			Attach(xform);
		}

		void Attach(Component c)
		{
			c.gameObjectRef = this;
			components.Add(c);
		}

		public Transform transform { get { return xform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return selfActive; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isTemplate) return false;
				for (Transform t = xform; t != null; t = t.parent)
					if (!t.gameObject.selfActive) return false;
				return true;
			}
		}

		/// <summary>Active in its own hierarchy, whether or not it is in a scene (templates).</summary>
		internal bool ActiveInTree
		{
			get
			{
				for (Transform t = xform; t != null; t = t.parent)
					if (!t.gameObject.selfActive) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			bool wasActive = activeInHierarchy;
			if (!value && wasActive) Lifecycle.Deactivate(this);
			selfActive = value;
			if (value && activeInHierarchy) Lifecycle.Activate(this);
		}

		internal void SetActiveRaw(bool value) { selfActive = value; }

		/// <summary>
		/// A plain string comparison: a tag that is not defined just gives false here, whereas
		/// Unity reports an error for it.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in required.types)
					if (GetComponent(t) == null) AddComponent(t);
			Component c = (Component)Activator.CreateInstance(type, true);
			Cloner.FillSerializedDefaults(c);
			Attach(c);
			Lifecycle.Added(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal void AddCopiedComponent(Component c) { Attach(c); }

		internal void RemoveComponent(Component c) { components.RemoveAll(x => ReferenceEquals(x, c)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(string typeName)
		{
			foreach (Component c in components)
				if (!c.destroyed && c.GetType().Name == typeName) return c;
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			return (Component[])TypedArray(type, components.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
		}

		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

		internal IEnumerable<Component> InChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !ActiveInTree) yield break;
			foreach (Component c in components.ToArray())
				if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			foreach (Transform child in xform.children.ToArray())
			{
				if (child.destroyed) continue;
				foreach (Component c in child.gameObject.InChildren(type, includeInactive)) yield return c;
			}
		}

		public Component GetComponentInChildren(Type type)
		{
			return InChildren(type, false).FirstOrDefault();
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)InChildren(typeof(T), includeInactive).FirstOrDefault(); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return (Component[])TypedArray(type, InChildren(type, includeInactive));
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return InChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		internal IEnumerable<Component> InParent(Type type, bool includeInactive)
		{
			for (Transform t = xform; t != null; t = t.parent)
			{
				if (!includeInactive && !t.gameObject.ActiveInTree) continue;
				foreach (Component c in t.gameObject.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		public Component GetComponentInParent(Type type) { return InParent(type, false).FirstOrDefault(); }

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return InParent(typeof(T), includeInactive).Cast<T>().ToArray(); }

		/// <summary>Finds an active scene object by name, or by a hierarchy path such as "a/b".</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in all.ToArray())
			{
				if (go.destroyed || go.isTemplate || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.parent;
					match = t != null && t.gameObject.name == parts[i];
				}
				if (match && (!name.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			// The tag is only compared as a string: a tag that is not defined gives null here,
			// unlike Unity, which reports an error.
			return all.FirstOrDefault(go => !go.destroyed && !go.isTemplate && go.activeInHierarchy && go.tag == tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return all.Where(go => !go.destroyed && !go.isTemplate && go.activeInHierarchy && go.tag == tag).ToArray();
		}

		/// <summary>
		/// When no behaviour has the method, nothing happens here; Unity's SendMessage by default
		/// logs an error that the message had no receiver.
		/// </summary>
		public void SendMessage(string methodName) { Lifecycle.Send(this, methodName, null); }

		public void SendMessage(string methodName, object value) { Lifecycle.Send(this, methodName, value); }

		/// <summary>
		/// A message with no receiver anywhere in the tree is silently dropped here, while Unity's
		/// BroadcastMessage by default logs an error.
		/// </summary>
		public void BroadcastMessage(string methodName)
		{
			foreach (Transform t in xform.children.ToArray()) t.gameObject.BroadcastMessage(methodName);
			Lifecycle.Send(this, methodName, null);
		}

		// Shortcuts of the engine's first versions.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
	}
}
