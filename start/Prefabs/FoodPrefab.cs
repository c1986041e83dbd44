using UnityEngine;

/// <summary>
/// Food: one piece of food on the altar (FoodSpawner's foodPrefab).
/// </summary>
public static class FoodPrefab
{
	public static GameObject Build()
	{
		FoodController food = global::Build.Object<FoodController>("Food");
		food.renderedSprite = food.gameObject.AddComponent<tk2dSprite>();
		food.expiration = food.gameObject.AddComponent<Expiration>();
		// Eaten food floats up and fades out; until then it stays.
		food.expiration.WillExpire = false;
		// In a networked game the server's pieces show on the other peers.
		food.gameObject.AddComponent<NetworkView>();
		food.gameObject.AddComponent<NetworkFoodController>().foodController = food;
		return food.gameObject;
	}
}
