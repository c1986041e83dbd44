/*
 * Fades this object and its children to half opacity while a tagged Hero or Unit stands behind it,
 * and back to full opacity once none do. A BoxTrigger supplies enter, stay and exit events. Awake
 * sets it up before OnEnable subscribes to those events. inContactCount tracks tagged objects
 * inside the trigger, while hiddenObjects and setTransparentCount track those currently behind it.
 * The transparency call happens only when the behind-count moves between 0 and 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class IsometricTransparency : MonoBehaviour {
	private float myColliderExtentsX;
	private Transform myTransform;
	private bool isTransparent=false;
	private int inContactCount=0, setTransparentCount=0;
	private BoxTrigger trigger;

	private List <string> detectTags;
	private HashSet<GameObject> hiddenObjects = new HashSet<GameObject>();

	//// Use this for initialization
	private void Awake () {
		myTransform = transform;
		trigger = gameObject.GetComponent<BoxTrigger>();
		if(trigger==null){
			trigger = gameObject.AddComponent<BoxTrigger>();
		}
		detectTags = new List<string>();
		detectTags.Add("Hero");
		detectTags.Add("Unit");
		trigger.requireRigidbody=false;
		trigger.AddDetectTags(detectTags);
		trigger.checkTriggerStay=true;
	}

	private void OnEnable(){
		trigger.OnObjectEnter+=OnObjectEnter;
		trigger.OnObjectStay+=OnObjectStay;
		trigger.OnObjectExit+=OnObjectExit;
	}

	private void OnDisable(){
		trigger.OnObjectEnter-=OnObjectEnter;
		trigger.OnObjectStay-=OnObjectStay;
		trigger.OnObjectExit-=OnObjectExit;
	}
	private void Start () {
		// Stores the squared x half-width so OnObjectStay can compare against a squared x offset
		// without Abs; for extents.x 2 this is 4.
		myColliderExtentsX = GetComponent<Collider>().bounds.extents.x*GetComponent<Collider>().bounds.extents.x;
	}

	private void OnObjectEnter(GameObject other){
		if (detectTags.Contains(other.tag)){
			inContactCount++;
		}
	}
	
	private void OnObjectStay(GameObject other){
		if (detectTags.Contains(other.tag)){
			float xrelerick = myTransform.position.x-other.transform.position.x;
			// Counts as not behind when the other object's z is below this one's or its x offset
			// lies outside the half-width; for example, an x offset of 3 gives 9, which is more
			// than 4.
			if ((other.transform.position.z<myTransform.position.z)||(xrelerick*xrelerick>myColliderExtentsX)){
				// Stay fires every frame for every object, so this counter counts each hidden object
				// once and fading follows its crossings of 0 and 1.
				if (hiddenObjects.Remove(other)) setTransparentCount--;
				if ((isTransparent)&&(setTransparentCount==0)){
					gameObject.ChangeTransparencyRecursively(1.0f);
					isTransparent=false;
				}
			} else {
				if (hiddenObjects.Add(other)) setTransparentCount++;
				if ((!isTransparent)&&(setTransparentCount==1)){
					gameObject.ChangeTransparencyRecursively(0.5f);
					isTransparent=true;
				}
			}
		}
	}
	
	private void OnObjectExit(GameObject other){
		if (detectTags.Contains(other.tag)){
			inContactCount--;
			if (hiddenObjects.Remove(other)) setTransparentCount--;
			if ((isTransparent)&&(setTransparentCount==0)){
				gameObject.ChangeTransparencyRecursively(1.0f);
				isTransparent=false;
			}
			// When the last tagged object leaves, all counters and the set are reset and full
			// opacity is restored, so stale entries cannot keep the object faded.
			if (inContactCount<=0){
				inContactCount=0;
				setTransparentCount = 0;
				hiddenObjects.Clear();
				if (isTransparent){
					gameObject.ChangeTransparencyRecursively(1.0f);
					isTransparent=false;
				}
			}
			
		}
	}
}
