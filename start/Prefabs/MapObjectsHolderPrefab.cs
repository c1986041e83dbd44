using UnityEngine;

/// <summary>
/// MapObjectsHolder: the holders MapLoader puts the map's objects under, found by their names;
/// its MapHolderHandler keeps the scorched earth and the volcanoes.
/// </summary>
public static class MapObjectsHolderPrefab
{
	public static GameObject Build()
	{
		MapHolderHandler holder = global::Build.Object<MapHolderHandler>("MapObjectsHolder");
		GameObject root = holder.gameObject;
		global::Build.Object("Slots", root);
		GameObject dynamic = global::Build.Object("DynamicSprites", root);
		foreach (string name in new[] { "WaterSprites", "RockSprites", "TreeSprites", "FlowerSprites" })
		{
			global::Build.Object(name, dynamic);
		}
		holder.volcanoesHolder = global::Build.Object("VolcanoSprites", dynamic);
		global::Build.Object("PathsObjects", root).tag = "GoPaths";
		global::Build.Object("PathSprites", root);
		GameObject statics = global::Build.Object("StaticSprites", root);
		holder.scorchedEarthHolder = global::Build.Object("ScorchedEarthSprites", statics);
		return root;
	}
}
