/*
 * Points the player at the tank cave so they rally its cavemen there. Start gathers the elks and
 * looks for the tank cave. While the cave is missing it retries, and once found it places the step
 * above the cave, resumes the paused game and plays. Update nags the player once if an elk gets
 * far along its path. A rally dropped on this cave, or an elk reducing an altar's food, calls
 * StopStep. StopStep lowers the textbox, and the textbox's down callback advances the tutorial.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialStepSetTankCaveRally : TutorialStepBase
{
	public GameObject textbox;
	/// <summary>
	/// Ground monsters whose MonsterId is 2, collected in Start; destroyed ones are pruned each
	/// frame while checking.
	/// </summary>
	List<GameObject> elks = new List<GameObject>();
	GameObject tankCave;
	bool didSetRallyPoint;
	/// <summary>
	/// Set by Play and cleared after the nag or in StopStep, so the nag text appears at most once
	/// per Play.
	/// </summary>
	bool checkElkDistance;

	void Awake () {}

	void Update ()
	{
		if (checkElkDistance) {

			// Destroyed Unity objects compare equal to null, so pruning first keeps GetComponent
			// off dead elks.
			elks.RemoveAll (delegate(GameObject item) {
				return item == null;
			});

			foreach (GameObject elk in elks) {

				float p = elk.GetComponent<WayPoints> ().WayPointCompletionPercentage;

				// For example, an elk at 0.8 of its waypoint path triggers the nag; an elk at 0.5
				// does not.
				if (p >= 0.75f) {

					textbox.GetComponent<TutorialTextboxController> ().ChangeText ("Why aren't you rallying?!");
					checkElkDistance = false;
					break;
				}
			}
		}
	}

	void OnDestroy ()
	{
		tankCave = null;
		elks.Clear ();
	}

	void Start ()
	{
		// Start can run again through the Invoke retry below, so clearing first keeps each elk
		// from being listed twice.
		elks.Clear ();
		GameObject[] allMonsters = GameObject.FindGameObjectsWithTag ("monsterGround");

		foreach (GameObject monster in allMonsters) {
			int prefabId = monster.GetComponent<MonsterPrefabId> ().MonsterId;
			if (prefabId == 2) {
				elks.Add (monster);
			}
		}

		CaveController[] _caves =  (CaveController[])FindObjectsOfType (typeof(CaveController));

		foreach (CaveController cave in _caves) {
			// Only the tank cave in slot 1 counts; tank caves in other slots are ignored.
			if (cave.caveKey.Equals ("tankCave") && cave.CaveSlotId == 1) {
				tankCave = cave.gameObject;
				break;
			}
		}

		// The tank cave may still be under construction when the step starts: it looks again.
		if (tankCave == null) {
			// Invoke by name reruns all of Start, elk scan included, every half second until the
			// cave is found.
			Invoke ("Start", 0.5f);
			return;
		}

		Vector3 p0 = TutorialPointConverter.ConvertToUIPosition (tankCave.transform.position, null, null);
		// Lifts the step 185 units above the cave's UI position.
		p0.y += 185f;

		transform.position = p0;

		// The callbacks are set before Play so the MoveUp it triggers reports back to this step.
		textbox.GetComponent<TutorialTextboxController> ().OnAnimationUpComplete = HandleAnimationUpComplete;
		textbox.GetComponent<TutorialTextboxController> ().OnAnimationDownComplete = HandleAnimationDownComplete;
		textbox.GetComponent<TutorialTextboxController> ().ChangeText ("Rally your tank cavemen here!");
		// The elk step left the game, the monsters and the waves paused: they go on once the tank
		// cave stands, so the elks walk on (the nag, the altar) while the player rallies.
		Messenger.Broadcast ("EventTutorialGameResume", MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger.Broadcast ("EventMonsterMovementResume", MessengerMode.DONT_REQUIRE_LISTENER);
		tutorialObjectsHandler.PauseMonsterWaves (false);
		// Load also calls Play; whether that call or this one takes effect depends on canPlay.
		Play ();
	}

	void OnEnable ()
	{
		// Listening only while enabled means a disabled step ignores rallies and altar events.
		Messenger<int, GameObject, Vector2>.AddListener ("EventRallyDropped", OnRallyPointDropped);
		Messenger<FoodAltarController, GameObject>.AddListener ("EventFoodReduced", OnFoodReduced);
	}

	void OnDisable ()
	{
		Messenger<int, GameObject, Vector2>.RemoveListener ("EventRallyDropped", OnRallyPointDropped);
		Messenger<FoodAltarController, GameObject>.RemoveListener ("EventFoodReduced", OnFoodReduced);
	}

	void StopStep ()
	{
		// StopStep does not advance by itself: MoveDown's completion calls
		// HandleAnimationDownComplete, which does.
		textbox.GetComponent<TutorialTextboxController> ().StopLoopArrow ();
		checkElkDistance = false;
		textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = false;
		textbox.GetComponent<TutorialTextboxController> ().MoveDown ();
	}

	public override void Load()
	{
		base.Load();
		Play();
	}

	public override void Play ()
	{
		if (! canPlay) {
			return;
		}
		checkElkDistance = true;
		textbox.GetComponent<TutorialTextboxController>().ignoreTimeScale = false;
		textbox.GetComponent<TutorialTextboxController>().MoveUp();
		base.Play();
	}

	public override void Stop ()
	{
		if (! canStop) {
			return;
		}
		base.Stop();
	}

	void HandleAnimationUpComplete ()
	{
		if (callback != null) {
			callback.OnAnimationUpComplete(this);
		}

		// The arrow starts looping half a second after the textbox is fully up.
		base.Invoke ("Loop", 0.5f);
	}

	void Loop ()
	{
		textbox.GetComponent<TutorialTextboxController>().LoopArrow(0.2f);
	}

	void HandleAnimationDownComplete ()
	{
		if (callback != null) {
			callback.OnAnimationDownComplete(this);
		}
		
		AdvanceProgress ();
	}

	void OnRallyPointDropped (int caveSlotId, GameObject cave, Vector2 rallyMarkerPosition)
	{
		// Only a rally on this exact cave object ends the step; slot id and marker position are
		// ignored.
		if (tankCave == cave) {
			StopStep ();
		}
	}

	void OnFoodReduced (FoodAltarController foodAltar, GameObject monster)
	{
		// An elk reaching the altar also ends the step, so the tutorial moves on even if the
		// player never rallies.
		if (elks.Contains (monster)) {
			StopStep ();
		}
	}
}
