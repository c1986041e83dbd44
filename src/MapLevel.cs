/// <summary>
/// A map ready to be played: the layout read from the map's XML file.
/// </summary>
public class MapLevel
{
	public MapLayout Layout;

	public MapLevel(MapLayout layout)
	{
		Layout = layout;
	}
}
