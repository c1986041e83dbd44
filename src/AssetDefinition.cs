/// <summary>
/// What kind of map object a sprite of a collection is.
/// </summary>
public class AssetDefinition
{
	public string AssetName;
	public MapObjectType ObjectType;
}
