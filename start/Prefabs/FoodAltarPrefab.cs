using UnityEngine;

/// <summary>
/// FoodAltar: the altar with the stage's food, which monsters at their path's end eat
/// (MapLoader's foodAltarPrefab). Its food pieces are listed in FoodAltarFoods.
/// </summary>
public static class FoodAltarPrefab
{
	public static GameObject Build()
	{
		FoodAltarController altar = global::Build.Object<FoodAltarController>("FoodAltar");
		GameObject root = altar.gameObject;
		root.tag = "GoFoodAltar";
		root.AddComponent<NetworkView>();
		altar.altarType = AltarType.Food;
		altar.foodAltarXml = global::Build.Asset<TextAsset>("FoodAltarFoods");
		altar.altarSprite = global::Build.Sprite("AltarSprite", root, "food_altar");
		altar.highlightSprite = global::Build.Sprite("Highlight", root, "food_altar_highlight");
		altar.foodParent = global::Build.Object("FoodParent", root);

		BoxCollider arrival = global::Build.Object<BoxCollider>("Arrival", root);
		arrival.isTrigger = true;
		arrival.size = new Vector3(60, 60, 100);
		altar.altarArrivalController = arrival.gameObject.AddComponent<FoodAltarArrivalController>();
		NetworkFoodAltarController network = root.AddComponent<NetworkFoodAltarController>();
		network.foodAltarController = altar;
		// A food cave's part, which the network controller switches off on the other peers as it
		// does a cave's; a plain altar keeps it off.
		network.foodCaveController = root.AddComponent<FoodCaveController>();
		network.foodCaveController.enabled = false;
		return root;
	}
}
