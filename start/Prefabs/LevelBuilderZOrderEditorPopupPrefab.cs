/*
 * Builds the level-builder popup for an asset's z-offset: the value text at the centre starting at
 * "0", - at x -100, + at x 100 and Done below at y -100.
 */
using UnityEngine;

/// <summary>
/// LevelBuilderZOrderEditorPopup: nudges the selected asset's z-offset up or down.
/// </summary>
public static class LevelBuilderZOrderEditorPopupPrefab
{
	public static GameObject Build()
	{
		GameObject go = LevelBuilderRegistry.Popup("LevelBuilderZOrderEditorPopup");
		ZOrderEditorController popup = go.AddComponent<ZOrderEditorController>();
		popup.ZText = LevelBuilderRegistry.Text("ZText", go, new Vector3(0, 0, -1), "0");
		popup.increaseZButton = LevelBuilderRegistry.Button("IncreaseZButton", go, new Vector3(100, 0, -1), "+");
		popup.decreaseZButton = LevelBuilderRegistry.Button("DecreaseZButton", go, new Vector3(-100, 0, -1), "-");
		popup.doneButton = LevelBuilderRegistry.Button("ZDoneButton", go, new Vector3(0, -100, -1), "Done");
		return go;
	}
}
