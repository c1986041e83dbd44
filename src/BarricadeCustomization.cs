/*
 * Attaches a BoneBarricadeController to each bone-barricade map object and sets up its trigger
 * tags, health bar and effect data from the game config. Both Customize overloads fetch the config
 * entries first and act only for the BoneBarricade category; each then calls
 * CustomizeBoneBarricade once per object.
 */
using UnityEngine;
using System.Collections.Generic;

public class BarricadeCustomization : MapObjectCustomization
{
	public const string BONE_BARRICADE_ITEM_KEY = "boneWall";

	public GameObject healthbarPrefab;

	/// <summary>
	/// Counter shared by both overloads. Each customized barricade takes the current value and then
	/// raises it, so three barricades in one list get IDs 0, 1 and 2, and a later single call gets
	/// 3.
	/// </summary>
	private int barricadeID = 0;

	public override void Customize(MapObjectCategory category, GameObject mapObject)
	{
		InteractableMapObject objectData = gameConfig.GetMapObjectWithType(InteractableMapObjectType.BoneBarricade);
		MapObjectEffect effectData = gameConfig.GetMapObjectEffect(BONE_BARRICADE_ITEM_KEY);

		if(category == MapObjectCategory.BoneBarricade)
		{
			CustomizeBoneBarricade(mapObject, objectData, effectData);
		}
	}

	public override void Customize(MapObjectCategory category, List<GameObject> mapObjects)
	{
		InteractableMapObject objectData = gameConfig.GetMapObjectWithType(InteractableMapObjectType.BoneBarricade);
		MapObjectEffect effectData = gameConfig.GetMapObjectEffect(BONE_BARRICADE_ITEM_KEY);

		if(category == MapObjectCategory.BoneBarricade)
		{
			CustomizeBoneBarricades(mapObjects, objectData, effectData);
		}
	}

	private void CustomizeBoneBarricade(GameObject barricade, InteractableMapObject objectData, MapObjectEffect effectData)
	{
		// The health bar prefab is loaded from Resources only when none was assigned, and is then
		// kept for later barricades.
		if(healthbarPrefab == null)
		{
			healthbarPrefab= Resources.Load("HealthBar") as GameObject;
		}
		
		BoneBarricadeController boneBarricade = barricade.AddComponent<BoneBarricadeController>();
		boneBarricade.barricadeID = barricadeID;
		boneBarricade.boxTrigger.AddDetectTags(objectData.affectedTags);
		boneBarricade.detectTags = objectData.affectedTags;
		boneBarricade.AddHealthBar(healthbarPrefab);
		boneBarricade.SetData(effectData);

		++barricadeID;
	}

	private void CustomizeBoneBarricades(List<GameObject> barricades, InteractableMapObject objectData, MapObjectEffect effectData)
	{
		foreach(GameObject barricade in barricades)
		{
			CustomizeBoneBarricade(barricade, objectData, effectData);
		}
	}
}
