/*
 * Builds the level-builder popup that links waypoints: a text line at y 120, a path chooser at y
 * 60, a waypoint chooser at y -20, then Set and Cancel at y -100. Chooser makes each number picker
 * as its own child object, so its parts are placed relative to that chooser's row.
 */
using UnityEngine;

/// <summary>
/// LevelBuilderWaypointLinker: links a waypoint to a waypoint of another path, chosen with two
/// number choosers (path, waypoint).
/// </summary>
public static class LevelBuilderWaypointLinkerPrefab
{
	public static GameObject Build()
	{
		GameObject go = LevelBuilderRegistry.Popup("LevelBuilderWaypointLinker");
		WaypointLinkerController linker = go.AddComponent<WaypointLinkerController>();
		linker.displayText = LevelBuilderRegistry.Text("LinkerText", go, new Vector3(0, 120, -1), "");
		linker.collectionChooser = Chooser("LinkPathChooser", go, 60);
		linker.waypointChooser = Chooser("LinkWaypointChooser", go, -20);
		linker.setButton = LevelBuilderRegistry.Button("LinkerSetButton", go, new Vector3(-100, -100, -1), "Set");
		linker.cancelButton = LevelBuilderRegistry.Button("LinkerCancelButton", go, new Vector3(100, -100, -1), "Cancel");
		return go;
	}

	private static WaypointChooserController Chooser(string name, GameObject parent, float y)
	{
		WaypointChooserController chooser = global::Build.Object<WaypointChooserController>(name, parent);
		GameObject go = chooser.gameObject;
		go.transform.localPosition = new Vector3(0, y, 0);
		chooser.currentCollectionBG = global::Build.Sprite(name + "Background", go, "waypoint");
		// The background sits at the chooser's centre with the text at z -1 over it, - to the left
		// at x -100 and + to the right at x 100.
		chooser.currentCollectionBG.transform.localPosition = Vector3.zero;
		chooser.currentCollectionText = LevelBuilderRegistry.Text(name + "Text", go, new Vector3(0, 0, -1), "");
		chooser.upButton = LevelBuilderRegistry.Button(name + "UpButton", go, new Vector3(100, 0, -1), "+");
		chooser.downButton = LevelBuilderRegistry.Button(name + "DownButton", go, new Vector3(-100, 0, -1), "-");
		return chooser;
	}
}
