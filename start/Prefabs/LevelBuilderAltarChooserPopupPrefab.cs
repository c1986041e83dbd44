/*
 * Builds the level-builder popup that picks a food altar or a food cave, with a row of orientation
 * controls below the two choices.
 */
using UnityEngine;

/// <summary>
/// LevelBuilderAltarChooserPopup: adds the food altar, or a food cave facing the shown way.
/// </summary>
public static class LevelBuilderAltarChooserPopupPrefab
{
	public static GameObject Build()
	{
		GameObject go = LevelBuilderRegistry.Popup("LevelBuilderAltarChooserPopup");
		MapAltarHolderController chooser = go.AddComponent<MapAltarHolderController>();
		chooser.altarUiItem = Button("FoodAltarButton", go, -150, 50, "Food altar");
		chooser.caveUiItem = Button("FoodCaveButton", go, 150, 50, "Food cave");
		chooser.prevButton = Button("CaveOrientationPrevButton", go, -150, -50, "<");
		chooser.nextButton = Button("CaveOrientationNextButton", go, 150, -50, ">");
		chooser.dispButton = Button("CaveOrientationButton", go, 0, -50, FoodCaveOrientation.Front.ToString());
		// The middle button starts labelled Front, and its child text mesh is handed over so the
		// shown orientation can be relabelled there.
		chooser.dispTextMesh = chooser.dispButton.GetComponentInChildren<tk2dTextMesh>();
		return go;
	}

	private static tk2dUIItem Button(string name, GameObject parent, float x, float y, string label)
	{
		// This helper pins every control of the popup to z -1.
		return LevelBuilderRegistry.Button(name, parent, new Vector3(x, y, -1), label);
	}
}
