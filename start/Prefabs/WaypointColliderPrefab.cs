using UnityEngine;

/// <summary>
/// WaypointCollider: a trigger on a path's waypoint (MapLoader's waypointColliderPrefab).
/// </summary>
public static class WaypointColliderPrefab
{
	public static GameObject Build()
	{
		WaypointCollider waypoint = global::Build.Object<WaypointCollider>("WaypointCollider");
		waypoint.boxCollider = waypoint.gameObject.AddComponent<BoxCollider>();
		waypoint.boxCollider.isTrigger = true;
		return waypoint.gameObject;
	}
}
