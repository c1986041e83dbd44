using UnityEngine;

/// <summary>
/// The LevelMap area's scenes and prefabs, and the small parts its builders share.
/// </summary>
public static class LevelMapRegistry
{
	public static void Register()
	{
		Engine.RegisterScene("LevelMap", LevelMapScene.Build);
		Engine.RegisterPrefab("StageMarker", StageMarkerPrefab.Build);
		Engine.RegisterPrefab("StageMarkerConnector", StageMarkerConnector);
		Engine.RegisterPrefab("LeftFoot", () => Build.Sprite("LeftFoot", null, "footprint_left").gameObject);
		Engine.RegisterPrefab("RightFoot", () => Build.Sprite("RightFoot", null, "footprint_right").gameObject);
		Engine.RegisterPrefab("ComingSoonCave", () => Build.Sprite("ComingSoonCave", null, "cave_coming_soon").gameObject);
		Engine.RegisterPrefab("StageSelectPopup", StageSelectPopupPrefab.Build);
		Engine.RegisterPrefab("RestrictedStagePopup", RestrictedStagePopupPrefab.Build);
		Engine.RegisterPrefab("HeroSelection", HeroSelectionPrefab.Build);
		Engine.RegisterPrefab("Credits", CreditsPrefab.Build);
		Animation.RegisterClipEndEvent("SettingsSlideOut", "OnSlideOutComplete");
		// Slid in, the settings items are put away.
		Animation.RegisterClipEndEvent("SettingsSlideIn", "HideItems");
	}

	private static GameObject StageMarkerConnector()
	{
		StageMarkerConnector connector = Build.Object<StageMarkerConnector>("StageMarkerConnector");
		connector.leftFootPrefab = Build.Asset<GameObject>("LeftFoot");
		connector.rightFootPrefab = Build.Asset<GameObject>("RightFoot");
		return connector.gameObject;
	}

	/// <summary>
	/// A popup's root on the UI layer, in front of the gray behind popups (z -5), opened and closed
	/// by its AnimatePopUp.
	/// </summary>
	public static T Popup<T>(string name) where T : Component
	{
		T popup = Build.Object<T>(name);
		popup.gameObject.layer = LayerMask.NameToLayer("UIElements");
		popup.transform.position = new Vector3(0, 0, -6);
		if (popup.GetComponent<AnimatePopUp>() == null)
		{
			popup.gameObject.AddComponent<AnimatePopUp>();
		}
		Build.Sprite("Background", popup.gameObject, "popup_background");
		return popup;
	}

	/// <summary>
	/// Three stars in a row (not earned), driven by a RankController.
	/// </summary>
	public static RankController Stars(string name, GameObject parent, Vector3 localPosition)
	{
		RankController rank = Build.Object<RankController>(name, parent);
		rank.transform.localPosition = localPosition;
		rank.rank1 = Star("Star1", rank.gameObject, -30);
		rank.rank2 = Star("Star2", rank.gameObject, 0);
		rank.rank3 = Star("Star3", rank.gameObject, 30);
		return rank;
	}

	private static tk2dSprite Star(string name, GameObject parent, float x)
	{
		tk2dSprite star = Build.Sprite(name, parent, "star_not_earned");
		star.transform.localPosition = new Vector3(x, 0, 0);
		return star;
	}

	/// <summary>
	/// A toggle button with its on and off looks (sprite + "_on" / "_off").
	/// </summary>
	public static tk2dUIToggleButton Toggle(string name, GameObject parent, Vector3 localPosition, string sprite)
	{
		return AddToggle(Build.Button(name, parent, localPosition), sprite);
	}

	public static tk2dUIToggleButton AddToggle(tk2dUIItem item, string sprite)
	{
		tk2dUIToggleButton toggle = item.gameObject.AddComponent<tk2dUIToggleButton>();
		toggle.onStateGO = Build.Sprite("On", item.gameObject, sprite + "_on").gameObject;
		toggle.offStateGO = Build.Sprite("Off", item.gameObject, sprite + "_off").gameObject;
		toggle.onStateGO.transform.localPosition = Vector3.zero;
		toggle.offStateGO.transform.localPosition = Vector3.zero;
		return toggle;
	}

	/// <summary>
	/// A button showing a label.
	/// </summary>
	public static tk2dUIItem LabelButton(string name, GameObject parent, Vector3 localPosition, string label)
	{
		tk2dUIItem button = Build.Button(name, parent, localPosition);
		button.gameObject.AddComponent<tk2dTextMesh>().text = label;
		return button;
	}
}
