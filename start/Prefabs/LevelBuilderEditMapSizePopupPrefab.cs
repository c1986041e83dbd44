/*
 * Builds the level-builder popup for map size. The width row sits at y 50 and the height row at y
 * -20, each a centred text with - at x -100 and + at x 100, and Set and Close sit along y -100.
 * The local Button helper only turns x and y into a position at z -1.
 */
using UnityEngine;

/// <summary>
/// LevelBuilderEditMapSizePopup: the map's width and height in tiles, each with + and -.
/// </summary>
public static class LevelBuilderEditMapSizePopupPrefab
{
	public static GameObject Build()
	{
		GameObject go = LevelBuilderRegistry.Popup("LevelBuilderEditMapSizePopup");
		EditMapSizePopupController popup = go.AddComponent<EditMapSizePopupController>();
		popup.widthText = LevelBuilderRegistry.Text("MapWidthText", go, new Vector3(0, 50, -1), "");
		popup.heightText = LevelBuilderRegistry.Text("MapHeightText", go, new Vector3(0, -20, -1), "");
		popup.widthUpButton = Button("MapWidthUpButton", go, 100, 50, "+");
		popup.widthDownButton = Button("MapWidthDownButton", go, -100, 50, "-");
		popup.heightUpButton = Button("MapHeightUpButton", go, 100, -20, "+");
		popup.heightDownButton = Button("MapHeightDownButton", go, -100, -20, "-");
		popup.setButton = Button("MapSizeSetButton", go, -100, -100, "Set");
		popup.closeButton = Button("MapSizeCloseButton", go, 100, -100, "Close");
		return go;
	}

	private static tk2dUIItem Button(string name, GameObject parent, float x, float y, string label)
	{
		return LevelBuilderRegistry.Button(name, parent, new Vector3(x, y, -1), label);
	}
}
