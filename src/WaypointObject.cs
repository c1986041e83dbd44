/// <summary>
/// One waypoint of a path, in world units.
/// </summary>
public class WaypointObject
{
	public Vector2Serializable Position = new Vector2Serializable();
}
