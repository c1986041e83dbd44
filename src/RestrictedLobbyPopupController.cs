/*
 * Modal popup that pauses through its PauseController in Start and then opens with AnimatePopUp.
 * The OK button only starts the close animation; Resume and destruction of the popup wait for the
 * animation's finished callback, so nothing is resumed while the popup is still closing.
 */
using UnityEngine;

public class RestrictedLobbyPopupController : MonoBehaviour {
    public tk2dUIItem okButton;

    // Use this for initialization
    void Start() {
        okButton.OnClick += OnOkButtonClicked;

        PauseController pauseController = GetComponent<PauseController>();
        pauseController.Pause();

        AnimatePopUp animatePopUp = GetComponent<AnimatePopUp>();
        animatePopUp.OnOpenPopUpFinished += OpenPopUpFinished;
        animatePopUp.OnClosePopUpFinished += ClosePopUpFinished;

        animatePopUp.OpenPopUp();
    }

    // Update is called once per frame
    void Update() {

    }

    private void OnOkButtonClicked() {
        AnimatePopUp animate = gameObject.GetComponent<AnimatePopUp>();
        animate.ClosePopUp();
    }

    private void OpenPopUpFinished() {
    }

    private void ClosePopUpFinished() {
        PauseController pauseController = GetComponent<PauseController>();
        pauseController.Resume();

        Object.Destroy(gameObject);
    }
}
