/*
 * Runs the victory screen sequence. Awake hides the animated parts and wires buttons, star
 * callbacks and food events. Show starts a set of coroutines that wait from one shared start:
 * sound at once, then pause, HUD z order and background after the given delay, then victory text
 * and food altar once the background clip length has passed, then food fill and stars once the
 * text clip length has also passed. Stars that fill glow and move, unearned stars only move, and
 * when the third star has moved the continue and restart buttons appear.
 */
using UnityEngine;
using System.Collections;

public class VictoryScreenController : MonoBehaviour {

	/// <summary>
	/// oneStarFoodRequirement is not read here; the two- and three-star values size the food
	/// batches.
	/// </summary>
	public int oneStarFoodRequirement = 1;
	public int twoStarFoodRequirement = 9;
	public int threeStarFoodRequirement = 18;
	/// <summary>
	/// Decremented once for each food that starts flying and broadcast to listeners as the food
	/// count.
	/// </summary>
	public int remainingFood;
	
	public RankStar starRating;
	
	public Animation backgroundAnimation;
	public Animation victoryTextAnimation;
	public Animation foodAltarAnimation;
	public Animation continueButtonAnimation;
	public Animation restartButtonAnimation;
	public Animation watchReplayButtonAnimation;
	public Animation adsViewAnimation;
	
	public VictoryStarController firstStarController;
	public VictoryStarController secondStarController;
	public VictoryStarController thirdStarController;
	
	public VictoryFoodFillController foodFillController;
	
	public tk2dUIItem continueButton;
	public tk2dUIItem restartButton;
	public tk2dUIItem watchReplayButton;
	
	public string backgroundClipName = "VictoryScreenBackgroundAnim";
	public string victoryTextClipName = "VictoryTextAnimation";
	public string foodAltarClipName = "VictoryPig";
	public string continueButtonClipName = "UIScoreScreenButtonAnimation";
	public string restartButtonClipName = "UIScoreScreenButtonAnimation";
	public string watchReplayButtonClipName = "UIScoreScreenButtonAnimation";
	public string adsViewClipName = "UIScoreScreenButtonAnimation";
	
	public AudioSource victorySound;

	// Use this for initialization
	void Start () {

	}
	
	void Awake() {
		// Parts start hidden and each coroutine shows its own part when its wait ends.
		backgroundAnimation.gameObject.SetActive(false);
		victoryTextAnimation.gameObject.SetActive(false);
		foodAltarAnimation.gameObject.SetActive(false);
		continueButtonAnimation.gameObject.SetActive(false);
		restartButtonAnimation.gameObject.SetActive(false);
		watchReplayButtonAnimation.gameObject.SetActive(false);
		firstStarController.gameObject.SetActive(false);
		secondStarController.gameObject.SetActive(false);
		thirdStarController.gameObject.SetActive(false);
		
		continueButton.OnClick += HandleContinueButtonClicked;
		restartButton.OnClick += HandleRestartButtonClicked;
		watchReplayButton.OnClick += HandleWatchReplayButtonClicked;
		
		// All three stars share these handlers and are told apart by the controller passed in.
		firstStarController.OnFillCompleted = onStarFillCompleted;
		secondStarController.OnFillCompleted = onStarFillCompleted;
		thirdStarController.OnFillCompleted = onStarFillCompleted;
		
		firstStarController.OnMoveCompleted = onMoveCompleted;
		secondStarController.OnMoveCompleted = onMoveCompleted;
		thirdStarController.OnMoveCompleted = onMoveCompleted;		
		
		// Only the start of each flight is tracked; arrivals are not used here.
		foodFillController.OnFlyStarted = onFoodFlyStarted;
	}
	
	/// <summary>
	/// All coroutines start now and each waits its own offset, e.g. delay 0.5, background 1.0 s and
	/// text 0.8 s put text and altar at 1.5 s and food and stars at 2.3 s.
	/// </summary>
	public void Show(float delay) {
		float backgroundDuration = backgroundAnimation.GetClip(backgroundClipName).length;
		float victoryTextDuration = victoryTextAnimation.GetClip(victoryTextClipName).length;
		StartCoroutine(PlayVictorySound(0.0f));
		StartCoroutine(PauseGame(delay));
		StartCoroutine(ChangeFoodHudZOrder(delay));
		StartCoroutine(PlayBackgroundAnimation(delay));
		StartCoroutine(PlayVictoryTextAnimation(delay + backgroundDuration));
		StartCoroutine(PlayFoodAltarAnimation(delay + backgroundDuration));
		StartCoroutine(PlayFoodFillAnimation(delay + backgroundDuration + victoryTextDuration));
		StartCoroutine(PlayStarAnimation(delay + backgroundDuration + victoryTextDuration));
		
	}

