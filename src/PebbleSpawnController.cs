/*
 * Spawns pooled pebble objects at this object's position. Each pebble is launched, then flown to
 * the HUD, then returned to the pool. When the number of arrivals reaches the number spawned,
 * OnPebbleEffectEnded is raised, and PebbleEffect listens for it. Each pebble carries a currency
 * value, so a large reward can be shown with fewer pebbles.
 */
using UnityEngine;
using System;

public class PebbleSpawnController : MonoBehaviour {
    
	public GameObject PebblePrefab;
	public bool isReward;
	
	GameObject worldCamera;	
	GameObject uiCamera;
	PebbleEffectTarget targetIcon;
	Vector3 destination;
	
	public Action OnPebbleEffectEnded;
	
	CustomGameObjectPool objectPool;
	
	public float MagnetSpeed = 5;
	
	int maxPebbleDrop = 5;
	int moveCount = 0;
	int pebbleNumber;
	
	void Awake() {
		PebbleCounterController pebbleCounter = FindObjectOfType(typeof(PebbleCounterController)) as PebbleCounterController;
		destination = pebbleCounter.animator.transform.position;
		
		objectPool = CustomGameObjectPoolHandler.Instance.GetPoolInstance(PebblePrefab, false, 30);
	}
	
	public void PlayEffect(int amountToAdd) {
		Transform trans = this.transform;
        Vector3 pos = trans.position;
        pos.z = -30;
        trans.position = pos;
		
		GameController gameController = FindObjectOfType(typeof(GameController)) as GameController;
		Loot loot = gameController.CurrentConfigData.GetLoot("pebble");
		// Non-reward drops are clamped to between 0 and 20 pebbles. Rewards keep the full amount.
		int count = isReward ? amountToAdd : Mathf.Clamp(amountToAdd, 0, 20);
		
		// A random coin flip decides whether a large reward is merged into fewer pebbles.
		bool isOdd = UnityEngine.Random.Range(0, 2) != 0;
		
		// Increase pebble value if it's a reward and the # is greater than maxPebbleDrop
		int value = 1;
		int leftover = 0;
		// For example, with 23 and a reward on the merging side of the flip, value = 4, leftover =
		// 3 and count = 5. Four pebbles are worth 4 each and the last is worth 7, which adds up to
		// 23.
		if(count > maxPebbleDrop && isReward && isOdd) {
			value = count / maxPebbleDrop;
			leftover = count % maxPebbleDrop;
			count = maxPebbleDrop;
		}
		
		// Stored so PebbleReachedTarget can tell when every spawned pebble has arrived.
		pebbleNumber = count;
		for(int i = 0; i < count; i ++) {
			if(leftover > 0 && i + 1 == count) {
				value += leftover;
			}
			GameObject loot1 = objectPool.CreateInstance(gameObject.transform.position);
			PebblesController loot1Ctrl = loot1.GetComponent<PebblesController>();
			// Each handler unsubscribes itself once it fires, so a reused pooled pebble does not
			// call twice.
			loot1Ctrl.OnLaunchFinished += OnPebbleLaunchFinished;
			loot1Ctrl.PauseExpiration(true);
			loot1Ctrl.LootData = loot;
			loot1Ctrl.SetCurrencyValue(value);
			loot1Ctrl.ToggleIsCollectable(false);
			loot1Ctrl.collectable.IsCollectable = false;
		}
	}
	
	void OnPebbleLaunchFinished(GameObject loot) {
		loot.GetComponent<ZOrdering>().enabled = false;
		loot.GetComponent<PebblesController>().OnLaunchFinished -= OnPebbleLaunchFinished;
		loot.GetComponent<PebblesController>().OnReachedHUD += OnPebbleReachedHUD;
		loot.GetComponent<PebblesController>().FlyToHUD();
	}
	
	void OnPebbleReachedHUD(GameObject loot) {
		loot.GetComponent<PebblesController>().OnReachedHUD -= OnPebbleReachedHUD;
		PebbleReachedTarget(loot);
	}

	void PebbleReachedTarget(GameObject loot) {
		this.objectPool.transform.parent = null;
		objectPool.ReturnInstance(loot);
		
		moveCount += 1;
		// When the count is 0, no pebble spawns and the event is not raised.
		if(moveCount == pebbleNumber && OnPebbleEffectEnded != null) {
			OnPebbleEffectEnded();
		}
	}
}
