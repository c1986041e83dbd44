/*
 * Builds the level-builder yes/no popup: a header at y 100, and Yes and No buttons at x -100 and
 * 100 along y -100.
 */
using UnityEngine;

/// <summary>
/// LevelBuilderConfirmationPopup: a yes/no question (overwrite, delete, exit).
/// </summary>
public static class LevelBuilderConfirmationPopupPrefab
{
	public static GameObject Build()
	{
		GameObject go = LevelBuilderRegistry.Popup("LevelBuilderConfirmationPopup");
		ConfirmationPopupController popup = go.AddComponent<ConfirmationPopupController>();
		popup.headerTextMesh = LevelBuilderRegistry.Text("ConfirmationHeader", go, new Vector3(0, 100, -1), "");
		popup.yesButton = LevelBuilderRegistry.Button("YesButton", go, new Vector3(-100, -100, -1), "Yes");
		// Each button's label mesh is taken from its children, so the controller holds the text of
		// both answers as well as the buttons.
		popup.yesButtonTextMesh = popup.yesButton.GetComponentInChildren<tk2dTextMesh>();
		popup.noButton = LevelBuilderRegistry.Button("NoButton", go, new Vector3(100, -100, -1), "No");
		popup.noButtonTextMesh = popup.noButton.GetComponentInChildren<tk2dTextMesh>();
		return go;
	}
}
