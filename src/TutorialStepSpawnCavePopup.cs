/*
 * Shows the cave info popup as soon as the step loads. Play instantiates the popup and reports the
 * up animation as done at once. When the popup's close event arrives, build menu clicks are
 * re-enabled and Stop reports the down animation and advances progress.
 */
using UnityEngine;

public class TutorialStepSpawnCavePopup : TutorialStepBase
{
	public GameObject popupPrefab;

	// Use this for initialization
	void Start ()
	{
	}

	void OnEnable ()
	{
		Messenger.AddListener("savethecave.event.tutorialstep.caveinfo.popup.closed", OnPopupClose);
	}

	void OnDisable ()
	{
		Messenger.RemoveListener("savethecave.event.tutorialstep.caveinfo.popup.closed", OnPopupClose);
	}

	public override void Load()
	{
		base.Load();
		Play();
	}
	
	public override void Play ()
	{
		// Play has no canPlay check, and the instance is not kept; the step ends only when the
		// close event is broadcast.
		GameObject obj = Instantiate (popupPrefab) as GameObject;
		HandleAnimationUpComplete ();
	}
	
	public override void Stop ()
	{
		HandleAnimationDownComplete ();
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
	}

	void OnPopupClose ()
	{
		// The build menu's clicks, locked by the step that opened it, come back once the cave is explained.
		BuildCaveUIController buildCaveUI = FindObjectOfType(typeof(BuildCaveUIController)) as BuildCaveUIController;
		if (buildCaveUI != null) buildCaveUI.EnableButtonClicks(true);
		Stop ();
	}
}
