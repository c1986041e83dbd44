/*
 * Self-running popup: Start pauses the game, or only grays out the camera when enablePause is
 * false, then plays the open animation. When the close animation finishes the object destroys
 * itself, and OnDestroy lifts the pause or the gray-out.
 */
using UnityEngine;

[RequireComponent(typeof(AnimatePopUp))]
public class StandardPopupController : MonoBehaviour {

	private AnimatePopUp animatePopup;

	public bool enablePause = true;
    protected bool disableBGM = true;

	// Use this for initialization
	protected void Awake () {
		animatePopup = GetComponent<AnimatePopUp>();
		
		animatePopup.OnOpenPopUpFinished += OnOpenPopupFinished;
		animatePopup.OnClosePopUpFinished += OnClosePopupFinished;
	}

	protected void Start () {
		if (enablePause) {
			Pause();
		} else {
			Messenger<bool>.Broadcast ("EventGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
		}

		animatePopup.OpenPopUp();
	}

	void OnEnable () {
	}

	void OnDestroy () {
		if (enablePause) {
			Resume();
		} else {
			Messenger<bool>.Broadcast ("EventCancelGrayOutCamera", true, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	public void Pause () {
        Singleton<GameHandler>.Instance.PauseHandler.Pause(gameObject, false, disableBGM, true);
	}

	public void Resume () {
		if (Singleton<GameHandler>.Instance != null) {
			Singleton<GameHandler>.Instance.PauseHandler.Resume(gameObject);
		}
	}

	public virtual void OnOpenPopupFinished () {
	}

	/// <summary>
	/// A subclass that overrides this without calling base keeps the object alive, so OnDestroy and
	/// its resume do not run.
	/// </summary>
	public virtual void OnClosePopupFinished () {
		Destroy(gameObject);
	}
}
