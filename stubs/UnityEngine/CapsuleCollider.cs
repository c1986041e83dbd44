// Stand-in for UnityEngine.CapsuleCollider: the box around a capsule of center, radius, height and direction.
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;

		public override Bounds bounds
		{
			get
			{
				float across = radius * 2f;
				float along = Mathf.Max(height, across);
				Vector3 size = new Vector3(direction == 0 ? along : across, direction == 1 ? along : across, direction == 2 ? along : across);
				return WorldBox(center, size);
			}
		}
	}
}
