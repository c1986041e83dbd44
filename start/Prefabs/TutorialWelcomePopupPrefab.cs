using UnityEngine;

/// <summary>
/// TutorialWelcomePopup: the first launch's welcome; its Let's Rock button starts the level-1
/// tutorial.
/// </summary>
public static class TutorialWelcomePopupPrefab
{
	public static GameObject Build()
	{
		TutorialWelcomePopup popup = LevelMapRegistry.Popup<TutorialWelcomePopup>("TutorialWelcomePopup");
		GameObject root = popup.gameObject;
		global::Build.Text("WelcomeText", root, "Welcome, caveman! Monsters are after our food. Let's protect the cave!").transform.localPosition = new Vector3(0, 60, 0);
		popup.button = LevelMapRegistry.LabelButton("LetsRockButton", root, new Vector3(0, -150, 0), "Let's Rock!");
		return root;
	}
}
