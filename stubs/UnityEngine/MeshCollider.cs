// Stand-in for UnityEngine.MeshCollider: without meshes, a unit box under the object's transform.
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		public override Bounds bounds
		{
			get { return WorldBox(Vector3.zero, Vector3.one); }
		}
	}
}
