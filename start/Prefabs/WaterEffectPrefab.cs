using UnityEngine;

/// <summary>
/// WaterEffect (WaterSlowEffectPlacer): the splash round a unit wading through water, shown while
/// it moves.
/// </summary>
public static class WaterEffectPrefab
{
	public static GameObject Build()
	{
		tk2dSprite sprite = global::Build.Sprite("WaterEffect", null, "water_splash_1");
		MapObjectsRegistry.Animated(sprite,
			s => MapObjectsRegistry.Clip(s, "Splash", tk2dSpriteAnimationClip.WrapMode.Loop, 8, MapObjectsRegistry.Frames("water_splash", 3)));
		sprite.gameObject.AddComponent<MapObjectEffectDataHolder>();
		return sprite.gameObject;
	}
}
