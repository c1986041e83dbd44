using UnityEngine;

/// <summary>
/// TarBubble (BubblingCustomization): a bubble of a tar pool, which swells and bursts with its
/// Bubbling clip.
/// </summary>
public static class TarBubblePrefab
{
	public static GameObject Build()
	{
		tk2dSprite sprite = global::Build.Sprite("TarBubble", null, "tar_bubbling_1");
		BubbleBurst bubble = sprite.gameObject.AddComponent<BubbleBurst>();
		bubble.sprite = sprite;
		bubble.spriteAnimator = MapObjectsRegistry.Animated(sprite,
			s => MapObjectsRegistry.Clip(s, "Bubbling", tk2dSpriteAnimationClip.WrapMode.Once, 10, MapObjectsRegistry.Frames("tar_bubbling", 4)));
		return sprite.gameObject;
	}
}
