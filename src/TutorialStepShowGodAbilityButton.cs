/*
 * Introduces god abilities during the final wave. Start sets the textbox text and takes 4 as the
 * wave id counted as last. OnMonsterSpawned collects monsters of that wave or later and arms
 * Update. When one of them passes 0.46 of its path, Update spawns a popup whose events reveal the
 * ability HUD and then make the unlocked buttons pulse beside a hand pointer. Selecting an ability
 * raises the textbox near the leading monster and starts FollowElks; cancelling brings the pointer
 * back. The step stops either when an ability is cast or when the first mammoth in the combat zone
 * passes 0.34 of its path, and Stop advances progress.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class TutorialStepShowGodAbilityButton : TutorialStepBase 
{
	public GameObject handPointerPrefab;
	public GameObject notifPrefab;
	public GameObject tutorialGodAbilityPopupPrefab;
	public GameObject textBox;

	private TutorialTextboxController textboxController;
	/// <summary>
	/// Spawned monsters whose wave id is at or above lastWaveId; destroyed or inactive entries stay
	/// until a pass prunes them.
	/// </summary>
	private List<GameObject> lastWaveMonsters = new List<GameObject> ();
	bool isInCorrectWave;
	/// <summary>
	/// Flipped on the first matching spawn so the distance check is armed only once.
	/// </summary>
	bool enteredCombatZone;
	bool checkMonsterDistance;
	int lastWaveId;
	GameObject notifInstance;
	HandPointerController handPointerInstance;
	/// <summary>
	/// Where the pointer was last placed, reused to show it again after a cancel.
	/// </summary>
	Vector3 notifPos;
	bool mammothFound;
	WayPoints mammothWayPoint;
	
	// Update is called once per frame
	void Update ()
	{
		if (checkMonsterDistance) {
			foreach (GameObject monster in lastWaveMonsters) {
				// Destroyed entries are skipped here but left in the list.
				if (monster == null) {
					continue;
				}
				WayPoints wayPoint = monster.GetComponent<WayPoints>();
				if (wayPoint.WayPointCompletionPercentage >= 0.46f) {
					// Cleared before spawning, so only one popup is ever created by this check.
					checkMonsterDistance = false;
					GameObject obj = Instantiate(tutorialGodAbilityPopupPrefab) as GameObject;
					obj.GetComponent<TutorialGodAbilityPopupController>().OnTutorialGodAbilityIconsReachedDestination += OnIconsReachedDestination;
					obj.GetComponent<TutorialGodAbilityPopupController>().OnTutorialGodAbilityAnimationComplete += OnAnimationComplete;
					break;
				}
			}
		}
	}

	void Start ()
	{
		textboxController = textBox.GetComponent<TutorialTextboxController>();
		textboxController.OnAnimationUpComplete = HandleUpAnimationComplete;
		textboxController.OnAnimationDownComplete = HandleDownAnimationComplete;
		textboxController.ChangeText ("TAP!");
		// Monsters with MonsterWaveId 4 or higher count as the last wave.
		lastWaveId = 4;
	}

	void OnEnable ()
	{
		Messenger<GameObject>.AddListener("EventMonsterSpawned", OnMonsterSpawned);
		Messenger<GameObject>.AddListener("savethecave.event.waypointcollider.enteredcombatzone", OnMonsterEnteredCombatZone);
		Messenger<string>.AddListener("EventGodAbilitySelected", OnGodAbilitySelected);
		Messenger<string>.AddListener("EventGodAbilityCancelled", OnGodAbilityCanceled);
		Messenger<string, Vector3, GodAbilityUpgrade>.AddListener("EventGodAbilityCast", OnGodAbilityCast);
	}

	void OnDisable ()
	{
		Messenger<GameObject>.RemoveListener("EventMonsterSpawned", OnMonsterSpawned);
		Messenger<GameObject>.RemoveListener("savethecave.event.waypointcollider.enteredcombatzone", OnMonsterEnteredCombatZone);
		Messenger<string>.RemoveListener("EventGodAbilitySelected", OnGodAbilitySelected);
		Messenger<string>.RemoveListener("EventGodAbilityCancelled", OnGodAbilityCanceled);
		Messenger<string, Vector3, GodAbilityUpgrade>.RemoveListener("EventGodAbilityCast", OnGodAbilityCast);
	}

	public override void Load()
	{
		base.Load();
	}
	
	public override void Play ()
	{
		base.Play();
	}
	
	public override void Stop ()
	{
		// Stop can be reached from a cast or from the mammoth coroutine, and both paths advance
		// progress.
		base.Stop();

		if (handPointerInstance != null) {
			handPointerInstance.Stop ();
		}

		lastWaveMonsters.Clear ();
		AdvanceProgress ();
	}

	void StartPulse ()
	{
		GodAbilityButtonsManager buttonsManager = FindObjectOfType(typeof(GodAbilityButtonsManager)) as GodAbilityButtonsManager;

		// Each unlocked button pulses. The single pointer is moved each time, so with several
		// unlocked buttons it ends 13 units below the last one.
		for (int i = 0; i < buttonsManager.buttons.Length; i++) {
			GodAbilityButtonController button = buttonsManager.buttons[i];
			if (button.isUnlocked) {
				button.Pulse = true;
				notifPos = new Vector3(button.transform.position.x, button.transform.position.y - 13, button.transform.position.z);
				CreateNotifInstance(notifPos);
			}
		}
	}

	void CreateNotifInstance (Vector3 position)
	{
		// The pointer is instantiated on first use and reused after that.
		if (handPointerInstance == null) {
			GameObject obj = Instantiate(handPointerPrefab) as GameObject;
			obj.transform.position = position;
			handPointerInstance = obj.GetComponent<HandPointerController>();
		}

		handPointerInstance.transform.position = position;
		handPointerInstance.gameObject.SetActive (true);
		handPointerInstance.Play (false);
	}

	void OnIconsReachedDestination ()
	{
		tutorialObjectsHandler.HideGodAbilities (false);
	}

	void OnAnimationComplete ()
	{
		StartPulse ();
	}

	void HandleUpAnimationComplete ()
	{
		// Keeps the step beside the leading monster every 0.05 s until a cast cancels it.
		InvokeRepeating ("FollowElks", 0, 0.05f);
	}

	void HandleDownAnimationComplete ()
	{
	}

	IEnumerator coTrackMammothProgress ()
	{
		// Polls every 1.5 s; for example, at 0.30 it keeps waiting and at 0.35 it moves on, then
		// stops the step one frame later.
		while (mammothWayPoint.WayPointCompletionPercentage < 0.34f) {
			yield return new WaitForSeconds(1.5f);
		}

		Debug.Log (mammothWayPoint.WayPointCompletionPercentage);
		yield return null;
		Stop ();
	}

	void OnMonsterSpawned (GameObject monster)
	{
		MonsterPrefabId mPrefabId = monster.GetComponent<MonsterPrefabId> ();
		if (mPrefabId.MonsterWaveId >= lastWaveId) {
			if (! lastWaveMonsters.Contains(monster)) {
				lastWaveMonsters.Add (monster);
			}

			if (! enteredCombatZone) {
				enteredCombatZone = true;
				checkMonsterDistance = true;
			}
		}
	}

	void OnMonsterEnteredCombatZone (GameObject monster)
	{
		// Only the first mammoth to enter the combat zone is tracked.
		if (mammothFound) {
			return;
		}

		MonsterPrefabId monsterPrefabId = monster.GetComponent<MonsterPrefabId> ();
		if (monsterPrefabId.MonsterKey.Equals("mammoth")) {
			mammothFound = true;
			mammothWayPoint = monster.GetComponent<WayPoints>();
			StartCoroutine (coTrackMammothProgress());
		}
	}

	void OnGodAbilitySelected (string godAbilityKey)
	{
		GodAbilityButtonsManager buttonsManager = FindObjectOfType(typeof(GodAbilityButtonsManager)) as GodAbilityButtonsManager;
		
		for (int i = 0; i < buttonsManager.buttons.Length; i++) {
			GodAbilityButtonController button = buttonsManager.buttons[i];
			if (button.isUnlocked) {
				button.Pulse = false;
			}
		}

		// Null and inactive entries go first, so the IsDead pass below only sees live objects.
		lastWaveMonsters.RemoveAll(delegate (GameObject item)
		{
			return item == null || item.activeSelf == false;
		});

		lastWaveMonsters.RemoveAll(delegate (GameObject item)
		{
			return item.GetComponent<Health>().IsDead();
		});

		// Sorting is ascending by path completion, so Last() is the monster furthest along; for
		// values 0.2, 0.5 and 0.6 it picks 0.6.
		lastWaveMonsters.Sort(delegate (GameObject x, GameObject y) {
			return x.GetComponent<WayPoints>().WayPointCompletionPercentage.CompareTo(y.GetComponent<WayPoints>().WayPointCompletionPercentage);
		});

		if (lastWaveMonsters.Count > 0) {
			GameObject monster = lastWaveMonsters.Last();
			Vector3 monsterPosition = TutorialPointConverter.ConvertToUIPosition (monster.transform.position, null, null);
			monsterPosition.x += 120f;
			monsterPosition.y += 100f;
			transform.position = monsterPosition;

			textboxController.MoveUp ();
		}

		// The pointer is hidden even when no target monster remains.
		handPointerInstance.Stop ();
		handPointerInstance.gameObject.SetActive (false);
	}

	void OnGodAbilityCanceled (string godAbilityKey)
	{
		// A cancel resets the textbox and puts the pointer back at notifPos.
		textboxController.Reset ();
		CreateNotifInstance (notifPos);
	}

	void FollowElks ()
	{
		lastWaveMonsters.RemoveAll (delegate (GameObject item) {
			return item == null;
		});

		// Unlike the selection path, this pass keeps active monsters that are dead.
		lastWaveMonsters.RemoveAll(delegate (GameObject item)
		{
			return item.activeSelf == false;
		});
		
		lastWaveMonsters.Sort(delegate (GameObject x, GameObject y) {
			return x.GetComponent<WayPoints>().WayPointCompletionPercentage.CompareTo(y.GetComponent<WayPoints>().WayPointCompletionPercentage);
		});

		if (lastWaveMonsters.Count > 0) {
			GameObject monster = lastWaveMonsters.Last();
			Vector3 monsterPosition = TutorialPointConverter.ConvertToUIPosition (monster.transform.position, null, null);
			monsterPosition.x += 130f;
			monsterPosition.y += 100f;
			transform.position = monsterPosition;
		}
	}

	void OnGodAbilityCast (string godAbilityKey, Vector3 location, GodAbilityUpgrade data)
	{
		// Stops the repeated follow and the mammoth coroutine before Stop, so neither acts once
		// the step has ended.
		CancelInvoke ("FollowElks");
		StopAllCoroutines ();
		textboxController.MoveDown ();
		Stop ();
	}
}
