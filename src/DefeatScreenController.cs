/*
 * Shows the defeat screen. On start it turns off the multitask component if one is found, pauses
 * the game, wires the quit, restart and replay buttons, plays this object's sound when sound
 * effects are on, and mutes background music. The restart and quit handlers only broadcast level
 * events; quit also resumes the paused game.
 */
using UnityEngine;

public class DefeatScreenController : MonoBehaviour {

	public tk2dUIItem quitButton;
	public tk2dUIItem restartButton;
	public tk2dUIItem watchReplayButton;
	public PauseController pauseController;
	public Animation defeatScreenAnimation;
	public string defeatScreenAnimationClipName = "UIDefeatScreenAnimation";
	
	private void Start () {
		DisableMultitask();

		pauseController.Pause();

		restartButton.OnClick += OnRestartButtonClicked;
		quitButton.OnClick += OnQuitButtonClicked;
		watchReplayButton.OnClick += OnWatchReplayButtonClicked;

		if (Singleton<SoundStatus>.Instance.SfxOn) {
			GetComponent<AudioSource>().Play();
		}
		Singleton<SoundStatus>.Instance.BgmMute = true;

		defeatScreenAnimation.wrapMode = WrapMode.Once;
		// The game is paused just above, so the clip is started through
		// AnimationPlayIgnoreTimeScale rather than a plain Animation.Play.
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(GetComponent<Animation>(), defeatScreenAnimationClipName, true, null, WrapMode.Once));

		// Hide restart button for online game
		if (Network.peerType == NetworkPeerType.Client) {
			// A network client cannot restart, so its restart button is hidden and quit is centred
			// by zeroing its local x.
			restartButton.gameObject.SetActive(false);
			Vector3 position = quitButton.transform.localPosition;
			position.x = 0;
			quitButton.transform.localPosition = position;
		}
	}

	/// <summary>
	/// Follows the GameController object to its GameController and then its MultitaskController,
	/// stopping quietly at any missing link.
	/// </summary>
	private void DisableMultitask () {
		GameObject gameController = GameObject.Find("GameController");
		if (gameController != null) {
			GameController gameHandler = gameController.GetComponent<GameController>();
			if (gameHandler != null) {
				MultitaskController multitaskController = 
							gameHandler.GetComponent<MultitaskController>();
				if (multitaskController != null) {
					multitaskController.enabled = false;
				}
			}
		}
	}
	
	private void OnRestartButtonClicked () {
		Messenger.Broadcast("EventRestartLevel", MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	private void OnQuitButtonClicked () {
		Messenger.Broadcast("EventQuitLevel", MessengerMode.DONT_REQUIRE_LISTENER);
		// Resumes after broadcasting quit, undoing the pause taken in Start.
		pauseController.Resume();
	}
	
	private void OnWatchReplayButtonClicked () {
	}
}
