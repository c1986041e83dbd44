/*
 * Shows the dance-upgrade tip for a fixed time. Play raises the textbox and schedules
 * StopExperienceGain four seconds later, which turns input back on and calls Stop. Stop lowers the
 * textbox, and its down-animation handler notifies the callback and advances the tutorial.
 */
using UnityEngine;

public class TutorialStepUpgradeByDance : TutorialStepBase 
{
	public GameObject textbox;

	void Start()
	{	
		textbox.GetComponent<TutorialTextboxController>().OnAnimationUpComplete = HandleAnimationUpComplete;
		textbox.GetComponent<TutorialTextboxController>().OnAnimationDownComplete = HandleAnimationDownComplete;
		textbox.GetComponent<TutorialTextboxController>().ChangeText("You can now upgrade caves when your hero is dancing near it.");
	}

	void HandleAnimationDownComplete ()
	{
		if (callback != null)
		{
			callback.OnAnimationDownComplete(this);
		}
		AdvanceProgress();
	}
	
	void HandleAnimationUpComplete()
	{
		if (callback != null)
		{
			callback.OnAnimationUpComplete(this);
		}
	}

	public override void Load ()
	{
		base.Load ();

		Play ();
	}

	public override void Play()
	{
		// Invoke counts scaled time, so the four seconds stretch if the time scale is lowered.
		Invoke("StopExperienceGain", 4);

		textbox.GetComponent<TutorialTextboxController>().ignoreTimeScale = false;
		textbox.GetComponent<TutorialTextboxController>().MoveUp();
		
		base.Play ();
	}
	
	public override void Stop ()
	{
		textbox.GetComponent<TutorialTextboxController>().ignoreTimeScale = false;
		textbox.GetComponent<TutorialTextboxController>().MoveDown();
		
		base.Stop ();
	}

	void StopExperienceGain()
	{
		inputDispatcher.enabled = true;
		
		Stop();
	}
}
