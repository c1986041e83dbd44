// Engine helper (no Unity counterpart): runs the coroutines of all behaviours, each resumed in the part of
// the frame that what it yielded asks for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Coroutines
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, FixedUpdate, Child, Poll }

		static readonly List<Coroutine> running = new List<Coroutine>();
		static int fixedSteps;

		// Runs the routine at once up to its first yield.
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (!Alive(owner))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			running.Add(c);
			Step(c);
			return c;
		}

		static bool Alive(MonoBehaviour owner)
		{
			return !owner.destroyed && !owner.dying && (object)owner.gameObject != null && !owner.gameObject.isAsset
				&& !owner.gameObject.dying && owner.gameObject.activeInHierarchy;
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				if (!Alive(c.owner))
				{
					c.done = true;
					return;
				}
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
				if (c.done)
				{
					return;
				}
				if (!more)
				{
					Finish(c);
					return;
				}
				if (!Yielded(c, c.routine.Current))
				{
					return;
				}
			}
		}

		// Sets what the coroutine waits for; true if it may go on at once (a nested one already ended).
		static bool Yielded(Coroutine c, object value)
		{
			c.frame = Time.frameCount;
			c.poll = null;
			Coroutine child = value as Coroutine;
			if (value is IEnumerator nested)
			{
				child = Start(c.owner, nested, null);
			}
			if (child != null || value is IEnumerator)
			{
				if (child == null || child.done || child == c)
				{
					return true;
				}
				c.wait = Wait.Child;
				child.waiter = c;
			}
			else if (value is WaitForSeconds seconds)
			{
				c.wait = Wait.Seconds;
				c.until = Time.now + seconds.seconds;
			}
			else if (value is WaitForEndOfFrame)
			{
				c.wait = Wait.EndOfFrame;
			}
			else if (value is WaitForFixedUpdate)
			{
				c.wait = Wait.FixedUpdate;
				c.fixedStep = fixedSteps;
			}
			else if (value is YieldInstruction instruction)
			{
				c.wait = Wait.Poll;
				c.poll = instruction;
			}
			else
			{
				c.wait = Wait.Frame;
			}
			return false;
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			Coroutine waiter = c.waiter;
			if (waiter != null && !waiter.done && waiter.wait == Wait.Child)
			{
				Step(waiter);
			}
		}

		// Resumes each coroutine whose wait ends in this part of the frame.
		internal static void Run(Wait phase)
		{
			if (phase == Wait.FixedUpdate)
			{
				fixedSteps++;
			}
			foreach (Coroutine c in running.ToArray())
			{
				if (!c.done && Ready(c, phase))
				{
					Step(c);
				}
			}
			running.RemoveAll(c => c.done);
		}

		static bool Ready(Coroutine c, Wait phase)
		{
			switch (c.wait)
			{
				case Wait.Frame:
					return phase == Wait.Frame && Time.frameCount > c.frame;
				case Wait.Seconds:
					return phase == Wait.Frame && Time.frameCount > c.frame && Time.now >= c.until - 1e-6;
				case Wait.Poll:
					return phase == Wait.Frame && Time.frameCount > c.frame && !c.poll.KeepWaiting;
				case Wait.EndOfFrame:
					return phase == Wait.EndOfFrame;
				case Wait.FixedUpdate:
					return phase == Wait.FixedUpdate && fixedSteps > c.fixedStep;
				default:
					return false;
			}
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in running)
			{
				if (ReferenceEquals(c.owner, owner) && which(c))
				{
					c.done = true;
				}
			}
		}

		internal static void Clear()
		{
			running.Clear();
			fixedSteps = 0;
		}
	}
}
