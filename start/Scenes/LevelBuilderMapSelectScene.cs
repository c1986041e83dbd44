/*
 * Builds the saved-maps screen: a popup root with LevelBuilderMapSelectController on it. That
 * controller gets the prefabs it creates at run time, the holder for the map list, and the action
 * buttons. The UI camera stands where LevelBuilderMain puts it.
 */
using UnityEngine;

/// <summary>
/// LevelBuilderMapSelect: the saved maps (persistentDataPath/Maps/*.xml) as buttons, and the modes
/// that play (open), edit, rename or delete the tapped one.
/// </summary>
public static class LevelBuilderMapSelectScene
{
	public static void Build()
	{
		global::Build.Cameras();
		GameObject.FindWithTag("UICamera").transform.position = new Vector3(-2048, 768, -10);
		GameObject root = LevelBuilderRegistry.Popup("LevelBuilderMapSelect");
		LevelBuilderMapSelectController select = root.AddComponent<LevelBuilderMapSelectController>();
		select.mapButtonPrefab = global::Build.Asset<GameObject>("LevelBuilderMapButton");
		select.inputPopupPrefab = global::Build.Asset<GameObject>("LevelBuilderInputPopup");
		select.confirmationPopupPrefab = global::Build.Asset<GameObject>("LevelBuilderConfirmationPopup");
		select.grayOverlayPrefab = global::Build.Asset<GameObject>("LevelBuilderGrayOverlay");

		select.mapListHolder = global::Build.Object("MapList", root);
		// The "Maps" label sits at the holder's own origin, (-200, 250) in the popup.
		select.mapListHolder.transform.localPosition = new Vector3(-200, 250, 0);
		LevelBuilderRegistry.Text("MapsLabel", select.mapListHolder, Vector3.zero, "Maps");

		// The four mode buttons form a column at x 300, 80 apart, from y 250 down to y 10. Send
		// maps stands lower in the same column, at y -150.
		select.openButton = Button("OpenButton", root, 250, "Open", out select.openButtonText);
		select.editButton = Button("EditButton", root, 170, "Edit", out select.editButtonText);
		select.renameButton = Button("RenameButton", root, 90, "Rename", out select.renameButtonText);
		select.deleteButton = Button("DeleteButton", root, 10, "Delete", out select.deleteButtonText);
		select.sendMapsButton = LevelBuilderRegistry.Button("SendMapsButton", root, new Vector3(300, -150, 0), "Send maps");
		select.backButton = LevelBuilderRegistry.Button("BackButton", root, new Vector3(-400, -300, 0), "Back");
	}

	private static tk2dUIItem Button(string name, GameObject parent, float y, string label, out tk2dTextMesh text)
	{
		tk2dUIItem button = LevelBuilderRegistry.Button(name, parent, new Vector3(300, y, 0), label);
		// Passes back the button's child tk2dTextMesh as well, so the controller gets both the
		// button and its label.
		text = button.GetComponentInChildren<tk2dTextMesh>();
		return button;
	}
}
