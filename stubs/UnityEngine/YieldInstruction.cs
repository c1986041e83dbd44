// Stand-in for UnityEngine.YieldInstruction: the base of what a coroutine may yield to wait.
namespace UnityEngine
{
	public class YieldInstruction
	{
		// A coroutine that yielded this waits while it is true (checked once a frame, after Update).
		internal virtual bool KeepWaiting
		{
			get { return false; }
		}
	}
}
