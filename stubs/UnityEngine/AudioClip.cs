// Stand-in for UnityEngine.AudioClip: a named sound with a length (placeholders last 0.5 s).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; } = 0.5f;
	}
}
