/*
 * Builds the new-cave popup with fixed slinger-cave content: three text meshes placed down the
 * centre line by Text, four sprites, and an OK button. Only the texts and the button are
 * positioned here. The sprites keep whatever position Build.Sprite gives them.
 */
using UnityEngine;

/// <summary>
/// TutorialNewCaveAvailablePopup: level 2's news of a new cave (the slinger's), its title,
/// header, description and pictures, closed by its button.
/// </summary>
public static class TutorialNewCaveAvailablePopupPrefab
{
	public static GameObject Build()
	{
		TutorialNewCaveAvailablePopup popup = LevelMapRegistry.Popup<TutorialNewCaveAvailablePopup>("TutorialNewCaveAvailablePopup");
		GameObject root = popup.gameObject;
		popup.TitleText = Text("Title", root, "New cave!", 220);
		popup.HeaderText = Text("Header", root, "Slinger Cave", 170);
		popup.DescriptionText = Text("Description", root, "Slingers throw stones at flying monsters.", -60);
		popup.CaveSprite = global::Build.Sprite("CaveSprite", root, "slingerCave_icon");
		popup.CavemanSprite1 = global::Build.Sprite("CavemanSprite1", root, "slingerWarrior");
		// Both caveman sprites use the same "slingerWarrior" sprite name.
		popup.CavemanSprite2 = global::Build.Sprite("CavemanSprite2", root, "slingerWarrior");
		popup.MonsterSprite = global::Build.Sprite("MonsterSprite", root, "icthyronis");
		popup.buttonController = LevelMapRegistry.LabelButton("NewCaveOkButton", root, new Vector3(0, -180, 0), "OK");
		return root;
	}

	/// <summary>
	/// Puts x at 0 and y as given. For example, the title at y 220 sits 50 above the header at 170,
	/// and the description at −60 sits below the centre.
	/// </summary>
	private static tk2dTextMesh Text(string name, GameObject parent, string text, float y)
	{
		tk2dTextMesh mesh = global::Build.Text(name, parent, text);
		mesh.transform.localPosition = new Vector3(0, y, 0);
		return mesh;
	}
}
