using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// TutorialGodAbilityPopup: shows the god abilities before the last wave; Let's Rock fades it and
/// its icons fly to the HUD (clip TutorialGodAbilityIcons, whose end calls OnIconsDoneMoving and
/// OnAnimationComplete).
/// </summary>
public static class TutorialGodAbilityPopupPrefab
{
	public const string IconsClip = "TutorialGodAbilityIcons";

	public static GameObject Build()
	{
		TutorialGodAbilityPopupController popup = global::Build.Object<TutorialGodAbilityPopupController>("TutorialGodAbilityPopup");
		GameObject root = popup.gameObject;
		root.layer = LayerMask.NameToLayer("UIElements");
		Animation icons = root.AddComponent<Animation>();
		icons.playAutomatically = false;
		icons.clip = new AnimationClip { name = IconsClip };
		popup.grayOverlay = global::Build.Sprite("GrayOverlay", root, "gray_overlay").gameObject;
		popup.background = global::Build.Sprite("Background", root, "popup_background").gameObject;
		popup.header = global::Build.Text("Header", root, "The gods are with you!").gameObject;
		popup.header.transform.localPosition = new Vector3(0, 200, 0);
		// Stage 1, the only level that shows it, allows the rock slide alone.
		popup.godAbilityItems = new List<GameObject> { Item(root, "rockSlide", "Rock Slide", "Drops a boulder on the monsters below.", 40) };
		popup.letsRockButton = LevelMapRegistry.LabelButton("GodAbilityLetsRockButton", root, new Vector3(0, -200, 0), "Let's Rock!");
		popup.letsRockButtonText = popup.letsRockButton.GetComponent<tk2dTextMesh>();
		popup.letsRockButtonBackground = global::Build.Sprite("LetsRockBackground", popup.letsRockButton.gameObject, "button_background");
		return root;
	}

	private static GameObject Item(GameObject parent, string key, string name, string description, float y)
	{
		TutorialGodAbilityItem item = global::Build.Object<TutorialGodAbilityItem>("GodAbility_" + key, parent);
		item.transform.localPosition = new Vector3(0, y, 0);
		item.iconGO = global::Build.Sprite("Icon", item.gameObject, "icon_" + key).gameObject;
		item.nameGO = global::Build.Text("Name", item.gameObject, name).gameObject;
		item.descriptionGO = global::Build.Text("Description", item.gameObject, description).gameObject;
		return item.gameObject;
	}
}
