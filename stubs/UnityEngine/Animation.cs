// Stand-in for the engine's animation components: Animator keeps its parameters and the state it was told to play; nothing is animated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The controller's parameters, as set by the game (there is no state machine here: a trigger stays
	/// set until reset, Play just records the state's name).
	/// </summary>
	public class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		[NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		[NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		[NonSerialized] string playing = "";

		public float speed { get; set; } = 1f;

		public void SetBool(string name, bool value) { bools[name] = value; }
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
