// Stand-in for UnityEngine.ConfigurableJoint: its connected body and the axes it locks for its Rigidbody.
namespace UnityEngine
{
	public class ConfigurableJoint : Component
	{
		public Rigidbody connectedBody { get; set; }
		public ConfigurableJointMotion xMotion { get; set; } = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion yMotion { get; set; } = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion zMotion { get; set; } = ConfigurableJointMotion.Free;
	}
}
