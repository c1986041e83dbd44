/*
 * Makes water paths and pools slow the objects that enter them. Both overloads read the water
 * map-object data and the "waterSlowAndClean" effect from the game config. For the two water
 * categories, they set up each object. Setup ensures the water has a trigger that detects the
 * config's affected tags. It then adds a WaterSlowEffectPlacer with the effect's slow values,
 * multiplicative stacking, the same tags and the config's slow-animation switch.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterSlowCustomization: MapObjectCustomization {

    public const string WATER_SLOW_EFFECT_KEY = "waterSlowAndClean";

    public WaterSlowCustomization() { }

    public override void Customize(MapObjectCategory category, GameObject mapObject) { 
        // Config is read on every call, even for categories that the switch then ignores.
        InteractableMapObject waterData = gameConfig.GetMapObjectWithType(InteractableMapObjectType.Water);
        MapObjectEffect waterSlowEffect = gameConfig.GetMapObjectEffect(WATER_SLOW_EFFECT_KEY);
        switch(category) {
            case MapObjectCategory.WaterPath:
                CustomizeWater(mapObject, waterData, waterSlowEffect);
                break;
            case MapObjectCategory.WaterPool:
                CustomizeWater(mapObject, waterData, waterSlowEffect);
                break;  
        }
    }
	
	public override void Customize(MapObjectCategory category, List<GameObject> mapObjects) { 
        InteractableMapObject waterData = gameConfig.GetMapObjectWithType(InteractableMapObjectType.Water);
        MapObjectEffect waterSlowEffect = gameConfig.GetMapObjectEffect(WATER_SLOW_EFFECT_KEY);
        switch(category) {
            case MapObjectCategory.WaterPath:
                CustomizeWaters(mapObjects, waterData, waterSlowEffect);
                break;
            case MapObjectCategory.WaterPool:
                CustomizeWaters(mapObjects, waterData, waterSlowEffect);
                break;  
        }
	}
	
	private void CustomizeWater(GameObject water, InteractableMapObject mapObjectData, MapObjectEffect effectData)
    {
		// Any existing Trigger is reused; a BoxTrigger is added only when none exists, and the
		// config's affected tags are added to it.
		Trigger detector = water.GetComponent<Trigger>();
		if (detector == null) {
			detector = water.AddComponent<BoxTrigger>();
		}
        detector.AddDetectTags(mapObjectData.affectedTags);
        
        // The slow animation is shown only when the config value is exactly 1.
        bool showSlowAnimation = (gameConfig.IntValueFromGameConfigKey("showSlowAnimation") == 1) ? true : false;
        
        // put effect to detect tags
		WaterSlowEffectPlacer effectPlacer = water.AddComponent<WaterSlowEffectPlacer>();
		effectPlacer.slow = effectData.SpeedModifier;
		effectPlacer.slowStack = effectData.SpeedModifierStack;
		effectPlacer.modifierType = Modifier.ModifierType.Multiplicative;
		effectPlacer.detectTags = mapObjectData.affectedTags;
        effectPlacer.shouldShowSlowAnimation = showSlowAnimation;
	}
	
	private void CustomizeWaters(List<GameObject> waters, InteractableMapObject mapObjectData, MapObjectEffect effectData)
    {
		foreach(GameObject water in waters) {
			CustomizeWater(water,mapObjectData, effectData);
		}	
	}
}
