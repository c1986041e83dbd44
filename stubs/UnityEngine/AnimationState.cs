// Stand-in for UnityEngine.AnimationState: a clip's play state in an Animation; enabled while it plays.
namespace UnityEngine
{
	public class AnimationState
	{
		internal bool endSent;

		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }

		public float length
		{
			get { return clip.length; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
	}
}
