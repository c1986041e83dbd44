using UnityEngine;

/// <summary>
/// MapObjectsHolder: the holders MapLoader puts the map's objects under, found by their names;
/// its MapHolderHandler keeps the scorched earth and the volcanoes. The tutorials find the cave
/// slots by the Slots tag; the rocks take their holder's tag, Rock, which the hero looks for.
/// </summary>
public static class MapObjectsHolderPrefab
{
	public static GameObject Build()
	{
		MapHolderHandler holder = global::Build.Object<MapHolderHandler>("MapObjectsHolder");
		GameObject root = holder.gameObject;
		global::Build.Object("Slots", root).tag = "Slots";
		GameObject dynamic = global::Build.Object("DynamicSprites", root);
		foreach (string name in new[] { "WaterSprites", "RockSprites", "TreeSprites", "FlowerSprites" })
		{
			global::Build.Object(name, dynamic);
		}
		dynamic.transform.Find("RockSprites").gameObject.tag = "Rock";
		holder.volcanoesHolder = global::Build.Object("VolcanoSprites", dynamic);
		global::Build.Object("PathsObjects", root).tag = "GoPaths";
		global::Build.Object("PathSprites", root);
		GameObject statics = global::Build.Object("StaticSprites", root);
		holder.scorchedEarthHolder = global::Build.Object("ScorchedEarthSprites", statics);
		return root;
	}
}
