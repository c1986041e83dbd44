/*
 * Teaches the player to pick up a pebble dropped by a dying monster. When a pebble finishes
 * launching, OnPebbleLaunchComplete registers it as uncollectable, moves the step above it and
 * calls Play. Play pauses waves, monster movement and the game, raises the textbox and lets the
 * hero walk. Update waits for the hero to get within 30 units of a tracked pebble, then sends that
 * pebble flying to the HUD. PebbleReachedHUD restores the pebbles, resumes play, grants one
 * pebble, saves and advances the tutorial. A monster reaching the altar also advances the
 * tutorial.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialStepShrewDied : TutorialStepBase
{
	public GameObject textbox;

	/// <summary>
	/// Launched pebbles, each added once; the one the hero reaches is removed before it flies.
	/// </summary>
	List<GameObject> pebbles = new List<GameObject> ();
	GameObject heroCaveman;
	bool shouldPickUpPebble;
	GameObject pebbleDropped;
	Vector3 destination;

	void Start ()
	{
		// The hero is looked up once by tag, so it must exist when Start runs.
		heroCaveman = GameObject.FindGameObjectWithTag ("Hero");

		textbox.GetComponent<TutorialTextboxController> ().OnAnimationUpComplete = HandleAnimationUpComplete;
		textbox.GetComponent<TutorialTextboxController> ().OnAnimationDownComplete = HandleAnimationDownComplete;
		textbox.GetComponent<TutorialTextboxController> ().ChangeText ("Look! Pebbles!");
	}
	
	void OnEnable ()
	{
		Messenger<GameObject>.AddListener("EventObjectHasDied", OnObjectDied);
		Messenger<GameObject>.AddListener("EventMonsterDroppedPebble", EventMonsterDroppedPebble);
		Messenger<GameObject>.AddListener("EventPebbleLaunchingComplete", OnPebbleLaunchComplete);
		Messenger<GameObject>.AddListener("EventMonsterHasReachedEndWaypoint", EventMonsterReachedAltar);
	}
	
	void OnDisable ()
	{
		Messenger<GameObject>.RemoveListener("EventObjectHasDied", OnObjectDied);
		Messenger<GameObject>.RemoveListener("EventMonsterDroppedPebble", EventMonsterDroppedPebble);
		Messenger<GameObject>.RemoveListener("EventPebbleLaunchingComplete", OnPebbleLaunchComplete);
		Messenger<GameObject>.RemoveListener("EventMonsterHasReachedEndWaypoint", EventMonsterReachedAltar);
	}

	void Update ()
	{
		if (shouldPickUpPebble) {
			foreach (GameObject pebble in pebbles) {
				// For example, a distance of 25 triggers the pickup and 31 does not.
				float dis = Vector2DHelper.DistanceBetwenPoints (heroCaveman.transform.position, pebble.transform.position);
				if (dis <= 30) {
					textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = false;
					textbox.GetComponent<TutorialTextboxController> ().MoveDown ();
					// Magnetism is turned off so the pebble moves only through FlyToHUD.
					pebble.GetComponent<LootsController>().collectable.CanMagnet = false;
					pebble.GetComponent<LootsController>().collectable.CanTurnMagnetOn = false;
					shouldPickUpPebble = false;
					pebbleDropped = pebble;
					// Removing during the foreach is followed straight away by break, so the
					// enumerator is never advanced afterwards.
					pebbles.Remove (pebbleDropped);
					// The subscription comes before FlyToHUD so the arrival is caught; the handler
					// unsubscribes itself.
					pebbleDropped.GetComponent<LootsController>().OnReachedHUD += PebbleReachedHUD;
					pebbleDropped.GetComponent<LootsController>().FlyToHUD ();
					// The remaining pebbles become collectable and drop to zOffset -30.
					EnableCollectable ();
					break;
				}
			}
		}
	}

	public override void Load()
	{
		base.Load();
		// Load resumes monster movement; Play pauses it again once a pebble lands.
		Messenger.Broadcast ("EventMonsterMovementResume", MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	public override void Play ()
	{
		if (! canPlay) {
			return;
		}
		// Play is triggered once per launched pebble through OnPebbleLaunchComplete and is gated
		// by canPlay.
		tutorialObjectsHandler.PauseMonsterWaves (true);
		Messenger.Broadcast ("EventMonsterMovementPause", MessengerMode.DONT_REQUIRE_LISTENER);
		TutorialUIHandler tutorialUIHandler = FindObjectOfType(typeof(TutorialUIHandler)) as TutorialUIHandler;
		tutorialUIHandler.ShowAllObjects();

		tutorialObjectsHandler.ShowPebbleHUD(false);
		tutorialObjectsHandler.ShowFlowerHUD(false);
		tutorialObjectsHandler.FreezeHero(true);
		Messenger.Broadcast("EventTutorialGamePause", MessengerMode.DONT_REQUIRE_LISTENER);

		textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = false;
		textbox.GetComponent<TutorialTextboxController>().MoveUp();

		// The hero is frozen and unfrozen in the same call, so it ends up free. Input is enabled
		// so the player can walk to the pebble while monsters and waves stay paused.
		tutorialObjectsHandler.FreezeHero(false);
		inputDispatcher.enabled = true;

		shouldPickUpPebble = true;
		
		base.Play();
	}
	
	public override void Stop ()
	{
		if (! canStop) {
			return;
		}

		// On Stop, leftover pebbles can be magnetised again but are not collectable.
		foreach (GameObject pebble in pebbles) {
			pebble.GetComponent<LootsController>().collectable.CanTurnMagnetOn = true;
			pebble.GetComponent<LootsController>().collector.IsCollectable = false;
		}

		base.Stop();
	}

	void HandleAnimationDownComplete ()
	{
		if (callback != null) {
			callback.OnAnimationDownComplete(this);
		}
	}

	void HandleAnimationUpComplete ()
	{
		if (callback != null) {
			callback.OnAnimationUpComplete(this);
		}
	}

	void OnObjectDied (GameObject obj)
	{
		// Any monster death makes one CaveController, the first one FindObjectOfType returns,
		// interactable for the hero.
		if (MonsterTags.IsAMonster (obj)) {
			CaveController caveController = FindObjectOfType<CaveController> ();
			if (caveController != null) {
				caveController.heroInteractableController.Interactable = true;
			}
		}
	}

	void EnableMonsterColliders (bool enable)
	{
		// Applies to every ground-tagged monster in the scene at that moment, each of which must
		// have a Collider.
		GameObject[] monsters = GameObject.FindGameObjectsWithTag (MonsterTags.monsterGround);
		foreach (GameObject monster in monsters) {
			monster.GetComponent<Collider>().enabled = enable;
		}
	}

	void EnableCollectable ()
	{
		foreach (GameObject pebble in pebbles) {
			pebble.GetComponent<ZOrdering>().zOffset = -30;
			pebble.GetComponent<LootsController>().collector.IsCollectable = true;
		}
	}

	void ChangeLayerRecursively (Transform trans, string layerName)
	{
		trans.gameObject.layer = LayerMask.NameToLayer (layerName);
		// Depth-first: each child is relayered before its next sibling.
		for (int i = 0; i < trans.childCount; i++) {
			Transform childTrans = trans.GetChild(i);
			ChangeLayerRecursively(childTrans, layerName);
		}
	}

	void SendPebbleToUILayer (GameObject pebble)
	{
		pebble.transform.parent = null;
		pebble.transform.position = TutorialPointConverter.ConvertToUIPosition (pebble.transform.position, null, null);
		pebble.ChangeLayerRecursively ("UIElements");
	}
	
	void OnSpotlightAnimatedChangeRadiusEnded (TutorialSpotlightController spotlight)
	{
		spotlightController.OnSpotlightAnimatedChangeRadiusEnded = null;
	}
	
	void OnSpotlightMoveAnimatedEnded (TutorialSpotlightController spotlight)
	{
		spotlightController.OnSpotlightAnimatedMoveEnded = null;
	}

	void EventMonsterReachedAltar (GameObject monster)
	{
		TutorialUIHandler tutorialUIHandler = FindObjectOfType(typeof(TutorialUIHandler)) as TutorialUIHandler;
		// SendMessage calls ShowAllObjects by name on the handler.
		tutorialUIHandler.SendMessage("ShowAllObjects");

		tutorialObjectsHandler.ShowFlowerHUD(false);
		tutorialObjectsHandler.ShowPebbleHUD(true);
		tutorialObjectsHandler.PauseMonsterWaves (false);
		AdvanceProgress ();
	}

	void OnPebbleLaunchComplete (GameObject pebble)
	{
		// A repeated launch event for the same pebble does not register it again, but it still
		// moves the step and calls Play.
		if (! pebbles.Contains (pebble)) {
			pebbles.Add (pebble);
			pebble.GetComponent<LootsController>().collectable.CanTurnMagnetOn = false;
			pebble.GetComponent<PebblesController>().ToggleIsCollectable(false);
			pebble.GetComponent<ZOrdering>().zOffset = -50;
		}
		
		Vector3 p = TutorialPointConverter.ConvertToUIPosition (pebble.transform.position, null, null);
		// The step sits 40 units right of and 120 above the pebble's UI position and keeps its own
		// z.
		p.x += 40;
		p.y += 120;
		p.z = gameObject.transform.position.z;
		gameObject.transform.position = p;

		PebbleCounterController pebbleCounterController = FindObjectOfType(typeof(PebbleCounterController)) as PebbleCounterController;
		destination = pebbleCounterController.animator.gameObject.transform.position;
		// The target is 10 units below the pebble counter's animator.
		destination.y = destination.y - 10;
		Play ();
	}

	void EventMonsterDroppedPebble (GameObject pebble)
	{
		// Monster colliders stay off from the drop until PebbleReachedHUD turns them back on.
		EnableMonsterColliders (false);
	}

	void PebbleReachedHUD (GameObject loot)
	{
		// Unsubscribing first keeps a later arrival event from running this again.
		loot.GetComponent<LootsController> ().OnReachedHUD -= PebbleReachedHUD;

		foreach (GameObject pebble in pebbles) {
			pebble.GetComponent<LootsController>().collectable.CanTurnMagnetOn = true;
			pebble.GetComponent<PebblesController>().ToggleIsCollectable(true);
			pebble.GetComponent<ZOrdering>().zOffset = -30;
		}

		Messenger.Broadcast ("EventMonsterMovementResume", MessengerMode.DONT_REQUIRE_LISTENER);
		tutorialObjectsHandler.PauseMonsterWaves (false);

		// The pebble that flew is destroyed and replaced by a one-pebble currency grant, which is
		// then saved.
		Destroy (pebbleDropped);
		PlayerCurrency playerCurrency = FindObjectOfType(typeof(PlayerCurrency)) as PlayerCurrency;
		playerCurrency.AddCurrency (CurrencyType.Pebbles, 1);
		Singleton<GameHandler>.Instance.UserSaveData.Save ();
		
		tutorialObjectsHandler.ShowPebbleHUD(true);
		tutorialObjectsHandler.PauseMonsterWaves (false);
		EnableMonsterColliders (true);
		Messenger.Broadcast("EventTutorialGameResume", MessengerMode.DONT_REQUIRE_LISTENER);
		AdvanceProgress ();
	}
}
