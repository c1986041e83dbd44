/*
 * Runs one linear tutorial on level three, but only if the PlayerPrefs key for the hero-throw
 * popup is absent; otherwise the handler destroys itself at Start. Awake makes this object the
 * callback of every step and disables it. StartTutorial activates all step objects, optionally
 * greys out the scene, and loads the first step after half a second. Each AdvanceProgress call
 * loads the next step in list order. After the last step, the handler broadcasts the end and
 * destroys the steps and itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialLevelThreeHandler : MonoBehaviour, ITutorialStepCallback {
	public TutorialObjectsHandler objectsHandler;
	public List<TutorialStep> steps;
	public TutorialSpotlightController spotlightController;
	
	/// <summary>
	/// Guards against starting the tutorial twice.
	/// </summary>
	bool tutorialStarted;
	
	/// <summary>
	/// Index of the next step to load, which also equals the number of steps loaded so far.
	/// </summary>
	int progress = 0;
	int maxProgress;
	
	public bool greyOut = true;
	
	void Awake()
	{
		for(int i=0;i<steps.Count;i++)
		{
			TutorialStep step = steps[i];
			
			TutorialStepBase stepBase = step.gameObject.GetComponent<TutorialStepBase>();
			stepBase.callback = this;
			stepBase.enabled = false;
		}
		
		// Fixed in Awake, so later changes to the steps list are not counted.
		maxProgress = steps.Count;
	}
	
	void OnEnable() {
		
	}
	
	void OnDisable() {
		
	}
	
	void Start()
	{
		MonsterWavesHandler waveHandler = FindObjectOfType(typeof(MonsterWavesHandler)) as MonsterWavesHandler;
		// The next wave is scheduled before the check, so it happens whether or not the tutorial
		// runs.
		waveHandler.ScheduleNextWave(false);
		
		if (PlayerPrefs.HasKey("HeroThrowPopUpShownKey"))
		{
			Destroy(gameObject);
		}
		else
		{
			StartTutorial();
		}
	}
	
	void StartTutorial()
	{
		if (tutorialStarted) return;
		
		tutorialStarted = true;
		
		Messenger.Broadcast("savethecave.event.tutorialmessages.started", MessengerMode.DONT_REQUIRE_LISTENER);
		for(int i=0;i<steps.Count;i++)
		{
			TutorialStep step = steps[i];
			step.gameObject.SetActive(true);
		}
		
		if (greyOut) Messenger.Broadcast("savethecave.event.spritediffuser.diffuse", MessengerMode.DONT_REQUIRE_LISTENER);
		
		StartCoroutine(coWaitStartTutorial(0.5f));
	}
	
	IEnumerator coWaitStartTutorial(float wait=1f)
	{
		yield return new WaitForSeconds(wait);
		StartNextTutorial();
	}
	
	void StartNextTutorial()
	{
		// With three steps, calls one to three load steps 0, 1 and 2. The fourth call, made by the
		// last step's completion, ends the tutorial.
		if (progress < maxProgress)
		{
			TutorialStep step = steps[progress];
			TutorialStepBase stepBase = step.gameObject.GetComponent<TutorialStepBase>();
			stepBase.enabled = true;
			stepBase.Load();
			progress++;
		}
		else
		{
			Messenger.Broadcast("savethecave.event.tutorialmessages.ended", MessengerMode.DONT_REQUIRE_LISTENER);
			
			foreach(TutorialStep step in steps)
			{
				Destroy(step.gameObject);
			}
			
			Destroy(gameObject);
		}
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
		// The tag is ignored here because the order comes only from the steps list.
		StartNextTutorial();
	}
}
