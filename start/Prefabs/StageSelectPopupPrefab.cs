/*
 * Builds the stage select popup through LevelMapRegistry.Popup. It adds a map preview that starts
 * on "preview_none", the stage name text, the rank stars, and Battle and Close label buttons, all
 * stored in StageSelectPopupController fields. It also gets the to_battle clip and the
 * PersistingSound asset, as the pause popup does.
 */
using UnityEngine;

/// <summary>
/// StageSelectPopup: the chosen stage's map preview, name and stars, with Battle and Close
/// (StageMapController's stageSelectPopupPrefab).
/// </summary>
public static class StageSelectPopupPrefab
{
	public static GameObject Build()
	{
		StageSelectPopupController popup = LevelMapRegistry.Popup<StageSelectPopupController>("StageSelectPopup");
		GameObject root = popup.gameObject;
		popup.mapPreview = global::Build.Sprite("MapPreview", root, "preview_none");
		popup.mapPreview.transform.localPosition = new Vector3(0, 60, 0);
		popup.levelNameTextMesh = global::Build.Text("StageName", root, "");
		popup.levelNameTextMesh.transform.localPosition = new Vector3(0, 200, 0);
		popup.rankController = LevelMapRegistry.Stars("Rank", root, new Vector3(0, -90, 0));
		// The stars' GameObject is stored separately from the stars' controller.
		popup.rankHolder = popup.rankController.gameObject;
		popup.battleButton = LevelMapRegistry.LabelButton("Battle", root, new Vector3(0, -180, 0), "Battle");
		// Close uses the same corner position and "X" label as the pause and new monster popups.
		popup.closeButton = LevelMapRegistry.LabelButton("Close", root, new Vector3(220, 200, 0), "X");
		popup.toBattleAudioClip = global::Build.Asset<AudioClip>("to_battle");
		popup.persistingSoundPrefab = global::Build.Asset<GameObject>("PersistingSound");
		return root;
	}
}
