using System;

/// <summary>
/// The asset list of a map collection (an XML file): the assets that can be placed and the kind
/// of each sprite.
/// </summary>
public class MapAssetObjects
{
	public AssetObject[] Assets;
	public AssetDefinition[] Definitions;

	public static MapAssetObjects Load(string xml)
	{
		return XmlManager.LoadInstanceAsXml(xml, typeof(MapAssetObjects)) as MapAssetObjects;
	}

	public AssetObject AssetObjectWithName(string name)
	{
		return Assets == null ? null : Array.Find(Assets, asset => asset.AssetName == name);
	}

	public AssetDefinition AssetDefinitionForKey(string key)
	{
		return Definitions == null ? null : Array.Find(Definitions, definition => definition.AssetName == key);
	}
}
