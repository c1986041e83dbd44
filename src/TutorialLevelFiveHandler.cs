/*
 * Runs two independent tutorial sequences, repair and upgrade, side by side. Each is a list of
 * step components that is consumed from the front. Awake wires every step to this callback, the UI
 * camera, the objects handler and the spotlight, disables it and files the list under a tag. Start
 * drops any sequence whose PlayerPrefs keys show it as finished and loads the first step of each
 * remaining list. Steps report back through AdvanceProgress, which destroys the finished head step
 * and loads the next one. Once every list is empty, loot expiration is restored, the next wave is
 * scheduled and this object destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialLevelFiveHandler : MonoBehaviour, ITutorialStepCallback {
	public const string TutorialRepairFinishKey = "RepairIntroDone";
	public const string TutorialBoneBarricadeFinishKey = "BoneBarricadeIntroDone";
	public const string TutorialUpgradeIntroFinishKey = "UpgradeCaveIntroDone";

	public TutorialSpotlightController spotlightController;
	public TutorialUIHandler uiHandler;

	TutorialObjectsHandler objectHandler;
	Camera uiCamera;
	/// <summary>
	/// Keyed by step tag. The head of each list is always the active step.
	/// </summary>
	Dictionary<string, List<TutorialStepBase>> tutorialSteps = new Dictionary<string, List<TutorialStepBase>>();
	/// <summary>
	/// One-based position of the active step in each tag's sequence, reported in the completion
	/// message.
	/// </summary>
	Dictionary<string, int> tutorialStepProgress = new Dictionary<string, int>();

	public List<TutorialStepBase> repairBarricadeSteps = new List<TutorialStepBase>();
	public List<TutorialStepBase> upgradeCaveSteps = new List<TutorialStepBase>();

	void Awake() {
		spotlightController = FindObjectOfType(typeof(TutorialSpotlightController)) as TutorialSpotlightController;
		uiHandler = FindObjectOfType(typeof(TutorialUIHandler)) as TutorialUIHandler;
	
		objectHandler = GetComponent<TutorialObjectsHandler>();
		// The objects handler must sit on this same GameObject. Camera panning stays off while the
		// tutorial runs.
		objectHandler.panController = FindObjectOfType(typeof(CameraPanController)) as CameraPanController;
		objectHandler.ToggleCameraPan(false);
		uiCamera = GameObject.Find ("UICamera").GetComponent<Camera>();

		AddTutorialSteps("RepairTutorial", repairBarricadeSteps);
		AddTutorialSteps("UpgradeTutorial", upgradeCaveSteps);
	}

	void Start() {
		StartTutorial();
	}


	void SetUpObjectHandlerForSteps(List<TutorialStepBase> steps) {
		for (int i=0;i<steps.Count;i++) {
			TutorialStepBase step = steps[i];
			step.callback = this;
			step.activeCamera = uiCamera;
			step.tutorialObjectsHandler = objectHandler;
			step.spotlightController = spotlightController;
			step.enabled = false;
		}
	}

	void AddTutorialSteps(string key, List<TutorialStepBase> steps) {
		SetUpObjectHandlerForSteps(steps);
		AddStepTag(key, steps);
		tutorialSteps.Add(key, steps);
	}

	void AddStepTag(string stepTag, List<TutorialStepBase> steps) {
		foreach(TutorialStepBase step in steps) {
			step.stepTag = stepTag;
		}
	}

	/// <summary>
	/// Returns true only when every remaining list is empty, and also when no sequences are left at
	/// all.
	/// </summary>
	bool ShouldStopTutorial() {
		bool shouldStop = true;
		foreach(List<TutorialStepBase> steps in tutorialSteps.Values) {
			if (steps.Count > 0) {
				shouldStop = false;
				break;
			}
		}
		return shouldStop;
	}
	
	void StartTutorial() {
		// Loot does not expire while the tutorial runs. StopTutorial turns expiration back on.
		LootDropper.pauseLootExpiration = true;

		// Maybe already shown these tutorials, check and remove
		if (PlayerPrefs.HasKey(TutorialRepairFinishKey) && PlayerPrefs.HasKey(TutorialBoneBarricadeFinishKey)) {
			// The repair sequence is skipped only when both of its keys exist. Sequences removed
			// here never get a progress counter.
			tutorialSteps.Remove("RepairTutorial");
		}
		if (PlayerPrefs.HasKey(TutorialUpgradeIntroFinishKey)) {
			tutorialSteps.Remove("UpgradeTutorial");
		}

		// When both sequences were already seen, stopping at once still schedules the next wave.
		if (tutorialSteps.Count == 0) {
			StopTutorial();
			return;
		}

		foreach(string stepTag in tutorialSteps.Keys) {
			// Counters start at 1 because the first step of each list is loaded just below.
			tutorialStepProgress.Add(stepTag, 1);
		}

		foreach(List<TutorialStepBase> steps in tutorialSteps.Values) {
			if (steps.Count > 0) {
				TutorialStepBase stepBase = steps[0];
				stepBase.enabled = true;
				stepBase.Load();
			}
		}
	}

	void StopTutorial() {
		LootDropper.pauseLootExpiration = false;

		MonsterWavesHandler waveHandler = FindObjectOfType(typeof(MonsterWavesHandler)) as MonsterWavesHandler;
		waveHandler.ScheduleNextWave(false);

		Destroy(gameObject);
	}
	
	public void OnAnimationUpComplete(ITutorialStep step) {
		Messenger<ITutorialStep>.Broadcast("savethecave.event.tutorialmessages.step.up.animation.completed", step, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	public void OnAnimationDownComplete(ITutorialStep step) {
		Messenger<ITutorialStep>.Broadcast("savethecave.event.tutorialmessages.step.down.animation.completed", step, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	/// <summary>
	/// For example, with three repair steps, the first completion reports 1, destroys step one,
	/// loads step two and stores 2. The third completion reports 3 and empties the list, and the
	/// tutorial stops only if the upgrade list is empty too.
	/// </summary>
	public void AdvanceProgress(ITutorialStep step, string stepTag) {
		int progress = tutorialStepProgress[stepTag];

		// The message reports the count from before this completion and a label made of the tag
		// and the step's type name.
		Messenger<int, string>.Broadcast("savethecave.event.tutorialmessages.step.completed", progress, stepTag+"-"+step.GetType().ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
		
		List<TutorialStepBase> steps = tutorialSteps[stepTag];
		
		if (steps.Count > 0) {
			var lastStep = steps[0];
			steps.RemoveAt(0);
			Destroy(lastStep.gameObject);
						
			if (steps.Count > 0) {
				TutorialStepBase nextStep = steps[0];
				nextStep.enabled = true;
				nextStep.Load();
				
				progress++;
				tutorialStepProgress[stepTag] = progress;
			} else if (ShouldStopTutorial()) {
				StopTutorial();
			}
		} else if (ShouldStopTutorial()) {
			StopTutorial();
		}
	}
}
