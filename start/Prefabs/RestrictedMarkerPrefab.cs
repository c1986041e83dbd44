using UnityEngine;

/// <summary>
/// RestrictedMarker (UnitRallyHandler.restrictedMarkerPrefab): the not-allowed mark, hidden when
/// its clip ends.
/// </summary>
public static class RestrictedMarkerPrefab
{
	public static GameObject Build()
	{
		GameObject root = global::Build.Sprite("RestrictedMarker", null, "rally_restricted").gameObject;
		root.AddComponent<tk2dSpriteAnimator>();
		root.AddComponent<RestrictedController>();
		return root;
	}
}
