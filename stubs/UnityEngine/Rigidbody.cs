// Stand-in for UnityEngine.Rigidbody: moved by Physics each fixed step by velocity, gravity and forces unless kinematic.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		internal Vector3 pendingForce;

		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }

		public void AddForce(Vector3 force)
		{
			pendingForce += force;
		}
	}
}
