/*
 * Builds the victory screen's fixed hierarchy and hands the controller every Animation it uses.
 * Each one comes from Animated, which adds the component without auto-play, so no clip runs until
 * the controller plays it. The three stars sit in a row at x −120, 0 and 120. The food fill gets a
 * food prefab and three sprite names. Continue and Restart sit side by side at y −250, with Watch
 * Replay centred below them.
 */
using UnityEngine;

/// <summary>
/// VictoryScreen: shown when all waves are cleared; the stars earned fill one by one, then
/// Continue (to the level map) and Restart show (GameStatusHandler's VictoryPopupPrefab).
/// </summary>
public static class VictoryScreenPrefab
{
	public static GameObject Build()
	{
		VictoryScreenController screen = global::Build.Object<VictoryScreenController>("VictoryScreen");
		GameObject root = screen.gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		// This sets the world position, not a local one; the root is built without a parent.
		root.transform.position = new Vector3(0, 0, -6);
		screen.victorySound = root.AddComponent<AudioSource>();
		screen.victorySound.clip = global::Build.Asset<AudioClip>("victory");

		screen.backgroundAnimation = Animated(global::Build.Sprite("Background", root, "victory_background").gameObject);
		screen.victoryTextAnimation = Animated(global::Build.Sprite("VictoryText", root, "victory_text").gameObject);
		screen.foodAltarAnimation = Animated(global::Build.Sprite("FoodAltar", root, "victory_pig").gameObject);
		// AdsView is an empty object whose only added part is this Animation.
		screen.adsViewAnimation = Animated(global::Build.Object("AdsView", root));
		screen.firstStarController = Star("Star1", root, -120);
		screen.secondStarController = Star("Star2", root, 0);
		screen.thirdStarController = Star("Star3", root, 120);

		screen.foodFillController = global::Build.Object<VictoryFoodFillController>("FoodFill", root);
		screen.foodFillController.foodPrefab = global::Build.Asset<GameObject>("VictoryFood");
		screen.foodFillController.foodSpriteNames = new[] { "greenCoconut", "melon", "meat" };

		screen.continueButton = LevelMapRegistry.LabelButton("Continue", root, new Vector3(120, -250, 0), "Continue");
		screen.continueButtonAnimation = Animated(screen.continueButton.gameObject);
		screen.restartButton = LevelMapRegistry.LabelButton("Restart", root, new Vector3(-120, -250, 0), "Restart");
		screen.restartButtonAnimation = Animated(screen.restartButton.gameObject);
		// Watch Replay is a plain button with no label text, unlike Continue and Restart, which
		// come from LabelButton.
		screen.watchReplayButton = global::Build.Button("WatchReplay", root, new Vector3(0, -330, 0));
		screen.watchReplayButtonAnimation = Animated(screen.watchReplayButton.gameObject);
		return root;
	}

	/// <summary>
	/// Turning off playAutomatically keeps the clip from starting when the object becomes active.
	/// </summary>
	private static Animation Animated(GameObject go)
	{
		Animation animation = go.AddComponent<Animation>();
		animation.playAutomatically = false;
		return animation;
	}

	/// <summary>
	/// A star: its fill (clipped from the bottom up) glows and moves to its place once full.
	/// </summary>
	private static VictoryStarController Star(string name, GameObject parent, float x)
	{
		VictoryStarController star = global::Build.Object<VictoryStarController>(name, parent);
		global::Build.Sprite("Empty", star.gameObject, "star_not_earned");
		star.starFill = global::Build.Object<tk2dClippedSprite>("Fill", star.gameObject);
		star.starFill.SetSprite("star_earned");
		// In tk2d, a clipped sprite shows the area between its bottom-left and top-right clip
		// corners, in 0–1 units. A top-right y of 0 gives zero height, so the fill starts hidden.
		// At y 0.5, the lower half would show.
		star.starFill.clipTopRight = new Vector2(1, 0);
		star.glowAnimation = Animated(global::Build.Sprite("Glow", star.gameObject, "star_glow").gameObject);
		star.glowClipName = "VictoryStarGlow";
		// The move animation sits on the star's root so that it moves all of the star's children.
		// The glow animation sits only on the glow child.
		star.moveAnimation = Animated(star.gameObject);
		star.moveClipName = "VictoryStarMove";
		star.transform.localPosition = new Vector3(x, 100, 0);
		return star;
	}
}
