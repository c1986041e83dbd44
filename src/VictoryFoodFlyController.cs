/*
 * Tweens a Vector3 with iTween to fly this object between two points, then passes itself to
 * OnDestinationReached.
 */
using System;
using UnityEngine;
using System.Collections;

public class VictoryFoodFlyController : MonoBehaviour 
{
	public Action<VictoryFoodFlyController> OnDestinationReached;
	private Transform myTransform;		

	void Awake() {
		myTransform = transform;
	}

	public void Fly(Vector3 start, Vector3 end, float duration) {
		Hashtable hash = new Hashtable();
		hash.Add("from", start);
		hash.Add("to", end);
		hash.Add("time", duration);
		// iTween calls these handlers by name, so the strings must match onUpdate and onComplete.
		hash.Add("onupdate", "onUpdate");
		hash.Add("looptype", iTween.LoopType.none);
		hash.Add("easetype", iTween.EaseType.easeInOutCubic);
		hash.Add("oncomplete", "onComplete");
		// Ignoring time scale keeps the object flying while Time.timeScale is zero.
		hash.Add("ignoretimescale", true);
		
		iTween.ValueTo(gameObject, hash);
	}

	private void onComplete() {
		if(OnDestinationReached != null) {
			OnDestinationReached(this);
		}
	}
	
	private void onUpdate(Vector3 pos) {
		myTransform.position = pos;
	}


}