	private IEnumerator PlayBackgroundAnimation(float delay) {
		// Every step waits in real time, so the sequence runs on after PauseGame has paused the
		// game.
		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(delay));
		backgroundAnimation.gameObject.SetActive(true);
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(backgroundAnimation,backgroundClipName, true, null, WrapMode.Once));
	}
	
	private IEnumerator PlayFoodFillAnimation(float delay) {
		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(delay));
		Vector3 foodFlyStartingPosition = new Vector3(-2368.428f, 1042.211f, -13);
		Vector3 foodFlyEndPosition = new Vector3(-2048f, 929f, -13);
		
		// Food batches line up with the stars, which start 1.5 s apart. For two stars and
		// remainingFood 12, 8 foods fly first and bring remainingFood to 4 during the wait, then
		// the second call sends those 4.
		switch(starRating) {
		case RankStar.One:
		case RankStar.Zero:
			// Zero and one star send all remaining food in a single batch.
			foodFillController.FillFood(foodFlyStartingPosition, foodFlyEndPosition, remainingFood, .1f);
			break;
		case RankStar.Two:
			foodFillController.FillFood(foodFlyStartingPosition, foodFlyEndPosition, twoStarFoodRequirement-1, .1f);
			yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(1.5f));
			foodFillController.FillFood(foodFlyStartingPosition, foodFlyEndPosition, remainingFood, .1f);
			break;
		case RankStar.Three:
			foodFillController.FillFood(foodFlyStartingPosition, foodFlyEndPosition, twoStarFoodRequirement-1, .1f);
			yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(1.5f));	
			// Three stars add a middle batch of 18 - 9 = 9 foods with the default requirements.
			foodFillController.FillFood(foodFlyStartingPosition, foodFlyEndPosition, threeStarFoodRequirement - twoStarFoodRequirement, .1f);		
			yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(1.5f));
			// remainingFood is read here after the earlier batches have counted it down, so this
			// batch sends only what is left.
			foodFillController.FillFood(foodFlyStartingPosition, foodFlyEndPosition, remainingFood , .1f);
			break;
		}
	}
	
	private IEnumerator PlayStarAnimation(float delay) {
		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(delay));
		
		// Zero and one star both fill only the first star; unfilled stars skip filling and only
		// play their move.
		switch(starRating) {
		case RankStar.One:
		case RankStar.Zero:
			StartCoroutine(PlayFirstStarAnimation(0.0f, true));
			StartCoroutine(PlaySecondStarAnimation(1.5f, false));
			// The third star moves at 2.0 s or 3.0 s, and its move completing is what shows the
			// end buttons.
			StartCoroutine(PlayThirdStarAnimation(2.0f, false));
			break;
			
		case RankStar.Two:
			StartCoroutine(PlayFirstStarAnimation(0.0f, true));
			StartCoroutine(PlaySecondStarAnimation(1.5f, true));
			StartCoroutine(PlayThirdStarAnimation(3.0f, false));
			break;
			
		case RankStar.Three:
			StartCoroutine(PlayFirstStarAnimation(0.0f, true));
			StartCoroutine(PlaySecondStarAnimation(1.5f, true));
			StartCoroutine(PlayThirdStarAnimation(3.0f, true));
			break;
		};	
	}
	
	private void onStarFillCompleted(VictoryStarController star) {
		// A filled star glows and then moves, so every star ends with a move whether it was filled
		// or not.
		star.PlayGlow();
		star.PlayMove();	
	}
	
	private void onMoveCompleted(VictoryStarController star) {
		// Only the third star's move shows the buttons, since it is the last star to start.
		if(star == thirdStarController) {
			StartCoroutine(PlayContinueButtonAnimation(0.0f));
			StartCoroutine(PlayRestartButtonAnimation(0.0f));
		}
	}
	
	private IEnumerator PlayFirstStarAnimation(float delay, bool fill) {
		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(delay));
		firstStarController.gameObject.SetActive(true);
		if(fill) {
			// Fills the whole star at speed 1, about one second of real time from empty.
			firstStarController.Fill(1.0f, 1.0f);
		} else {
			firstStarController.PlayMove();	
		}
	}
	
	private IEnumerator PlaySecondStarAnimation(float delay, bool fill) {
		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(delay));
		secondStarController.gameObject.SetActive(true);
		if(fill) {
			secondStarController.Fill(1.0f, 1.0f);
		} else {
			secondStarController.PlayMove();	
		}
	}
	
	private IEnumerator PlayThirdStarAnimation(float delay, bool fill) {
		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(delay));
		thirdStarController.gameObject.SetActive(true);
		if(fill) {
			thirdStarController.Fill(1.0f, 1.0f);
		} else {
			thirdStarController.PlayMove();	
		}
	}
	
	private IEnumerator PlayVictoryTextAnimation(float delay) {
		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(delay));
		victoryTextAnimation.gameObject.SetActive(true);
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(victoryTextAnimation,victoryTextClipName, true, null, WrapMode.Once));
	}
	
	private IEnumerator PlayFoodAltarAnimation(float delay) {
		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(delay));
		foodAltarAnimation.gameObject.SetActive(true);
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(foodAltarAnimation,foodAltarClipName, true, null, WrapMode.Once));
	}
	
	private IEnumerator PlayContinueButtonAnimation(float delay) {
		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(delay));
		continueButtonAnimation.gameObject.SetActive(true);
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(continueButtonAnimation,continueButtonClipName, true, null, WrapMode.Once));
	}
	
	private IEnumerator PlayRestartButtonAnimation(float delay) {
		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(delay));
		restartButtonAnimation.gameObject.SetActive(true);
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(restartButtonAnimation,restartButtonClipName, true, null, WrapMode.Once));
	}
	
	private IEnumerator PlayWatchReplayAnimation(float delay) {
		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(delay));
		watchReplayButtonAnimation.gameObject.SetActive(true);
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(watchReplayButtonAnimation,watchReplayButtonClipName, true, null, WrapMode.Once));
	}
	
	private IEnumerator PlayAdsViewAnimation(float delay) {
		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(delay));
		adsViewAnimation.gameObject.SetActive(true);
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(adsViewAnimation,adsViewClipName, true, null, WrapMode.Once));
	}
	
	private IEnumerator PlayVictorySound(float delay) {
		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(delay));
		// The victory sound depends on the sound-effects setting, but background music is muted in
		// either case.
		if(Singleton<SoundStatus>.Instance.SfxOn)
		{
			victorySound.Play();	
		}		
		Singleton<SoundStatus>.Instance.BgmMute = true;
	}
	
	private IEnumerator PauseGame(float delay) {
		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(delay));
		// The camera gray-out is broadcast before the pause.
		Messenger<bool>.Broadcast("EventGrayOutCamera", true,MessengerMode.DONT_REQUIRE_LISTENER);
		Singleton<GameHandler>.Instance.PauseHandler.Pause(this.gameObject, false, true, true);
	}
	
	private IEnumerator ChangeFoodHudZOrder(float delay) {
		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(delay));
		Messenger.Broadcast("EVENT_DISABLE_IAP", MessengerMode.DONT_REQUIRE_LISTENER);
		// Sends this screen's z position so listeners can move the food HUD to that depth.
		Messenger<float>.Broadcast("EVENT_CHANGE_Z_ORDER", this.transform.position.z, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	private void HandleRestartButtonClicked() {
		// The game is resumed before the restart or continue event is sent.
		Singleton<GameHandler>.Instance.PauseHandler.Resume(this.gameObject);
		Messenger.Broadcast("EventRestartLevel", MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	private void HandleContinueButtonClicked() {
		Singleton<GameHandler>.Instance.PauseHandler.Resume(this.gameObject);
		Messenger.Broadcast("EventContinue", MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	private void HandleWatchReplayButtonClicked() {}
	
	private void onFoodFlyStarted() {
		remainingFood--;
		// The broadcast count never goes below zero, although remainingFood itself can.
		Messenger<int>.Broadcast("EVENT_FOOD_COUNT_CHANGED", remainingFood >= 0 ? remainingFood : 0, MessengerMode.DONT_REQUIRE_LISTENER);
		
	}
}
