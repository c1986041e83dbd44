/*
 * Builds the map editor scene once at start: the cameras, then the HUD popup with its asset
 * collection bar, left toolbar, right menu and asset menu, then the waypoint and map editor
 * objects, and last the LevelBuilderController. That controller is the hub, so it is made after
 * the parts it is wired to and gets a reference to each. The HUD layout mirrors itself: the
 * toolbar and Exit sit at x -460, the menu and the asset menu's Close at x 440, and the collection
 * bar, Exit, Snap and Close share the top row at y 340.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// LevelBuilderMain: the map editor. The main camera looks at the map (0..1024 x 0..768 at first)
/// and pans over it; the UI camera looks at the builder's UI at UIOrigin.
/// </summary>
public static class LevelBuilderMainScene
{
	public static void Build()
	{
		global::Build.Cameras();
		GameObject mainCamera = GameObject.FindWithTag("MainCamera");
		// Centres the camera on the starting map: half of 1024 x 768 is (512, 384), and z -10
		// keeps it in front of the map.
		mainCamera.transform.position = new Vector3(512, 384, -10);
		// The panner lives on the main camera and is handed to the builder as cameraPanController,
		// so panning moves this camera.
		LevelBuilderCameraPanner panner = mainCamera.AddComponent<LevelBuilderCameraPanner>();
		// Moves the UI camera far off the map (x -2048), so the HUD and the map stay apart.
		GameObject.FindWithTag("UICamera").transform.position = new Vector3(-2048, 768, -10);
		GameObject hud = LevelBuilderRegistry.Popup("LevelBuilderUI");

		// Made before the LevelBuilderController: its Start reads the active collection.
		MapAssetCollectionController collections = global::Build.Object<MapAssetCollectionController>("AssetCollection", hud);
		// The collection bar's buttons are placed relative to its centre: previous at -150, next
		// at 150, Fill map at 300, and the name text at the centre itself.
		collections.transform.localPosition = new Vector3(0, 340, 0);
		collections.previousButton = Button("CollectionPreviousButton", collections.gameObject, -150, 0, "<");
		collections.nextButton = Button("CollectionNextButton", collections.gameObject, 150, 0, ">");
		collections.fillMapButton = Button("FillMapButton", collections.gameObject, 300, 0, "Fill map");
		collections.activeCollectionName = LevelBuilderRegistry.Text("CollectionName", collections.gameObject, Vector3.zero, "");
		// Three themes; each entry is built by Collection below, which loads the sprite collection
		// and the definition text asset.
		collections.mapCollections = new[]
		{
			Collection("GrassCollection", "GRASS", "MapAssets/GrassAssetObjects"),
			Collection("DesertCollection", "DESERT", "MapAssets/DesertAssetObjects"),
			Collection("WinterCollection", "SNOW", "MapAssets/WinterAssetObjects"),
		};

		MapEditorToolbarController toolbar = global::Build.Object<MapEditorToolbarController>("Toolbar", hud);
		GameObject bar = toolbar.gameObject;
		bar.transform.localPosition = new Vector3(-460, 0, 0);
		// The nine toolbar buttons run down one column, 70 apart, from y 280 to y -280.
		toolbar.panButton = Button("PanButton", bar, 0, 280, "Pan");
		toolbar.moveButton = Button("MoveButton", bar, 0, 210, "Move");
		toolbar.rotateButton = Button("RotateButton", bar, 0, 140, "Rotate");
		toolbar.flipHButton = Button("FlipHButton", bar, 0, 70, "Flip H");
		toolbar.flipVButton = Button("FlipVButton", bar, 0, 0, "Flip V");
		toolbar.zEditorButton = Button("ZOrderButton", bar, 0, -70, "Z");
		toolbar.deleteButton = Button("DeleteAssetButton", bar, 0, -140, "Delete");
		toolbar.editMapSizeButton = Button("MapSizeButton", bar, 0, -210, "Map size");
		toolbar.saveButton = Button("SaveButton", bar, 0, -280, "Save");
		// Only Pan, Move and Rotate get an icon; each is a child sprite of its button.
		toolbar.panButtonIcon = Icon("PanIcon", toolbar.panButton, "pan_icon");
		toolbar.moveButtonIcon = Icon("MoveIcon", toolbar.moveButton, "move_icon");
		toolbar.rotateButtonIcon = Icon("RotateIcon", toolbar.rotateButton, "rotate_icon");

		MapEditorMenuController menu = global::Build.Object<MapEditorMenuController>("MapEditorMenu", hud);
		GameObject menuObject = menu.gameObject;
		menuObject.transform.localPosition = new Vector3(440, 0, 0);
		// This button starts with no label. Its tk2dTextMesh is looked up in its children and
		// handed to the menu as toggleMenuText.
		menu.mapEditorMenuToggleButton = Button("MenuToggleButton", menuObject, 0, 280, "");
		menu.toggleMenuText = menu.mapEditorMenuToggleButton.GetComponentInChildren<tk2dTextMesh>();
		menu.addAssetButton = Button("AddAssetButton", menuObject, 0, 210, "Add asset");
		menu.addAltarButton = Button("AddAltarButton", menuObject, 0, 140, "Add altar");
		menu.addPathButton = Button("AddPathButton", menuObject, 0, 70, "Add path");
		menu.removePathButton = Button("RemovePathButton", menuObject, 0, 0, "Remove path");
		menu.editWaypointCollectionButton = Button("EditWaypointsButton", menuObject, 0, -70, "Waypoints");

		MapAssetMenuController assetMenu = global::Build.Object<MapAssetMenuController>("AssetMenuController", hud);
		assetMenu.assetHolderBackgroundPrefab = global::Build.Asset<GameObject>("LevelBuilderAssetMenuBackground");
		assetMenu.mapAssetMenuPrefab = global::Build.Asset<GameObject>("LevelBuilderAssetMenu").GetComponent<ScrollableController>();
		assetMenu.closeButton = Button("AssetMenuCloseButton", hud, 440, 340, "Close");

		// Made without the HUD as parent, unlike the controllers above, and shared with the map
		// editor as its waypointsController.
		WayPointsController waypoints = global::Build.Object<WayPointsController>("Waypoints");
		waypoints.WayPointPrefab = global::Build.Asset<GameObject>("LevelBuilderWaypoint");
		waypoints.WayPointLinkerPrefab = global::Build.Asset<GameObject>("LevelBuilderWaypointLinker");

		MapEditorController editor = global::Build.Object<MapEditorController>("MapEditor");
		editor.waypointsController = waypoints;
		editor.altarChooserPopup = global::Build.Asset<GameObject>("LevelBuilderAltarChooserPopup");
		editor.foodAltarPrefab = global::Build.Asset<GameObject>("LevelBuilderFoodAltar");
		editor.foodCavePrefabs = new List<FoodCavePrefab>();
		// Adds one prefab entry for each FoodCaveTheme value. Each name is the enum member's name
		// joined to "LevelBuilderFoodCave", so a value called X gives "LevelBuilderFoodCaveX".
		foreach (FoodCaveTheme theme in System.Enum.GetValues(typeof(FoodCaveTheme)))
		{
			editor.foodCavePrefabs.Add(new FoodCavePrefab { theme = theme, prefabName = "LevelBuilderFoodCave" + theme });
		}

		// Made last so that every controller it is given already exists. The popups below are
		// given as assets, not placed in the scene.
		LevelBuilderController builder = global::Build.Object<LevelBuilderController>("LevelBuilder");
		builder.mapAssetCollectionController = collections;
		builder.mapEditorToolbarController = toolbar;
		builder.mapEditorMenuController = menu;
		builder.mapAssetMenuController = assetMenu;
		builder.mapEditorController = editor;
		builder.cameraPanController = panner;
		builder.gridController = global::Build.Object<GridController>("Grid");
		builder.exitButton = Button("ExitButton", hud, -460, 340, "Exit");
		// The Snap button also starts with an empty label.
		builder.snapButton = Button("SnapButton", hud, -300, 340, "");
		builder.mapSizeEditorPopupPrefab = global::Build.Asset<GameObject>("LevelBuilderEditMapSizePopup");
		builder.saveMapPopupPrefab = global::Build.Asset<GameObject>("LevelBuilderSaveMapPopup");
		builder.confirmationPopupPrefab = global::Build.Asset<GameObject>("LevelBuilderConfirmationPopup");
		builder.editWaypointCollectionSliderPrefab = global::Build.Asset<GameObject>("LevelBuilderWaypointCollectionSlider");
		builder.zOrderEditorPopupPrefab = global::Build.Asset<GameObject>("LevelBuilderZOrderEditorPopup");
	}

	/// <summary>
	/// A theme's sprite collection (named as the collection, which saved maps name their objects'
	/// collections by) and its asset list.
	/// </summary>
	private static MapAssetCollectionData Collection(string name, string alias, string definition)
	{
		tk2dSpriteCollectionData sprites = global::Build.Asset<tk2dSpriteCollectionData>(name);
		// Renames the loaded sprite collection asset itself to the collection's name.
		sprites.name = name;
		return new MapAssetCollectionData
		{
			collectionName = name,
			collectionNameAlias = alias,
			collection = sprites,
			collectionDefinition = global::Build.Asset<TextAsset>(definition),
		};
	}

	private static tk2dSprite Icon(string name, tk2dUIItem button, string spriteName)
	{
		tk2dSprite icon = global::Build.Sprite(name, button.gameObject, spriteName);
		// Sets the icon 40 units to the left of its button's centre.
		icon.transform.localPosition = new Vector3(-40, 0, 0);
		return icon;
	}

	private static tk2dUIItem Button(string name, GameObject parent, float x, float y, string label)
	{
		// Keeps every editor button at z 0 under its parent, so callers pass only x and y.
		return LevelBuilderRegistry.Button(name, parent, new Vector3(x, y, 0), label);
	}
}
