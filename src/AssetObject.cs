/// <summary>
/// An asset of a map collection: a sprite name, with the sprites bundled with it at offsets from
/// it.
/// </summary>
public class AssetObject
{
	public string AssetName;
	public Vector2Serializable Position = new Vector2Serializable();
	public AssetObject[] BundleAssets;
}
