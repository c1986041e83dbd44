using UnityEngine;

/// <summary>
/// The links of a level builder path (a "Path&lt;number&gt;" object) to waypoints of other paths;
/// saved as the path's LinkInfo.
/// </summary>
public class WaypointsLinkInfoHolder : MonoBehaviour
{
	public WaypointLinkInfo[] waypointLinkInfo;
}
