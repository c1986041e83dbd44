using UnityEngine;

/// <summary>
/// Hit tests for colliders on the xy plane, the plane the game is drawn in.
/// </summary>
public static class ColliderHitDetection2D
{
	/// <summary>
	/// Whether the point lies within the collider's bounds in x and y; z is ignored.
	/// </summary>
	public static bool IsInside(Collider collider, Vector3 point)
	{
		if (collider == null || !collider.enabled)
		{
			return false;
		}
		Bounds bounds = collider.bounds;
		return point.x >= bounds.min.x && point.x <= bounds.max.x && point.y >= bounds.min.y && point.y <= bounds.max.y;
	}
}
