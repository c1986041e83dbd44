// Stand-in for UnityEngine.Space: world or local (self) axes for Transform.Translate and Rotate.
namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}
}
