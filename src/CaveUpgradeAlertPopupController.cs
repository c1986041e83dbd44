/*
 * Drives a modal upgrade popup through its open and close sequence. Open grays out the camera,
 * starts the popup's open animation and pauses the game with this object as the pause owner. When
 * the open animation finishes, the hero animation starts in a way that ignores time scale, so it
 * plays while paused. Clicking the close button only raises OnDismissed. Close has to be called
 * separately: it stops the hero, lifts the gray-out and starts the close animation. When that
 * animation finishes, the pause is resumed and the popup destroys itself.
 */
using UnityEngine;
using System;
using App.Utils;

public class CaveUpgradeAlertPopupController : MonoBehaviour
{
    public tk2dTextMesh Title;
    public tk2dTextMesh Header;
    public tk2dTextMesh Description;
    public tk2dSpriteAnimator heroAnimator;
    public tk2dUIItem CloseButton;
    public AnimatePopUp animatePopup;
    public Action OnDismissed;
    public GameObject illustrationLevel2;
    public GameObject illustrationLevel3;




    private void Awake() {
    }

    private void Start() {
    }

    private void OnEnable() {
        CloseButton.OnClick += OnClicked;
        animatePopup.OnOpenPopUpFinished += OnOpenPopUpFinished;
        animatePopup.OnClosePopUpFinished += OnClosePopupFinished;
    }

    private void OnDisable() {
        animatePopup.OnOpenPopUpFinished -= OnOpenPopUpFinished;
        animatePopup.OnClosePopUpFinished -= OnClosePopupFinished;
    }

    public void UpdateTitle(string text) {
        Title.text = text;
        Title.Commit();
    }

    public void UpdateHeader(string text) {
        Header.text = text;
        Header.Commit();
    }

    public void UpdateDescription(string text) {
        Description.text = text;
        Description.Commit();
    }

    /// <summary>
    /// Only an exact match with the level 2 object's name shows that illustration. Any other name,
    /// including null, shows the level 3 illustration instead.
    /// </summary>
    public void UpdateIllustration(string illustrationName) {
        if (illustrationLevel2.name.Equals(illustrationName)) {
            illustrationLevel2.SetActive(true);
            illustrationLevel3.SetActive(false);
        } else {
            illustrationLevel2.SetActive(false);
            illustrationLevel3.SetActive(true);
        }
    }

    public void Open() {
        // Enable gray out
        Messenger<bool>.Broadcast("EventGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);

        // Start animation
        animatePopup.OpenPopUp();

        // Disable controls
        GameHandler.Instance.PauseHandler.Pause(gameObject, false, false, true);
    }

    public void Close() {
        // Stop hero animation
        heroAnimator.Stop();

        // Disable gray out
        Messenger<bool>.Broadcast("EventCancelGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);

        // Start animation
        animatePopup.ClosePopUp();
    }

    private void OnOpenPopUpFinished() {
        // The game was paused in Open, so a normal play would not advance; IgnoreTimeScalePlay
        // keeps the hero animating.
        heroAnimator.IgnoreTimeScalePlay(heroAnimator.DefaultClip);
    }

    private void OnClosePopupFinished() {
        // Resume uses the same gameObject key passed to Pause in Open, and it must run before
        // Destroy while that object still exists.
        GameHandler.Instance.PauseHandler.Resume(gameObject);
        Destroy(gameObject);
    }

    /// <summary>
    /// Does not close the popup by itself; without a subscriber the button does nothing.
    /// </summary>
    private void OnClicked() {
        if (OnDismissed != null) {
            OnDismissed();
        }
    }

}
