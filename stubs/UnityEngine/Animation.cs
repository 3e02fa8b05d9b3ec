// Stand-in for the engine's animation components: Animator keeps its parameters and the state it was told to play, and its states' clips send their animation events; nothing is animated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The controller's parameters, as set by the game (a trigger stays set until reset, Play just
	/// records the state's name), and its states in their plainest form (see AnimatorState).
	/// </summary>
	public class Animator : Behaviour
	{
		static readonly List<Animator> running = new List<Animator>();

		/// <summary>The controller's states; the first is the default, entered whenever the Animator's object becomes active.</summary>
		public AnimatorState[] states = new AnimatorState[0];

		[NonSerialized] AnimationClip clip;
		[NonSerialized] float clipTime;
		[NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		[NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		[NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		[NonSerialized] string playing = "";

		public float speed { get; set; } = 1f;

		public void SetBool(string name, bool value)
		{
			bool changed = GetBool(name) != value;
			bools[name] = value;
			if (!changed) return;
			foreach (AnimatorState state in states)
				if (state.parameter == name && state.value == value) PlayClip(state.clip);
		}
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }

		public void SetTrigger(string name) { bools[name] = true; }
		public void ResetTrigger(string name) { bools[name] = false; }

		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime) { playing = stateName ?? ""; }

		/// <summary>The state last played (so tests can see what Play was told).</summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(playing); }

		internal void EnterDefaultState()
		{
			if (states.Length > 0) PlayClip(states[0].clip);
		}

		void PlayClip(AnimationClip stateClip)
		{
			clip = stateClip;
			clipTime = 0f;
			if (!running.Contains(this)) running.Add(this);
		}

		/// <summary>One frame: the clips of active Animators run on, and each event they pass is sent to the Animator's object.</summary>
		internal static void Advance(float seconds)
		{
			foreach (Animator a in running.ToArray())
			{
				if (a.destroyed || a.clip == null)
				{
					running.Remove(a);
					continue;
				}
				if (!a.isActiveAndEnabled) continue;
				float from = a.clipTime;
				a.clipTime += seconds * a.speed;
				foreach (AnimationEvent e in a.clip.events)
					if (e.time >= from && e.time < a.clipTime) a.SendMessage(e.functionName);
			}
		}
	}

	/// <summary>
	/// A state of the controller, in its plainest form: it follows one bool parameter, and SetBool
	/// changing that bool to the state's value enters it, which plays its clip from the start.
	/// </summary>
	[Serializable]
	public class AnimatorState
	{
		public string parameter;
		public bool value;
		public AnimationClip clip;
	}

	/// <summary>An animation clip: here only its animation events.</summary>
	public sealed class AnimationClip : Object
	{
		public AnimationEvent[] events = new AnimationEvent[0];
	}

	/// <summary>Once its clip reaches time (seconds), functionName is sent as a message to the Animator's object.</summary>
	public sealed class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	public struct AnimatorStateInfo
	{
		readonly string state;

		internal AnimatorStateInfo(string state) { this.state = state; }

		public bool IsName(string name) { return name == (state ?? ""); }
	}

	/// <summary>The legacy animation component (the Component.animation shortcut's type); the game calls none of its members.</summary>
	public sealed class Animation : Behaviour { }
}
