using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The LevelBuilder area's scenes and prefabs: the saved maps' list, the map editor and their
/// popups. Its UI is drawn by a UI camera at UIOrigin.
/// </summary>
public static class LevelBuilderRegistry
{
	public static readonly Vector3 UIOrigin = new Vector3(-2048, 768, -5);

	public static void Register()
	{
		Engine.RegisterScene("LevelBuilderMapSelect", LevelBuilderMapSelectScene.Build);
		Engine.RegisterScene("LevelBuilderMain", LevelBuilderMainScene.Build);
		Engine.RegisterPrefab("LevelBuilderMapButton", LevelBuilderMapButtonPrefab.Build);
		Engine.RegisterPrefab("LevelBuilderInputPopup", LevelBuilderInputPopupPrefab.Build);
		Engine.RegisterPrefab("LevelBuilderConfirmationPopup", LevelBuilderConfirmationPopupPrefab.Build);
		Engine.RegisterPrefab("LevelBuilderGrayOverlay", LevelBuilderGrayOverlayPrefab.Build);
		Engine.RegisterPrefab("LevelBuilderSaveMapPopup", LevelBuilderSaveMapPopupPrefab.Build);
		Engine.RegisterPrefab("LevelBuilderEditMapSizePopup", LevelBuilderEditMapSizePopupPrefab.Build);
		Engine.RegisterPrefab("LevelBuilderZOrderEditorPopup", LevelBuilderZOrderEditorPopupPrefab.Build);
		Engine.RegisterPrefab("LevelBuilderWaypointCollectionSlider", LevelBuilderWaypointCollectionSliderPrefab.Build);
		Engine.RegisterPrefab("LevelBuilderWaypointLinker", LevelBuilderWaypointLinkerPrefab.Build);
		Engine.RegisterPrefab("LevelBuilderWaypoint", LevelBuilderWaypointPrefab.Build);
		Engine.RegisterPrefab("LevelBuilderAltarChooserPopup", LevelBuilderAltarChooserPopupPrefab.Build);
		Engine.RegisterPrefab("LevelBuilderFoodAltar", LevelBuilderFoodAltarPrefab.Build);
		foreach (FoodCaveTheme theme in Enum.GetValues(typeof(FoodCaveTheme)))
		{
			FoodCaveTheme caveTheme = theme;
			Engine.RegisterPrefab("LevelBuilderFoodCave" + caveTheme, () => LevelBuilderFoodCavePrefab.Build(caveTheme));
		}
		Engine.RegisterPrefab("LevelBuilderAssetMenuBackground", LevelBuilderAssetMenuBackgroundPrefab.Build);
		Engine.RegisterPrefab("LevelBuilderAssetMenu", LevelBuilderAssetMenuPrefab.Build);
	}

	/// <summary>
	/// The cheats HUD's level builder button: opens the list of saved maps.
	/// </summary>
	public static tk2dUIItem AddCheatButton(GameObject hud, Vector3 localPosition)
	{
		tk2dUIItem button = Button("LevelBuilderCheatButton", hud, localPosition, "Level builder");
		button.gameObject.AddComponent<LevelSelectCheat>();
		return button;
	}

	/// <summary>
	/// A UI button with its label as a child text.
	/// </summary>
	public static tk2dUIItem Button(string name, GameObject parent, Vector3 localPosition, string label)
	{
		tk2dUIItem button = global::Build.Button(name, parent, localPosition);
		Text(name + "Text", button.gameObject, Vector3.zero, label);
		return button;
	}

	/// <summary>
	/// A text at a place of its parent.
	/// </summary>
	public static tk2dTextMesh Text(string name, GameObject parent, Vector3 localPosition, string text)
	{
		tk2dTextMesh mesh = global::Build.Text(name, parent, text);
		mesh.transform.localPosition = localPosition;
		return mesh;
	}

	/// <summary>
	/// A popup's root, on the UI layer at the UI camera's spot.
	/// </summary>
	public static GameObject Popup(string name)
	{
		GameObject go = global::Build.Object(name);
		go.layer = LayerMask.NameToLayer("UIElements");
		go.transform.position = UIOrigin;
		return go;
	}

	/// <summary>
	/// Types text into the active text field named fieldName, as the phone's keyboard would.
	/// </summary>
	public static void Type(string fieldName, string text)
	{
		GameObject field = Engine.AllObjects.First(go => go.activeInHierarchy && go.name == fieldName);
		field.GetComponent<tk2dUITextInput>().Text = text;
	}
}
