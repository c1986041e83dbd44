/*
 * Builds the splash screen root on the UIElements layer with a LoadingScreen child holding every
 * visual part. It gives four Animation components to the SplashScreenController: the loading
 * screen's, the title's, the tap text's and the loading dots'. It also stores the tap button, the
 * loading text, and an about-us button that carries its own controller with the Credits asset.
 */
using UnityEngine;

/// <summary>
/// splash_screen: the title and loading screen (SplashScreenController).
/// </summary>
public static class SplashScreenPrefab
{
	public static GameObject Build()
	{
		SplashScreenController splash = global::Build.Object<SplashScreenController>("splash_screen");
		GameObject root = splash.gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");

		GameObject screen = global::Build.Object("LoadingScreen", root);
		splash.loadingScreenAnim = screen.AddComponent<Animation>();
		global::Build.Sprite("Background", screen, "loading_background");

		GameObject title = global::Build.Sprite("TitleText", screen, "title_text").gameObject;
		splash.saveTheCaveTextAnim = title.AddComponent<Animation>();

		GameObject tapText = global::Build.Sprite("TapToStartText", screen, "tap_to_start").gameObject;
		splash.tapToStartTextAnim = tapText.AddComponent<Animation>();
		// The tap target is its own button 200 units below centre, separate from the tap text
		// sprite.
		splash.tapToStartButton = global::Build.Button("TapToStartButton", screen, new Vector3(0, -200, 0));

		splash.loadingText = global::Build.Sprite("LoadingText", screen, "loading_text").gameObject;
		// The dots are a child of the loading text, so they move with it and are hidden along with
		// it.
		splash.loadingDotAnim = global::Build.Sprite("LoadingDots", splash.loadingText, "loading_dot").gameObject.AddComponent<Animation>();

		splash.aboutUs = global::Build.Button("AboutUsButton", screen, new Vector3(400, -300, 0)).gameObject;
		splash.aboutUs.AddComponent<AboutUsButtonController>().creditsPrefab = global::Build.Asset<GameObject>("Credits");

		splash.toBattleSound = global::Build.Asset<AudioClip>("to_battle");
		// The persisting sound is loaded here as its PersistingSoundScript component, while the
		// pause and stage select popups load it as a GameObject.
		splash.persistingSoundPrefab = global::Build.Asset<PersistingSoundScript>("PersistingSound");
		return root;
	}
}
