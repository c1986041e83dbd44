using UnityEngine;

/// <summary>
/// RestrictedStagePopup: a host with players joined can't start a tutorial stage
/// (StageMapController's restrictedStagePopupPrefab).
/// </summary>
public static class RestrictedStagePopupPrefab
{
	public static GameObject Build()
	{
		RestrictedStagePopupController popup = LevelMapRegistry.Popup<RestrictedStagePopupController>("RestrictedStagePopup");
		GameObject root = popup.gameObject;
		root.AddComponent<PauseController>();
		global::Build.Text("Message", root, "This stage can only be played alone.");
		popup.okButton = LevelMapRegistry.LabelButton("Ok", root, new Vector3(0, -120, 0), "OK");
		return root;
	}
}
