/*
 * Slows tagged objects that touch lava. Each lava path or pool gets a BoxTrigger for the Lava
 * entry's affected tags and a LavaSlowEffectPlacer filled from the lavaSlow effect. The
 * single-object overload routes LavaPath and LavaPool to their helpers and ignores other
 * categories.
 */
using UnityEngine;
using System.Collections.Generic;

public class LavaSlowCustomization : MapObjectCustomization
{
	public const string LAVA_EFFECT_KEY = "lavaSlow";

	public override void Customize(MapObjectCategory category, GameObject mapObject)
	{
		InteractableMapObject objectData = gameConfig.GetMapObjectWithType(InteractableMapObjectType.Lava);
		// Both lookups run before the category check, so they happen even for categories this
		// method ignores.
		MapObjectEffect effectData = gameConfig.GetMapObjectEffect(LAVA_EFFECT_KEY);
		
		switch(category)
		{
		case MapObjectCategory.LavaPath:
			CustomizeLavaPath(mapObject, objectData, effectData);
			break;
		case MapObjectCategory.LavaPool:
			CustomizeLavaPool(mapObject, objectData, effectData);
			break;
		}
	}

	public override void Customize(MapObjectCategory category, List<GameObject> mapObjects)
	{

	}

	private void CustomizeLavaPools(List<GameObject> lavaPools, InteractableMapObject mapObjectData, MapObjectEffect effectData)
	{
		foreach(GameObject lavaPool in lavaPools)
		{
			CustomizeLavaPool(lavaPool, mapObjectData, effectData);
		}
	}
	
	private void CustomizeLavaPool(GameObject lavaPool, InteractableMapObject mapObjectData, MapObjectEffect effectData)
	{
		// An existing BoxTrigger is reused and gains the affected tags; otherwise a new one is
		// added.
		BoxTrigger boxTrigger = lavaPool.GetComponent<BoxTrigger>();
		if(boxTrigger == null)
		{
			boxTrigger = lavaPool.AddComponent<BoxTrigger>();
		}
		
		boxTrigger.AddDetectTags(mapObjectData.affectedTags);

		// A new placer is added on each call, alongside any existing one.
		LavaSlowEffectPlacer lavaSlowEffectPlacer = lavaPool.AddComponent<LavaSlowEffectPlacer>();
		// The slow amount and its per-stack value come from the effect's speed modifier fields and
		// are applied multiplicatively.
		lavaSlowEffectPlacer.slow = effectData.SpeedModifier;
		lavaSlowEffectPlacer.slowStack = effectData.SpeedModifierStack;
		lavaSlowEffectPlacer.modifierType = Modifier.ModifierType.Multiplicative;
		lavaSlowEffectPlacer.detectTags = mapObjectData.affectedTags;
	}

	private void CustomizeLavaPaths(List<GameObject> lavaPaths, InteractableMapObject mapObjectData, MapObjectEffect effectData)
	{
		foreach(GameObject lavaPath in lavaPaths)
		{
			CustomizeLavaPath(lavaPath, mapObjectData, effectData);
		}
	}

	private void CustomizeLavaPath(GameObject lavaPath, InteractableMapObject mapObjectData, MapObjectEffect effectData)
	{
		BoxTrigger boxTrigger = lavaPath.GetComponent<BoxTrigger>();
		if(boxTrigger == null)
		{
			boxTrigger = lavaPath.AddComponent<BoxTrigger>();
		}
		
		boxTrigger.AddDetectTags(mapObjectData.affectedTags);

		LavaSlowEffectPlacer lavaSlowEffectPlacer = lavaPath.AddComponent<LavaSlowEffectPlacer>();
		// Paths get the same multiplicative slow and tags as pools.
		lavaSlowEffectPlacer.slow = effectData.SpeedModifier;
		lavaSlowEffectPlacer.slowStack = effectData.SpeedModifierStack;
		lavaSlowEffectPlacer.modifierType = Modifier.ModifierType.Multiplicative;
		lavaSlowEffectPlacer.detectTags = mapObjectData.affectedTags;
	}
}
