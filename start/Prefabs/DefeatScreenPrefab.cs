/*
 * Builds the defeat screen on the UIElements layer. Its root holds the defeat clip's AudioSource,
 * an Animation and a PauseController that the screen controller is given. Under it are a
 * background sprite, a title 150 above centre, Restart and Quit side by side, and a Watch Replay
 * button that starts hidden.
 */
using UnityEngine;

/// <summary>
/// DefeatScreen: shown when the food is gone; Restart plays the stage again, Quit goes to the
/// level map (GameStatusHandler's DefeatPopupPrefab).
/// </summary>
public static class DefeatScreenPrefab
{
	public static GameObject Build()
	{
		DefeatScreenController screen = global::Build.Object<DefeatScreenController>("DefeatScreen");
		GameObject root = screen.gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		// This sets the world position, not the local one, so the root's depth is z -6 wherever it
		// is built. The children below are placed relative to it.
		root.transform.position = new Vector3(0, 0, -6);
		root.AddComponent<AudioSource>().clip = global::Build.Asset<AudioClip>("defeat");
		screen.defeatScreenAnimation = root.AddComponent<Animation>();
		screen.pauseController = root.AddComponent<PauseController>();
		global::Build.Sprite("Background", root, "defeat_background");
		global::Build.Sprite("DefeatText", root, "defeat_text").transform.localPosition = new Vector3(0, 150, 0);
		screen.restartButton = LevelMapRegistry.LabelButton("Restart", root, new Vector3(-120, -150, 0), "Restart");
		screen.quitButton = LevelMapRegistry.LabelButton("Quit", root, new Vector3(120, -150, 0), "Quit");
		screen.watchReplayButton = global::Build.Button("WatchReplay", root, new Vector3(0, -250, 0));
		// The button is built and wired but switched off, so only Restart and Quit show until
		// something turns it on.
		screen.watchReplayButton.gameObject.SetActive(false);
		return root;
	}
}
