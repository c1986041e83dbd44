/*
 * Popup that pauses the game on Start, plays its open animation and closes when its close button
 * is released. After the close animation it resumes the game and destroys itself. OnDestroy then
 * broadcasts EVENT_CLOSED to listeners.
 */
using UnityEngine;
using UnityEth;

public class TutorialStepCaveInfoPopupController : MonoBehaviour {
    public const string EVENT_CLOSED = "savethecave.event.tutorialstep.caveinfo.popup.closed";
    public GameObject closeButton;

    private AnimatePopUp popUpAnimationHandler;

	// Use this for initialization
	void Start () {
        PauseGame();

        var uiButton = closeButton.GetComponent<tk2dUIItem>();
        // Bound to the release event, so closing happens when the press ends.
        uiButton.OnUpUIItem += OnCloseButtonPress;

	popUpAnimationHandler = GetComponent<AnimatePopUp>();
        popUpAnimationHandler.OnOpenPopUpFinished += OpenPopUpFinished;
        popUpAnimationHandler.OnClosePopUpFinished += ClosePopUpFinished;

        popUpAnimationHandler.OpenPopUp();
	}

    void OnCloseButtonPress(tk2dUIItem item)
    {
        popUpAnimationHandler.ClosePopUp();
    }
    void OnDestroy()
    {
        // Broadcast from OnDestroy, so listeners are told even if the popup is destroyed without
        // its close animation.
        Messenger.Broadcast(EVENT_CLOSED, MessengerMode.DONT_REQUIRE_LISTENER);
    }
    void OpenPopUpFinished()
    {

    }

    void ClosePopUpFinished()
    {
        // Resumes through this object's PauseController before the object is destroyed.
        ResumeGame();
        Destroy(this.gameObject);
    }

    private void PauseGame()
    {
        var pauseController = GetComponent<PauseController>();
        pauseController.Pause();
    }

    private void ResumeGame()
    {
        var pauseController = GetComponent<PauseController>();
        pauseController.Resume();
    }
}
