/*
 * Shows a looping hand pointer over the rockSlide ability as a one-time hint. At Start it removes
 * itself if the PlayerPrefs flag exists or the stage is neither 2 nor 4. Otherwise it waits for
 * the watched wave and places the pointer 10 seconds later. On the first rockSlide cast it cancels
 * any pending pointer, stores the flag and removes itself.
 */
using UnityEngine;

public class GodAbilityReminder : MonoBehaviour {
	public GodAbilityManager GAManager;
	public GameObject HandPointerStarPrefab;

	private HandPointerController handPointerInstance;
	
	private string GodAbilityReminderKey = "GodAbilityReminder";
	int currentStage;
	int checkForWave;
	
	void Start() {
		if (PlayerPrefs.HasKey(GodAbilityReminderKey)) {
			Destroy(this);
			return;
		}
		
		currentStage = Singleton<GameHandler>.Instance.LevelManager.CurrentStageId;
		if (currentStage != 2 && currentStage != 4) {
			Destroy(this);
			return;
		}
		
		// Stage 2 watches wave 4, and stage 4 watches wave 1.
		if (currentStage == 2) {
			checkForWave = 4;
		}
		else if (currentStage == 4) {
			checkForWave = 1;
		}
	}
	
	void OnDestroy() {
		// Destroying the component also stops and destroys any pointer it spawned.
		GAManager = null;
		if (handPointerInstance != null) {
			handPointerInstance.Stop();
			Destroy(handPointerInstance.gameObject);
		}
	}
	
	void OnEnable() {
		Messenger<string, Vector3, GodAbilityUpgrade>.AddListener("EventGodAbilityCast", OnGodAbilityCast);
		Messenger<Wave>.AddListener("EventWaveStarted", OnWaveStarted);
	}
	
	void OnDisable() {
		Messenger<string, Vector3, GodAbilityUpgrade>.RemoveListener("EventGodAbilityCast", OnGodAbilityCast);
		Messenger<Wave>.RemoveListener("EventWaveStarted", OnWaveStarted);
	}
	
	private void AddHandPointer() {
		Vector3 abilityIconPosition = GAManager.GetGodAbilityController("rockSlide").transform.position;
		
		GameObject handPointerGO = Instantiate(HandPointerStarPrefab) as GameObject;
		handPointerGO.transform.position = abilityIconPosition;
		handPointerInstance = handPointerGO.GetComponent<HandPointerController>();
		handPointerInstance.Loop = true;
		handPointerInstance.Play(false);
	}
	
	void OnGodAbilityCast(string godAbilityKey, Vector3 location, GodAbilityUpgrade abilityData) {
		if (godAbilityKey.Equals("rockSlide")) {
			// Drops a pending AddHandPointer so no pointer appears after the cast.
			CancelInvoke();
			PlayerPrefs.SetInt(GodAbilityReminderKey, 1);
			PlayerPrefs.Save();
			
			if (handPointerInstance != null) {
				handPointerInstance.Stop();
			}
			
			Destroy(this);
		}
	}
	
	private void OnWaveStarted(Wave waveData) {
		if (waveData.WaveId == checkForWave) {
			// Invoke finds the method by its name string, so renaming AddHandPointer would stop
			// the pointer from appearing.
			Invoke("AddHandPointer", 10f);
		}
	}
}
