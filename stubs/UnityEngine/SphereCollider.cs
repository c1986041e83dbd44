// Stand-in for UnityEngine.SphereCollider: a sphere of local center and radius, scaled by the largest axis.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				float r = Mathf.Abs(radius) * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
				return new Bounds(transform.TransformPoint(center), new Vector3(r * 2f, r * 2f, r * 2f));
			}
		}
	}
}
