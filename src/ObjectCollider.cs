/*
 * Forwards this object's trigger enter and exit events to the other object's
 * ObjectColliderReceiver, passing this GameObject; colliders without a receiver are ignored.
 */
using UnityEngine;

public class ObjectCollider:MonoBehaviour
{
	void OnTriggerEnter(Collider other) {
		ObjectColliderReceiver receiver = other.gameObject.GetComponent(typeof(ObjectColliderReceiver)) as ObjectColliderReceiver;
        if (receiver != null) {
			receiver.ContactMade(this.gameObject);
		}
	}
	
	void OnTriggerExit(Collider other) {
		ObjectColliderReceiver receiver = other.gameObject.GetComponent(typeof(ObjectColliderReceiver)) as ObjectColliderReceiver;
        if (receiver != null) {
			receiver.ContactRemoved(this.gameObject);
		}
	}
}
