/*
 * Shows a tip about upgrade timers. Load calls Play to raise the textbox, and input is turned back
 * on once the textbox is fully up. The step waits for an outside call to Stop; when the lowered
 * textbox finishes moving, the handler notifies the callback and advances.
 */
using UnityEngine;

public class TutorialStepUpgradingTakesTime : TutorialStepBase 
{
	public GameObject textbox;

	void Start()
	{		
		textbox.GetComponent<TutorialTextboxController>().OnAnimationUpComplete = HandleAnimationUpComplete;
		textbox.GetComponent<TutorialTextboxController>().OnAnimationDownComplete = HandleAnimationDownComplete;
		textbox.GetComponent<TutorialTextboxController>().ChangeText("Upgrading takes time. This bar is the timer");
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

		// Input returns only after the text is fully visible.
		inputDispatcher.enabled = true;
	}
	
	public override void Load ()
	{
		base.Load ();
		
		Play ();
	}
	
	public override void Play()
	{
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
}
