// Stand-in for the engine's coroutine scheduler and its yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>
	/// Yielding this resumes the coroutine on the next frame in this stub, the same as any value
	/// Advance does not recognise, whereas Unity resumes it after the next physics step.
	/// </summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal int resumeFrame;
		internal float resumeTime = -1f;
		internal bool atEndOfFrame;
		internal Coroutine waitingFor;
		internal AsyncOperation waitingForOperation;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();

		sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeat;
		}

		static readonly List<Invocation> invocations = new List<Invocation>();

		internal static void Reset()
		{
			running.Clear();
			invocations.Clear();
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			running.Add(c);
			Advance(c);
			return c;
		}

		/// <summary>Runs the routine to its next yield and decides when it resumes.</summary>
		static void Advance(Coroutine c)
		{
			if (c.done) return;
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (c.done) return;
			if (!more)
			{
				Finish(c);
				return;
			}
			object yielded = c.routine.Current;
			c.resumeTime = -1f;
			c.atEndOfFrame = false;
			c.waitingFor = null;
			c.waitingForOperation = null;
			c.resumeFrame = Time.frameCount + 1;
			if (yielded is WaitForSeconds)
			{
				c.resumeTime = Time.time + ((WaitForSeconds)yielded).seconds;
			}
			else if (yielded is WaitForEndOfFrame)
			{
				c.atEndOfFrame = true;
				c.resumeFrame = EngineHost.InEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
			}
			else if (yielded is Coroutine)
			{
				Coroutine inner = (Coroutine)yielded;
				if (!inner.done)
				{
					c.waitingFor = inner;
					inner.waiters.Add(c);
				}
				else
				{
					c.resumeFrame = Time.frameCount;
				}
			}
			else if (yielded is AsyncOperation)
			{
				c.waitingForOperation = (AsyncOperation)yielded;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			running.Remove(c);
			foreach (Coroutine w in c.waiters.ToArray())
			{
				if (w.done || w.waitingFor != c) continue;
				w.waitingFor = null;
				Advance(w);
			}
			c.waiters.Clear();
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			if (c.done || c.waitingFor != null || c.atEndOfFrame != endOfFrame) return false;
			if (c.owner.destroyed) return false;
			if (c.waitingForOperation != null) return c.waitingForOperation.isDone;
			if (Time.frameCount < c.resumeFrame) return false;
			if (c.resumeTime >= 0f && Time.time < c.resumeTime) return false;
			return true;
		}

		internal static void RunPhase(bool endOfFrame)
		{
			foreach (Coroutine c in running.ToArray())
				if (Ready(c, endOfFrame)) Advance(c);
		}

		static void Kill(Coroutine c)
		{
			c.done = true;
			running.Remove(c);
		}

		internal static void Stop(MonoBehaviour owner, Coroutine c)
		{
			if (c != null && c.owner == owner) Kill(c);
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine c in running.Where(c => c.owner == owner && c.routine == routine).ToArray()) Kill(c);
		}

		internal static void Stop(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine c in running.Where(c => c.owner == owner && c.methodName == methodName).ToArray()) Kill(c);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in running.Where(c => c.owner == owner).ToArray()) Kill(c);
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invocations.Add(new Invocation { owner = owner, method = method, time = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invocations.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invocations.Any(i => i.owner == owner && i.method == method);
		}

		internal static void RunInvocations()
		{
			foreach (Invocation i in invocations.ToArray())
			{
				if (i.owner.destroyed) { invocations.Remove(i); continue; }
				if (Time.time < i.time || !i.owner.isActiveAndEnabled) continue;
				if (i.repeat > 0f) i.time += i.repeat; else invocations.Remove(i);
				Lifecycle.Call(i.owner, Lifecycle.FindMessage(i.owner.GetType(), i.method));
			}
		}
	}
}
