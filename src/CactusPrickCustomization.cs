/*
 * Turns each cactus map object into a pricking hazard. It reuses or adds a BoxTrigger, registers
 * the cactus config's affected tags on it, and attaches a CactusPrickEffectPlacer set up from the
 * cactusPrick effect. Both overloads read the config before checking for the Cactus category.
 */
using UnityEngine;
using System.Collections.Generic;

public class CactusPrickCustomization : MapObjectCustomization
{
	public const string CACTUS_PRICK_EFFECT_KEY = "cactusPrick";

	public override void Customize(MapObjectCategory category, GameObject mapObject)
	{
		InteractableMapObject objectData = gameConfig.GetMapObjectWithType(InteractableMapObjectType.Cactus);
		MapObjectEffect effectData = gameConfig.GetMapObjectEffect(CACTUS_PRICK_EFFECT_KEY);

		if(category == MapObjectCategory.Cactus)
		{
			CustomizeCactus(mapObject, objectData, effectData);
		}
	}

	public override void Customize(MapObjectCategory category, List<GameObject> mapObjects)
	{
		InteractableMapObject objectData = gameConfig.GetMapObjectWithType(InteractableMapObjectType.Cactus);
		MapObjectEffect effectData = gameConfig.GetMapObjectEffect(CACTUS_PRICK_EFFECT_KEY);

		if(category == MapObjectCategory.Cactus)
		{
			CustomizeCacti(mapObjects, objectData, effectData);
		}
	}

	private void CustomizeCacti(List<GameObject> cacti, InteractableMapObject objectData, MapObjectEffect effectData)
	{
		foreach(GameObject cactus in cacti)
		{
			CustomizeCactus(cactus, objectData, effectData);
		}
	}
	
	private void CustomizeCactus(GameObject cactus, InteractableMapObject objectData, MapObjectEffect effectData)
	{
		BoxTrigger cactusTrigger = cactus.GetComponent<BoxTrigger>();
		
		if(cactusTrigger == null)
		{
			cactusTrigger = cactus.AddComponent<BoxTrigger>();
		}

		// The trigger and the placer get the same affectedTags value, so the objects the trigger
		// reports and those the placer accepts come from one config entry.
		cactusTrigger.AddDetectTags(objectData.affectedTags);

		CactusPrickEffectPlacer cactusPrickEffect = cactus.AddComponent<CactusPrickEffectPlacer>();
		// The effect's Interval becomes the wait between spike extensions while something stays in
		// range.
		cactusPrickEffect.spikeReextensionInterval = effectData.Interval;
		cactusPrickEffect.detectTags = objectData.affectedTags;
		cactusPrickEffect.effectData = effectData;
	}
}
