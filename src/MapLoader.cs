/*
 * Builds a level's scene objects from the current MapLayout. Awake instantiates the holder prefab
 * and caches its named child containers. LayoutMap then loads the theme's tk2d sprite collection
 * and asset XML, places the food altar and caves, path sprites, waypoint paths and layout objects,
 * and gives each object a parent, layer and tag from its asset definition. Gameplay objects are
 * gathered by category and passed to mapObjectCustomization; on a network game some also get
 * NetworkViews through networkMapObjectsHandler. Awake has to run before LayoutMap, because the
 * holders it finds are the parents used there, and currentMap has to be set before LayoutMap is
 * called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TagFrenzy;

public class MapLoader:MonoBehaviour
{
	/// <summary>
	/// Each of these names is both a Resources path and the key used to look up asset bundle info
	/// when the Resources load fails; the Snow map type uses the winter name.
	/// </summary>
	public static string mapGrassCollectionData = "GrassCollectionPrefab";
	public static string mapDesertCollectionData = "DesertCollectionPrefab";
	public static string mapVolcanoCollectionData = "VolcanoCollectionPrefab";
	public static string mapWinterCollectionData = "WinterCollectionPrefab";
	/// <summary>
	/// Unity tag given to every sprite created from the layout's PathObjects list.
	/// </summary>
	public string pathTag = "PathObjects";
	public GameObject mapObjectsHolderPrefab;
	public List<FoodCavePrefab> foodCavePrefabs;
	public GameObject foodAltarPrefab;
	public GameObject buildSlotPrefab;
	public GameObject waypointColliderPrefab;
	/// <summary>
	/// These holders are found by exact child name in Awake; any holder whose name is not found
	/// stays null.
	/// </summary>
	[HideInInspector]
	public GameObject buildSlotsHolder;
	[HideInInspector]
	public GameObject pathSpritesHolder;
	[HideInInspector]
	public GameObject dynamicSpritesHolder;
	[HideInInspector]
	public GameObject staticSpritesHolder;
	[HideInInspector]
	public GameObject waterSpritesHolder;
	[HideInInspector]
	public GameObject pathObjectsHolder;
	[HideInInspector]
	public GameObject rockSpritesHolder;
	[HideInInspector]
	public GameObject treeSpritesHolder;
	[HideInInspector]
	public GameObject flowerSpritesHolder;
	[HideInInspector]
	public GameObject scorchedEarthHolder;
	[HideInInspector]
	public GameObject volcanoHolder;
	/// <summary>
	/// LayoutMap and LoadMapData read MapType and PathWidth from currentMap, and read the
	/// positions, sorting data and asset keys of everything they place from currentMapLayout.
	/// </summary>
	public Map currentMap;
	public MapLayout currentMapLayout;
	public MapObjectCustomizationHandler mapObjectCustomization;
	public static string obstacleLayer = "Obstacle";
	public static string interactableLayer = "Interactable";
	public NetworkMapObjectsHandler networkMapObjectsHandler;
	
	/// <summary>
	/// Set by LoadMapData and used by CreateAssetGameObject to turn each AssetKey into a sprite id.
	/// </summary>
	private tk2dSpriteCollectionData mapCollectionData;
	/// <summary>
	/// Parsed from the collection's XML; resolves an AssetKey to an asset and then to a definition
	/// whose ObjectType decides how the object is handled.
	/// </summary>
	private MapAssetObjects mapAssetsObjects;
	
	private MapHolderHandler mapHolderHandler;

	/// <summary>
	/// Caches one prefab per theme, so each food cave prefab is loaded from Resources at most once.
	/// </summary>
	private Dictionary<FoodCaveTheme, GameObject> loadedFoodCavePrefabs = new Dictionary<FoodCaveTheme, GameObject>();

	/// <summary>
	/// Finds the first MapHolderHandler in the scene on first use and caches it; if none exists the
	/// field stays null and the search is repeated on the next access.
	/// </summary>
	public MapHolderHandler MapHolderHandler {
		get {
			if (mapHolderHandler == null) {
				mapHolderHandler = GameObject.FindObjectOfType<MapHolderHandler>();
			}
			return mapHolderHandler;
		}
	}
	
	public tk2dSpriteCollectionData MapCollectionData {
		get {
			return mapCollectionData;
		}
	}
	
	void Awake() {
		// The holder prefab must contain DynamicSprites and StaticSprites children, because the
		// second and third loops below iterate their transforms.
		GameObject holder = Instantiate(mapObjectsHolderPrefab) as GameObject;
		
		foreach(Transform child in holder.transform) {
			if (child.name == "Slots") {
				buildSlotsHolder = child.gameObject;
			}
			else if (child.name == "DynamicSprites") {
				dynamicSpritesHolder = child.gameObject;
			}
			else if (child.name == "PathsObjects") {
				pathObjectsHolder = child.gameObject;
			}
			else if (child.name == "PathSprites") {
				pathSpritesHolder = child.gameObject;
			}
			else if (child.name == "StaticSprites") {
				staticSpritesHolder = child.gameObject;
			}
		}
		
		// The water, rock, tree, flower and volcano holders sit one level down, under
		// DynamicSprites.
		foreach (Transform child in dynamicSpritesHolder.transform) {
			if (child.name == "WaterSprites") {
				waterSpritesHolder = child.gameObject;
			}
			else if (child.name == "RockSprites") {
				rockSpritesHolder = child.gameObject;
			}
			else if (child.name == "TreeSprites") {
				treeSpritesHolder = child.gameObject;
			}
			else if (child.name == "FlowerSprites") {
				flowerSpritesHolder = child.gameObject;
			}
			else if (child.name == "VolcanoSprites") {
				volcanoHolder = child.gameObject;
			}
		}
		
		foreach (Transform child in staticSpritesHolder.transform) {
			if (child.name == "ScorchedEarthSprites") {
				scorchedEarthHolder = child.gameObject;
			}
		}
	}
	
	/// <summary>
	/// Grass maps load only from Resources. Desert, Snow and Volcano maps fall back to the main
	/// asset of an asset bundle, using the URL and version that GameHandler's AssetsChecker reports
	/// for the same name.
	/// </summary>
	private void LoadMapData () {
		GameObject mapCollections = null;
		switch (currentMap.MapType) {
		case MapType.Grass:
			mapCollections = Resources.Load(mapGrassCollectionData) as GameObject;
			break;
		case MapType.Desert:
			mapCollections = Resources.Load(mapDesertCollectionData) as GameObject;
			if (mapCollections == null) {
				// Not available locally. Load from asset bundle.
				AssetBundleInfo assetInfo = Singleton<GameHandler>.Instance.AssetsChecker.GetAssetBundleInfo(mapDesertCollectionData);
				mapCollections = Singleton<AssetBundleManager>.Instance.GetAssetBundle(new AssetBundleDownloaderInfo(assetInfo.URL, assetInfo.Version)).mainAsset as GameObject;
			}
			break;
		case MapType.Snow:
			mapCollections = Resources.Load(mapWinterCollectionData) as GameObject;
			if (mapCollections == null) {
				AssetBundleInfo assetInfo = Singleton<GameHandler>.Instance.AssetsChecker.GetAssetBundleInfo(mapWinterCollectionData);
				mapCollections = Singleton<AssetBundleManager>.Instance.GetAssetBundle(new AssetBundleDownloaderInfo(assetInfo.URL, assetInfo.Version)).mainAsset as GameObject;
			}
			break;
		case MapType.Volcano:
			mapCollections = Resources.Load(mapVolcanoCollectionData) as GameObject;
			if (mapCollections == null) {
				AssetBundleInfo assetInfo = Singleton<GameHandler>.Instance.AssetsChecker.GetAssetBundleInfo(mapVolcanoCollectionData);
				mapCollections = Singleton<AssetBundleManager>.Instance.GetAssetBundle(new AssetBundleDownloaderInfo(assetInfo.URL, assetInfo.Version)).mainAsset as GameObject;
			}
			break;
		}
		
		
		// The loaded prefab's MapCollectionDictionary supplies both the sprite collection and the
		// XML text that describes the assets.
		MapCollectionDictionary collectionDictionary = mapCollections.GetComponent<MapCollectionDictionary>();
		mapCollectionData = collectionDictionary.mapData.Collection.GetComponent<tk2dSpriteCollectionData>();
		
		TextAsset assets = collectionDictionary.mapData.XmlAssetObjects;
		mapAssetsObjects = XmlManager.LoadInstanceAsXml(assets.text,typeof(MapAssetObjects)) as MapAssetObjects;
	}

	public void LayoutMap() {
		// Data is loaded before the null check, so MapCollectionData is available even when there
		// is no layout to place.
		LoadMapData();
		
		if (currentMapLayout == null) { return; }
		
		// Instantiate Food Altar
		
		if (currentMapLayout.FoodAltar != null && currentMapLayout.FoodAltar.Length > 0) {
			// Only the first altar entry is used. The layout's Stack value becomes the z
			// coordinate.
			MapObject mapObject = currentMapLayout.FoodAltar[0];

			
			// Altar Position
			Vector3 position = new Vector3(mapObject.Position.X, mapObject.Position.Y, mapObject.Stack);

			GameObject foodAltarObject = null;
			// An offline game instantiates locally, and a server uses Network.Instantiate in group
			// 0 so that clients receive the object from the server. A connected client creates
			// nothing here, and the sorting step is skipped for it.
			if (Network.peerType == NetworkPeerType.Disconnected) {
				foodAltarObject = Instantiate(foodAltarPrefab, position, Quaternion.identity) as GameObject;
			}else if (Network.isServer) {
				foodAltarObject = Network.Instantiate(foodAltarPrefab, position, Quaternion.identity, 0) as GameObject;
			}
			
			if (foodAltarObject != null) {
				FoodAltarController foodAltarController = foodAltarObject.GetComponent<FoodAltarController>();
				// The altar and highlight renderers both get the layout's sorting layer and order,
				// so they draw at the same depth.
				foodAltarController.altarSprite.GetComponent<Renderer>().sortingLayerName = mapObject.SortingLayer;
				foodAltarController.altarSprite.GetComponent<Renderer>().sortingOrder = mapObject.SortOrder;
				foodAltarController.highlightSprite.GetComponent<Renderer>().sortingLayerName = mapObject.SortingLayer;
				foodAltarController.highlightSprite.GetComponent<Renderer>().sortingOrder = mapObject.SortOrder;
			}
		}
		
		if (currentMapLayout.FoodCave != null) {
			foreach (FoodCaveObject foodCaveObject in currentMapLayout.FoodCave) {
				Vector3 position = new Vector3(foodCaveObject.FoodCave.Position.X, foodCaveObject.FoodCave.Position.Y, foodCaveObject.FoodCave.Stack);
				Quaternion quat = Quaternion.Euler(foodCaveObject.FoodCave.Rotation.x, foodCaveObject.FoodCave.Rotation.y, foodCaveObject.FoodCave.Rotation.z);

				GameObject caveObject = null;
				// Uses the theme cache. The cave prefab carries both a FoodCaveController and a
				// FoodAltarController, and only the altar sprite's sorting is set from the layout.
				GameObject caveObjectPrefab = GetFoodCavePrefab(foodCaveObject.theme);
				if (Network.peerType == NetworkPeerType.Disconnected) {
					caveObject = Instantiate(caveObjectPrefab, position, quat) as GameObject;
				}else if (Network.isServer) {
					caveObject = Network.Instantiate(caveObjectPrefab, position, quat, 0) as GameObject;
				}
				
				if (caveObject != null) {
					FoodCaveController foodCaveController = caveObject.GetComponent<FoodCaveController>();
					foodCaveController.orientation = foodCaveObject.orientation;
					foodCaveController.theme = foodCaveObject.theme;
					FoodAltarController foodAltarController = caveObject.GetComponent<FoodAltarController>();
					foodAltarController.altarSprite.GetComponent<Renderer>().sortingLayerName = foodCaveObject.FoodCave.SortingLayer;
					foodAltarController.altarSprite.GetComponent<Renderer>().sortingOrder = foodCaveObject.FoodCave.SortOrder;
				}
			}
		}
		
		// Instantiate Path Objects
		if (currentMapLayout.PathObjects != null) {
			foreach (MapObject mapObject in currentMapLayout.PathObjects) {
				// Each path sprite, including its child objects, is parented under
				// pathSpritesHolder and tagged with pathTag.
				GameObject newObject = CreateAssetGameObject(mapObject);
				newObject.transform.parent = pathSpritesHolder.transform;
				newObject.tag = pathTag;
			}
		}		
		
		// Instntiate Path
		if (currentMapLayout.Paths != null) {
			foreach (PathObject path in currentMapLayout.Paths) {
				CreatePath(path);
			}
		}
		
		if (currentMapLayout.Objects != null) {
			// Objects are collected per category while the loop runs and handed to
			// mapObjectCustomization after every object exists.
			List<GameObject> trees = new List<GameObject >();
			List<GameObject> tars = new List<GameObject>();
			List<GameObject> volcanos = new List<GameObject>();
			List<GameObject> scorchedEarth = new List<GameObject>();
			List<GameObject> waterPaths = new List<GameObject>();
			List<GameObject> waterPools = new List<GameObject>();
			List<GameObject> lavaPaths = new List<GameObject>();
			List<GameObject> lavaPools = new List<GameObject>();
			List<GameObject> icePaths = new List<GameObject>();
			List<GameObject> icePools = new List<GameObject>();
			List<GameObject> boneBarricades = new List<GameObject>();
			List<GameObject> cactuses = new List<GameObject>();
			
			// Rock IDs follow layout order: the first rock found gets 0, the second 1, and so on.
			int rockIDAllocation = 0;
			
			// Instantiate Map Objects 
			foreach (MapObject mapObject in currentMapLayout.Objects) {
				// Two lookups are needed: AssetKey gives the asset, and the asset's name gives the
				// definition that holds ObjectType.
				AssetObject asset = mapAssetsObjects.AssetObjectWithName(mapObject.AssetKey);
				GameObject newObject = CreateAssetGameObject(mapObject);
				
				// This is the default parent. Objects whose ObjectType has no case in the switch
				// stay under pathSpritesHolder.
				newObject.transform.parent = pathSpritesHolder.transform;
				
				AssetDefinition assetDef = mapAssetsObjects.AssetDefinitionForKey(asset.AssetName);
				
				switch (assetDef.ObjectType) {
				case MapObjectType.Background:
				case MapObjectType.TransitionalBackground:
					newObject.transform.parent = staticSpritesHolder.transform;
					newObject.tag = "Tile";
					break;
				case MapObjectType.ObjectShadow:
					newObject.transform.parent = staticSpritesHolder.transform;
					break;
				// The collider becomes a trigger on the Obstacle layer. A name containing "tar" is
				// checked before the map type, so a tar asset on a Volcano map goes to tars, not
				// lavaPaths. Any other asset goes to lava on Volcano maps, ice on Snow maps and
				// water otherwise.
				case MapObjectType.WaterPath:
					newObject.GetComponent<Collider>().isTrigger = true;
					newObject.transform.parent = waterSpritesHolder.transform;
					newObject.tag = waterSpritesHolder.tag;
					newObject.layer = LayerMask.NameToLayer(obstacleLayer);
					
					if (assetDef.AssetName.Contains("tar")) {
						tars.Add(newObject);
					} else if (currentMap.MapType == MapType.Volcano) {
						lavaPaths.Add(newObject);
					} else if (currentMap.MapType == MapType.Snow) {
						icePaths.Add(newObject);
					} else {
						waterPaths.Add(newObject);
					}
					break;
				case MapObjectType.WaterPool:
					newObject.GetComponent<Collider>().isTrigger = true;
					newObject.transform.parent = waterSpritesHolder.transform;
					newObject.tag = waterSpritesHolder.tag;
					newObject.layer = LayerMask.NameToLayer(obstacleLayer);
					
					if (assetDef.AssetName.Contains("tar")) {
						tars.Add(newObject);
					} else if (currentMap.MapType == MapType.Volcano) {
						lavaPools.Add(newObject);
					} else if (currentMap.MapType == MapType.Snow) {
						icePools.Add(newObject);
					} else {
						waterPools.Add(newObject);
					}
					break;
				case MapObjectType.DynamicObject:
					// Every dynamic object first gets IsometricTransparency and a trigger
					// collider. The name checks below run in order and only the first match
					// applies. Flowers and bone barricades then have IsometricTransparency
					// destroyed again, and unmatched names stay under dynamicSpritesHolder on
					// their default layer.
					Collider collider = newObject.GetComponent<Collider>();
					collider.isTrigger = true;
					newObject.AddComponent<IsometricTransparency>();
					newObject.transform.parent = dynamicSpritesHolder.transform;
					
					if (assetDef.AssetName.Contains("tree")) {
						newObject.transform.parent = treeSpritesHolder.transform;
						trees.Add(newObject);
						newObject.AddTag("Tree");
						newObject.layer = LayerMask.NameToLayer(obstacleLayer);
					} else if (assetDef.AssetName.Contains("rock")) {
						// Rocks report trigger contacts through ObjectCollider and take the next
						// sequential rockID.
						newObject.AddComponent<ObjectCollider>();
						RockController rockController = newObject.AddComponent<RockController>();
						rockController.rockID = rockIDAllocation;
						rockIDAllocation++;
						newObject.transform.parent = rockSpritesHolder.transform;
						newObject.tag = rockSpritesHolder.tag;
						newObject.layer = LayerMask.NameToLayer(obstacleLayer);
					} else if (assetDef.AssetName.Contains("flower")) {
						newObject.transform.parent = flowerSpritesHolder.transform;
						newObject.layer = LayerMask.NameToLayer(interactableLayer);
						GameObject.Destroy(newObject.GetComponent<IsometricTransparency>());
					} else if (assetDef.AssetName.Contains("dino bones 4") || assetDef.AssetName.Contains("bone_wall")) {
						boneBarricades.Add(newObject);
						newObject.tag = "Barricade";
						newObject.layer = LayerMask.NameToLayer(obstacleLayer);
						GameObject.Destroy(newObject.GetComponent<IsometricTransparency>());
					} else if (assetDef.AssetName.Contains("cactus")) {
						cactuses.Add(newObject);
						newObject.layer = LayerMask.NameToLayer(obstacleLayer);
					} else if (assetDef.AssetName.Equals("volcano 1")) {
						newObject.transform.parent = volcanoHolder.transform;
						newObject.layer = LayerMask.NameToLayer(interactableLayer);
						volcanos.Add(newObject);
					} else if (assetDef.AssetName.Contains("mountain") || assetDef.AssetName.Contains("volcano 2")) {
						newObject.layer = LayerMask.NameToLayer(obstacleLayer);
					}
					
					break;
				case MapObjectType.StaticObject:
					newObject.transform.parent = staticSpritesHolder.transform;
					break;
				case MapObjectType.Shadow:
					newObject.transform.parent = staticSpritesHolder.transform;
					break;
				case MapObjectType.ScorchedEarth:
					newObject.transform.parent = scorchedEarthHolder.transform;
					scorchedEarth.Add(newObject);
					// Trees and scorched earth get a tag through TagFrenzy's AddTag rather than
					// the single Unity tag.
					newObject.AddTag("ScorchedEarth");
					newObject.layer = LayerMask.NameToLayer(obstacleLayer);
					break;
				}
			}
			
			// Customize is called for every category, including those whose list is empty.
			mapObjectCustomization.Customize(MapObjectCategory.Tree, trees);
			mapObjectCustomization.Customize(MapObjectCategory.WaterPath, waterPaths);
			mapObjectCustomization.Customize(MapObjectCategory.WaterPool, waterPools);
			mapObjectCustomization.Customize(MapObjectCategory.Tar, tars);
			mapObjectCustomization.Customize(MapObjectCategory.Cactus, cactuses);
			mapObjectCustomization.Customize(MapObjectCategory.ExplodingVolcano, volcanos);
			mapObjectCustomization.Customize(MapObjectCategory.LavaPath, lavaPaths);
			mapObjectCustomization.Customize(MapObjectCategory.LavaPool, lavaPools);
			mapObjectCustomization.Customize(MapObjectCategory.ScorchedEarth,scorchedEarth);
			mapObjectCustomization.Customize(MapObjectCategory.IcePath, icePaths);
			mapObjectCustomization.Customize(MapObjectCategory.IcePool, icePools);
			mapObjectCustomization.Customize(MapObjectCategory.BoneBarricade, boneBarricades);
			
			// Network sync for specific objects that have changes during gameplay
			if (Network.peerType != NetworkPeerType.Disconnected) {

				// The order of these loops fixes the IDs the handler hands out, counting up from
				// 0, so every peer has to build the same layout in the same order for the IDs to
				// match. Volcanoes and scorched earth are taken from MapHolderHandler rather than
				// from the local lists.
				foreach (GameObject treeObject in trees) {
					networkMapObjectsHandler.AddNetworking(treeObject);
				}
				
				foreach (GameObject tarObject in tars) {
					networkMapObjectsHandler.AddNetworking(tarObject);
				}
				
				foreach (GameObject indestructibleObject in boneBarricades) {
					networkMapObjectsHandler.AddNetworking<NetworkBoneBarricadeController>(indestructibleObject);
				}
				
				foreach (GameObject explodingVolcano in MapHolderHandler.GetObjects(MapObjectCategory.ExplodingVolcano)) {
					networkMapObjectsHandler.AddNetworking<NetworkVolcanoController>(explodingVolcano);
				}
				
				foreach (GameObject scorchedEarthObject in MapHolderHandler.GetObjects(MapObjectCategory.ScorchedEarth)) {
					networkMapObjectsHandler.AddNetworking<NetworkTransformable>(scorchedEarthObject);
				}
				
			}
		}
	}

	/// <summary>
	/// Creates a sprite GameObject named after its AssetKey and positions it from the layout. Child
	/// objects are built recursively. Assigning the parent afterwards keeps each child's world
	/// position, so child positions in the layout are world coordinates.
	/// </summary>
	GameObject CreateAssetGameObject(MapObject mapObject) {
		GameObject newGO = new GameObject(mapObject.AssetKey);
		tk2dSprite asset = tk2dSprite.AddComponent(newGO,mapCollectionData,mapCollectionData.GetSpriteIdByName(mapObject.AssetKey));
		newGO.transform.position = new Vector3(mapObject.Position.X, mapObject.Position.Y, mapObject.Stack);
		newGO.transform.rotation = Quaternion.Euler(mapObject.Rotation.x, mapObject.Rotation.y, mapObject.Rotation.z);
		
		asset.GetComponent<Renderer>().sortingLayerName = mapObject.SortingLayer;
		asset.GetComponent<Renderer>().sortingOrder = mapObject.SortOrder;
		
		if (mapObject.Children != null) {
			foreach (MapObject childMapObject in mapObject.Children) {
				GameObject childGO = CreateAssetGameObject(childMapObject);
				childGO.transform.parent = newGO.transform;
			}
		}
		
		return newGO;
	}
	
	GameObject GetFoodCavePrefab(FoodCaveTheme theme) {
		if (loadedFoodCavePrefabs.ContainsKey(theme)) {
			return loadedFoodCavePrefabs[theme];
		}

		// List.Find returns the default value when nothing matches, so comparing with default
		// detects an unknown theme, and the method then returns null.
		FoodCavePrefab foodCavePrefab = foodCavePrefabs.Find( item => item.theme == theme );
		if (!foodCavePrefab.Equals(default(FoodCavePrefab))) {
			GameObject go = Resources.Load(foodCavePrefab.prefabName) as GameObject;
			// The result of Resources.Load is cached even when it is null.
			loadedFoodCavePrefabs.Add(theme, go);
			return go;
		}
		
		return null;
	}
	
	void CreatePath(PathObject pathObject) {
		// A path numbered 2, for example, becomes "Path2". Its traffic system gets a square
		// PathSize of PathWidth by PathWidth.
		string objectName = "Path" + pathObject.number;
		GameObject newPath = new GameObject(objectName);
		
		// Create GameObject holder for the path and attach to main parent
		newPath.transform.position = Vector3.zero;
		newPath.transform.parent = pathObjectsHolder.transform;
		
		// Attach the Waypoint Traffic Script to the object
		WaypointTrafficSystem wayPointTrafficSystem = newPath.AddComponent<WaypointTrafficSystem>();
		wayPointTrafficSystem.wayPointColliderPrefab = waypointColliderPrefab;
		wayPointTrafficSystem.PathSize = new Rect(0.0f, 0.0f, currentMap.PathWidth, currentMap.PathWidth);
		// linkInfo is assigned only when the layout gives one, so otherwise the component keeps
		// its own value.
		if (pathObject.LinkInfo != null) {
			wayPointTrafficSystem.linkInfo = pathObject.LinkInfo;
		}
		
		foreach (WaypointObject waypoint in pathObject.Waypoints) {
			// Waypoints are created in list order, because each name and number comes from how
			// many waypoints the path already has.
			CreateWaypoint(waypoint, newPath.transform,pathObject.number);
		}
	}
	
	void CreateWaypoint(WaypointObject waypointObject, Transform parentTransform,int pathNumber) {
		// The first waypoint becomes "StartPoint" with number 0. Later ones are numbered by index,
		// so the third waypoint sees 2 children and becomes "Waypoint2" with waypointNumber 2.
		int numberOfChildren = parentTransform.childCount;
		string waypointName = null;
		if (numberOfChildren == 0) {
			waypointName = "StartPoint";
		} else {
			waypointName = "Waypoint" + numberOfChildren.ToString();
		}
		
		GameObject newWaypoint = new GameObject(waypointName);
		ZOrdering zOrdering = newWaypoint.AddComponent<ZOrdering>();
		zOrdering.DynamicZOrder = false;
		// z stays 0 and dynamic z-ordering is turned off, so waypoints keep a fixed depth.
		Vector3 position = Vector3.zero;
		position.x = waypointObject.Position.X;
		position.y = waypointObject.Position.Y;
		newWaypoint.transform.position = position;
		
		newWaypoint.transform.parent = parentTransform;
		WaypointID id = newWaypoint.AddComponent<WaypointID>();
		id.pathNumber = pathNumber;
		id.waypointNumber = numberOfChildren;
	}
}
