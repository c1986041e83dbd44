/*
 * Owns at most one splash screen instance, creating it from a Resources prefab on first show and
 * destroying it when its hide animation finishes. It records whether the instance was last shown
 * as a loading screen, and HideLoadingScene acts only in that case. The controller's OnShown and
 * OnHidden events are relayed to this class's own completion actions, so listeners never hold the
 * short-lived controller.
 */
using System;
using UnityEngine;

public class SplashScreenHandler
{
	public Action OnShowScreenAnimationCompleted;
	public Action OnHideScreenAnimationCompleted;
	private SplashScreenController splashScreenInstance;
	/// <summary>
	/// Set true by both ShowLoadingScene overloads and false by ShowLandingScene; a later show call
	/// on the existing instance overwrites it.
	/// </summary>
	private bool loadingSceneActive;
	private string splashScreenPrefabName = "splash_screen";	
	
	public void ShowLandingScene(float delay)
	{
		if (splashScreenInstance == null)
		{
			// A landing screen created here gets the same OnHidden and OnShown hooks as a loading
			// screen, so it is destroyed and its hide end reported once it hides.
			GameObject splashScreenPrefab = Resources.Load<GameObject>(splashScreenPrefabName);
			GameObject go = UnityEngine.Object.Instantiate(splashScreenPrefab) as GameObject;

			splashScreenInstance = go.GetComponent<SplashScreenController>();
			splashScreenInstance.OnHidden += OnSplashScreenHidden;
			splashScreenInstance.OnShown += OnSplashScreenShown;
		}
		loadingSceneActive = false;
		splashScreenInstance.ShowAsLandingScene(delay);
		
	}
	
	public void ShowLoadingScene(bool withTitle, bool animateAppear)
	{
		if (splashScreenInstance == null)
		{
			GameObject splashScreenPrefab = Resources.Load<GameObject>(splashScreenPrefabName);
			GameObject go = UnityEngine.Object.Instantiate(splashScreenPrefab) as GameObject;

			splashScreenInstance = go.GetComponent<SplashScreenController>();
			splashScreenInstance.OnHidden += OnSplashScreenHidden;
			splashScreenInstance.OnShown += OnSplashScreenShown;


		}
		loadingSceneActive = true;
		splashScreenInstance.ShowAsLoadingScene(withTitle, animateAppear);
	}

	public void ShowLoadingScene(bool withTitle, bool animateAppear, float delay)
	{
		if (splashScreenInstance == null)
		{
			GameObject splashScreenPrefab = Resources.Load<GameObject>(splashScreenPrefabName);
			GameObject go = UnityEngine.Object.Instantiate(splashScreenPrefab) as GameObject;


			splashScreenInstance = go.GetComponent<SplashScreenController>();
			splashScreenInstance.OnHidden += OnSplashScreenHidden;
			splashScreenInstance.OnShown += OnSplashScreenShown;


		}
		loadingSceneActive = true;
		splashScreenInstance.ShowAsLoadingScene(withTitle, animateAppear, delay);
	}

	public void HideLoadingScene(float delay)
	{
		// Returns quietly when no screen exists or the current one is a landing screen. For
		// example, HideLoadingScene(0.5f) right after ShowLandingScene does nothing, leaving the
		// tap to hide it.
		if (splashScreenInstance == null || !loadingSceneActive)
		{
			return;
		}
		splashScreenInstance.Hide(delay);
	}

	/// <summary>
	/// Unsubscribes, destroys the object and clears the field, so the next show call builds a new
	/// instance from the prefab; the outward event fires last.
	/// </summary>
	private void OnSplashScreenHidden()
	{
		splashScreenInstance.OnHidden -= OnSplashScreenHidden;
		splashScreenInstance.OnShown -= OnSplashScreenShown;


		UnityEngine.Object.Destroy(splashScreenInstance.gameObject);
		splashScreenInstance = null;
		if (OnHideScreenAnimationCompleted != null)
			OnHideScreenAnimationCompleted();
	}

	private void OnSplashScreenShown()
	{
		if (OnShowScreenAnimationCompleted != null)
			OnShowScreenAnimationCompleted();
	}


}
