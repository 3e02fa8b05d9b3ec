// Stand-in for the engine's Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject gameObjectRef;

		public GameObject gameObject { get { return gameObjectRef; } }
		public Transform transform { get { return gameObjectRef == null ? null : gameObjectRef.transform; } }

		public override string name
		{
			get { return gameObjectRef == null ? base.name : gameObjectRef.name; }
			set { if (gameObjectRef == null) base.name = value; else gameObjectRef.name = value; }
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		/// <summary>
		/// This stub only compares the strings, unlike Unity, where CompareTag with a tag not
		/// defined in the project raises an error.
		/// </summary>
		public bool CompareTag(string t) { return gameObject.tag == t; }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string typeName) { return gameObject.GetComponent(typeName); }
		public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObject.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return gameObject.GetComponentInParent(type); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObject.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
		public void BroadcastMessage(string methodName) { gameObject.BroadcastMessage(methodName); }

		// Shortcuts of the engine's first versions.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		/// <summary>Called when the component was copied by Instantiate (engine components copy their own state).</summary>
		internal virtual void OnCopied(Component original, Func<Object, Object> remap) { }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				Lifecycle.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && gameObject != null && gameObject.activeInHierarchy; } }

		internal void SetEnabledRaw(bool value) { m_Enabled = value; }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;
		[NonSerialized] internal bool enabledCalled;
		[NonSerialized] internal Lifecycle.Messages messages;

		public bool useGUILayout { get; set; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine, null);
		}

		/// <summary>
		/// This overload makes no inactive-object check, unlike the IEnumerator overload above;
		/// Unity refuses to start a coroutine on an inactive object through either overload.
		/// </summary>
		public Coroutine StartCoroutine(string methodName)
		{
			var m = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			IEnumerator routine = m == null ? null : (IEnumerator)m.Invoke(this, null);
			if (routine == null) return null;
			return Coroutines.Start(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, routine); }
		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }
		public void StopAllCoroutines() { Coroutines.StopAll(this); }

		public void Invoke(string methodName, float time) { Coroutines.Invoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Coroutines.Invoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Coroutines.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Coroutines.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return Coroutines.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
