using System;
using UnityEngine;

/// <summary>
/// RiverAnimation (WaterAnimationCustomization): the library of the flowing water tiles, a looping
/// clip named after each water sprite, whose frames come from the river's own sprites.
/// </summary>
public static class RiverAnimationPrefab
{
	public static GameObject Build()
	{
		tk2dSpriteAnimation library = global::Build.Object<tk2dSpriteAnimation>("RiverAnimation");
		tk2dSpriteCollectionData sprites = global::Build.Object<tk2dSpriteCollectionData>("RiverSprites", library.gameObject);
		string[] waters = { "water_straight", "water_corner", "water_small" };
		library.clips = Array.ConvertAll(waters, water => new tk2dSpriteAnimationClip
		{
			name = water,
			fps = 3,
			wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop,
			frames = Array.ConvertAll(MapObjectsRegistry.Frames(water, 4), frame => new tk2dSpriteAnimationFrame { spriteCollection = sprites, spriteId = sprites.GetSpriteIdByName(frame) }),
		});
		return library.gameObject;
	}
}
