// Stand-in for Unity's coroutine types (UnityEngine): YieldInstruction, Coroutine, CustomYieldInstruction and the Wait* instructions, with the stepping the player loop does.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityHost;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// <summary>
	/// Unlike Unity's CustomYieldInstruction, this one does not implement IEnumerator, so it cannot
	/// be iterated or passed where an IEnumerator is expected; Coroutine.Step reads keepWaiting
	/// directly instead.
	/// </summary>
	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float waitUntil;

		public WaitForSecondsRealtime(float time)
		{
			waitUntil = Time.realtimeSinceStartup + time;
		}

		public override bool keepWaiting { get { return Time.realtimeSinceStartup < waitUntil; } }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait
		{
			None,
			NextFrame,
			Seconds,
			Custom,
			EndOfFrame,
			FixedUpdate,
			Routine
		}

		static long lastSequence;

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		readonly List<Coroutine> waiters = new List<Coroutine>();
		internal bool done;
		internal Wait wait;
		internal int waitFrame;
		internal long waitSequence;
		internal double waitUntil;
		internal CustomYieldInstruction custom;
		Coroutine waitingOn;

		Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			root = routine;
			stack.Push(routine);
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine(owner, routine);
			Player.coroutines.Add(c);
			c.Step();
			return c;
		}

		internal static long Mark()
		{
			return ++lastSequence;
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in Player.coroutines.ToArray())
			{
				if (c.owner == (object)owner)
				{
					c.Stop();
				}
			}
		}

		internal void Stop()
		{
			if (done)
			{
				return;
			}
			done = true;
			Player.coroutines.Remove(this);
		}

		void Finish()
		{
			Stop();
			foreach (Coroutine w in waiters.ToArray())
			{
				if (!w.done && w.waitingOn == this)
				{
					w.waitingOn = null;
					w.Resume();
				}
			}
			waiters.Clear();
		}

		// Whether the wait is over at this phase of the frame: NextFrame serves the per-frame waits (null, seconds, custom), EndOfFrame and FixedUpdate the waits made before the phase began.
		internal bool Ready(Wait phase, long phaseMark)
		{
			if (done)
			{
				return false;
			}
			if (phase == Wait.NextFrame)
			{
				switch (wait)
				{
					case Wait.NextFrame:
						return Time.frameCount > waitFrame;
					case Wait.Seconds:
						return Time.frameCount > waitFrame && Time.timeValue >= waitUntil - Time.Tolerance;
					case Wait.Custom:
						return Time.frameCount > waitFrame && !custom.keepWaiting;
				}
				return false;
			}
			return wait == phase && waitSequence < phaseMark;
		}

		internal void Resume()
		{
			wait = Wait.None;
			custom = null;
			Step();
		}

		// Runs the routine (and the routines it yields) up to its next wait.
		void Step()
		{
			if (done)
			{
				return;
			}
			if (!Object.IsAlive(owner) || owner.owner == null || !owner.owner.activeInHierarchy)
			{
				Stop();
				return;
			}
			while (true)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish();
					return;
				}
				if (done)
				{
					return;
				}
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0)
					{
						Finish();
						return;
					}
					continue;
				}
				object y = top.Current;
				waitFrame = Time.frameCount;
				waitSequence = Mark();
				if (y is WaitForSeconds)
				{
					wait = Wait.Seconds;
					waitUntil = Time.timeValue + ((WaitForSeconds)y).seconds;
					return;
				}
				if (y is WaitForEndOfFrame)
				{
					wait = Wait.EndOfFrame;
					return;
				}
				if (y is WaitForFixedUpdate)
				{
					wait = Wait.FixedUpdate;
					return;
				}
				Coroutine other = y as Coroutine;
				if (other != null)
				{
					if (other.done)
					{
						continue;
					}
					wait = Wait.Routine;
					waitingOn = other;
					other.waiters.Add(this);
					return;
				}
				CustomYieldInstruction cy = y as CustomYieldInstruction;
				if (cy != null)
				{
					if (!cy.keepWaiting)
					{
						continue;
					}
					wait = Wait.Custom;
					custom = cy;
					return;
				}
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					stack.Push(nested);
					continue;
				}
				wait = Wait.NextFrame;
				return;
			}
		}

		// Resumes, in start order, every coroutine whose wait of this kind is over.
		internal static void RunPhase(Wait phase)
		{
			long mark = Mark();
			foreach (Coroutine c in Player.coroutines.ToArray())
			{
				if (c.Ready(phase, mark))
				{
					c.Resume();
				}
			}
		}
	}
}
