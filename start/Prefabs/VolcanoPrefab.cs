/*
 * Builds the volcano from its body sprite. A VolcanoAnimationController holds two animators: the
 * body's, with idle, shake and eruption clips, and the smoke child's, with one looping clip. A
 * ProjectileLauncher is loaded with the MoltenRock prefab, and a VolcanoController is wired to the
 * animations, a CountDown, the launcher and a crater point. The clip names are read from the
 * animation controller's own fields, so the built clips carry the same names it uses.
 */
using UnityEngine;

/// <summary>
/// Volcano (VolcanoCustomization): smokes and shakes as its countdown runs out, then erupts and
/// throws a molten rock at each scorched earth tile of the map from its crater.
/// </summary>
public static class VolcanoPrefab
{
	public static GameObject Build()
	{
		tk2dSprite sprite = global::Build.Sprite("Volcano", null, "volcano_idle_1");
		GameObject root = sprite.gameObject;
		root.layer = LayerMask.NameToLayer(MapLoader.interactableLayer);
		VolcanoAnimationController animations = root.AddComponent<VolcanoAnimationController>();
		// Timing: idle is 2 frames at 4 fps, so it loops every 0.5 s. Shake is 2 frames at 10 fps,
		// so every 0.2 s. Eruption is 6 frames at 6 fps, so it plays once over 1 s.
		animations.volcanoAnimator = MapObjectsRegistry.Animated(sprite,
			s => MapObjectsRegistry.Clip(s, animations.idleClip, tk2dSpriteAnimationClip.WrapMode.Loop, 4, MapObjectsRegistry.Frames("volcano_idle", 2)),
			s => MapObjectsRegistry.Clip(s, animations.shakeClip, tk2dSpriteAnimationClip.WrapMode.Loop, 10, MapObjectsRegistry.Frames("volcano_shake", 2)),
			// The rocks fly at the third frame.
			s => MapObjectsRegistry.Clip(s, animations.eruptionClip, tk2dSpriteAnimationClip.WrapMode.Once, 6, MapObjectsRegistry.Frames("volcano_eruption", 6), 2));
		// Only the body animator is set to start on its own; the smoke animator is left as
		// Animated returns it.
		animations.volcanoAnimator.playAutomatically = true;

		tk2dSprite smoke = global::Build.Sprite("Smoke", root, "volcano_smoke_1");
		smoke.transform.localPosition = new Vector3(0, 90, -0.01f);
		animations.smokeAnimator = MapObjectsRegistry.Animated(smoke,
			s => MapObjectsRegistry.Clip(s, animations.smokeClip, tk2dSpriteAnimationClip.WrapMode.Loop, 6, MapObjectsRegistry.Frames("volcano_smoke", 3)));
		// The smoke child starts inactive.
		smoke.gameObject.SetActive(false);

		ProjectileLauncher launcher = root.AddComponent<ProjectileLauncher>();
		launcher.projectilePrefab = global::Build.Asset<GameObject>("MoltenRock");
		// The launcher's reachedDistance is set to 10 world units.
		launcher.reachedDistance = 10f;

		VolcanoController volcano = root.AddComponent<VolcanoController>();
		volcano.volcanoAnimationController = animations;
		volcano.timer = root.AddComponent<CountDown>();
		volcano.projectileLauncher = launcher;
		// The crater sits 10 below the smoke (y 80 against 90) and slightly nearer in z (−0.02
		// against −0.01).
		volcano.moltenRockSpawnPoint = global::Build.Object("Crater", root).transform;
		volcano.moltenRockSpawnPoint.localPosition = new Vector3(0, 80, -0.02f);
		return root;
	}
}
