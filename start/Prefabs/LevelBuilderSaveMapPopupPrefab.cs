/*
 * Builds the level-builder popup that asks for a map name, with Save and Cancel beneath the field.
 */
using UnityEngine;

/// <summary>
/// LevelBuilderSaveMapPopup: asks for the name the map is saved under.
/// </summary>
public static class LevelBuilderSaveMapPopupPrefab
{
	public static GameObject Build()
	{
		GameObject go = LevelBuilderRegistry.Popup("LevelBuilderSaveMapPopup");
		SaveMapPopupController popup = go.AddComponent<SaveMapPopupController>();
		// The header isn't kept in a field, and its "Map name" text is fixed here.
		LevelBuilderRegistry.Text("SaveMapHeader", go, new Vector3(0, 100, -1), "Map name");
		popup.textInput = global::Build.Object<tk2dUITextInput>("MapNameField", go);
		popup.textInput.transform.localPosition = new Vector3(0, 30, -1);
		popup.saveButton = LevelBuilderRegistry.Button("SaveMapSaveButton", go, new Vector3(-100, -100, -1), "Save");
		popup.cancelButton = LevelBuilderRegistry.Button("SaveMapCancelButton", go, new Vector3(100, -100, -1), "Cancel");
		return go;
	}
}
