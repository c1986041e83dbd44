/*
 * Shows a tap-and-hold prompt. Load calls Play, which raises the textbox. Stop lowers it, and the
 * down-animation handler notifies the optional callback object and advances. A completed cave
 * upgrade only turns input back on, so the step ends only when something calls Stop.
 */
using UnityEngine;

public class TutorialStepTapAndHold : TutorialStepBase 
{
	public GameObject textbox;
	
	void Start()
	{
		textbox.GetComponent<TutorialTextboxController>().OnAnimationUpComplete = HandleAnimationUpComplete;
		textbox.GetComponent<TutorialTextboxController>().OnAnimationDownComplete = HandleAnimationDownComplete;
		textbox.GetComponent<TutorialTextboxController>().ChangeText("Tap and hold to use flowers and instantly complete the upgrade");
	}

	private void OnEnable()
	{
		Messenger<int,string,int>.AddListener("EventCaveUpgradeComplete", this.OnCaveUpgradeComplete);
	}

	private void OnDisable()
	{
		Messenger<int,string,int>.RemoveListener("EventCaveUpgradeComplete", this.OnCaveUpgradeComplete);
	}

	void HandleAnimationDownComplete ()
	{
		if (callback != null)
		{
			// The callback is notified first; the step then advances whether or not a callback is
			// set.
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

	private void OnCaveUpgradeComplete (int caveSlotId, string caveKey, int caveLevel)
	{
		// Turns input back on once an upgrade finishes; the event's arguments are not used.
		inputDispatcher.enabled = true;
	}
}
