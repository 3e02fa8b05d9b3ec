// Stand-in for the engine's serializer as Instantiate uses it: each component is made anew, then its
// serialized fields are copied (lists, arrays and [Serializable] classes deeply); references into the
// copied hierarchy point at the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const int MaxDepth = 10;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component) source = ((Component)original).gameObject;
			if (source == null)
			{
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}

			bool template = EngineHost.BuildingTemplate;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(source, null, template, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
			{
				Component from = pair.Key as Component;
				if (from == null || from is Transform) continue;
				CopyFields(from, (Component)pair.Value, map);
			}
			root.name = source.name + "(Clone)";
			root.transform.localPosition = position ?? source.transform.position;
			root.transform.localRotation = rotation ?? source.transform.rotation;

			foreach (Object o in map.Values)
			{
				MonoBehaviour b = o as MonoBehaviour;
				if (b != null) Lifecycle.Register(b);
			}
			// Unity runs Awake and OnEnable on an instantiated object that is active; here that
			// wake is skipped while EngineHost.BuildingTemplate is set, and the copied behaviours
			// are only registered.
			if (!template && root.activeInHierarchy) Lifecycle.WakeTree(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, bool template, Dictionary<Object, Object> map)
		{
			Transform t = (Transform)Activator.CreateInstance(source.transform.GetType(), true);
			GameObject go = new GameObject(source.name, template, t);
			go.layer = source.layer;
			go.tag = source.tag;
			go.hideFlags = source.hideFlags;
			go.SetActiveRaw(source.activeSelf);
			t.CopyLocal(source.transform);
			if (parent != null)
			{
				t.parentRef = parent;
				parent.children.Add(t);
			}
			map[source] = go;
			map[source.transform] = t;
			foreach (Component c in source.components.ToArray())
			{
				if (c.destroyed || c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.AddCopiedComponent(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children.ToArray())
				if (!child.destroyed) CopyTree(child.gameObject, t, template, map);
			return go;
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		/// <summary>The fields the engine's serializer would keep for this type, bases included.</summary>
		static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] result;
			if (fieldCache.TryGetValue(type, out result)) return result;
			List<FieldInfo> fields = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly) continue;
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!engine && !SerializableType(f.FieldType)) continue;
					if (engine && typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					fields.Add(f);
				}
			}
			result = fields.ToArray();
			fieldCache[type] = result;
			return result;
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool SerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
				&& !t.IsArray && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
				&& t.GetCustomAttribute<SerializableAttribute>() != null;
		}

		static bool SerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && !IsList(t.GetElementType()) && SerializableType(t.GetElementType());
			if (IsList(t))
			{
				Type e = t.GetGenericArguments()[0];
				return !e.IsArray && !IsList(e) && SerializableType(e);
			}
			if (t.IsValueType) return !t.IsGenericType && (IsEngineType(t) || t.GetCustomAttribute<SerializableAttribute>() != null);
			return SerializableClass(t);
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (FieldInfo f in SerializedFields(to.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth + 1));
			Component c = to as Component;
			if (c != null) c.OnCopied((Component)from, o => Remap(o, map));
		}

		static Object Remap(Object o, Dictionary<Object, Object> map)
		{
			Object copy;
			if ((object)o != null && map.TryGetValue(o, out copy)) return copy;
			return o;
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (depth > MaxDepth) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (value == null)
			{
				if (type == typeof(string)) return "";
				return NewDefault(type, depth);
			}
			if (value is Object) return Remap((Object)value, map);
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return value;
			if (t.IsArray)
			{
				Array src = (Array)value;
				Type e = t.GetElementType();
				Array dst = Array.CreateInstance(e, src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(src.GetValue(i), e, map, depth + 1), i);
				return dst;
			}
			if (IsList(t))
			{
				Type e = t.GetGenericArguments()[0];
				IList dst = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) dst.Add(CopyValue(item, e, map, depth + 1));
				return dst;
			}
			if (t.IsValueType)
			{
				if (IsEngineType(t)) return value;
				object copy = Activator.CreateInstance(t);
				CopyFields(value, copy, map, depth);
				return copy;
			}
			// The copy takes the value's own runtime type, so a [Serializable] subclass held in a
			// base-typed field stays a subclass here, unlike Unity's default serializer, which
			// writes by the declared field type and gives back a base instance; a subclass without
			// [Serializable] falls through to the last line and is shared by reference.
			if (SerializableClass(t))
			{
				object copy = New(t);
				CopyFields(value, copy, map, depth);
				return copy;
			}
			return value;
		}

		static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		/// <summary>What the serializer leaves in a field that held nothing: empty lists and arrays, new [Serializable] objects.</summary>
		static object NewDefault(Type type, int depth)
		{
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (IsList(type)) return Activator.CreateInstance(type);
			if (SerializableClass(type))
			{
				object o = New(type);
				FillDefaults(o, depth + 1);
				return o;
			}
			return null;
		}

		static void FillDefaults(object target, int depth)
		{
			if (depth > MaxDepth) return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				if (IsEngineType(f.DeclaringType) || f.GetValue(target) != null) continue;
				object v = NewDefault(f.FieldType, depth);
				if (v != null) f.SetValue(target, v);
			}
		}

		/// <summary>A new component's serialized fields, as the serializer makes them: never a null list, array or [Serializable] object.</summary>
		internal static void FillSerializedDefaults(Component c) { FillDefaults(c, 0); }

		internal static void FillAssetDefaults(ScriptableObject o) { FillDefaults(o, 0); }
	}
}
