using UnityEngine;

/// <summary>
/// MapLoader: lays out the stage's map (GameController's mapLoaderPrefab).
/// </summary>
public static class MapLoaderPrefab
{
	public static GameObject Build()
	{
		MapLoader loader = global::Build.Object<MapLoader>("MapLoader");
		loader.mapObjectsHolderPrefab = global::Build.Asset<GameObject>("MapObjectsHolder");
		loader.foodAltarPrefab = global::Build.Asset<GameObject>("FoodAltar");
		loader.waypointColliderPrefab = global::Build.Asset<GameObject>("WaypointCollider");
		return loader.gameObject;
	}
}
