// Stand-in for the Unity engine (UnityEngine): coroutines, yield instructions and Invoke in scaled time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, Child }
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal Coroutine parent;
		internal Wait wait;
		internal int frame;
		internal double until;
		internal bool done;
	}

	internal static class Scheduler
	{
		sealed class Call { public MonoBehaviour owner; public string name; public double due; public float rate; public bool repeat; }

		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Call> calls = new List<Call>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			routines.Add(c);
			Resume(c);
			return c;
		}

		static void Resume(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (c.done) return;
			if (!more)
			{
				c.done = true;
				routines.Remove(c);
				if (c.parent != null && !c.parent.done) Resume(c.parent);
				return;
			}
			// The earliest frame it may resume in: the next one (between frames, the coming one).
			c.frame = Time.frameCount + (EngineHost.inStep ? 1 : 0);
			c.wait = Coroutine.Wait.Frame;
			object y = c.routine.Current;
			if (y is WaitForSeconds w) { c.wait = Coroutine.Wait.Seconds; c.until = Time.t + w.seconds; }
			else if (y is WaitForEndOfFrame) c.wait = Coroutine.Wait.EndOfFrame;
			else if (y is IEnumerator e) WaitFor(c, c.owner.StartCoroutine(e));
			else if (y is Coroutine child) WaitFor(c, child);
		}

		static void WaitFor(Coroutine c, Coroutine child)
		{
			if (child == null || child.done) return;
			c.wait = Coroutine.Wait.Child;
			child.parent = c;
		}

		// Coroutines waiting for a frame or for seconds, then the Invoke calls that are due.
		internal static void Tick()
		{
			foreach (Coroutine c in routines.ToArray())
				if (!c.done && c.frame <= Time.frameCount &&
					(c.wait == Coroutine.Wait.Frame || c.wait == Coroutine.Wait.Seconds && Time.t + 1e-6 >= c.until)) Resume(c);
			foreach (Call i in calls.ToArray())
			{
				if (!calls.Contains(i) || Time.t + 1e-6 < i.due) continue;
				if (i.repeat) i.due += Math.Max(i.rate, 1e-4f); else calls.Remove(i);
				// A method name that is not found is skipped silently in this stub (Core.Call just
				// returns false), whereas Unity logs an error that the invoked method couldn't be
				// called.
				if (i.owner.gameObject.activeInHierarchy) Core.Call(i.owner, i.name);
			}
		}

		internal static void EndOfFrame()
		{
			foreach (Coroutine c in routines.ToArray())
				if (!c.done && c.wait == Coroutine.Wait.EndOfFrame) Resume(c);
		}

		// Ends the owner's coroutines; destroyed owners lose their Invoke calls too.
		internal static void Stop(MonoBehaviour owner, bool destroyed)
		{
			foreach (Coroutine c in routines.ToArray())
				if (ReferenceEquals(c.owner, owner)) { c.done = true; routines.Remove(c); }
			if (destroyed) Cancel(owner, null);
		}

		internal static void Invoke(MonoBehaviour owner, string name, float time, float rate, bool repeat)
		{
			calls.Add(new Call { owner = owner, name = name, due = Time.t + time, rate = rate, repeat = repeat });
		}

		internal static void Cancel(MonoBehaviour owner, string name)
		{
			calls.RemoveAll(i => ReferenceEquals(i.owner, owner) && (name == null || i.name == name));
		}

		internal static void Clear()
		{
			foreach (Coroutine c in routines) c.done = true;
			routines.Clear();
			calls.Clear();
		}
	}
}
