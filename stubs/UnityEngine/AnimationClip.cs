// Stand-in for UnityEngine.AnimationClip: a named clip with a length (placeholders last 0.5 s).
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; } = 0.5f;
		public WrapMode wrapMode { get; set; } = WrapMode.Default;
	}
}
