/*
 * Builds the level-builder popup that asks for a line of text: a header, an input field, then Set
 * and Cancel at y -100.
 */
using UnityEngine;

/// <summary>
/// LevelBuilderInputPopup: asks for a line of text (a stage number, a map's new name).
/// </summary>
public static class LevelBuilderInputPopupPrefab
{
	public static GameObject Build()
	{
		GameObject go = LevelBuilderRegistry.Popup("LevelBuilderInputPopup");
		InputPopupController popup = go.AddComponent<InputPopupController>();
		popup.headerTextMesh = LevelBuilderRegistry.Text("InputHeader", go, new Vector3(0, 100, -1), "");
		GameObject field = global::Build.Object("InputField", go);
		field.transform.localPosition = new Vector3(0, 30, -1);
		// The tk2dUITextInput and the tk2dTextMesh the controller reads go on the same InputField
		// object, placed at (0, 30, -1).
		popup.textInput = field.AddComponent<tk2dUITextInput>();
		popup.fieldTextMesh = field.AddComponent<tk2dTextMesh>();
		popup.setButton = LevelBuilderRegistry.Button("InputSetButton", go, new Vector3(-100, -100, -1), "Set");
		popup.cancelButton = LevelBuilderRegistry.Button("InputCancelButton", go, new Vector3(100, -100, -1), "Cancel");
		return go;
	}
}
