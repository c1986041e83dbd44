/*
 * Wraps an AnimatePopUp with pause, gray-out overlay and sound handling. Open records which of
 * pause and overlay it applied, and Close cancels the overlay at once. The pause is lifted only
 * when the close animation reports it has finished, and OnPopupOpened and OnPopupClosed fire after
 * their animations end.
 */
using UnityEngine;

[RequireComponent(typeof(AnimatePopUp))]
public class StandardPopup : MonoBehaviour {

	private AnimatePopUp animatePopup;
	private bool didCallShowOverlay;
	private bool didCallPause;

	public System.Action OnPopupClosed;
	public System.Action OnPopupOpened;

	void Awake () {
		animatePopup = GetComponent<AnimatePopUp>();
	}

	#region Event Callback

	void OnEnable () {
		animatePopup.OnOpenPopUpFinished += onOpenPopupCompleted;
		animatePopup.OnClosePopUpFinished += onClosePopupCompleted;
	}

	void OnDisable () {
		animatePopup.OnOpenPopUpFinished -= onOpenPopupCompleted;
		animatePopup.OnClosePopUpFinished -= onClosePopupCompleted;
	}
	#endregion

	public void Open (bool pause = true, bool showOverlay = true) {
		animatePopup.OpenPopUp();

        if (pause) 
        {
            Singleton<GameHandler>.Instance.PauseHandler.Pause(gameObject, false, false, true);
        }

        if (showOverlay) {
			Messenger<bool>.Broadcast ("EventGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
		}

		if (GetComponent<AudioSource>() != null && Singleton<SoundStatus>.Instance.SfxOn) {
			GetComponent<AudioSource>().Play();
		}

		// These flags let Close and onClosePopupCompleted undo only what this Open call applied.
		didCallPause = pause;
		didCallShowOverlay = showOverlay;
	}

	public void Close () {
		animatePopup.ClosePopUp();

		if (didCallShowOverlay) {
			Messenger<bool>.Broadcast ("EventCancelGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	void onOpenPopupCompleted () {
		if (OnPopupOpened != null) OnPopupOpened();
	}

	void onClosePopupCompleted () {
		// Resuming here rather than in Close keeps the game paused for the whole close animation.
		if (didCallPause) {
			Singleton<GameHandler>.Instance.PauseHandler.Resume(gameObject);
		}

		if (OnPopupClosed != null) OnPopupClosed();
	}
}
