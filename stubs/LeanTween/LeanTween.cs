// Stand-in for the LeanTween library (global LeanTween, LTDescr, LeanTweenType): tweens that really run in the engine's tween phase.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>The easing curves (and loop names) a tween can be given; notUsed and the loop names ease linearly.</summary>
public enum LeanTweenType
{
	notUsed, linear,
	easeOutQuad, easeInQuad, easeInOutQuad,
	easeInCubic, easeOutCubic, easeInOutCubic,
	easeInQuart, easeOutQuart, easeInOutQuart,
	easeInQuint, easeOutQuint, easeInOutQuint,
	easeInSine, easeOutSine, easeInOutSine,
	easeInExpo, easeOutExpo, easeInOutExpo,
	easeInCirc, easeOutCirc, easeInOutCirc,
	easeInBounce, easeOutBounce, easeInOutBounce,
	easeInBack, easeOutBack, easeInOutBack,
	easeInElastic, easeOutElastic, easeInOutElastic,
	easeSpring, easeShake, punch,
	once, clamp, pingPong, animationCurve
}

public static class LeanTween
{
	/// <summary>Slack for the sum of frame steps (float steps add up to a hair under the tween's time).</summary>
	internal const double Epsilon = 1e-5;

	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static int nextId = 1;

	static LeanTween()
	{
		EngineHost.TweenPhase += Update;
		EngineHost.ResetPhase += Clear;
	}

	public static void init() { }

	public static void init(int maxSimultaneousTweens) { }

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.Float, new Vector4(from, 0f, 0f, 0f), new Vector4(to, 0f, 0f, 0f), time).setOnUpdate(callOnUpdate);
	}

	public static LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time)
	{
		return Add(gameObject, LTDescr.Kind.Color, ToVector(from), ToVector(to), time).setOnUpdate(callOnUpdate);
	}

	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.Float, new Vector4(from, 0f, 0f, 0f), new Vector4(to, 0f, 0f, 0f), time);
	}

	public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
	{
		return Add(gameObject, LTDescr.Kind.Color, ToVector(from), ToVector(to), time);
	}

	/// <summary>Moves the object's world position to the target.</summary>
	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, LTDescr.Kind.Move, Vector4.zero, ToVector(to), time);
	}

	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, LTDescr.Kind.MoveLocal, Vector4.zero, ToVector(to), time);
	}

	/// <summary>Turns the object's world euler angles to the target, each angle the short way round.</summary>
	public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, LTDescr.Kind.Rotate, Vector4.zero, ToVector(to), time);
	}

	public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, LTDescr.Kind.RotateLocal, Vector4.zero, ToVector(to), time);
	}

	/// <summary>Scales the object's local scale to the target.</summary>
	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return Add(gameObject, LTDescr.Kind.Scale, Vector4.zero, ToVector(to), time);
	}

	/// <summary>Cancels every tween of the object (not of its children); no onComplete runs.</summary>
	public static void cancel(GameObject gameObject)
	{
		foreach (LTDescr t in tweens.ToArray())
			if (ReferenceEquals(t.target, gameObject)) t.cancel();
	}

	public static void cancel(int uniqueId)
	{
		LTDescr t = Find(uniqueId);
		if (t != null) t.cancel();
	}

	public static bool isTweening(GameObject gameObject)
	{
		foreach (LTDescr t in tweens)
			if (!t.finished && ReferenceEquals(t.target, gameObject)) return true;
		return false;
	}

	/// <summary>True while the tween with this id runs (paused included), false once it completed or was cancelled.</summary>
	public static bool isTweening(int uniqueId) { return Find(uniqueId) != null; }

	static LTDescr Find(int uniqueId)
	{
		foreach (LTDescr t in tweens)
			if (!t.finished && t.uniqueId == uniqueId) return t;
		return null;
	}

	static LTDescr Add(GameObject gameObject, LTDescr.Kind kind, Vector4 from, Vector4 to, float time)
	{
		LTDescr t = new LTDescr(nextId++, gameObject, kind, from, to, time);
		tweens.Add(t);
		return t;
	}

	internal static void Remove(LTDescr t) { tweens.Remove(t); }

	static Vector4 ToVector(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }

	static Vector4 ToVector(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0f); }

	/// <summary>The tween phase of a frame: every running tween advances by the frame's step.</summary>
	static void Update()
	{
		if (tweens.Count == 0) return;
		float dt = Time.deltaTime;
		foreach (LTDescr t in tweens.ToArray())
		{
			if (t.finished) continue;
			if (Object.IsNull(t.target))
			{
				// The object was destroyed: the tween goes without a word.
				t.finished = true;
				tweens.Remove(t);
				continue;
			}
			if (t.paused) continue;
			t.Advance(dt);
		}
	}

	static void Clear()
	{
		foreach (LTDescr t in tweens) t.finished = true;
		tweens.Clear();
		nextId = 1;
	}
}

/// <summary>One tween: its settings (set*), pause/resume/cancel, and its ids.</summary>
public class LTDescr
{
	internal enum Kind { Float, Color, Move, MoveLocal, Rotate, RotateLocal, Scale }

