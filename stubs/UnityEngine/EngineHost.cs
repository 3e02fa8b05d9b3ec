// The engine stand-in's own hooks, which are not engine API: the scene table, the resource table,
// one frame (Step), the input feed and Reset. Only the scene code, the start and the tests call them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<Object>> resources = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> builtResources = new Dictionary<string, Object>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static int templateDepth;

		/// <summary>Frame phases of the other stand-ins (input devices, tweens, audio), in the stand-in assembly.</summary>
		internal static event Action InputPhase;
		internal static event Action TweenPhase;
		internal static event Action ResetPhase;

		/// <summary>True once the game called Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		internal static bool BuildingTemplate { get { return templateDepth > 0; } }
		internal static bool InEndOfFrame { get; private set; }

		/// <summary>Puts a scene into the scene table: Application.LoadLevel(name) runs build.</summary>
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static bool HasScene(string name) { return scenes.ContainsKey(name); }

		internal static int SceneIndex(string name) { return scenes.Keys.ToList().IndexOf(name); }

		/// <summary>Puts a prefab (or other asset) into the resource table under its Resources path.</summary>
		public static void RegisterResource(string path, Func<Object> build)
		{
			resources[path] = build;
			builtResources.Remove(path);
		}

		/// <summary>Builds a prefab: objects made inside build are templates, in no scene, and get no messages.</summary>
		public static T Prefab<T>(Func<T> build) where T : Object
		{
			templateDepth++;
			try { return build(); }
			finally { templateDepth--; }
		}

		internal static Object LoadResource(string path)
		{
			Object built;
			if (builtResources.TryGetValue(path, out built) && built) return built;
			Func<Object> build;
			if (!resources.TryGetValue(path, out build)) return null;
			built = Prefab(build);
			builtResources[path] = built;
			return built;
		}

		/// <summary>Runs one frame of the given length.</summary>
		public static void Step(float seconds)
		{
			Time.BeginFrame(seconds);
			Input.BeginFrame();
			if (InputPhase != null) InputPhase();
			Lifecycle.RunStarts();
			Time.inFixedStep = true;
			Lifecycle.Run(m => m.FixedUpdate);
			Time.inFixedStep = false;
			Lifecycle.Run(m => m.Update);
			Coroutines.RunInvocations();
			Coroutines.RunPhase(false);
			Animator.Advance(seconds);
			if (TweenPhase != null) TweenPhase();
			Lifecycle.Run(m => m.LateUpdate);
			InEndOfFrame = true;
			Coroutines.RunPhase(true);
			InEndOfFrame = false;
			RunDestroys();
			SceneLoader.EndOfFrame();
			Lifecycle.Compact();
		}

		/// <summary>Runs frames of the given step for the given game time.</summary>
		public static void Run(float seconds, float step = 1f / 30f)
		{
			float end = Time.time + seconds - step * 0.5f;
			while (Time.time < end && !QuitRequested) Step(step);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj) { Lifecycle.Destroy(obj); }

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> p in pendingDestroys.ToArray())
			{
				if (p.Value > Time.time) continue;
				pendingDestroys.Remove(p);
				Lifecycle.Destroy(p.Key);
			}
		}

		internal static void BuildScene(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
				throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it is not in the scene table.");
			build();
		}

		/// <summary>
		/// The active scene object at a hierarchy path such as "Room/Binder/Entry(Clone)[2]": a step
		/// "name[i]" takes the i-th (from 0) active object of that name among its siblings.
		/// </summary>
		public static GameObject Find(string path)
		{
			IEnumerable<Transform> level = GameObject.all.Where(go => !go.destroyed && !go.isTemplate && go.transform.parent == null).Select(go => go.transform);
			Transform found = null;
			foreach (string step in path.Split('/'))
			{
				string name = step;
				int index = 0;
				int open = step.LastIndexOf('[');
				if (open > 0 && step.EndsWith("]") && int.TryParse(step.Substring(open + 1, step.Length - open - 2), out index))
					name = step.Substring(0, open);
				else
					index = 0;
				found = level.Where(t => t.gameObject.name == name && t.gameObject.activeInHierarchy).Skip(index).FirstOrDefault();
				if (found == null) return null;
				level = found.children.ToArray();
			}
			return found == null ? null : found.gameObject;
		}

		// The input feed: what the player does, seen by the game from the next frame on.
		public static void PressKey(KeyCode key) { Input.Feed(key, true); }
		public static void ReleaseKey(KeyCode key) { Input.Feed(key, false); }
		public static void SetMousePosition(Vector3 position) { Input.mousePositionFed = position; }
		public static void PressMouseButton(int button) { Input.Feed(KeyCode.Mouse0 + button, true); }
		public static void ReleaseMouseButton(int button) { Input.Feed(KeyCode.Mouse0 + button, false); }

		/// <summary>Presses a gamepad control (an InControl control name: Action1, DPadRight...).</summary>
		public static void PressPad(string control) { InControl.InputManager.HostFeed(control, true); }
		public static void ReleasePad(string control) { InControl.InputManager.HostFeed(control, false); }

		/// <summary>Destroys everything and resets time, input and the stand-ins' state (tests).</summary>
		public static void Reset()
		{
			foreach (Object o in Object.live.ToArray()) o.destroyed = true;
			Object.live.Clear();
			GameObject.all.Clear();
			Lifecycle.behaviours.Clear();
			Coroutines.Reset();
			pendingDestroys.Clear();
			builtResources.Clear();
			templateDepth = 0;
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Random.seed = 0;
			SceneLoader.Reset();
			Application.Reset();
			if (ResetPhase != null) ResetPhase();
		}
	}
}
