using UnityEngine;

/// <summary>
/// TutorialCaveInfoPopup: tells what a cave does; it pauses the game until its close button.
/// </summary>
public static class TutorialCaveInfoPopupPrefab
{
	public static GameObject Build()
	{
		TutorialStepCaveInfoPopupController popup = LevelMapRegistry.Popup<TutorialStepCaveInfoPopupController>("TutorialCaveInfoPopup");
		GameObject root = popup.gameObject;
		root.AddComponent<PauseController>();
		global::Build.Text("CaveInfoText", root, "Caves train warriors who fight the monsters. Tap a cave to build it.").transform.localPosition = new Vector3(0, 60, 0);
		popup.closeButton = LevelMapRegistry.LabelButton("CaveInfoCloseButton", root, new Vector3(0, -150, 0), "OK").gameObject;
		return root;
	}
}
