using UnityEngine;

/// <summary>
/// BurningTree, BurningTreeSmall, BurningTreeBig, BurningTar, BurningTarPoolSmall,
/// BurningTarPoolLarge, BurningUnit (a Burnable's burningAnimationPrefab): the flames over a
/// burning tree, tar pool or unit, playing the clip the Burnable names.
/// </summary>
public static class BurningAnimationPrefab
{
	public static GameObject Build(string name, string clipName, string flames)
	{
		BurnAnimationController burning = global::Build.Object<BurnAnimationController>(name);
		tk2dSprite sprite = global::Build.Sprite("Flames", burning.gameObject, flames + "_1");
		burning.spriteAnimators = new System.Collections.Generic.List<tk2dSpriteAnimator>
		{
			MapObjectsRegistry.Animated(sprite, s => MapObjectsRegistry.Clip(s, clipName, tk2dSpriteAnimationClip.WrapMode.Loop, 10, MapObjectsRegistry.Frames(flames, 4))),
		};
		return burning.gameObject;
	}
}
