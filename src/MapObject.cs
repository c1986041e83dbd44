/// <summary>
/// One sprite placed on a map: its sprite name in the collection, world position, stack (z),
/// rotation, sorting and child sprites.
/// </summary>
public class MapObject
{
	public string AssetKey;
	public string CollectionKey;
	public Vector2Serializable Position = new Vector2Serializable();
	public float Stack;
	public Vector3Serializable Rotation = new Vector3Serializable();
	public string SortingLayer;
	public int SortOrder;
	public float ZOffset;
	public MapObject[] Children;
}
