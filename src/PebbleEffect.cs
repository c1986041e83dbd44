/*
 * Item ability that grants pebbles. SetData stores the amount and marks reward items, and
 * PlayEffect asks the spawn controller to fly that many pebbles to the HUD. When the controller
 * reports that all have arrived, this component plays its sound once, animates the counter icon
 * and starts UpdatePebbles. UpdatePebbles adds one pebble per step and then calls the completion
 * delegate. Only the server or an offline game changes the currency.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PebbleEffect : MonoBehaviour, IItemAbility {
	
	public PebbleSpawnController pebbleSpawnController;
	PebbleCounterController pebbleCounter;
	PlayerCurrency playerCurrency;
	int amountToAdd;
	bool isPlaying;
	bool hasSFXPLayed;
	
	ItemAbilityDelegate OnItemAbilityCompleted;
	
	void Awake() {
		playerCurrency = FindObjectOfType(typeof(PlayerCurrency)) as PlayerCurrency;
		pebbleCounter = FindObjectOfType(typeof(PebbleCounterController)) as PebbleCounterController;
	}
	
	void OnDestroy() {
		pebbleCounter = null;
		playerCurrency = null;
	}
	
	void OnEnable() {
		pebbleSpawnController.OnPebbleEffectEnded += OnEventPebbleEffectEnded;
	}
	
	void OnDisable() {
		pebbleSpawnController.OnPebbleEffectEnded -= OnEventPebbleEffectEnded;
	}
	
	void Start () {
	}
	
	IEnumerator UpdatePebbles() {
		while(amountToAdd != 0) {
			// Clients still count down so the completion delegate fires, but they leave the
			// currency alone.
			if (Network.isServer || Network.peerType == NetworkPeerType.Disconnected) {
				playerCurrency.Pebbles++;
			}
			
			amountToAdd--;
			// Waiting one frame's deltaTime spaces the increments about a frame apart, so 20
			// pebbles take roughly 20 steps.
			yield return new WaitForSeconds(Time.deltaTime);
		}
		
		if(OnItemAbilityCompleted != null) {
			OnItemAbilityCompleted(this.gameObject);
		}
		isPlaying = false;
		yield return null;
	}
	
	public void SetData(ItemAbilityUpgrade itemData) {
		amountToAdd = itemData.Count;
		// Marking the item as a reward lifts the spawn controller's cap of 20 pebbles.
		if(itemData.ItemKey.Equals("PebbleReward")) {
			pebbleSpawnController.isReward = true;
		}
	}
	
	public void PlayEffect() {
		// Calls are ignored while the currency is still being counted up.
		if(isPlaying) {
			return;
		} else {
			pebbleSpawnController.PlayEffect(amountToAdd);
		}
	}
	
	public void SetCompletedDelegate(ItemAbilityDelegate del) {
		OnItemAbilityCompleted = del;
	}
	
	public List<string> SpawnPointRestrictionTags() {
		List<string> notSpawnOnThis = new List<string>();
		return notSpawnOnThis;
	}
	
	void OnEventPebbleEffectEnded() {
		// The sound plays at most once for the life of this component, and only when sound effects
		// are on.
		if(Singleton<SoundStatus>.Instance.SfxOn && !hasSFXPLayed ) {
 				this.GetComponent<AudioSource>().Play();
				hasSFXPLayed = true;
		}
		
		isPlaying = true;
		pebbleCounter.AnimatePebbleIcon();
		StartCoroutine("UpdatePebbles");
	}
}
