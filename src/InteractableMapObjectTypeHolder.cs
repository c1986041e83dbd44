/*
 * Keeps a list of GameObjects whose tag is in affectedTags while they are inside this object's
 * trigger collider, and calls the start and stop callbacks with this object, the other object and
 * mapObjectType. The collider follows the component's enabled state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class InteractableMapObjectTypeHolder : MonoBehaviour {
	public InteractableMapObjectType mapObjectType;
	public List<string> affectedTags;
	public Action<GameObject, GameObject, InteractableMapObjectType> OnMapObjectInteractionStart;
	public Action<GameObject, GameObject, InteractableMapObjectType> OnMapObjectInteractionStay;
	public Action<GameObject, GameObject, InteractableMapObjectType> OnMapObjectInteractionStop;
	public List<GameObject> objectsInCollider = new List<GameObject>();

	void Start () {
	}
	/// <summary>
	/// Turning the component off also turns the collider off, so no trigger events arrive while
	/// disabled.
	/// </summary>
	private void OnEnable(){
		GetComponent<Collider>().enabled = true;
	}
	private void OnDisable(){
		GetComponent<Collider>().enabled = false;
	}
	/// <summary>
	/// Entries are added on each qualifying enter and removed one at a time on exit, so the list
	/// mirrors enters and exits.
	/// </summary>
	private void OnTriggerEnter(Collider other) {
		if (affectedTags.Contains(other.gameObject.tag)) {
			objectsInCollider.Add(other.gameObject);
			if (OnMapObjectInteractionStart != null) {
				OnMapObjectInteractionStart(this.gameObject, other.gameObject, mapObjectType);
			}
		}
	}
	private void OnTriggerExit (Collider other){
		if (affectedTags.Contains (other.gameObject.tag)) {
			objectsInCollider.Remove (other.gameObject);
			if (OnMapObjectInteractionStop != null) {
				OnMapObjectInteractionStop (this.gameObject, other.gameObject, mapObjectType);
			}
		}
	}

}
