/*
 * Builds one stage marker. Its root carries an 80 by 80 box collider and the tk2dUIItem stored as
 * its button, so the whole marker can be tapped. Child sprites are handed to
 * StageMarkerController: a fading glow, three animated sprites, the cave with an unlock clip, a
 * sparkle emitter, and the rank stars from LevelMapRegistry.
 */
using UnityEngine;

/// <summary>
/// StageMarker: one stage's cave on the map (StageMapController's stageMarkerPrefab).
/// </summary>
public static class StageMarkerPrefab
{
	public static GameObject Build()
	{
		StageMarkerController marker = global::Build.Object<StageMarkerController>("StageMarker");
		GameObject root = marker.gameObject;
		root.AddComponent<BoxCollider>().size = new Vector3(80, 80, 1);
		marker.button = root.AddComponent<tk2dUIItem>();

		tk2dSprite glow = global::Build.Sprite("Glow", root, "stage_marker_glow");
		glow.gameObject.AddComponent<FadeAnimation>();
		marker.glowHolder = glow.gameObject;
		marker.groundHolder = Animated("Ground", root, "ground_indicator");
		marker.torchHolder = Animated("Torch", root, "torch_burn");
		// Both the transition and the cave start on the same first transition frame.
		marker.transitionHolder = Animated("Transition", root, "cave_transition_0000");

		tk2dSprite cave = global::Build.Sprite("Cave", root, "cave_transition_0000");
		Animation unlock = cave.gameObject.AddComponent<Animation>();
		unlock.clip = global::Build.Asset<AnimationClip>("CaveUnlock");
		// With this off, the CaveUnlock clip plays only when it is started, not as soon as the
		// marker appears.
		unlock.playAutomatically = false;
		marker.caveHolder = cave.gameObject;

		marker.sparkleHolder = global::Build.Object("Sparkle", root);
		marker.sparkleHolder.AddComponent<ParticleEmitter>();

		marker.rankController = LevelMapRegistry.Stars("Rank", root, new Vector3(0, -50, 0));
		marker.rankHolder = marker.rankController.gameObject;
		return root;
	}

	/// <summary>
	/// Adds an animator beside the sprite but gives it no library here.
	/// </summary>
	private static GameObject Animated(string name, GameObject parent, string sprite)
	{
		GameObject go = global::Build.Sprite(name, parent, sprite).gameObject;
		go.AddComponent<tk2dSpriteAnimator>();
		return go;
	}
}
