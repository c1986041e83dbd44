/*
 * Snaps the object onto the body its ConfigurableJoint connects to, locks the joint's y and z
 * linear motion, and then hands the Rigidbody to physics by clearing isKinematic.
 */
using UnityEngine;

public class CurrencyGround : MonoBehaviour {
	
	void Start () {
		transform.position = gameObject.GetComponent<ConfigurableJoint>().connectedBody.gameObject.transform.position;
		
		ConfigurableJoint joint = GetComponent<ConfigurableJoint>();
		joint.zMotion = ConfigurableJointMotion.Locked;
		joint.yMotion = ConfigurableJointMotion.Locked;
		
		GetComponent<Rigidbody>().isKinematic = false;
	}
}
