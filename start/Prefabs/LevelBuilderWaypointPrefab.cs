/*
 * Builds the level-builder waypoint marker: a sprite with a 40×40 collider, a tk2dUIItem, a
 * drag-snap component and a centred number label.
 */
using UnityEngine;

/// <summary>
/// LevelBuilderWaypoint: a path's waypoint on the map, dragged into place; shows its number.
/// </summary>
public static class LevelBuilderWaypointPrefab
{
	public static GameObject Build()
	{
		GameObject go = global::Build.Object("LevelBuilderWaypoint");
		go.layer = LayerMask.NameToLayer("Interactable");
		WaypointScript waypoint = go.AddComponent<WaypointScript>();
		waypoint.sprite = go.AddComponent<tk2dSprite>();
		waypoint.sprite.SetSprite("waypoint");
		go.AddComponent<BoxCollider>().size = new Vector3(40, 40, 1);
		waypoint.button = go.AddComponent<tk2dUIItem>();
		tk2dUIDragSnapItem drag = go.AddComponent<tk2dUIDragSnapItem>();
		// Dragging runs through the same tk2dUIItem the waypoint holds, snapping to a 100×100
		// grid.
		drag.uiItem = waypoint.button;
		drag.gridWidth = 100;
		drag.gridHeight = 100;
		waypoint.numberText = LevelBuilderRegistry.Text("WaypointNumber", go, new Vector3(0, 0, -1), "");
		return go;
	}
}
