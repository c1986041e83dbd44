// Stand-in for UnityEngine.AudioListener: the global volume and pause, heard by nobody.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
