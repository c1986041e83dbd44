/*
 * Sets up rock slide debris so that objects it touches take damage. Each debris object gets a
 * BoxTrigger detecting the RockDebris config's affected tags, plus a RockSlideDebrisEffectPlacer
 * carrying those tags, the debrisHit effect's damage per second and its interval. Unlike the tar
 * customizations it does not check the category, so it acts on whatever category it is registered
 * for.
 */
using System.Collections.Generic;
using UnityEngine;
using TagFrenzy;

public class RockSlideDebrisCustomization : MapObjectCustomization
{
	public const string ROCK_SLIDE_DEBRIS_EFFECT_KEY = "debrisHit";
	
	public RockSlideDebrisCustomization ()
	{
	}
	
	public override void Customize (MapObjectCategory category, GameObject mapObject)
	{
		InteractableMapObject objectData = gameConfig.GetMapObjectWithType (InteractableMapObjectType.RockDebris);
		
		MapObjectEffect effectData = gameConfig.GetMapObjectEffect (ROCK_SLIDE_DEBRIS_EFFECT_KEY);
		
		CustomizeDebris (mapObject, objectData, effectData);
	}
	
	public override void Customize (MapObjectCategory category, List<GameObject> mapObjects)
	{
		InteractableMapObject objectData = gameConfig.GetMapObjectWithType (InteractableMapObjectType.RockDebris);
		
		MapObjectEffect effectData = gameConfig.GetMapObjectEffect (ROCK_SLIDE_DEBRIS_EFFECT_KEY);
		
		CustomizeDebris (mapObjects, objectData, effectData);
	}
	
	private void CustomizeDebris (GameObject debris, InteractableMapObject objectData, MapObjectEffect effectData)
	{
		//Setup Trigger Box
		BoxTrigger trigger = debris.GetComponent<BoxTrigger> ();
		
		// An existing BoxTrigger is reused, while the placer is added fresh on each call.
		if (trigger == null) {
			trigger = debris.AddComponent<BoxTrigger> ();
		}
		
		trigger.AddDetectTags (objectData.affectedTags);
		
		//Add In Effect Placer for RockSlideDebrisEffect
		RockSlideDebrisEffectPlacer placer = debris.AddComponent<RockSlideDebrisEffectPlacer> ();
		placer.detectTags = objectData.affectedTags;
		placer.damage = effectData.DamagePerSecond;
		placer.interval = effectData.Interval;
	}
	
	private void CustomizeDebris (List<GameObject> debris, InteractableMapObject objectData, MapObjectEffect effectData)
	{
		foreach (GameObject go in debris) {
			CustomizeDebris (go, objectData, effectData);
		}
	}
}
