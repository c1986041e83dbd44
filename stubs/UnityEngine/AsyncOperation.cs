// Stand-in for UnityEngine.AsyncOperation: a scene load in the background; the scene switches at the end
// of a frame once allowSceneActivation is true.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool done;

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			get { return done ? 1f : 0.9f; }
		}

		public bool allowSceneActivation { get; set; } = true;

		public int priority { get; set; }

		internal override bool KeepWaiting
		{
			get { return !done; }
		}
	}
}
