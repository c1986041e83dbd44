/*
 * Drives one persistent splash screen that acts either as a loading screen with animated dots or
 * as a landing screen with a title and a tap-to-start prompt. Animations play through
 * AnimationPlayIgnoreTimeScale, and their completion callbacks chain the steps: when the title
 * ends, the prompt appears and then replays itself in a loop. The delayed variants wait in real
 * time and then call the immediate ones. Hiding plays the disappear clip, then unmutes background
 * music if it is enabled and raises OnHidden; OnShown is raised when the appear clip ends.
 */
using System;
using System.Collections;
using UnityEngine;

public class SplashScreenController : MonoBehaviour
{
	public const string saveTheCaveTextAnimClipName = "SaveTheCave";
	public const string tapToStartTextAnimClipName = "TapToStart";
	public const string loadingScreenDisappearAnimClipName = "LoadingScreenDisappearAnimation";
	public const string loadingScreenAppearAnimClipName = "LoadingScreenAppearAnimation";
	public const string loadingDotAnimClipName = "loading_dot";

	public Animation saveTheCaveTextAnim;
	public Animation tapToStartTextAnim;
	public Animation loadingScreenAnim;
	public Animation loadingDotAnim;

	public GameObject loadingText;
	public GameObject aboutUs;
	
	
	public tk2dUIItem tapToStartButton;
	
	public AudioClip toBattleSound;
		
	public PersistingSoundScript persistingSoundPrefab;
	
	public Action OnHidden;
	public Action OnShown; 

