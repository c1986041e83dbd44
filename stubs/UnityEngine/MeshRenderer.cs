// Stand-in for UnityEngine.MeshRenderer: a Renderer.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
