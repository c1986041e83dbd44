/*
 * Builds the god-introduction popup with one shared icon sprite and three empty text meshes, plus
 * one hidden preview sprite for each ability that Intro registers. Intro adds the ability's info
 * and its preview in the same call, so GodAbilityInfos and GodAbilityPreviews grow together in the
 * same order: rockSlide first, then quake.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// TutorialGodScreen: introduces each god ability as it unlocks (loaded by name by GameController):
/// the ability's preview, icon, name, description and tip, with an OK that shows the next.
/// </summary>
public static class TutorialGodScreenPrefab
{
	public static GameObject Build()
	{
		GodAbilityIntroductionPopUpController popup = LevelMapRegistry.Popup<GodAbilityIntroductionPopUpController>("TutorialGodScreen");
		GameObject root = popup.gameObject;
		popup.closeButton = LevelMapRegistry.LabelButton("GodIntroOk", root, new Vector3(0, -200, 0), "OK");
		// The icon starts as "icon_none"; each ability's own icon name is stored in its info as
		// "icon_" plus its key.
		popup.GodAbilityIconImage = global::Build.Sprite("GodAbilityIcon", root, "icon_none");
		popup.GodAbilityIconImage.transform.localPosition = new Vector3(-200, 150, 0);
		popup.GodAbilityName = Text("GodAbilityName", root, 150);
		popup.GodAbilityDescription = Text("GodAbilityDescription", root, -60);
		popup.GodAbilityTip = Text("GodAbilityTip", root, -110);
		// The list must exist before the Intro calls below, because each one adds to it; adding to
		// a null list would throw.
		popup.GodAbilityPreviews = new List<Transform>();
		Intro(popup, "rockSlide", "RockSlidePreview", "Rock Slide");
		Intro(popup, "quake", "QuakePreview", "Quake");
		return root;
	}

	private static void Intro(GodAbilityIntroductionPopUpController popup, string key, string preview, string name)
	{
		popup.GodAbilityInfos.Add(new GodAbilityIntroInfo { Key = key, PreviewName = preview, IconName = "icon_" + key, AbilityName = name });
		tk2dSprite image = global::Build.Sprite(preview, popup.gameObject, "preview_" + key);
		image.transform.localPosition = new Vector3(0, 40, 0);
		// All previews share local position (0, 40) and start inactive.
		image.gameObject.SetActive(false);
		popup.GodAbilityPreviews.Add(image.transform);
	}

	private static tk2dTextMesh Text(string name, GameObject parent, float y)
	{
		// The text starts empty; callers choose only the vertical place, with x held at 0.
		tk2dTextMesh text = global::Build.Text(name, parent, "");
		text.transform.localPosition = new Vector3(0, y, 0);
		return text;
	}
}
