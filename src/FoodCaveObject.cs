/// <summary>
/// A food cave placed on a map: its sprite placement plus the cave's facing and theme.
/// </summary>
public class FoodCaveObject
{
	public MapObject FoodCave;
	public FoodCaveOrientation orientation;
	public FoodCaveTheme theme;
}
