using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MapObjectsEffectsHandler (GameController's mapObjectsEffectsHandlerPrefab): makes the map's
/// water tiles (the children of WaterSprites) interactable, each with its map type's effect key.
/// </summary>
public static class MapObjectsEffectsHandlerPrefab
{
	public static GameObject Build()
	{
		MapObjectsEffectsHandler handler = global::Build.Object<MapObjectsEffectsHandler>("MapObjectsEffectsHandler");
		Fill(handler);
		return handler.gameObject;
	}

	/// <summary>
	/// The inspector fields, where the handler lacks them.
	/// </summary>
	public static void Fill(MapObjectsEffectsHandler handler)
	{
		if (handler.dynamicMapObjectTypeNames == null || handler.dynamicMapObjectTypeNames.Count == 0)
		{
			handler.dynamicMapObjectTypeNames = new List<string> { "WaterSprites" };
		}
		if (handler.keyPairs == null || handler.keyPairs.Length == 0)
		{
			handler.keyPairs = new[]
			{
				Pair("WaterSprites", InteractableMapObjectType.Water, WaterSlowCustomization.WATER_SLOW_EFFECT_KEY),
				Pair("", InteractableMapObjectType.Ice, "iceSlide"),
				Pair("", InteractableMapObjectType.Lava, LavaSlowCustomization.LAVA_EFFECT_KEY),
				Pair("", InteractableMapObjectType.Tar, TarSlowCustomization.TAR_SLOW_EFFECT_KEY),
				Pair("", InteractableMapObjectType.RockDebris, RockSlideDebrisCustomization.ROCK_SLIDE_DEBRIS_EFFECT_KEY),
			};
		}
	}

	private static TypeAndEffectKeyPair Pair(string holder, InteractableMapObjectType type, string key)
	{
		return new TypeAndEffectKeyPair { dynamicSpriteHolderName = holder, interactableMapObjectType = type, key = key };
	}
}
