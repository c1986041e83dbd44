/*
 * Stage-restriction popup that pauses through its PauseController as soon as it starts, then plays
 * the AnimatePopUp open animation; pressing OK begins the close animation.
 */
using UnityEngine;

public class RestrictedStagePopupController : MonoBehaviour {
	
	public tk2dUIItem okButton;
	
	// Use this for initialization
	void Start () {
		okButton.OnClick += OnOkButtonClicked;
		
		PauseController pauseController = GetComponent<PauseController>();
		pauseController.Pause();
		
		AnimatePopUp animatePopUp = GetComponent<AnimatePopUp>();
		animatePopUp.OnOpenPopUpFinished += OpenPopUpFinished;
		animatePopUp.OnClosePopUpFinished += ClosePopUpFinished;
		
		animatePopUp.OpenPopUp();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void OnOkButtonClicked () {
		AnimatePopUp animate = gameObject.GetComponent<AnimatePopUp>();
		animate.ClosePopUp();
	}
	
	private void OpenPopUpFinished () {
	}
	
	private void ClosePopUpFinished() {
		PauseController pauseController = GetComponent<PauseController>();
		pauseController.Resume();
		
		// Reached only from the close-finished callback, so the object is destroyed after Resume
		// and after its closing animation has played.
		Object.Destroy(gameObject);
	}
}
