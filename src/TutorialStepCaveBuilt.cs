/*
 * Points out in a textbox that caves can be upgraded, then moves the tutorial on. Play schedules
 * DelayedPlay, which turns the spotlight on and animates its radius. When that animation ends, the
 * textbox rises and its up-complete handler turns input on. Stop lowers the box, and its
 * down-complete handler notifies the callback and advances progress.
 */
using System;
using UnityEngine;

public class TutorialStepCaveBuilt : TutorialStepBase
{
	public GameObject textbox;
	
	private void Start() 
	{
		// Both handlers are assigned with =, not added, so they replace any earlier listener set
		// on this textbox.
		textbox.GetComponent<TutorialTextboxController>().OnAnimationUpComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate(HandleAnimationUpComplete);
		textbox.GetComponent<TutorialTextboxController>().OnAnimationDownComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate(HandleAnimationDownComplete);
		textbox.GetComponent<TutorialTextboxController>().ChangeText("In this level, you can upgrade caves.");
	}

	private void OnSpotlightAnimatedChangeRadiusEnded(TutorialSpotlightController spotlight)
	{
		// Clearing the action keeps later radius animations from raising this step's box again.
		spotlightController.OnSpotlightAnimatedChangeRadiusEnded = null;
		textbox.GetComponent<TutorialTextboxController>().ignoreTimeScale = false;
		textbox.GetComponent<TutorialTextboxController>().MoveUp();
	}

	private void OnSpotlightMoveAnimatedEnded(TutorialSpotlightController spotlight)
	{
		spotlightController.OnSpotlightAnimatedMoveEnded = null;
	}

	private void HandleAnimationDownComplete()
	{
		if (callback != null)
		{
			callback.OnAnimationDownComplete(this);
		}

		// Progress moves on only after the box has fully lowered, which Stop starts.
		AdvanceProgress();		
	}

	private void HandleAnimationUpComplete() 
	{
		if (callback != null)
		{
			callback.OnAnimationUpComplete(this);
		}

		// Input is switched on only here, once the box is fully up.
		inputDispatcher.enabled = true;
	}

	public override void Load ()
	{
		base.Load();
		Play();
	}

	public override void Play ()
	{
		// The spotlight starts 2.5 seconds after Play, once the repair step that starts beside it
		// has taken and let go of the spotlight's one radius-ended action; the box rises when the
		// radius animation ends.
		Invoke("DelayedPlay", 2.5f);
		base.Play();		
	}

	public override void Stop ()
	{
		textbox.GetComponent<TutorialTextboxController>().ignoreTimeScale = false;
		textbox.GetComponent<TutorialTextboxController>().MoveDown();
		base.Stop();	
	}	

	private void DelayedPlay() 
	{
		spotlightController.On = true;
		spotlightController.ChangeRadius(35.0f, 50.0f, true);
		spotlightController.OnSpotlightAnimatedChangeRadiusEnded = new Action<TutorialSpotlightController>(OnSpotlightAnimatedChangeRadiusEnded);
	}    
}
