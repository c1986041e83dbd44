using UnityEngine;

/// <summary>
/// Everything placed on a map, as saved by the level builder and read by MapLoader. Arrays left
/// out of the file stay null and are skipped.
/// </summary>
public class MapLayout
{
	public string MapName;
	public Rect WorldBounds;
	public MapObject[] FoodAltar;
	public FoodCaveObject[] FoodCave;
	public MapObject[] BuildSlots;
	public PathObject[] Paths;
	public MapObject[] PathObjects;
	public MapObject[] Objects;
}
