/// <summary>
/// A monster path: its number (the "Path&lt;number&gt;" object), its waypoints in walking order
/// and where it links to other paths.
/// </summary>
public class PathObject
{
	public int number;
	public WaypointObject[] Waypoints;
	public WaypointLinkInfo[] LinkInfo;
}
