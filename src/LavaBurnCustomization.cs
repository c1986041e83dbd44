/*
 * Makes lava paths and lava pools burn tagged objects that touch them. Both overloads look up the
 * Lava map-object entry and the lavaBurn effect. For each path or pool, they store the effect in a
 * MapObjectEffectDataHolder and reuse or add a BoxTrigger that detects the entry's affected tags.
 * They then add a FireEffect set to burn continuously. Paths and pools get identical setup; the
 * category only routes them to separate helpers. Categories other than LavaPath and LavaPool are
 * ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class LavaBurnCustomization : MapObjectCustomization
{
	public const string LAVA_BURN_EFFECT_KEY = "lavaBurn";

	public override void Customize(MapObjectCategory category, GameObject mapObject)
	{
		InteractableMapObject objectData = gameConfig.GetMapObjectWithType(InteractableMapObjectType.Lava);
		MapObjectEffect effectData = gameConfig.GetMapObjectEffect(LAVA_BURN_EFFECT_KEY);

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
		InteractableMapObject objectData = gameConfig.GetMapObjectWithType(InteractableMapObjectType.Lava);
		MapObjectEffect effectData = gameConfig.GetMapObjectEffect(LAVA_BURN_EFFECT_KEY);

		switch(category)
		{
		case MapObjectCategory.LavaPath:
			CustomizeLavaPaths(mapObjects, objectData, effectData);
			break;
		case MapObjectCategory.LavaPool:
			CustomizeLavaPools(mapObjects, objectData, effectData);
			break;
		}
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
		// The effect data is kept on the lava object itself, in a holder component added on each
		// call.
		MapObjectEffectDataHolder holder = lavaPool.AddComponent<MapObjectEffectDataHolder>();
		holder.mapObjectEffectData = effectData;

		BoxTrigger boxTrigger = lavaPool.GetComponent<BoxTrigger>();
		if(boxTrigger == null)
		{
			boxTrigger = lavaPool.AddComponent<BoxTrigger>();
		}
		
		boxTrigger.AddDetectTags(mapObjectData.affectedTags);
		
		FireEffect fireEffect = lavaPool.AddComponent<FireEffect>();
		// Burns continuously, with damage per second and fire spread taken from the lavaBurn
		// effect. The FireEffect detects the same affected tags as the trigger.
		fireEffect.continuousBurning = true;
		fireEffect.damage = effectData.DamagePerSecond;
		fireEffect.fireSpread = effectData.FireSpread;
		fireEffect.detectTags = mapObjectData.affectedTags;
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
		MapObjectEffectDataHolder holder = lavaPath.AddComponent<MapObjectEffectDataHolder>();
		holder.mapObjectEffectData = effectData;

		BoxTrigger boxTrigger = lavaPath.GetComponent<BoxTrigger>();
		if(boxTrigger == null)
		{
			boxTrigger = lavaPath.AddComponent<BoxTrigger>();
		}
		
		boxTrigger.AddDetectTags(mapObjectData.affectedTags);
		
		FireEffect fireEffect = lavaPath.AddComponent<FireEffect>();
		// Same settings as a pool: continuous burning, lavaBurn damage per second and spread, and
		// the Lava entry's tags.
		fireEffect.continuousBurning = true;
		fireEffect.damage = effectData.DamagePerSecond;
		fireEffect.fireSpread = effectData.FireSpread;
		fireEffect.detectTags = mapObjectData.affectedTags;	
		
	}
}
