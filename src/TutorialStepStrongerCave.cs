/*
 * Praises the player in a textbox after a cave upgrade and closes the upgrade tutorial group. Play
 * raises the box, and input returns 0.8 seconds after it is up. Stop lowers it. Once it is down,
 * the step records the group as finished in PlayerPrefs and advances progress.
 */
using UnityEngine;

public class TutorialStepStrongerCave : TutorialStepBase
{
	public GameObject textbox;

	private void Start() 
	{
		textbox.GetComponent<TutorialTextboxController>().OnAnimationUpComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate(HandleAnimationUpComplete);
		textbox.GetComponent<TutorialTextboxController>().OnAnimationDownComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate(HandleAnimationDownComplete);
		textbox.GetComponent<TutorialTextboxController>().ChangeText("Great! This cave is now much stronger!");
	}

	private void HandleAnimationDownComplete()
	{
		if (callback != null)
		{
			callback.OnAnimationDownComplete(this);
		}
		// The last upgrade step: the group is done and not shown again.
		PlayerPrefs.SetInt(TutorialLevelFiveHandler.TutorialUpgradeIntroFinishKey, 1);
		AdvanceProgress();
	}

	private void HandleAnimationUpComplete() 
	{
		if (callback != null)
		{
			callback.OnAnimationUpComplete(this);
		}
		// Invoke counts scaled game time, so this delay stretches or halts with Time.timeScale.
		Invoke("DelayEnableInput", 0.8f);
	}

	public override void Load ()
	{
		base.Load();
		Play();
	}

	public override void Play ()
	{
		textbox.GetComponent<TutorialTextboxController>().ignoreTimeScale = false;
		textbox.GetComponent<TutorialTextboxController>().MoveUp();
		base.Play();		
	}

	public override void Stop ()
	{
		textbox.GetComponent<TutorialTextboxController>().ignoreTimeScale = false;
		textbox.GetComponent<TutorialTextboxController>().MoveDown();
		base.Stop();	
	}

	private void DelayEnableInput()
	{
		inputDispatcher.enabled = true;
	}
}
