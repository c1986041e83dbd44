/// <summary>
/// A link from a path to path pathNumber: waypoint index on this path joins waypoint linkedIndex
/// on the other.
/// </summary>
public class WaypointLinkInfo
{
	public int pathNumber;
	public int index;
	public int linkedIndex;
}
