/*
 * Spawns count food sprites one after another, each a random sprite name from foodSpriteNames on a
 * new copy of foodPrefab, and sends each flying from start to end. OnFlyStarted fires as each one
 * leaves and OnFlyCompleted fires as each one arrives, after that copy is destroyed.
 */
using UnityEngine;
using System;
using System.Collections;

public class VictoryFoodFillController : MonoBehaviour {

	public GameObject foodPrefab;
	public string[] foodSpriteNames;
	
	public System.Action OnFlyCompleted;
	public System.Action OnFlyStarted;
	
	public void FillFood(Vector3 start, Vector3 end, int count, float fillInterval) {
		StartCoroutine(Fly(start, end, count, fillInterval));
	}
	
	private IEnumerator Fly(Vector3 start, Vector3 end, int count, float fillInterval) {
		// A count of zero or less spawns nothing and raises no events.
		for(int i=0;i<count;i++) {
			GameObject food = RandomFood();
			VictoryFoodFlyController vfc = food.GetComponent<VictoryFoodFlyController>();
			vfc.OnDestinationReached = onFlyCompleted;
			vfc.Fly(start, end, 0.1f);
			if(OnFlyStarted!=null) {
				OnFlyStarted();	
			}
			// Waits fillInterval of real time between spawns; with 5 foods and 0.1 that spreads
			// them over about 0.5 seconds.
			yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(fillInterval));
		}
		
	}
	
	private GameObject RandomFood() {
		// The int Range excludes its upper bound, so any index into the array can be picked; the
		// array must not be empty.
		int idx = UnityEngine.Random.Range(0, foodSpriteNames.Length);
		string randomFoodSprite = foodSpriteNames[idx];
		GameObject go = GameObject.Instantiate(foodPrefab) as GameObject;
		tk2dSprite sprite = go.GetComponent<tk2dSprite>();
		sprite.SetSprite(randomFoodSprite);
		return go;
	}
	
	private void onFlyCompleted(VictoryFoodFlyController vfc) {
		// The callback is cleared before the object is destroyed.
		vfc.OnDestinationReached = null;		
		GameObject.Destroy(vfc.gameObject);
		if(OnFlyCompleted!=null) {
			OnFlyCompleted();	
		}
	}
}
