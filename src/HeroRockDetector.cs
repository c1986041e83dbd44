/*
 * Detects objects tagged "Rock" that touch the hero's box collider and reports the first one that
 * arrives and the moment none are left. Contact callbacks keep a running count. RecheckForRock
 * re-queries physics directly to resynchronise.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HeroRockDetector : MonoBehaviour, ObjectColliderReceiver {
	public BoxCollider boxCollider;
	private int detectedRockCount;
	private string rockTag = "Rock";
	public Action<GameObject> OnRockInVicinity;
	public Action<GameObject> OnRockOutOfVicinity;
	
	private void OnStart(){
		
	}
	
	void Update () {
		
	}
	
	public void RecheckForRock(){
		// Uses the larger of the x and y extents, so for extents 0.5 and 1.5 the radius is 1.5;
		// the z extent is ignored.
		float radius = boxCollider.bounds.extents.x>boxCollider.bounds.extents.y?boxCollider.bounds.extents.x:boxCollider.bounds.extents.y;
		Collider[] colliders = Physics.OverlapSphere(boxCollider.bounds.center,radius);
		List<Collider> rocksInRange = new List<Collider>();
		for(int i=0; i<colliders.Length;i++){
			Collider tempCollider = colliders[i];
			// The sphere is only a broad search; the exact box-bounds test filters its results.
			if(boxCollider.bounds.Intersects(tempCollider.bounds)){
				if(tempCollider.tag.Equals(rockTag)){
					rocksInRange.Add(tempCollider);
				}
			}
		}
		// The out event passes null here, so listeners must accept a null rock; a non-empty result
		// leaves the count as it was.
		if(rocksInRange.Count == 0){
			detectedRockCount = 0;
			if(OnRockOutOfVicinity != null){
				OnRockOutOfVicinity(null);
			}
		}else{
			if(OnRockInVicinity != null){
				OnRockInVicinity(rocksInRange[0].gameObject);
			}
		}
	}
	
	public void ContactMade(GameObject collidedObject){
		if(collidedObject.CompareTag(rockTag)){
			detectedRockCount++;
			// Fires only on the change from zero to one, so overlapping rocks produce a single
			// event.
			if(detectedRockCount == 1){
				if(OnRockInVicinity != null){
					OnRockInVicinity(collidedObject);
				}
			}
		}
	}
	
	public void ContactStay(GameObject collidedObject){
		
	}
	
	public void ContactRemoved(GameObject collidedObject){
		if(collidedObject.CompareTag(rockTag)){
			detectedRockCount--;
			// Uses <= 0 so that surplus removals still report the rock as gone.
			if(detectedRockCount <= 0){
				if(OnRockOutOfVicinity != null){
					OnRockOutOfVicinity(collidedObject);
				}
			}
		}
	}
}