	internal readonly GameObject target;
	internal readonly Kind kind;
	internal Vector4 from, to;
	internal bool finished, paused;
	readonly float time;
	float delay;
	double clock;
	bool started;
	LeanTweenType easeType = LeanTweenType.linear;
	Action<float> onUpdateFloat;
	Action<Color> onUpdateColor;
	Action<Vector3> onUpdateVector3;
	Action onComplete;

	internal LTDescr(int id, GameObject target, Kind kind, Vector4 from, Vector4 to, float time)
	{
		uniqueId = id;
		this.target = target;
		this.kind = kind;
		this.from = from;
		this.to = to;
		this.time = time;
	}

	public int uniqueId { get; private set; }
	public int id { get { return uniqueId; } }

	public LTDescr setEase(LeanTweenType easeType) { this.easeType = easeType; return this; }
	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }
	public LTDescr setOnUpdate(Action<Color> onUpdate) { onUpdateColor = onUpdate; return this; }
	public LTDescr setOnUpdate(Action<Vector3> onUpdate) { onUpdateVector3 = onUpdate; return this; }
	public LTDescr setOnUpdateColor(Action<Color> onUpdate) { onUpdateColor = onUpdate; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

	/// <summary>Suspends the tween (its clock, updates and onComplete) until resume.</summary>
	public LTDescr pause() { paused = true; return this; }
	public LTDescr resume() { paused = false; return this; }

	/// <summary>Stops the tween where it is; no onComplete runs.</summary>
	public LTDescr cancel()
	{
		if (!finished)
		{
			finished = true;
			LeanTween.Remove(this);
		}
		return this;
	}

	internal void Advance(float dt)
	{
		clock += dt;
		if (clock + LeanTween.Epsilon < delay) return;
		if (!started)
		{
			started = true;
			CaptureStart();
		}
		double run = clock - delay;
		bool last = time <= 0f || run + LeanTween.Epsilon >= time;
		float ratio = last ? 1f : (float)Math.Max(0.0, run / time);
		float eased = last ? Easing.End(easeType) : Easing.Ease(easeType, ratio);
		Apply(Current(eased), eased);
		if (!last || finished) return;
		finished = true;
		LeanTween.Remove(this);
		if (onComplete != null) Call(onComplete);
	}

	/// <summary>Transform tweens start from where the object is when the delay is over.</summary>
	void CaptureStart()
	{
		Transform t = target.transform;
		switch (kind)
		{
			case Kind.Move: from = Vec(t.position); break;
			case Kind.MoveLocal: from = Vec(t.localPosition); break;
			case Kind.Scale: from = Vec(t.localScale); break;
			case Kind.Rotate:
			case Kind.RotateLocal:
				from = Vec(kind == Kind.Rotate ? t.eulerAngles : t.localEulerAngles);
				to = new Vector4(from.x + Mathf.DeltaAngle(from.x, to.x), from.y + Mathf.DeltaAngle(from.y, to.y), from.z + Mathf.DeltaAngle(from.z, to.z), 0f);
				break;
		}
	}

	static Vector4 Vec(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0f); }

	/// <summary>The value at this point of the curve; exactly the end (or start) value there.</summary>
	Vector4 Current(float e)
	{
		if (e == 1f) return to;
		if (e == 0f) return from;
		return new Vector4(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e, from.w + (to.w - from.w) * e);
	}

	void Apply(Vector4 v, float eased)
	{
		Vector3 v3 = new Vector3(v.x, v.y, v.z);
		Transform t = target.transform;
		switch (kind)
		{
			case Kind.Move: t.position = v3; break;
			case Kind.MoveLocal: t.localPosition = v3; break;
			case Kind.Rotate: t.eulerAngles = v3; break;
			case Kind.RotateLocal: t.localEulerAngles = v3; break;
			case Kind.Scale: t.localScale = v3; break;
		}
		if (onUpdateFloat != null && !finished) Call(() => onUpdateFloat(kind == Kind.Float ? v.x : eased));
		if (onUpdateColor != null && !finished && kind == Kind.Color) Call(() => onUpdateColor(new Color(v.x, v.y, v.z, v.w)));
		if (onUpdateVector3 != null && !finished && kind != Kind.Float && kind != Kind.Color) Call(() => onUpdateVector3(v3));
	}

	/// <summary>A callback's exception is logged, as the engine would, and does not stop the other tweens.</summary>
	static void Call(Action callback)
	{
		try { callback(); }
		catch (Exception e) { Debug.LogException(e); }
	}

	/// <summary>The easing curves: 0 at the start, 1 at the end, except punch and shake, which return to 0.</summary>
	static class Easing
	{
		const float BackOvershoot = 1.70158f;
		static readonly float punchPeak;

		static Easing()
		{
			float max = 0f;
			for (int i = 0; i <= 2000; i++) max = Math.Max(max, RawPunch(i / 2000f));
			punchPeak = max;
		}

		/// <summary>The curve's value at the end of the tween (exactly).</summary>
		internal static float End(LeanTweenType type)
		{
			return type == LeanTweenType.punch || type == LeanTweenType.easeShake ? 0f : 1f;
		}

		internal static float Ease(LeanTweenType type, float t)
		{
			switch (type)
			{
				case LeanTweenType.easeInQuad: return t * t;
				case LeanTweenType.easeOutQuad: return 1f - Pow(1f - t, 2);
				case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * Pow(1f - t, 2);
				case LeanTweenType.easeInCubic: return Pow(t, 3);
				case LeanTweenType.easeOutCubic: return 1f - Pow(1f - t, 3);
				case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * Pow(t, 3) : 1f - 4f * Pow(1f - t, 3);
				case LeanTweenType.easeInQuart: return Pow(t, 4);
				case LeanTweenType.easeOutQuart: return 1f - Pow(1f - t, 4);
				case LeanTweenType.easeInOutQuart: return t < 0.5f ? 8f * Pow(t, 4) : 1f - 8f * Pow(1f - t, 4);
				case LeanTweenType.easeInQuint: return Pow(t, 5);
				case LeanTweenType.easeOutQuint: return 1f - Pow(1f - t, 5);
				case LeanTweenType.easeInOutQuint: return t < 0.5f ? 16f * Pow(t, 5) : 1f - 16f * Pow(1f - t, 5);
				case LeanTweenType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case LeanTweenType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
				case LeanTweenType.easeInOutSine: return (float)(1 - Math.Cos(t * Math.PI)) / 2f;
				case LeanTweenType.easeInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
				case LeanTweenType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
				case LeanTweenType.easeInOutExpo:
					if (t <= 0f || t >= 1f) return t;
					return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, 10 - 20 * t)) / 2f;
				case LeanTweenType.easeInCirc: return 1f - (float)Math.Sqrt(1 - t * t);
				case LeanTweenType.easeOutCirc: return (float)Math.Sqrt(1 - Pow(t - 1f, 2));
				case LeanTweenType.easeInOutCirc:
					return t < 0.5f ? (1f - (float)Math.Sqrt(1 - 4 * t * t)) / 2f : ((float)Math.Sqrt(1 - Pow(2f - 2f * t, 2)) + 1f) / 2f;
				case LeanTweenType.easeInBounce: return 1f - BounceOut(1f - t);
				case LeanTweenType.easeOutBounce: return BounceOut(t);
				case LeanTweenType.easeInOutBounce: return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) / 2f : (1f + BounceOut(2f * t - 1f)) / 2f;
				case LeanTweenType.easeInBack: return (BackOvershoot + 1f) * Pow(t, 3) - BackOvershoot * t * t;
				case LeanTweenType.easeOutBack: return 1f + (BackOvershoot + 1f) * Pow(t - 1f, 3) + BackOvershoot * Pow(t - 1f, 2);
				case LeanTweenType.easeInOutBack:
				{
					float s = BackOvershoot * 1.525f;
					return t < 0.5f
						? Pow(2f * t, 2) * ((s + 1f) * 2f * t - s) / 2f
						: (Pow(2f * t - 2f, 2) * ((s + 1f) * (2f * t - 2f) + s) + 2f) / 2f;
				}
				case LeanTweenType.easeInElastic:
					if (t <= 0f || t >= 1f) return t;
					return -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((10 * t - 10.75) * 2 * Math.PI / 3));
				case LeanTweenType.easeOutElastic:
					if (t <= 0f || t >= 1f) return t;
					return (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * 2 * Math.PI / 3)) + 1f;
				case LeanTweenType.easeInOutElastic:
					if (t <= 0f || t >= 1f) return t;
					return t < 0.5f
						? -(float)(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * 2 * Math.PI / 4.5)) / 2f
						: (float)(Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125) * 2 * Math.PI / 4.5)) / 2f + 1f;
				case LeanTweenType.easeSpring:
					// Overshoots the end and settles on it.
					return 1f - (float)(Math.Pow(1 - t, 2) * Math.Cos(3 * Math.PI * t));
				case LeanTweenType.easeShake:
					// Swings both ways around the start and comes back to it.
					return (float)(Math.Sin(6 * Math.PI * t) * (1 - t));
				case LeanTweenType.punch:
					return RawPunch(t) / punchPeak;
				default:
					return t;
			}
		}

		/// <summary>A damped oscillation: up to its peak early, swings back and forth smaller, ends at 0.</summary>
		static float RawPunch(float t)
		{
			return (float)(Math.Sin(4.5 * Math.PI * t) * Math.Pow(1 - t, 2));
		}

		static float BounceOut(float t)
		{
			const float n = 7.5625f, d = 2.75f;
			if (t < 1f / d) return n * t * t;
			if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
			if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
			t -= 2.625f / d;
			return n * t * t + 0.984375f;
		}

		static float Pow(float x, int n)
		{
			float r = 1f;
			for (int i = 0; i < n; i++) r *= x;
			return r;
		}
	}
}
