/*
 * Introduces the hero. Start places the step 20 units right of and 106 above the hero's UI
 * position and sets a spotlight target 30 above the hero at z -550. Play schedules DelayedPlay to
 * move the spotlight. When the move ends, the textbox rises and input is enabled, and the finished
 * rise sets the hero to waving. Stop returns the hero to Idle and lowers the textbox, and the down
 * callback advances progress.
 */
using UnityEngine;

public class TutorialStepThisIsYou : TutorialStepBase
{
	public GameObject textbox;

	Vector3 targetPosition;
	HeroStateController heroStateController;

	
	// Use this for initialization
	void Start ()
	{
		heroStateController = FindObjectOfType(typeof(HeroStateController)) as HeroStateController;
		Vector3 p = TutorialPointConverter.ConvertToUIPosition (heroStateController.gameObject.transform.position, null, null);
		// targetPosition is built from the hero's world position, unlike p, which is in UI space.
		targetPosition = new Vector3 (heroStateController.gameObject.transform.position.x + 0, heroStateController.gameObject.transform.position.y + 30, -550);

		p.x += 20;
		p.y += 106;
		p.z = gameObject.transform.position.z;
		gameObject.transform.position = p;

		textbox.GetComponent<TutorialTextboxController> ().OnAnimationUpComplete = HandleAnimationUpComplete;
		textbox.GetComponent<TutorialTextboxController> ().OnAnimationDownComplete = HandleAnimationDownComplete;
		textbox.GetComponent<TutorialTextboxController> ().ChangeText ("This is you!");
	}


	
	// Update is called once per frame
	void Update ()
	{
	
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
		// DelayedPlay runs 0.01 s later, after base.Play has returned.
		base.Invoke ("DelayedPlay", 0.01f);
		base.Play();
	}

	void DelayedPlay ()
	{
		spotlightController.Move(targetPosition, 1000, true);
		// The handler is set right after Move; it clears itself when called, so later spotlight
		// moves do not reopen the textbox.
		spotlightController.OnSpotlightAnimatedMoveEnded = OnSpotlightMoveAnimatedEnded;
	}
	
	public override void Stop ()
	{
		if (! canStop) {
			return;
		}

		// Ends the Wave state set once the textbox finished rising.
		heroStateController.CurrentState = HeroStateController.HeroState.Idle;
		textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = false;
		textbox.GetComponent<TutorialTextboxController>().MoveDown();
		
		base.Stop();
	}
	
	void HandleAnimationDownComplete ()
	{
		if (callback != null) {
			callback.OnAnimationDownComplete(this);
		}

		AdvanceProgress();
	}
	
	void HandleAnimationUpComplete ()
	{
		if (callback != null) {
			callback.OnAnimationUpComplete(this);
		}

		heroStateController.CurrentState = HeroStateController.HeroState.Wave;
	}
	
	void OnSpotlightAnimatedChangeRadiusEnded (TutorialSpotlightController spotlight)
	{
		spotlightController.OnSpotlightAnimatedChangeRadiusEnded = null;
	}
	
	void OnSpotlightMoveAnimatedEnded (TutorialSpotlightController spotlight)
	{
		spotlightController.OnSpotlightAnimatedMoveEnded = null;
		textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = false;
		textbox.GetComponent<TutorialTextboxController>().MoveUp();
		inputDispatcher.enabled = true;
	}
}
