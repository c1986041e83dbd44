// Stand-in for UnityEngine.Collider: a box in the world that Physics tests rays, spheres and triggers against.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		// The Rigidbody on this object or the nearest parent that has one.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}

		// The world bounds of a local box (center, size) under this transform: position, rotation
		// and lossyScale applied.
		protected Bounds WorldBox(Vector3 center, Vector3 size)
		{
			Vector3 scale = transform.lossyScale;
			Quaternion rotation = transform.rotation;
			Vector3 ax = rotation * new Vector3(size.x * scale.x * 0.5f, 0f, 0f);
			Vector3 ay = rotation * new Vector3(0f, size.y * scale.y * 0.5f, 0f);
			Vector3 az = rotation * new Vector3(0f, 0f, size.z * scale.z * 0.5f);
			Vector3 extents = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
				Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
				Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
			return new Bounds(transform.TransformPoint(center), extents * 2f);
		}
	}
}
