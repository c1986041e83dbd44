using UnityEngine;

/// <summary>
/// GrassCollectionPrefab, DesertCollectionPrefab, WinterCollectionPrefab: a map theme's sprite
/// collection and its list of assets (MapAssets/&lt;Theme&gt;AssetObjects).
/// </summary>
public static class MapCollectionPrefab
{
	public static GameObject Build(string theme)
	{
		MapCollectionDictionary dictionary = global::Build.Object<MapCollectionDictionary>(theme + "CollectionPrefab");
		GameObject collection = global::Build.Object(theme + "Collection", dictionary.gameObject);
		collection.AddComponent<tk2dSpriteCollectionData>();
		dictionary.mapData = new MapCollectionData
		{
			Collection = collection,
			XmlAssetObjects = global::Build.Asset<TextAsset>("MapAssets/" + theme + "AssetObjects"),
		};
		return dictionary.gameObject;
	}
}
