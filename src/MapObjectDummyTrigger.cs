/*
 * Caches a Health from itself or a parent and logs tags of colliders leaving its trigger.
 */
using UnityEngine;

public class MapObjectDummyTrigger : MonoBehaviour {

    public Health parentHealth;

    void Start () {
        parentHealth = gameObject.GetComponentInParent<Health>();
    }

    void OnTriggerExit (Collider other) {
        Debug.Log("DUMMY TRIGGER EXIT: " + other.gameObject.tag);
    }
}
