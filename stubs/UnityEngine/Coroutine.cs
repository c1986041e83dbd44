// Stand-in for UnityEngine.Coroutine: a running coroutine; yielding it waits until it ends.
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal Coroutine waiter;
		internal Coroutines.Wait wait;
		internal int frame;
		internal int fixedStep;
		internal double until;
		internal YieldInstruction poll;

		internal override bool KeepWaiting
		{
			get { return !done; }
		}
	}
}