	/// <summary>
	/// Survives scene loads so that one screen can cover a transition. The title, the prompt and
	/// the about panel stay hidden until the landing sequence reveals them.
	/// </summary>
	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		saveTheCaveTextAnim.gameObject.SetActive(false);
		tapToStartTextAnim.gameObject.SetActive(false);
		aboutUs.SetActive(false);
	}

	private void Start()
	{
		tapToStartButton.OnClick += OnTapToStart;
		// Taps are ignored until ShowTapToStart enables the collider, and OnTapToStart disables it
		// again, so one tap leads to one hide.
		tapToStartButton.GetComponent<Collider>().enabled = false;
	}

	public void ShowAsLandingScene(float delay)
	{
		StartCoroutine(DelayShowAsLandingScene(delay));
	}

	public void ShowAsLandingScene()
	{
		// Places the screen directly at its shown position, the same one used when appearing
		// without animation, and swaps the loading dots for the animated title.
		loadingScreenAnim.gameObject.transform.position = new Vector3(-2048.0f, 815.0f, -10.0f);
		HideLoadingText();
		ShowTitle(true);
	}

	public void ShowAsLoadingScene(bool withTitle, bool animateAppear, float delay)
	{
		StartCoroutine(DelayShowAsLoadingScene(withTitle, animateAppear, delay));
	}

	public void ShowAsLoadingScene(bool withTitle, bool animateAppear)
	{
		ShowLoadingText();
		if (withTitle)
		{
			// The title is shown without its animation here, so the tap-to-start chain, which
			// starts only when the title animation completes, never begins on a loading screen.
			ShowTitle(false);
		}
		if (animateAppear)
		{
			// OnShown fires only on this animated path; placing the screen immediately, as below,
			// raises no event.
			StartCoroutine(AnimationPlayIgnoreTimeScale.Play(loadingScreenAnim, loadingScreenAppearAnimClipName, true, OnAppearScreenAnimationCompleted, WrapMode.Once));
		}
		else
		{
			loadingScreenAnim.gameObject.transform.position = new Vector3(-2048.0f, 815.0f, -10.0f);
		}
	}

	public void Hide(float delay)
	{
		StartCoroutine(DelayHide(delay));
	}

	public void Hide()
	{
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(loadingScreenAnim, loadingScreenDisappearAnimClipName, true, OnDisappearScreenAnimationCompleted, WrapMode.Once));
	}

	private IEnumerator DelayShowAsLandingScene(float delay)
	{
		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(delay));
		ShowAsLandingScene();
	}

	private IEnumerator DelayShowAsLoadingScene(bool withTitle, bool animateAppear, float delay)
	{
		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(delay));
		ShowAsLoadingScene(withTitle, animateAppear);
	}

	private IEnumerator DelayHide(float delay)
	{
		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(delay));
		Hide();
	}

	private void ShowTitle(bool animated)
	{
		saveTheCaveTextAnim.gameObject.SetActive(true);
		if (animated)
		{
			StartCoroutine(AnimationPlayIgnoreTimeScale.Play(saveTheCaveTextAnim, saveTheCaveTextAnimClipName, true, OnTitleAnimationCompleted, WrapMode.Once));
		}
	}

	private void HideTitle()
	{
		saveTheCaveTextAnim.Stop();
		saveTheCaveTextAnim.gameObject.SetActive(false);
	}

	private void ShowTapToStart()
	{
		aboutUs.SetActive(true);

		tapToStartTextAnim.gameObject.SetActive(true);
		tapToStartButton.GetComponent<Collider>().enabled = true;
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(tapToStartTextAnim, tapToStartTextAnimClipName, true, OnTapToStartAnimationCompleted, WrapMode.Once));
	}

	private void HideTapToStart()
	{
		tapToStartTextAnim.Stop();
		tapToStartTextAnim.gameObject.SetActive(false);
	}

	private void ShowLoadingText()
	{
		loadingText.SetActive(true);
		// Loop mode is set on the component as well as passed to the player, and no completion
		// callback is given for the dots.
		loadingDotAnim.wrapMode = WrapMode.Loop;
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(loadingDotAnim, loadingDotAnimClipName, true, null, WrapMode.Loop));
	}

	private void HideLoadingText()
	{
		loadingDotAnim.Stop();
		loadingText.SetActive(false);
	}

	/// <summary>
	/// A missing key counts as 0, so the result is true only for a saved value of exactly 1.
	/// </summary>
	private bool IsDoneWithTutorial()
	{
		int tutorialLevelIndex = 0;
		if(PlayerPrefs.HasKey("tutorialLevelComplete"))
			tutorialLevelIndex = PlayerPrefs.GetInt("tutorialLevelComplete");
		
		return tutorialLevelIndex == 1;
	}

	private void OnTitleAnimationCompleted()
	{
		ShowTapToStart();
	}

	private void OnTapToStartAnimationCompleted()
	{
		// Passes itself as the completion callback, so each finished run of the prompt starts
		// another.
		StartCoroutine(AnimationPlayIgnoreTimeScale.Play(tapToStartTextAnim, tapToStartTextAnimClipName, true, OnTapToStartAnimationCompleted, WrapMode.Loop));
	}

	private void OnAppearScreenAnimationCompleted()
	{
		if (OnShown != null)
			OnShown(); 
	}

	private void OnDisappearScreenAnimationCompleted()
	{
		// Music is unmuted only if the player has it switched on; OnTapToStart muted it when
		// leaving for a battle scene.
		if(Singleton<SoundStatus>.Instance.BgmOn)
			Singleton<SoundStatus>.Instance.BgmMute = false;
		
		if (OnHidden != null)
			OnHidden(); 
	}

	private void OnTapToStart()
	{
		tapToStartButton.GetComponent<Collider>().enabled = false;
		// Only from the tutorial or game scene does a tap mute music and, when sound effects are
		// on, create a PersistingSoundScript carrying the battle clip.
		if(Application.loadedLevelName.Equals("TutorialScene") || Application.loadedLevelName.Equals("GameScene"))
		{
			Singleton<SoundStatus>.Instance.BgmMute = true;
			if(Singleton<SoundStatus>.Instance.SfxOn)
			{
				PersistingSoundScript persistingSound = (PersistingSoundScript) Instantiate(persistingSoundPrefab);
				persistingSound.audioClip = toBattleSound;
			}
		}
		// Hide runs for every tap, whatever the scene, so the disappear animation always starts.
		Hide();
	}
}
