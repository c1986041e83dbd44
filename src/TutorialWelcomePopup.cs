/*
 * Welcome popup that grays the camera through a broadcast, opens and pauses the game. The button
 * records the choice, cancels the gray-out and closes; the close end resumes, calls
 * ContinueToTutorial only if the button was chosen, then destroys the object.
 */
using UnityEngine;

public class TutorialWelcomePopup : MonoBehaviour
{
    public tk2dUIItem button;

    public System.Action ContinueToTutorial;

    AnimatePopUp animatePopup;
    /// <summary>
    /// Distinguishes a close started by the button from any other close of the animation.
    /// </summary>
    bool letsRockSelected;

	void Awake()
	{
		button.OnClick += OnLetsRockButtonPressed;
		animatePopup = GetComponent<AnimatePopUp>();
		animatePopup.OnOpenPopUpFinished += OnOpenPopupFinished;
		animatePopup.OnClosePopUpFinished += OnClosePopupFinished;
	}

	void Start()
	{
		animatePopup.OpenPopUp();
		Messenger<bool>.Broadcast("EventGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);

		GameHandler.Instance.PauseHandler.Pause(gameObject, false, false, true);
	}

	void OnLetsRockButtonPressed()
	{
		letsRockSelected = true;
		Messenger<bool>.Broadcast("EventCancelGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
		animatePopup.ClosePopUp();
	}

	void OnOpenPopupFinished()
	{
	}

	void OnClosePopupFinished()
	{
		GameHandler.Instance.PauseHandler.Resume(gameObject);
		if (letsRockSelected)
		{
			if (ContinueToTutorial != null) ContinueToTutorial();
		}

		Destroy(gameObject);
	}
}
