using UnityEngine;

/// <summary>
/// ItemAbilityHandler (GameController's ItemAbilityHandlerPrefab): casts the items chosen on the
/// item HUD, each by the effect it makes. Items without an effect here (moreFood, epicMeteor,
/// boneBarricade) aren't cast on the map.
/// </summary>
public static class ItemAbilityHandlerPrefab
{
	public static GameObject Build()
	{
		ItemAbilityHandler handler = global::Build.Object<ItemAbilityHandler>("ItemAbilityHandler");
		handler.itemEffects.Add(Effect("fireball", "FireballEffect"));
		handler.itemEffects.Add(Effect("icebox", "IceboxEffect"));
		handler.itemEffects.Add(Effect("sackOfPebbles", "PebbleEffect"));
		return handler.gameObject;
	}

	private static ItemAbilityHandler.ItemEffect Effect(string itemKey, string prefab)
	{
		return new ItemAbilityHandler.ItemEffect { itemKey = itemKey, prefab = global::Build.Asset<GameObject>(prefab) };
	}
}
