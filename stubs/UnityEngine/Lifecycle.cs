// Stand-in for the engine's message dispatch: Awake, OnEnable, Start, FixedUpdate, Update,
// LateUpdate, OnDisable and OnDestroy, found by name on the class and its bases (methods only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		internal sealed class Messages
		{
			public MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy;
		}

		static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

		internal static MethodInfo FindMessage(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == 0 && !m.IsAbstract) return m;
			}
			return null;
		}

		static Messages For(Type type)
		{
			Messages m;
			if (!cache.TryGetValue(type, out m))
			{
				m = new Messages
				{
					Awake = FindMessage(type, "Awake"),
					OnEnable = FindMessage(type, "OnEnable"),
					Start = FindMessage(type, "Start"),
					FixedUpdate = FindMessage(type, "FixedUpdate"),
					Update = FindMessage(type, "Update"),
					LateUpdate = FindMessage(type, "LateUpdate"),
					OnDisable = FindMessage(type, "OnDisable"),
					OnDestroy = FindMessage(type, "OnDestroy"),
				};
				cache[type] = m;
			}
			return m;
		}

		/// <summary>Calls a message; exceptions are logged, as the engine does, and do not stop the caller.</summary>
		internal static void Call(MonoBehaviour b, MethodInfo m)
		{
			if (m == null) return;
			try
			{
				object result = m.Invoke(b, null);
				IEnumerator routine = result as IEnumerator;
				if (routine != null && b.gameObject != null && b.gameObject.activeInHierarchy) Coroutines.Start(b, routine, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}

		internal static void Send(GameObject go, string methodName, object value)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed) continue;
				foreach (MethodInfo m in b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != methodName) continue;
					int n = m.GetParameters().Length;
					if (n == 0 || (n == 1 && value != null))
					{
						try { m.Invoke(b, n == 0 ? null : new[] { value }); }
						catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
						break;
					}
				}
			}
		}

		/// <summary>A message, with one argument or none, to every behaviour of an active scene object (OnLevelWasLoaded, OnApplicationQuit).</summary>
		internal static void Broadcast(string methodName, object value)
		{
			Type[] signature = value == null ? Type.EmptyTypes : new[] { value.GetType() };
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.destroyed || !b.awoken || !b.gameObject.activeInHierarchy) continue;
				MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, signature, null);
				if (m == null) continue;
				try { m.Invoke(b, value == null ? null : new[] { value }); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			}
		}

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToArray())
				foreach (GameObject g in Tree(child.gameObject)) yield return g;
		}

		/// <summary>A component was added to an object: it wakes at once if the object is active in a scene.</summary>
		internal static void Added(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			b.messages = For(b.GetType());
			if (c.gameObject.isTemplate) return;
			behaviours.Add(b);
			if (c.gameObject.activeInHierarchy) Wake(b);
		}

		/// <summary>A copied component joins the scene; it wakes with the rest of the copy (see WakeTree).</summary>
		internal static void Register(MonoBehaviour b)
		{
			b.messages = For(b.GetType());
			if (!b.gameObject.isTemplate) behaviours.Add(b);
		}

		static void Wake(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, b.messages.Awake);
			}
			if (!b.destroyed && b.enabled && !b.enabledCalled && b.gameObject.activeInHierarchy)
			{
				b.enabledCalled = true;
				Call(b, b.messages.OnEnable);
			}
		}

		/// <summary>Awake and OnEnable for every behaviour of a hierarchy that has become active.</summary>
		internal static void WakeTree(GameObject root)
		{
			foreach (GameObject go in Tree(root).ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && !b.destroyed && go.activeInHierarchy) Wake(b);
					Animator animator = c as Animator;
					if (animator != null) animator.EnterDefaultState();
				}
			}
		}

		internal static void Activate(GameObject go) { WakeTree(go); }

		internal static void Deactivate(GameObject root)
		{
			foreach (GameObject go in Tree(root).ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || b.destroyed) continue;
					Coroutines.StopAll(b);
					if (b.enabledCalled)
					{
						b.enabledCalled = false;
						Call(b, b.messages.OnDisable);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			MonoBehaviour b = behaviour as MonoBehaviour;
			if (b == null || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
			if (b.enabled)
				Wake(b);
			else if (b.enabledCalled)
			{
				b.enabledCalled = false;
				Call(b, b.messages.OnDisable);
			}
		}

		/// <summary>Destroys an object now: its behaviours get OnDisable and OnDestroy (if they woke).</summary>
		internal static void Destroy(Object obj)
		{
			if (Object.IsNull(obj)) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.destroyed = true;
				// Destroyed objects compare equal to null (and to each other): remove by reference.
				if (go.transform.parentRef != null) go.transform.parentRef.children.RemoveAll(t => ReferenceEquals(t, go.transform));
				GameObject.all.RemoveAll(g => ReferenceEquals(g, go));
				Object.live.Remove(go);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				// Destroying a Transform destroys its whole GameObject here; Unity refuses to
				// destroy a Transform component and logs an error instead.
				if (comp is Transform) { Destroy(comp.gameObject); return; }
				DestroyComponent(comp);
				comp.gameObject.RemoveComponent(comp);
				return;
			}
			obj.destroyed = true;
			Object.live.Remove(obj);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				Coroutines.StopAll(b);
				Coroutines.CancelInvoke(b, null);
				if (b.enabledCalled)
				{
					b.enabledCalled = false;
					Call(b, b.messages.OnDisable);
				}
				if (b.awoken) Call(b, b.messages.OnDestroy);
			}
			c.destroyed = true;
			Object.live.Remove(c);
		}

		static bool Runs(MonoBehaviour b)
		{
			return !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy;
		}

		internal static void RunStarts()
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (b.started || !Runs(b)) continue;
				b.started = true;
				Call(b, b.messages.Start);
			}
		}

		internal static void Run(Func<Messages, MethodInfo> message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.started || !Runs(b)) continue;
				Call(b, message(b.messages));
			}
		}

		internal static void Compact()
		{
			behaviours.RemoveAll(b => b.destroyed);
		}
	}
}
