/*
 * Runs a 2D map editor: it builds a tree of holder objects under a root "Map" object, creates
 * sprite objects from asset collections into those holders, and turns that tree into a MapLayout
 * and back again. GetMapLayout reads each holder in turn, and LoadMap rebuilds objects from a
 * layout and adds them to whatever is already in the scene. CreateAssetGameObject and
 * CreateFoodAltar attach the UI, drag, collider and z-ordering components that the editing methods
 * rely on. CreateAssetGameObject takes its sprites from currentMapAssetCollection; LoadMap
 * switches that field for each object and then puts it back. The canEdit flag and the
 * LastEditedAsset selection control all of the button handlers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MapEditorController : MonoBehaviour
{
	#region public MapEditorController Layer Constants

	/// <summary>
	/// Depth values by object type. GetZOrderForObjectType returns them; they are separate from the
	/// private per-sprite sort orders and offsets below.
	/// </summary>
	public const int ZORDER_BACKGROUND = 0;
	public const int ZORDER_BACKGROUND_TEXTURE = 3;
	public const int ZORDER_SHADOW = 8;
	public const int ZORDER_OBJECT_SHADOW = 10;
	public const int ZORDER_PATH_OBJECT = 13;
	public const int ZORDER_PATH_TEXTURE = 18;
	public const int ZORDER_OTHERS = 23;
	#endregion

	#region private MapEditorController Layer constants

	/// <summary>
	/// Sorting layer names that SetSortOrder assigns. Dynamic objects, build slots and food altars
	/// go on the interactable layer, and every other type goes on the decoration layer.
	/// </summary>
	private const string INTERACTABLE_LAYER = "Interactable";
	private const string DECORATION_LAYER = "Decoration";

	/// <summary>
	/// Sorting orders within a sorting layer; in Unity a higher order draws on top. ScorchedEarth
	/// borrows SORT_ORDER_PATH_TEXTURE (15) rather than SORT_ORDER_TILE_TEXTURE.
	/// </summary>
	private const int SORT_ORDER_BACKGROUND = 0;
	private const int SORT_ORDER_DEFAULT = 5;
	private const int SORT_ORDER_SHADOW = 9;
	private const int SORT_ORDER_WATER_POOL = 20;
	private const int SORT_ORDER_WATER_PATH = 25;
	private const int SORT_ORDER_PATH_OBJECT = 10;
	private const int SORT_ORDER_PATH_TEXTURE = 15;
	private const int SORT_ORDER_TILE_TEXTURE = 15;
	private const int SORT_ORDER_OBJECT_SHADOW = 30;

	/// <summary>
	/// Base offsets that SetSortOrder writes into ZOrdering.zOffset next to the matching sort
	/// order. They are separate from permanentZOffset, which stores per-object user edits.
	/// </summary>
	private const int ZORDER_OFFSET_BACKGROUND = 0;
	private const int ZORDER_OFFSET_DEFAULT = -5;
	private const int ZORDER_OFFSET_SHADOW = -10;
	private const int ZORDER_OFFSET_OBJECT_SHADOW = 0;
	private const int ZORDER_OFFSET_WATER_POOL = -20;
	private const int ZORDER_OFFSET_WATER_PATH = -25;
	private const int ZORDER_OFFSET_PATH_OBJECT = -15;
	private const int ZORDER_OFFSET_TILE_TEXTURE = -16;
	private const int ZORDER_OFFSET_PATH_TEXTURE = 0;
	private const int ZORDER_OFFSET_DYNAMIC = -30;

	#endregion
	#region public MapEditorController fields

	/// <summary>
	/// The altar chooser popup is instantiated once, on first use, and reused after that.
	/// foodCavePrefabs maps each cave theme to the Resources path that GetFoodCavePrefab loads.
	/// </summary>
	public GameObject altarChooserPopup;
	public GameObject foodAltarPrefab;
	public GameObject foodCavePrefab;
	public List<FoodCavePrefab> foodCavePrefabs;

	#endregion

	#region private MapEditorController fields

	/// <summary>
	/// The live instance of altarChooserPopup; SpawnAltarChooserPopup reactivates it rather than
	/// creating a second one.
	/// </summary>
	private GameObject goAltarChooserPopup;
	/// <summary>
	/// Must be assigned before Awake runs, because Awake hands it the path holder right away.
	/// </summary>
	public WayPointsController waypointsController;

	/// <summary>
	/// Sprite name that FillMap looks up in the current collection for each tile.
	/// </summary>
	private const string backgroundSpriteName = "bg";

	/// <summary>
	/// Copied into each drag component when an editor object or waypoint is created here; changing
	/// it later does not update the objects already created.
	/// </summary>
	public bool shouldSnapAssets;

	/// <summary>
	/// Both lookups are supplied by the host. LoadMap calls them once per object with its
	/// CollectionKey and does not check either for null, so both must be assigned before a map is
	/// loaded.
	/// </summary>
	public delegate MapAssetCollectionData MapEditorCollectionDelegate(string collectionName);
	public MapEditorCollectionDelegate GetCollectionWithName;

	public delegate MapAssetObjects MapEditorCollectionAssetObjectsDelegate(string collectionName);
	public MapEditorCollectionAssetObjectsDelegate GetMapAssetObjects;

	// Helper variables
	private GameObject mapObjectsHolder;

	/// <summary>
	/// One holder per object category, all children of mapObjectsHolder and all created in Awake.
	/// AddAsset and LoadMap choose a holder from the asset's type, and GetMapLayout reads each
	/// holder back into its own section of the layout.
	/// </summary>
	private GameObject backgroundHolder;
	private GameObject caveSlotsHolder;
	private GameObject foodAltarHolder;
	private GameObject foodCaveHolder;
	private GameObject pathObjectsHolder;
	private GameObject pathsHolder;
	private GameObject staticObjectsHolder;
	private GameObject dynamicObjectsHolder;

	private GameObject waterObjectsHolder;
	private GameObject scorchedEarthHolder;

	/// <summary>
	/// Both are kept in step by the CurrentMapAssetCollection setter. LoadMap swaps only the
	/// collection field for a moment, so currentMapAssetsObjects stays tied to the collection the
	/// user picked.
	/// </summary>
	private MapAssetCollectionData currentMapAssetCollection;
	private MapAssetObjects currentMapAssetsObjects;

	/// <summary>
	/// FillMap uses these values: with the defaults it lays out 11 columns by 8 rows of 100-unit
	/// tiles, covering 1100 by 800 units. mapAssetLayer is converted with LayerMask.NameToLayer for
	/// every object created here.
	/// </summary>
	public int mapWidth = 11;
	public int mapHeight = 8;
	public int mapTileSize = 100;
	public string mapAssetLayer = "Interactable";

	/// <summary>
	/// Cache of cave prefabs by theme, so Resources.Load runs at most once per theme that is found.
	/// </summary>
	private Dictionary<FoodCaveTheme, GameObject> loadedFoodCavePrefabs = new Dictionary<FoodCaveTheme, GameObject>();

	private GameObject lastEditedAsset;

	private bool canEdit = true;

	#endregion

	#region properties

	/// <summary>
	/// Selection property: the setter tints the old selection back to white and the new one green.
	/// The value must not be null and must carry a tk2dSprite. A destroyed previous selection
	/// compares equal to null under Unity's overloaded operator, so it is skipped.
	/// </summary>
	public GameObject LastEditedAsset {
		get {
			return lastEditedAsset;
		}
		set {
			if (lastEditedAsset != null) {
				lastEditedAsset.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
			}
			lastEditedAsset = value;
			lastEditedAsset.GetComponent<tk2dSprite>().color = new Color(0, 1, 0, 1);
		}
	}

	/// <summary>
	/// Changes take effect only when the value actually differs. The setter then enables or
	/// disables the tk2dUIItem components found under the map root and the altar holder.
	/// GetComponentsInChildren skips inactive objects by default, so those keep their old state.
	/// </summary>
	public bool CanEdit {
		get {
			return canEdit;
		}
		set {

			if (canEdit != value) {
				canEdit = value;

				tk2dUIItem[] mapObjects = mapObjectsHolder.GetComponentsInChildren<tk2dUIItem>();
				foreach (tk2dUIItem mapObject in mapObjects) {
					mapObject.enabled = canEdit;
				}

				tk2dUIItem[] foodAltars = foodAltarHolder.GetComponentsInChildren<tk2dUIItem>();
				foreach (tk2dUIItem foodAltar in foodAltars) {
					foodAltar.enabled = canEdit;
				}
			}
		}
	}

	/// <summary>
	/// Setting a collection also parses its definition text into currentMapAssetsObjects. A null
	/// value, or one without collectionDefinition, throws here.
	/// </summary>
	public MapAssetCollectionData CurrentMapAssetCollection {
		get {
			return currentMapAssetCollection;
		}
		set {
			currentMapAssetCollection = value;
			currentMapAssetsObjects = MapAssetObjects.Load(currentMapAssetCollection.collectionDefinition.text);
		}
	}

	#endregion

	#region unity methods

	/// <summary>
	/// Builds the holder tree. The holders are parented while the root is still at the world
	/// origin, so each one ends up at local zero and moves with the root when it is placed at (512,
	/// 384, 0).
	/// </summary>
	private void Awake()
	{
		mapObjectsHolder = new GameObject("Map");
		backgroundHolder = new GameObject("Background");
		caveSlotsHolder = new GameObject("CaveSlot");
		foodAltarHolder = new GameObject("FoodAltar");
		foodCaveHolder = new GameObject("FoodCave");
		pathObjectsHolder = new GameObject("PathObject");
		pathsHolder = new GameObject("Path");
		staticObjectsHolder = new GameObject("StaticObject");
		dynamicObjectsHolder = new GameObject("DynamicObject");
		waterObjectsHolder = new GameObject("WaterObject");
		scorchedEarthHolder = new GameObject("ScorchedEarthObject");

		backgroundHolder.transform.parent = mapObjectsHolder.transform;
		caveSlotsHolder.transform.parent = mapObjectsHolder.transform;
		foodAltarHolder.transform.parent = mapObjectsHolder.transform;
		foodCaveHolder.transform.parent = mapObjectsHolder.transform;
		pathObjectsHolder.transform.parent = mapObjectsHolder.transform;
		pathsHolder.transform.parent = mapObjectsHolder.transform;
		staticObjectsHolder.transform.parent = mapObjectsHolder.transform;
		dynamicObjectsHolder.transform.parent = mapObjectsHolder.transform;
		waterObjectsHolder.transform.parent = mapObjectsHolder.transform;
		scorchedEarthHolder.transform.parent = mapObjectsHolder.transform;

		mapObjectsHolder.transform.localPosition = new Vector3(512, 384, 0);
		backgroundHolder.transform.localPosition = Vector3.zero;
		caveSlotsHolder.transform.localPosition = Vector3.zero;
		foodAltarHolder.transform.localPosition = Vector3.zero;
		foodCaveHolder.transform.localPosition = Vector3.zero;
		pathObjectsHolder.transform.localPosition = Vector3.zero;
		staticObjectsHolder.transform.localPosition = Vector3.zero;
		dynamicObjectsHolder.transform.localPosition = Vector3.zero;
		waterObjectsHolder.transform.localPosition = Vector3.zero;
		scorchedEarthHolder.transform.localPosition = Vector3.zero;

		// GetMapLayout later reads the paths from this same holder, so waypoints created by the
		// controller are saved from here.
		waypointsController.Paths = pathsHolder;
	}

	#endregion

	#region public MapEditorController methods

	/// <summary>
	/// TransitionalBackground shares the background depth, 0. Every type not listed, such as
	/// StaticObject, DynamicObject or WaterPool, falls back to ZORDER_OTHERS (23).
	/// </summary>
	public static int GetZOrderForObjectType(MapObjectType type)
	{
		switch (type) {
		case MapObjectType.TransitionalBackground:
		case MapObjectType.Background:
			return ZORDER_BACKGROUND;
		case MapObjectType.PathTexture:
			return ZORDER_PATH_TEXTURE;
		case MapObjectType.Shadow:
			return ZORDER_SHADOW;
		case MapObjectType.PathObject:
			return ZORDER_PATH_OBJECT;
		case MapObjectType.ObjectShadow:
			return ZORDER_OBJECT_SHADOW;
		default:
			return ZORDER_OTHERS;
		}
	}

	/// <summary>
	/// Serialises the current scene tree. All positions are world positions, which include the
	/// root's (512, 384) offset; LoadMap writes them back with transform.position, so saving and
	/// loading agree. Every array in the result is set, and it is empty when its holder has no
	/// children.
	/// </summary>
	public MapLayout GetMapLayout()
	{
		MapLayout mapLayout = new MapLayout();
		int numberOfPaths = 0;

		List<MapObject> caveSlots = new List<MapObject>();
		List<MapObject> foodAltar = new List<MapObject>();
		List<FoodCaveObject> foodCaves = new List<FoodCaveObject>();
		List<PathObject> paths = new List<PathObject>();
		List<MapObject> pathObjects = new List<MapObject>();
		List<MapObject> objects = new List<MapObject>();

		foreach (Transform caveSlot in caveSlotsHolder.transform) {
			MapObject slot = MapObjectFromTransform(caveSlot);
			caveSlots.Add(slot);
		}

		foreach (Transform altar in foodAltarHolder.transform) {
			MapObject altarObject = MapObjectFromTransform(altar);
			foodAltar.Add(altarObject);
		}

		foreach (Transform cave in foodCaveHolder.transform) {
			FoodCaveObject foodCaveObject = FoodCaveObjectFromTransform(cave);
			foodCaves.Add(foodCaveObject);
		}

		foreach (Transform path in pathsHolder.transform) {
			// Empty path holders are dropped and do not use up a number. For example, paths with
			// 3, 0 and 2 waypoints are saved as paths 1 and 2.
			if (path.childCount == 0) {
				continue;
			}
			numberOfPaths++;

			PathObject newPath = new PathObject();
			
			newPath.number = numberOfPaths;

			List<WaypointObject> waypoints = new List<WaypointObject>();
			
			foreach (Transform waypoint in path.transform) {

				WaypointObject waypointObject = new WaypointObject();
				// Waypoints keep only world X and Y; their z and rotation are not saved.
				waypointObject.Position.X = waypoint.transform.position.x;
				waypointObject.Position.Y = waypoint.transform.position.y;

				waypoints.Add(waypointObject);
			}

			newPath.Waypoints = waypoints.ToArray();

			// Link info is copied only when a WaypointsLinkInfoHolder is present and set, so
			// LinkInfo is left unset otherwise.
			WaypointsLinkInfoHolder holder = path.GetComponent<WaypointsLinkInfoHolder>();
			if (holder != null && holder.waypointLinkInfo != null) {
				newPath.LinkInfo = holder.waypointLinkInfo;
			}

			paths.Add(newPath);
		}

		foreach (Transform pathObject in pathObjectsHolder.transform) {
			MapObject objectPathObject = MapObjectFromTransform(pathObject);
			pathObjects.Add(objectPathObject);
		}

		// Objects is filled in the order background, water, static, scorched earth, dynamic.
		// LoadMap recreates them in that same order and uses each one's definition to send it back
		// to its holder.
		foreach (Transform backgroundObject in backgroundHolder.transform) {
			MapObject mapObject = MapObjectFromTransform(backgroundObject);
			objects.Add(mapObject);
		}

		foreach (Transform waterObject in waterObjectsHolder.transform) {
			MapObject waterMapObject = MapObjectFromTransform(waterObject);
			objects.Add(waterMapObject);
		}

		foreach (Transform backgroundObject in staticObjectsHolder.transform) {
			MapObject mapObject = MapObjectFromTransform(backgroundObject);
			objects.Add(mapObject);
		}

		foreach (Transform backgroundObject in scorchedEarthHolder.transform) {
			MapObject mapObject = MapObjectFromTransform(backgroundObject);
			objects.Add(mapObject);
		}

		foreach (Transform dynamicObject in dynamicObjectsHolder.transform) {
			MapObject mapObject = MapObjectFromTransform(dynamicObject);
			objects.Add(mapObject);
		}

		mapLayout.Paths = paths.ToArray();
		mapLayout.PathObjects = pathObjects.ToArray();
		mapLayout.BuildSlots = caveSlots.ToArray();
		mapLayout.FoodAltar = foodAltar.ToArray();
		mapLayout.Objects = objects.ToArray();
		mapLayout.FoodCave = foodCaves.ToArray();

		return mapLayout;
	}

	/// <summary>
	/// Recursive: every child transform, such as a bundle sprite, becomes a nested MapObject. Each
	/// node must have a tk2dSprite and a Renderer, or this throws. Rotation is read from the world
	/// rotation.
	/// </summary>
	private MapObject MapObjectFromTransform(Transform transform)
	{
		MapObject mapObject = new MapObject();

		// The key is the object's name. CreateAssetGameObject names each object after its
		// AssetName, which is how LoadMap finds the asset again.
		mapObject.AssetKey = transform.gameObject.name;

		mapObject.Position.X = transform.position.x;
		mapObject.Position.Y = transform.position.y;

		// Stack keeps the z position, but LoadMap places objects with a Vector2 and so does not
		// restore it.
		mapObject.Stack = transform.position.z;

		tk2dSprite spriteTransform = transform.gameObject.GetComponent<tk2dSprite>();

		mapObject.CollectionKey = spriteTransform.Collection.name;

		mapObject.SortingLayer = spriteTransform.GetComponent<UnityEngine.Renderer>().sortingLayerName;
		mapObject.SortOrder = spriteTransform.GetComponent<UnityEngine.Renderer>().sortingOrder;

		Vector3Serializable rotation = new Vector3Serializable();
		rotation.x = spriteTransform.transform.rotation.eulerAngles.x;
		rotation.y = spriteTransform.transform.rotation.eulerAngles.y;
		rotation.z = spriteTransform.transform.rotation.eulerAngles.z;

		mapObject.Rotation = rotation;

		ZOrdering zOrdering = transform.gameObject.GetComponent<ZOrdering>();

		// Objects without a ZOrdering keep the default ZOffset of MapObject.
		if (zOrdering != null) {
			mapObject.ZOffset = zOrdering.permanentZOffset;
		}

		List<MapObject> children = new List<MapObject>();

		foreach (Transform child in transform) {
			children.Add(MapObjectFromTransform(child));
		}

		// Children stays unset for leaf objects rather than holding an empty array.
		if (children.Count > 0) {
			mapObject.Children = children.ToArray();
		}

		return mapObject;
	}

	/// <summary>
	/// Every cave must carry a FoodCaveController, since its orientation and theme are read without
	/// a null check.
	/// </summary>
	private FoodCaveObject FoodCaveObjectFromTransform(Transform transform)
	{
		FoodCaveController controller = transform.GetComponent<FoodCaveController>();

		FoodCaveObject foodCaveObject = new FoodCaveObject ();
		foodCaveObject.orientation = controller.orientation;
		foodCaveObject.theme = controller.theme;

		foodCaveObject.FoodCave = MapObjectFromTransform(transform);

		return foodCaveObject;
	}

	#endregion

	#region postmapLayoutLoading

	/// <summary>
	/// Adds the layout to the existing scene without clearing it first. For each asset it points
	/// currentMapAssetCollection at that object's collection, so CreateAssetGameObject picks the
	/// right sprites. Nested Children are not read; bundle sprites are rebuilt from the asset
	/// definitions instead.
	/// </summary>
	public void LoadMap(MapLayout layout)
	{
		MapAssetCollectionData previousMapAssetCollection = currentMapAssetCollection;

		if (layout.BuildSlots != null) {
			foreach (MapObject caveSlotMapObject in layout.BuildSlots) {
				// Build slots are placed and rotated but get no ZOffset back.
				currentMapAssetCollection = GetCollectionWithName(caveSlotMapObject.CollectionKey);

				MapAssetObjects assetObjects = GetMapAssetObjects(caveSlotMapObject.CollectionKey);

				AssetObject assetObject = assetObjects.AssetObjectWithName(caveSlotMapObject.AssetKey);

				GameObject assetGameObject = CreateAssetGameObject(assetObject, assetObjects);

				// A Vector2 sets z to 0; the saved Stack value is not applied.
				assetGameObject.transform.position = new Vector2(caveSlotMapObject.Position.X, caveSlotMapObject.Position.Y);
				assetGameObject.transform.rotation = Quaternion.Euler(caveSlotMapObject.Rotation.x, caveSlotMapObject.Rotation.y, caveSlotMapObject.Rotation.z);

				assetGameObject.transform.parent = caveSlotsHolder.transform;
			}
		}
		
		// Only the first altar is loaded, which matches AddFoodAltar allowing just one altar.
		if (layout.FoodAltar != null && layout.FoodAltar.Length > 0) {
			MapObject foodAltarMapObject = layout.FoodAltar [0];

			// CreateFoodAltar already parents the altar and selects it. The parent is set again
			// below, after positioning, and setting it keeps the world position.
			GameObject foodAltarGameObject = CreateFoodAltar();
			foodAltarGameObject.transform.position = new Vector2(foodAltarMapObject.Position.X, foodAltarMapObject.Position.Y);
			foodAltarGameObject.transform.rotation = Quaternion.Euler(foodAltarMapObject.Rotation.x, foodAltarMapObject.Rotation.y, foodAltarMapObject.Rotation.z);

			foodAltarGameObject.transform.parent = foodAltarHolder.transform;
			
			foodAltarGameObject.GetComponent<ZOrdering>().permanentZOffset = foodAltarMapObject.ZOffset;
		}

		if (layout.FoodCave != null) {
			foreach (FoodCaveObject foodCaveObject in layout.FoodCave) {
				MapObject caveMapObject = foodCaveObject.FoodCave;

				// Passing the cave data makes CreateFoodAltar load the themed cave prefab and copy
				// its orientation and theme.
				GameObject foodAltarGameObject = CreateFoodAltar(foodCaveObject);
				foodAltarGameObject.transform.position = new Vector2(caveMapObject.Position.X, caveMapObject.Position.Y);
				foodAltarGameObject.transform.rotation = Quaternion.Euler(caveMapObject.Rotation.x, caveMapObject.Rotation.y, caveMapObject.Rotation.z);

				foodAltarGameObject.transform.parent = foodCaveHolder.transform;

				foodAltarGameObject.GetComponent<ZOrdering>().permanentZOffset = caveMapObject.ZOffset;
			}
		}

		if (layout.Paths != null) {
			// Waypoint objects are built by the waypoints controller; this method does not parent
			// or reposition them.
			waypointsController.LoadPaths(layout.Paths);

		}

		if (layout.PathObjects != null) {
			foreach (MapObject pathMapObject in layout.PathObjects) {

				currentMapAssetCollection = GetCollectionWithName(pathMapObject.CollectionKey);

				MapAssetObjects assetObjects = GetMapAssetObjects(pathMapObject.CollectionKey);

				AssetObject pathAssetObject = assetObjects.AssetObjectWithName(pathMapObject.AssetKey);

				GameObject pathGameObject = CreateAssetGameObject(pathAssetObject, assetObjects);

				pathGameObject.transform.position = new Vector2(pathMapObject.Position.X, pathMapObject.Position.Y);
				pathGameObject.transform.rotation = Quaternion.Euler(pathMapObject.Rotation.x, pathMapObject.Rotation.y, pathMapObject.Rotation.z);

				pathGameObject.transform.parent = pathObjectsHolder.transform;
			}
		}

		if (layout.Objects != null) {
			foreach (MapObject objectMapObject in layout.Objects) {

				currentMapAssetCollection = GetCollectionWithName(objectMapObject.CollectionKey);

				MapAssetObjects assetObjects = GetMapAssetObjects(objectMapObject.CollectionKey);

				AssetObject assetObject = assetObjects.AssetObjectWithName(objectMapObject.AssetKey);

				GameObject assetGameObject = CreateAssetGameObject(assetObject, assetObjects);

				assetGameObject.transform.position = new Vector2(objectMapObject.Position.X, objectMapObject.Position.Y);
				assetGameObject.transform.rotation = Quaternion.Euler(objectMapObject.Rotation.x, objectMapObject.Rotation.y, objectMapObject.Rotation.z);

				// The holder is chosen from the asset definition, not from the object's saved
				// section. Types without a case here, such as PathObject or BuildSlotObject, stay
				// at the scene root, so GetMapLayout will not find them.
				AssetDefinition assetDef = assetObjects.AssetDefinitionForKey(assetObject.AssetName);

				switch (assetDef.ObjectType) {
				case MapObjectType.Background:
					assetGameObject.transform.parent = backgroundHolder.transform;
					// Loaded background tiles cannot be dragged, just like the tiles FillMap lays
					// out.
					tk2dUIDragSnapItem dragSnabberUIItem = assetGameObject.GetComponent<tk2dUIDragSnapItem>();
					dragSnabberUIItem.enabled = false;
					break;
				case MapObjectType.TransitionalBackground:
					assetGameObject.transform.parent = backgroundHolder.transform;
					break;
				case MapObjectType.DynamicObject:
					assetGameObject.transform.parent = dynamicObjectsHolder.transform;
					break;
				case MapObjectType.StaticObject:
					assetGameObject.transform.parent = staticObjectsHolder.transform;
					break;
				case MapObjectType.Shadow:
					assetGameObject.transform.parent = staticObjectsHolder.transform;
					break;
				case MapObjectType.ObjectShadow:
					assetGameObject.transform.parent = staticObjectsHolder.transform;
					break;
				case MapObjectType.WaterPath:
					assetGameObject.transform.parent = waterObjectsHolder.transform;
					break;
				case MapObjectType.WaterPool:
					assetGameObject.transform.parent = waterObjectsHolder.transform;
					break;
				case MapObjectType.ScorchedEarth:
					assetGameObject.transform.parent = scorchedEarthHolder.transform;
					break;
				}

				// Every object from CreateAssetGameObject has a ZOrdering, because SetSortOrder is
				// called with addZOrdering set to true.
				assetGameObject.GetComponent<ZOrdering>().permanentZOffset = objectMapObject.ZOffset;
			}
		}

		// Restores the collection the user had picked before loading, keeping it in step with
		// currentMapAssetsObjects again.
		currentMapAssetCollection = previousMapAssetCollection;
	}

	#endregion

	#region private MapEditorController methods

	private GameObject SpawnAltarChooserPopup()
	{
		// The popup is created on first use and only reactivated after that, so the same instance
		// and its callbacks are reused.
		if (goAltarChooserPopup == null) {
			goAltarChooserPopup = Instantiate(altarChooserPopup) as GameObject;
		} else {
			goAltarChooserPopup.SetActive(true);
		}

		return goAltarChooserPopup;
	}

	/// <summary>
	/// With no cave data it creates the single food altar from foodAltarPrefab; otherwise it
	/// creates a themed cave from its Resources prefab. If a theme has no listed prefab,
	/// GetFoodCavePrefab returns null and Instantiate throws. Both kinds get the same UI, drag and
	/// sort setup as other assets, and they become the current selection.
	/// </summary>
	private GameObject CreateFoodAltar(FoodCaveObject caveData = null)
	{
		GameObject instantiatedAsset = caveData == null ? Instantiate(foodAltarPrefab) as GameObject : Instantiate(GetFoodCavePrefab(caveData.theme)) as GameObject;

		if (caveData != null) {
			instantiatedAsset.transform.parent = foodCaveHolder.transform;
			instantiatedAsset.name = "foodCave";

			FoodCaveController controller = instantiatedAsset.GetComponent<FoodCaveController>();
			controller.orientation = caveData.orientation;
			controller.theme = caveData.theme;
		} else {
			instantiatedAsset.transform.parent = foodAltarHolder.transform;
			instantiatedAsset.name = "altar";
		}

		tk2dUIItem UIButton = instantiatedAsset.AddComponent<tk2dUIItem>();
		tk2dUIDragSnapItem dragSnabberUIItem = instantiatedAsset.AddComponent<tk2dUIDragSnapItem>();
		
		UIButton.enabled = canEdit;
		UIButton.OnDownUIItem += OnDownAssetButton;
		
		// The snap grid is a fixed 100 units and is not taken from mapTileSize.
		dragSnabberUIItem.gridWidth = 100;
		dragSnabberUIItem.gridHeight = 100;

		dragSnabberUIItem.uiItem = UIButton;
		dragSnabberUIItem.Setup();
		
		dragSnabberUIItem.shouldSnap = shouldSnapAssets;
		
		// Sorted as a dynamic object on the interactable layer, and given the ZOrdering that
		// LoadMap and EditZorder use.
		SetSortOrder(instantiatedAsset.GetComponent<tk2dSprite>(), MapObjectType.DynamicObject, true);
		instantiatedAsset.layer = LayerMask.NameToLayer(mapAssetLayer);
		
		LastEditedAsset = instantiatedAsset;
		
		return instantiatedAsset;
	}

	private GameObject GetFoodCavePrefab(FoodCaveTheme theme)
	{

		// Only themes that were found are cached; a theme with no entry is searched for again on
		// each call.
		if (loadedFoodCavePrefabs.ContainsKey(theme)) {
			return loadedFoodCavePrefabs [theme];
		}

		// List.Find returns default(FoodCavePrefab) when nothing matches, which is the value
		// compared against next.
		FoodCavePrefab themePrefab = foodCavePrefabs.Find(
											delegate(FoodCavePrefab item) {
				return item.theme == theme;
			});

		if (!themePrefab.Equals(default(FoodCavePrefab))) {

			GameObject prefabResource = Resources.Load(themePrefab.prefabName) as GameObject;

			loadedFoodCavePrefabs.Add(theme, prefabResource);

			return prefabResource;
		}

		return null;
	}

	/// <summary>
	/// Reads the current collection's alias, so CurrentMapAssetCollection must be set. Any alias
	/// not listed, as well as "GRASS", gives the Grass theme.
	/// </summary>
	private FoodCaveTheme GetCurrentTheme()
	{
		FoodCaveTheme theme = FoodCaveTheme.Grass;

		switch (CurrentMapAssetCollection.collectionNameAlias)
		{
		    case "GRASS":
			{
				theme = FoodCaveTheme.Grass;
			}
			break;		
			case "DESERT":
			{
				theme = FoodCaveTheme.Desert;
			}
			break;		
			case "VOLCANO":
			{
				theme = FoodCaveTheme.Volcano;
			}
			break;
			case "SNOW":
			{
				theme = FoodCaveTheme.Winter	;
			}
			break;
		}

		return theme;
	}

	/// <summary>
	/// Builds an editor object whose sprite comes from currentMapAssetCollection, while the type
	/// and bundle definitions come from mapAssetsObject, so the two must describe the same
	/// collection. It adds a UI item that selects the object on press, a snapping drag component, a
	/// MapAssetObjectInfo that holds the asset, and sort and z-ordering settings for the asset's
	/// type.
	/// </summary>
	private GameObject CreateAssetGameObject(AssetObject asset, MapAssetObjects mapAssetsObject)
	{
		GameObject assetGameObject = new GameObject(asset.AssetName);

		// The sprite is looked up by the asset's name, so AssetName must match a sprite name in
		// the collection.
		tk2dSprite spriteObject = tk2dSprite.AddComponent(assetGameObject, currentMapAssetCollection.collection, currentMapAssetCollection.collection.GetSpriteIdByName(asset.AssetName));

		tk2dUIItem UIButton = assetGameObject.AddComponent<tk2dUIItem>();
		UIButton.OnDownUIItem += OnDownAssetButton;
		UIButton.enabled = canEdit;

		tk2dUIDragSnapItem dragSnabberUIItem = assetGameObject.AddComponent<tk2dUIDragSnapItem>();

		dragSnabberUIItem.gridWidth = 100;
		dragSnabberUIItem.gridHeight = 100;

		dragSnabberUIItem.uiItem = UIButton;
		dragSnabberUIItem.Setup();
		
		dragSnabberUIItem.shouldSnap = shouldSnapAssets;
		
		// Any collider already on the object is removed and replaced with a BoxCollider.
		Collider collider = assetGameObject.GetComponent<UnityEngine.Collider>();

		if (collider != null) {
			Destroy(collider);
		}
		
		assetGameObject.AddComponent<BoxCollider>();

		AssetDefinition assetDef = mapAssetsObject.AssetDefinitionForKey(asset.AssetName);

		// Bundle stuff
		MapAssetObjectInfo info = assetGameObject.AddComponent<MapAssetObjectInfo>();
		info.AssetObjectInfo = asset;

		SetSortOrder(spriteObject, assetDef.ObjectType, true);

		// Each bundle asset becomes a child sprite at its local offset. It gets its own sort order
		// but no ZOrdering, UI item or drag component, so it moves only with its parent.
		if (asset.BundleAssets != null && asset.BundleAssets.Length > 0) {
			foreach (AssetObject bundleAsset in asset.BundleAssets) {

				AssetDefinition bundleAssetDefinition = mapAssetsObject.AssetDefinitionForKey(bundleAsset.AssetName);

				GameObject go = new GameObject(bundleAsset.AssetName);

				tk2dSprite bundleAssetSpriteObject = tk2dSprite.AddComponent(go, currentMapAssetCollection.collection, currentMapAssetCollection.collection.GetSpriteIdByName(bundleAsset.AssetName));

				go.transform.parent = assetGameObject.transform;
				go.transform.localPosition = new Vector3(bundleAsset.Position.X, bundleAsset.Position.Y, 0);
				
				SetSortOrder(bundleAssetSpriteObject, bundleAssetDefinition.ObjectType, false);
			}
		}

		assetGameObject.layer = LayerMask.NameToLayer(mapAssetLayer);
		
		return assetGameObject;
	}

	/// <summary>
	/// Sets the renderer's sorting layer and order for the given type. When addZOrdering is set, it
	/// also adds a ZOrdering with dynamic z order and that type's base offset. For example,
	/// WaterPath gives the decoration layer, order 25 and zOffset -25. Calling it again with the
	/// flag set adds another ZOrdering.
	/// </summary>
	private void SetSortOrder(tk2dSprite sprite, MapObjectType objectType, bool addZOrdering)
	{
		switch (objectType) {
		case MapObjectType.Background:
		case MapObjectType.TransitionalBackground:
			sprite.GetComponent<UnityEngine.Renderer>().sortingLayerName = DECORATION_LAYER;
			sprite.SortingOrder = SORT_ORDER_BACKGROUND;

			if (addZOrdering) {
				ZOrdering orderer = sprite.gameObject.AddComponent<ZOrdering>();
				orderer.DynamicZOrder = true;
				orderer.zOffset = ZORDER_OFFSET_BACKGROUND;
			}

			break;
		case MapObjectType.PathObject:
			sprite.GetComponent<UnityEngine.Renderer>().sortingLayerName = DECORATION_LAYER;
			sprite.SortingOrder = SORT_ORDER_PATH_OBJECT;

			if (addZOrdering) {
				ZOrdering orderer = sprite.gameObject.AddComponent<ZOrdering>();
				orderer.DynamicZOrder = true;
				orderer.zOffset = ZORDER_OFFSET_PATH_OBJECT;
			}
			break;
		case MapObjectType.StaticObject:
			sprite.GetComponent<UnityEngine.Renderer>().sortingLayerName = DECORATION_LAYER;
			sprite.SortingOrder = SORT_ORDER_DEFAULT;

			if (addZOrdering) {
				ZOrdering orderer = sprite.gameObject.AddComponent<ZOrdering>();
				orderer.DynamicZOrder = true;
				orderer.zOffset = ZORDER_OFFSET_DEFAULT;
			}
			break;
		case MapObjectType.DynamicObject:
			sprite.GetComponent<UnityEngine.Renderer>().sortingLayerName = INTERACTABLE_LAYER;
			sprite.SortingOrder = SORT_ORDER_DEFAULT;

			if (addZOrdering) {
				ZOrdering orderer = sprite.gameObject.AddComponent<ZOrdering>();
				orderer.DynamicZOrder = true;
				orderer.zOffset = ZORDER_OFFSET_DYNAMIC;
			}
			break;
		case MapObjectType.BuildSlotObject:
			sprite.GetComponent<UnityEngine.Renderer>().sortingLayerName = INTERACTABLE_LAYER;
			sprite.SortingOrder = SORT_ORDER_DEFAULT;

			if (addZOrdering) {
				ZOrdering orderer = sprite.gameObject.AddComponent<ZOrdering>();
				orderer.DynamicZOrder = true;
				orderer.zOffset = ZORDER_OFFSET_DYNAMIC;
			}
			break;
		case MapObjectType.FoodAltarObject:
			sprite.GetComponent<UnityEngine.Renderer>().sortingLayerName = INTERACTABLE_LAYER;
			sprite.SortingOrder = SORT_ORDER_DEFAULT;

			if (addZOrdering) {
				ZOrdering orderer = sprite.gameObject.AddComponent<ZOrdering>();
				orderer.DynamicZOrder = true;
				orderer.zOffset = ZORDER_OFFSET_DYNAMIC;
			}
			break;
		case MapObjectType.Shadow:
			sprite.GetComponent<UnityEngine.Renderer>().sortingLayerName = DECORATION_LAYER;
			sprite.SortingOrder = SORT_ORDER_SHADOW;

			if (addZOrdering) {
				ZOrdering orderer = sprite.gameObject.AddComponent<ZOrdering>();
				orderer.DynamicZOrder = true;
				orderer.zOffset = ZORDER_OFFSET_SHADOW;
			}
			break;
		case MapObjectType.ObjectShadow:
			sprite.GetComponent<UnityEngine.Renderer>().sortingLayerName = DECORATION_LAYER;
			sprite.SortingOrder = SORT_ORDER_OBJECT_SHADOW;

			if (addZOrdering) {
				ZOrdering orderer = sprite.gameObject.AddComponent<ZOrdering>();
				orderer.DynamicZOrder = true;
				orderer.zOffset = ZORDER_OFFSET_OBJECT_SHADOW;
			}
			break;
		case MapObjectType.PathTexture:
			sprite.GetComponent<UnityEngine.Renderer>().sortingLayerName = DECORATION_LAYER;
			sprite.SortingOrder = SORT_ORDER_PATH_TEXTURE;

			if (addZOrdering) {
				ZOrdering orderer = sprite.gameObject.AddComponent<ZOrdering>();
				orderer.DynamicZOrder = true;
				orderer.zOffset = ZORDER_OFFSET_PATH_TEXTURE;
			}
			break;
		case MapObjectType.WaterPool:
			sprite.GetComponent<UnityEngine.Renderer>().sortingLayerName = DECORATION_LAYER;
			sprite.SortingOrder = SORT_ORDER_WATER_POOL;

			if (addZOrdering) {
				ZOrdering orderer = sprite.gameObject.AddComponent<ZOrdering>();
				orderer.DynamicZOrder = true;
				orderer.zOffset = ZORDER_OFFSET_WATER_POOL;
			}
			break;
		case MapObjectType.WaterPath:
			sprite.GetComponent<UnityEngine.Renderer>().sortingLayerName = DECORATION_LAYER;
			sprite.SortingOrder = SORT_ORDER_WATER_PATH;

			if (addZOrdering) {
				ZOrdering orderer = sprite.gameObject.AddComponent<ZOrdering>();
				orderer.DynamicZOrder = true;
				orderer.zOffset = ZORDER_OFFSET_WATER_PATH;
			}
			break;
		// Scorched earth uses the path-texture order 15 together with the tile-texture offset -16.
		case MapObjectType.ScorchedEarth:
			sprite.GetComponent<UnityEngine.Renderer>().sortingLayerName = DECORATION_LAYER;
			sprite.SortingOrder = SORT_ORDER_PATH_TEXTURE;

			if (addZOrdering) {
				ZOrdering orderer = sprite.gameObject.AddComponent<ZOrdering>();
				orderer.DynamicZOrder = true;
				orderer.zOffset = ZORDER_OFFSET_TILE_TEXTURE;
			}
			break;


		// Types not listed, such as FoodCaveObject, are drawn like static decoration: order 5,
		// offset -5.
		default:
			sprite.GetComponent<UnityEngine.Renderer>().sortingLayerName = DECORATION_LAYER;
			sprite.SortingOrder = SORT_ORDER_DEFAULT;

			if (addZOrdering) {
				ZOrdering orderer = sprite.gameObject.AddComponent<ZOrdering>();
				orderer.DynamicZOrder = true;
				orderer.zOffset = ZORDER_OFFSET_DEFAULT;
			}
			break;
		}
	}

	#endregion

	#region button events

	/// <summary>
	/// Adds an asset from the collection chosen through CurrentMapAssetCollection, which must have
	/// been set, because currentMapAssetsObjects is used directly. Unlike LoadMap, this method has
	/// cases for build slots, altars, caves and path objects, and it leaves background tiles
	/// draggable.
	/// </summary>
	public void AddAsset(AssetObject asset)
	{
		GameObject assetGameObject = CreateAssetGameObject(asset, currentMapAssetsObjects);

		AssetDefinition assetDef = currentMapAssetsObjects.AssetDefinitionForKey(asset.AssetName);

		switch (assetDef.ObjectType) {
		case MapObjectType.Background:
			assetGameObject.transform.parent = backgroundHolder.transform;
			break;
				
		case MapObjectType.TransitionalBackground:
			assetGameObject.transform.parent = backgroundHolder.transform;
			break;
		case MapObjectType.BuildSlotObject:
			assetGameObject.transform.parent = caveSlotsHolder.transform;
			break;

		case MapObjectType.DynamicObject:
			assetGameObject.transform.parent = dynamicObjectsHolder.transform;
			break;

		case MapObjectType.FoodAltarObject:
			assetGameObject.transform.parent = foodAltarHolder.transform;
			break;

		case MapObjectType.FoodCaveObject:
			assetGameObject.transform.parent = foodCaveHolder.transform;
			break;

		case MapObjectType.PathObject:
			assetGameObject.transform.parent = pathObjectsHolder.transform;
			break;

		case MapObjectType.Shadow:
			assetGameObject.transform.parent = staticObjectsHolder.transform;
			break;

		case MapObjectType.ObjectShadow:
			assetGameObject.transform.parent = staticObjectsHolder.transform;
			break;

		case MapObjectType.StaticObject:
			assetGameObject.transform.parent = staticObjectsHolder.transform;
			break;

		case MapObjectType.WaterPool:
			assetGameObject.transform.parent = waterObjectsHolder.transform;
			break;

		case MapObjectType.WaterPath:
			assetGameObject.transform.parent = waterObjectsHolder.transform;
			break;

		case MapObjectType.ScorchedEarth:
			assetGameObject.transform.parent = scorchedEarthHolder.transform;
			break;
		}

		// Selecting the new object before moving it tints it green so it is easy to find.
		LastEditedAsset = assetGameObject;

		// The screen centre uses integer division; for example, a width of 1025 gives 512. That
		// point is converted to world space with the main camera, which must exist.
		assetGameObject.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0));
	}

	public void AddAltar()
	{
		// The callbacks are assigned, not added, so reopening the popup does not stack up
		// handlers.
		MapAltarHolderController controller = SpawnAltarChooserPopup().GetComponent<MapAltarHolderController>();
		controller.OnFoodAltarClick = AddFoodAltar;
		controller.OnFoodCaveClick = AddFoodCave;
	}

	private void AddFoodAltar()
	{
		// Only one food altar is allowed; further requests do nothing.
		if (foodAltarHolder.transform.childCount > 0) {
			return;
		}

		GameObject instantiatedAsset = CreateFoodAltar();
		// Local zero inside the altar holder puts the altar at the map root's position.
		instantiatedAsset.transform.localPosition = Vector3.zero;
		instantiatedAsset.layer = LayerMask.NameToLayer(mapAssetLayer);
	}

	/// <summary>
	/// Any number of caves can be added. Each one takes its theme from the alias of the current
	/// collection.
	/// </summary>
	private void AddFoodCave(FoodCaveOrientation orientation)
	{

		FoodCaveObject caveObject = new FoodCaveObject ();
		caveObject.orientation = orientation;
		caveObject.theme = GetCurrentTheme();
		GameObject instantiatedAsset = CreateFoodAltar(caveObject);
		instantiatedAsset.transform.localPosition = Vector3.zero;
		instantiatedAsset.layer = LayerMask.NameToLayer(mapAssetLayer);
	}

	/// <summary>
	/// Adds to the selection's permanent offset, so repeated calls add up; for example, 0.5 twice
	/// moves it by 1. The selection must have a ZOrdering, which every object made by this
	/// controller has.
	/// </summary>
	public void EditZorder(decimal zOrder)
	{
		// A destroyed selection also compares equal to null here, so all edit handlers do nothing
		// after DeleteAsset.
		if (LastEditedAsset == null || !canEdit) {
			return;
		}

		ZOrdering zOrdering = lastEditedAsset.GetComponent<ZOrdering>();

		zOrdering.permanentZOffset += (float)zOrder;
	}

	public enum Rotation
	{
		Clockwise,
		CounterClockwise
	}

	/// <summary>
	/// Turns the selection by 90 degrees about its local z axis; a negative angle turns clockwise
	/// when viewed from the camera. GetMapLayout saves the resulting world euler angles.
	/// </summary>
	public void RotateAsset(Rotation rotation)
	{
		if (LastEditedAsset == null || !canEdit) {
			return;
		}

		switch (rotation) {
		case Rotation.Clockwise:
		{
			LastEditedAsset.transform.Rotate(Vector3.forward, -90);
		} break;
		case Rotation.CounterClockwise:
		{
			LastEditedAsset.transform.Rotate(Vector3.forward, 90);
		} break;
		}
	}

	public void FlipVertical()
	{
		if (LastEditedAsset == null || !canEdit) {
			return;
		}

		// A half turn about the x axis mirrors a flat sprite top to bottom.
		lastEditedAsset.transform.Rotate(Vector3.right, 180);
	}

	public void FlipHorizontal()
	{
		if (LastEditedAsset == null || !canEdit) {
			return;
		}

		// A half turn about the y axis mirrors a flat sprite left to right.
		lastEditedAsset.transform.Rotate(Vector3.up, 180);
	}

	public void DeleteAsset()
	{
		if (LastEditedAsset == null || !canEdit) {
			return;
		}
		// Destroy takes effect at the end of the frame. The selection field still holds the object
		// afterwards, and the null guards then treat it as empty.
		Destroy(LastEditedAsset);
	}

	public void AddPath()
	{
		waypointsController.AddPath();
	}

	public void AddWayPoint()
	{
		// The returned waypoint must carry a tk2dUIDragSnapItem so the current snap setting can be
		// applied to it.
		GameObject newWaypoint = waypointsController.AddWayPoint();
		
		tk2dUIDragSnapItem dragSnabberUIItem = newWaypoint.GetComponent<tk2dUIDragSnapItem>();
		
		dragSnabberUIItem.shouldSnap = shouldSnapAssets;
	}

	public void ChangeActiveWaypointCollection(int collection)
	{
	}

	public void RemovePath()
	{
		waypointsController.RemovePath();
	}

	public void RemoveWaypoint()
	{
		waypointsController.DeleteWaypoint();
	}

	public void ClearLinks(int collection)
	{
		waypointsController.ClearLink(collection);
	}

	/// <summary>
	/// Replaces all background children with a grid of "bg" tiles, mapHeight rows by mapWidth
	/// columns, filled from the top-left corner. Each tile is offset by its sprite extents so that
	/// its corner sits on the grid point. With the defaults and a 100-unit sprite, the first tile's
	/// centre is at (50, 750) and the last at (1050, 50), in world coordinates.
	/// </summary>
	public void FillMap()
	{
		// Destroy is deferred, so the old tiles still exist until the end of this frame while the
		// new ones are added.
		foreach (Transform child in backgroundHolder.transform) {
			Destroy(child.gameObject);
		}

		AssetObject backgroundObject = currentMapAssetsObjects.AssetObjectWithName(backgroundSpriteName);

		float spawnPositionX = 0;
		float spawnPositionY = mapHeight * mapTileSize;

		int numberOfHorizontalBG = mapHeight;
		int numberOfVerticalBG = mapWidth;

		for (int i = 0; i < numberOfHorizontalBG; ++i) {
			for (int j = 0; j < numberOfVerticalBG; ++j) {

				GameObject instantiatedBg = CreateAssetGameObject(backgroundObject, currentMapAssetsObjects);

				tk2dUIDragSnapItem dragSnabberUIItem = instantiatedBg.GetComponent<tk2dUIDragSnapItem>();
				// Tiles cannot be dragged; they stay on the grid but can still be selected.
				dragSnabberUIItem.enabled = false;

				tk2dSprite spriteObject = instantiatedBg.GetComponent<tk2dSprite>();

				
				instantiatedBg.transform.position = new Vector3(spawnPositionX + spriteObject.GetBounds().extents.x, spawnPositionY - spriteObject.GetBounds().extents.y, 0);

				// Parenting after positioning keeps the world position that was just set.
				instantiatedBg.transform.parent = backgroundHolder.transform;
				
				spawnPositionX += mapTileSize;
			}

			spawnPositionY -= mapTileSize;
			spawnPositionX = 0;
		}
	}

	/// <summary>
	/// Pressing any asset's UI item makes that object the selection that the edit handlers act on.
	/// </summary>
	private void OnDownAssetButton(tk2dUIItem button)
	{
		LastEditedAsset = button.gameObject;
	}

	#endregion
}
