// Stand-in for UnityEngine.ConfigurableJointMotion: whether a joint axis may move.
namespace UnityEngine
{
	public enum ConfigurableJointMotion
	{
		Locked,
		Limited,
		Free
	}
}
