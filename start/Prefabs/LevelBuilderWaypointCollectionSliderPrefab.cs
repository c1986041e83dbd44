/*
 * Builds the level-builder path bar as one row along y 0, moved 300 down from where the popup is
 * made. The path's name and colour swatch share x -200, flanked by the previous and next buttons
 * at -300 and -100. The waypoint and link buttons and the X button lie further right.
 */
using UnityEngine;

/// <summary>
/// LevelBuilderWaypointCollectionSlider: picks the path being edited and adds or deletes its
/// waypoints, or clears its links.
/// </summary>
public static class LevelBuilderWaypointCollectionSliderPrefab
{
	public static GameObject Build()
	{
		GameObject go = LevelBuilderRegistry.Popup("LevelBuilderWaypointCollectionSlider");
		go.transform.position += new Vector3(0, -300, 0);
		WaypointCollectionSliderController slider = go.AddComponent<WaypointCollectionSliderController>();
		slider.collectionText = LevelBuilderRegistry.Text("PathText", go, new Vector3(-200, 0, -1), "");
		slider.collectionColor = global::Build.Sprite("PathColor", go, "waypoint");
		// The swatch stays at z 0 while the text sits at z -1 in front of it.
		slider.collectionColor.transform.localPosition = new Vector3(-200, 0, 0);
		slider.previousButton = Button("PathPreviousButton", go, -300, "<");
		slider.nextButton = Button("PathNextButton", go, -100, ">");
		slider.addWaypointButton = Button("AddWaypointButton", go, 50, "Add waypoint");
		slider.deleteWaypointButton = Button("DeleteWaypointButton", go, 200, "Delete waypoint");
		slider.clearLinksButton = Button("ClearLinksButton", go, 350, "Clear links");
		slider.closeButton = Button("PathSliderCloseButton", go, 450, "X");
		return go;
	}

	private static tk2dUIItem Button(string name, GameObject parent, float x, string label)
	{
		// Every button lands on y 0 at z -1, and only x varies.
		return LevelBuilderRegistry.Button(name, parent, new Vector3(x, 0, -1), label);
	}
}
