using UnityEngine;

/// <summary>
/// CaveUpgradeAlertPopup (loaded by name by CaveUpgradeTutorialManager): a new cave upgrade level,
/// its title, header, description, the dancing hero and the level's illustration, with an OK.
/// </summary>
public static class CaveUpgradeAlertPopupPrefab
{
	public const string Illustration = "IllustrationLevel";

	public static GameObject Build()
	{
		CaveUpgradeAlertPopupController popup = LevelMapRegistry.Popup<CaveUpgradeAlertPopupController>("CaveUpgradeAlertPopup");
		GameObject root = popup.gameObject;
		popup.animatePopup = root.GetComponent<AnimatePopUp>();
		popup.Title = Text("UpgradeAlertTitle", root, 220);
		popup.Header = Text("UpgradeAlertHeader", root, 170);
		popup.Description = Text("UpgradeAlertDescription", root, -60);
		popup.heroAnimator = global::Build.Sprite("DancingHero", root, "hero_dance").gameObject.AddComponent<tk2dSpriteAnimator>();
		popup.illustrationLevel2 = global::Build.Sprite(Illustration + 2, root, "cave_upgrade_level2").gameObject;
		popup.illustrationLevel3 = global::Build.Sprite(Illustration + 3, root, "cave_upgrade_level3").gameObject;
		popup.CloseButton = LevelMapRegistry.LabelButton("UpgradeAlertOk", root, new Vector3(0, -180, 0), "OK");
		return root;
	}

	private static tk2dTextMesh Text(string name, GameObject parent, float y)
	{
		tk2dTextMesh mesh = global::Build.Text(name, parent, "");
		mesh.transform.localPosition = new Vector3(0, y, 0);
		return mesh;
	}
}
