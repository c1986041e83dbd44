/*
 * Runs the first level's tutorial as a queue of step components. Awake wires each step to the UI
 * camera, this handler as callback, the objects handler and the spotlight, and leaves all
 * disabled. Start locks the level down (shop, cave slots, listed river tiles, rocks, hero, god
 * abilities, range rings) and shows a welcome popup over a gray overlay; its ContinueToTutorial
 * starts the spotlight and, after 0.25 s, loads the first step. Each finished step calls
 * AdvanceProgress, which destroys it and loads the next until none is left, when StopTutorial
 * records completion and destroys this object. After the double-tap step, wave messages also drive
 * a hand pointer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class TutorialStep {
	public GameObject gameObject;
}

public class TutorialLevelOneHandlerNew : MonoBehaviour, ITutorialStepCallback {
	public GameObject handPointerPrefab;
	HandPointerController handPointerInstance;
	public TutorialSpotlightController tutorialSpotlightController;
	/// <summary>
	/// Used as a queue: index 0 is always the active step, and AdvanceProgress removes and destroys
	/// it.
	/// </summary>
	public List<TutorialStepBase> tutorialSteps;
	public GameObject welcomeTutorialPrefab;
	public GameObject grayOverlayPrefab;
	public TutorialObjectsHandler objectsHandler;
	public TutorialUIHandler uiHandler;
	GameObject caveSlotsHolder;
	GameObject additionalOverlay;
	
	/// <summary>
	/// Set once TutorialStepDoubleTapToBeginBattle completes; until then the wave handlers return
	/// early.
	/// </summary>
	bool useTextBox;
	
	public GameObject WowFactorPrefab;
	GameObject WowFactorInstance;
	
	/// <summary>
	/// The 1-based number of the active step, sent with the step-completed message.
	/// </summary>
	int tutorialStep = 1;
	
	/// <summary>
	/// The IDs of the RiverAnimationController tiles HideRiver hides, filled from the list in
	/// Awake.
	/// </summary>
	List<int> waterIds = new List<int>();
	
	void Awake()
	{
		var ids = new int[] { 8, 4, 3, 6, 5, 9 };
		
		waterIds.AddRange(ids);
		
		objectsHandler = GetComponent<TutorialObjectsHandler>();
		uiHandler = FindObjectOfType(typeof(TutorialUIHandler)) as TutorialUIHandler;
		tutorialSpotlightController = FindObjectOfType(typeof(TutorialSpotlightController)) as TutorialSpotlightController;
		// A scene without an object named UICamera makes Awake throw here.
		Camera uiCamera = GameObject.Find ("UICamera").GetComponent<Camera>();
		
		foreach(TutorialStepBase step in tutorialSteps)
		{
			step.activeCamera = uiCamera;
			step.callback = this;
			// Steps start disabled; only the head is enabled, by coWaitStartTutorial or
			// AdvanceProgress.
			step.enabled = false;
			step.tutorialObjectsHandler = objectsHandler;
			step.spotlightController = tutorialSpotlightController;
		}
		
		// Replaces any prefab set in the inspector with the WowFactor asset from Resources.
		WowFactorPrefab = Resources.Load("WowFactor") as GameObject;
	}
	
	void HideRiver()
	{
		RiverAnimationController[] rivers = FindObjectsOfType(typeof(RiverAnimationController)) as RiverAnimationController[];
		
		foreach(RiverAnimationController river in rivers)
		{
			if (waterIds.Contains(river.ID))
			{
				// Only the sprite and the collider are switched off; the tile object stays active.
				river.spriteAnimator.Sprite.enabled = false;
				river.gameObject.GetComponent<Collider>().enabled = false;
			}
		}
	}
	
	void HideRocks()
	{
		GameObject rockSprites = GameObject.Find("RockSprites");
		
		// Every direct child of RockSprites is taken to carry a RockController.
		foreach(Transform rockHolder in rockSprites.transform)
		{
			RockController rock = rockHolder.gameObject.GetComponent<RockController>();
			rock.Hide();
		}
	}
	
	void Start()
	{
		uiHandler.DestroyAllObjects();
		objectsHandler.EnableItemShop(false);
		
		objectsHandler.DisableFlowerDrop(true);
		
		objectsHandler.ActivateCaveSlot(0, false);
		objectsHandler.ActivateCaveSlot(1, false);
		objectsHandler.ActivateCaveSlot(2, false);
		objectsHandler.ActivateCaveSlot(3, false);
		
		HideRiver();
		HideRocks();

		Messenger.Broadcast("savethecave.event.tutorialmessages.started", MessengerMode.DONT_REQUIRE_LISTENER);
		
		GameObject welcome = GameObject.Instantiate(welcomeTutorialPrefab) as GameObject;
		// Nothing more happens until the popup raises ContinueToTutorial.
		welcome.GetComponent<TutorialWelcomePopup>().ContinueToTutorial += OnContinueToTutorial;
		
		additionalOverlay = GameObject.Instantiate(grayOverlayPrefab) as GameObject;
		
		HeroStateController hero = FindObjectOfType(typeof(HeroStateController)) as HeroStateController;
		hero.FreezeHero = true;
		hero.GetComponent<HeroCaveUpgrader>().EnableUpgradeCapability = false;
		
		if (hero.rangedCombatController != null)
		{
			hero.rangedCombatController.EnableCombat = false;
		}
		
		objectsHandler.HideGodAbilities(true);
		objectsHandler.ShowPauseHUD(false);
		
		// Sets only the flag; PauseLootExpiration(true) later also tells pebbles and flowers.
		LootDropper.pauseLootExpiration = true;
		RadiusPreviewsHandler.EnableRadiusDisplay = false;
	}
	
	void OnEnable() {
		Messenger<Wave, GameObject>.AddListener("EventWaveIndicatorShown", OnWaveIndicatorShown);
		Messenger<Wave>.AddListener("EventWaveIndicatorHidden", OnWaveIndicatorHidden);
		Messenger.AddListener("EventWaveInfoShown", OnWaveInfoShown);
		Messenger<Wave>.AddListener("EventWaveStarted", OnWaveStarted);
		Messenger<Wave>.AddListener("EventWaveCleared", OnWaveCleared);
	}
	
	void OnDisable() {
		Messenger<Wave, GameObject>.RemoveListener("EventWaveIndicatorShown", OnWaveIndicatorShown);
		Messenger<Wave>.RemoveListener("EventWaveIndicatorHidden", OnWaveIndicatorHidden);
		Messenger.RemoveListener("EventWaveInfoShown", OnWaveInfoShown);
		Messenger<Wave>.RemoveListener("EventWaveStarted", OnWaveStarted);
		Messenger<Wave>.RemoveListener("EventWaveCleared", OnWaveCleared);
	}
	
	bool waveIndicatorShowing;
	
	void Update()
	{
		
	}
	
	/// <summary>
	/// Resumes expiry however this object goes, including StopTutorial's Destroy.
	/// </summary>
	void OnDestroy() 
	{
		PauseLootExpiration(false);
	}
	
	IEnumerator coWaitStartTutorial(float wait=1f)
	{
		yield return new WaitForSeconds(wait);
		
		// The list must hold at least one step here.
		TutorialStepBase stepBase = tutorialSteps[0];
		stepBase.enabled = true;
		stepBase.Load();
		
		WowFactorInstance = GameObject.Instantiate(WowFactorPrefab) as GameObject;
	}
	
	void StartTutorial()
	{
		tutorialSpotlightController.On = true;
		
		NewMonsterManager monsterManager = FindObjectOfType(typeof(NewMonsterManager)) as NewMonsterManager;
		if (monsterManager != null) monsterManager.forcedSpawn = true;
		
		PauseLootExpiration(true);
		
		StartCoroutine(coWaitStartTutorial(0.25f));
	}
	
	void PauseLootExpiration(bool pause)
	{
		LootDropper.pauseLootExpiration = pause;
		// The loot flag and both broadcasts always change together, so all dropped items pause or
		// resume at once.
		Messenger<bool>.Broadcast(PebbleController.PAUSE_PEBBLE_EXPIRATION, pause, MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger<bool>.Broadcast(FlowerController.PAUSE_FLOWER_EXPIRATION, pause, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	void StopTutorial()
	{
		NewMonsterManager monsterManager = FindObjectOfType(typeof(NewMonsterManager)) as NewMonsterManager;
		if (monsterManager != null) monsterManager.forcedSpawn = false;

		tutorialSpotlightController.ChangeRadius(0f, 0f, false);
		tutorialSpotlightController.On = false;
		
		Messenger.Broadcast("savethecave.event.tutorialmessages.ended", MessengerMode.DONT_REQUIRE_LISTENER);
		
		PlayerPrefs.SetInt("tutorialLevelComplete", 1);
		PlayerPrefs.Save();
		
		objectsHandler.ShowFlowerHUD(false);
		
		// Destroying this object also runs OnDisable, removing the wave listeners, and OnDestroy,
		// resuming expiry.
		Destroy(gameObject);
	}
	
	public void OnAnimationDownComplete(ITutorialStep step)
	{
		Messenger<ITutorialStep>.Broadcast("savethecave.event.tutorialmessages.step.down.animation.completed", step, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	public void OnAnimationUpComplete(ITutorialStep step)
	{
		Messenger<ITutorialStep>.Broadcast("savethecave.event.tutorialmessages.step.up.animation.completed", step, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	public void AdvanceProgress(ITutorialStep step, string stepTag)
	{
		// GetType compares exact types, so a subclass of these steps does not match.
		if (step.GetType() == typeof(TutorialStepShrewDied))
		{
			PauseLootExpiration(false);
		}
		
		if (step.GetType() == typeof(TutorialStepDoubleTapToBeginBattle))
		{
			useTextBox = true;
		}

		// Sent before tutorialStep is raised, so it numbers the step just finished: with three
		// steps, completions send 1, 2 and 3, and the third empties the list and stops the
		// tutorial.
		Messenger<int, string>.Broadcast("savethecave.event.tutorialmessages.step.completed", tutorialStep, step.GetType().ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
		
		if (tutorialSteps.Count > 0)
		{
			TutorialStepBase lastStep = tutorialSteps[0];
			tutorialSteps.RemoveAt(0);
			Destroy(lastStep.gameObject);
			
			if (tutorialSteps.Count > 0)
			{
				TutorialStepBase nextStep = tutorialSteps[0];
				nextStep.enabled = true;
				nextStep.Load();
				
				tutorialStep++;
			}
			else
			{
				StopTutorial();
			}
		}
		else
		{
			StopTutorial();
		}
	}
	
	void OnContinueToTutorial()
	{
		Destroy(additionalOverlay);
		
		StartTutorial();
	}

	void OnWaveIndicatorShown(Wave waveData, GameObject waveIndicator)
	{
		// Recorded even before useTextBox is set, so OnWaveCleared knows whether an indicator is
		// up.
		waveIndicatorShowing = true;
		if (!useTextBox) return;
		
		// Waves 4 and later get no pointer; currentWaveId lets OnWaveStarted hide the pointer when
		// that wave starts.
		if (waveData.WaveId >= 4) return;
		currentWaveId = waveData.WaveId;
		
		// The pointer is made and placed only once, 10 units below the first indicator shown;
		// later indicators only show it again.
		if (handPointerInstance == null)
		{
			GameObject handPointer = GameObject.Instantiate(handPointerPrefab) as GameObject;
			handPointerInstance = handPointer.GetComponent<HandPointerController>();
			Vector3 uiPos = TutorialPointConverter.ConvertToUIPosition(waveIndicator.transform.position);
			uiPos.y -= 10;
			handPointerInstance.transform.position = uiPos;
		}
		else
		{
			handPointerInstance.gameObject.SetActive(true);
		}
		
		handPointerInstance.Play();
		
		// Wave 3's pointer is hidden at once until wave 2 has been cleared; otherwise it closes
		// itself after 5 seconds.
		if (waveData.WaveId == 3 && !cleared)
		{
			handPointerInstance.Stop();
			handPointerInstance.gameObject.SetActive(false);
		}
		else
		{
			Invoke("ForceClose", 5f);
		}
	}
	
	void OnWaveIndicatorHidden(Wave waveData)
	{
		waveIndicatorShowing = false;
	}
	
	bool cleared;
	
	int currentWaveId;
	
	void OnWaveStarted(Wave waveData)
	{
		// currentWaveId starts at 0, so until an indicator is handled only a wave with ID 0 would
		// close the pointer here.
		if (currentWaveId == waveData.WaveId)
		{
			ForceClose();
		}
	}
	
	void OnWaveCleared(Wave waveData)
	{
		if (!useTextBox) return;
		
		// Clearing wave 2 lets wave 3's indicator keep its pointer and shows the pointer again if
		// an indicator is up.
		if (waveData.WaveId == 2)
		{
			cleared = true;
			
			if (waveIndicatorShowing && handPointerInstance != null)
			{
				// Needs handPointerInstance, which exists once a wave indicator has been shown
				// with useTextBox set.
				handPointerInstance.gameObject.SetActive(true);
				handPointerInstance.Play();
				
				Invoke("ForceClose", 5f);
			}
		}
	}
	
	void OnWaveInfoShown()
	{
		if (!useTextBox) return;
		ForceClose();
	}
	
	/// <summary>
	/// Safe to call repeatedly or before a pointer exists.
	/// </summary>
	void ForceClose()
	{
		if (handPointerInstance != null)
		{
			handPointerInstance.Stop();
			handPointerInstance.gameObject.SetActive(false);
		}
	}

	void OnMoveUpComplete()
	{
		Invoke("ForceClose", 2f);
	}

	void OnMoveDownComplete()
	{
		// Cancels every pending ForceClose, also the 5-second ones scheduled by the wave handlers.
		CancelInvoke("ForceClose");
	}
}
