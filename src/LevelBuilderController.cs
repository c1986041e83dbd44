/*
 * Runs a tile-based map editor scene. At Start it subscribes handlers to toolbar,
 * asset-collection, menu and button events, then pushes the initial map size, snap setting and
 * grid spacing into the editor, camera panner and grid. Most handlers forward to
 * mapEditorController and set fileHasChanged, which the exit confirmation popup receives. Popups
 * are instantiated on first use, kept in fields, and later shown again with SetActive. Opening the
 * map-size, save, z-order and exit popups broadcasts EventGrayOutCamera, and their close paths
 * broadcast EventCancelGrayOutCamera. Saving writes the editor's MapLayout as XML under
 * persistentDataPath and asks before overwriting, while OnLevelWasLoaded loads a pending map from
 * LevelManager.
 */
using UnityEngine;
using System.IO;
using System;
using TouchScript.Gestures.Simple;
using System.Xml.Serialization;

public class LevelBuilderController : MonoBehaviour {
    public MapEditorToolbarController mapEditorToolbarController;
    public MapAssetCollectionController mapAssetCollectionController;
    public MapEditorController mapEditorController;
    public MapEditorMenuController mapEditorMenuController;
    public MapAssetMenuController mapAssetMenuController;
    public LevelBuilderCameraPanner cameraPanController;
    public GridController gridController;

    /// <summary>
    /// Toggled by the snap button; ToggleSnap copies it into the editor and into the snap-able drag
    /// items.
    /// </summary>
    public bool shouldSnap;

    /// <summary>
    /// Map size in world units. Tile counts come from ceiling division by mapTileLength, so 1024 by
    /// 768 with tiles of 100 gives 11 columns and 8 rows, and the last column and row are only
    /// partly inside the map.
    /// </summary>
    public int currentMapHeight = 768;
    public int currentMapWidth = 1024;

    /// <summary>
    /// Side length of one tile in world units, used as the grid step and as the divisor for tile
    /// counts; OnMapSizeChange takes a modulo by it, so it must not be zero.
    /// </summary>
    public int mapTileLength = 100;
    
    public tk2dUIItem exitButton;
    public tk2dUIItem snapButton;
    public GameObject mapSizeEditorPopupPrefab;
    public GameObject saveMapPopupPrefab;
    public GameObject confirmationPopupPrefab;
    public GameObject editWaypointCollectionSliderPrefab;
    public GameObject zOrderEditorPopupPrefab;
    public string saveMapFolderName = "Maps";

    /// <summary>
    /// Null until the popup is first opened; after that the same object is hidden and reshown, not
    /// destroyed.
    /// </summary>
    private GameObject mapSizeEditorPopupInstance;
    private GameObject saveMapPopupInstance;
    private GameObject savemapConfirmationInstance;
    private GameObject confirmExitInstance;
    private GameObject zOrderEditorPopupInstance;

    private WaypointCollectionSliderController waypointCollectionSliderInstance;
    /// <summary>
    /// Set by the editing handlers (switching to pan or move mode sets it too) and cleared only by
    /// SaveMap; OnExit passes it to the confirmation popup.
    /// </summary>
    private bool fileHasChanged = false;

    /// <summary>
    /// Name without the ".xml" extension. It is prefilled into the save popup when that popup is
    /// created, taken from a loaded layout, and holds the pending name while the overwrite
    /// confirmation is open.
    /// </summary>
    private string mapSaveFilename = string.Empty;

    void Start() {
        mapEditorToolbarController.OnEditMapSize += OnEditMapSize;
        mapEditorToolbarController.OnPan += OnPan;
        mapEditorToolbarController.OnMove += OnMoveAsset;
        mapEditorToolbarController.SetDefaultActiveButton(MapEditorToolbarController.ToolbarButton.Move);
        mapEditorToolbarController.OnRotate += OnRotateAsset;
        mapEditorToolbarController.OnDelete += OnDeleteAsset;
        mapEditorToolbarController.OnEditZOrder += OnEditZOrder;
        mapEditorToolbarController.OnSave += OnSave;
        mapEditorToolbarController.OnFlipH += OnFlipH;
        mapEditorToolbarController.OnFlipV += OnFlipV;

        mapAssetCollectionController.OnFillMap += OnFillMap;
        mapAssetCollectionController.OnCollectionChange += OnCollectionChange;

        // Initial tile counts use the same ceiling division as OnEditMapSize and OnLevelWasLoaded.
        mapEditorController.mapWidth = Mathf.CeilToInt(((float)currentMapWidth / (float)mapTileLength));
        mapEditorController.mapHeight = Mathf.CeilToInt(((float)currentMapHeight / (float)mapTileLength));
        mapEditorController.CurrentMapAssetCollection = mapAssetCollectionController.ActiveCollection;
        mapEditorController.shouldSnapAssets = shouldSnap;

        mapEditorMenuController.OnAddAsset += OnAddAssetButtonClick;
        mapEditorMenuController.OnAddAltar += OnAddAltarButtonClick;
        mapEditorMenuController.OnAddPath += OnAddPathButtonClick;
        mapEditorMenuController.OnAddWaypoint += OnAddWaypointButtonClick;
        mapEditorMenuController.OnDeleteWaypoint += OnDeleteWaypointButtonClick;
        mapEditorMenuController.OnRemovePath += OnRemovePathButtonClick;
        mapEditorMenuController.OnEditWaypointCollection += OnEditWaypointCollectionButtonClick;

        mapAssetMenuController.OnAddAsset += OnAddAsset;

        // Panning starts disabled; OnPan enables it and OnMoveAsset turns it off again.
        cameraPanController.panEnabled = false;
        // Camera movement is limited to the map rectangle, whose origin is at 0,0.
        cameraPanController.WorldRect = new Rect(0,0,currentMapWidth,currentMapHeight);

        exitButton.OnClick += OnExit;

        snapButton.OnClick += OnSnapButtonClick;
        // Applies the inspector value to the button label, the editor and the drag items before
        // any click.
        ToggleSnap(shouldSnap);

        // Small and large grid steps both equal one tile; the grid size itself is set only in
        // OnMapSizeChange and OnLevelWasLoaded.
        gridController.smallStep = mapTileLength;
        gridController.largeStep = mapTileLength;
        gridController.startX = 0;
        gridController.startY = 0;
        gridController.startZ = 0;
    }

    /// <summary>
    /// Has no overwrite check of its own; OnSaveMap calls it only for a new file, and OnConfirmSave
    /// calls it after the user agrees. It takes the editor's layout, stamps the name and the
    /// current world bounds, writes filename.xml into the maps folder and clears fileHasChanged.
    /// </summary>
    private void SaveMap(string filename) {
        MapLayout map = mapEditorController.GetMapLayout();
        map.MapName = filename;

        map.WorldBounds = new Rect(0, 0, currentMapWidth, currentMapHeight);

        string path = Application.persistentDataPath + "/" + saveMapFolderName + "/";
        // CreateDirectory does nothing if the folder already exists, so this call is harmless on
        // later saves.
        Directory.CreateDirectory(path);
        XmlManager.SaveInstanceAsXml(filename + ".xml", path, typeof(MapLayout), map);
        fileHasChanged = false;
    }

    /// <summary>
    /// The Yes/No labels and handlers are set only when the popup is created. On reuse only
    /// FileHasChanged is refreshed, because edits may have happened since the popup was last shown.
    /// </summary>
    private void OnExit() {
        if (confirmExitInstance == null) {
            confirmExitInstance = (GameObject)Instantiate(confirmationPopupPrefab);
            ConfirmationPopupController controller = confirmExitInstance.GetComponent<ConfirmationPopupController>();
            controller.FileHasChanged = fileHasChanged;
            controller.YesButtonText = "Yes";
            controller.NoButtonText = "No";
            controller.OnYes += OnConfirmExit;
            controller.OnNo += OnCancelExit;
        } else {
            confirmExitInstance.SetActive(true);
            confirmExitInstance.GetComponent<ConfirmationPopupController>().FileHasChanged = fileHasChanged;
        }
        
        Messenger<bool>.Broadcast("EventGrayOutCamera", false, MessengerMode.DONT_REQUIRE_LISTENER);        
    }

    private void OnConfirmExit() {
        // Leaves the scene straight away; nothing is saved at this point, whatever fileHasChanged
        // holds.
        Application.LoadLevel("LevelBuilderMapSelect");
    }

    private void OnCancelExit() {
        confirmExitInstance.SetActive(false);
        Messenger<bool>.Broadcast("EventCancelGrayOutCamera", false, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    void OnSnapButtonClick() {
        shouldSnap = !shouldSnap;
        ToggleSnap(shouldSnap);
    }

    /// <summary>
    /// FindObjectsOfType returns only active loaded objects, so drag items that are inactive now or
    /// created later keep their own shouldSnap value.
    /// </summary>
    private void ToggleSnap(bool snap) {
        tk2dTextMesh text = snapButton.gameObject.GetComponentInChildren<tk2dTextMesh>();
        text.text = "Snap: " + snap.ToString();
        text.Commit();

        mapEditorController.shouldSnapAssets = snap;

        tk2dUIDragSnapItem[] dragItems = (tk2dUIDragSnapItem[])FindObjectsOfType(typeof(tk2dUIDragSnapItem));

        foreach (tk2dUIDragSnapItem item in dragItems) {
            item.shouldSnap = snap;
        }
    }

    private void OnEditMapSize() {
        if (mapSizeEditorPopupInstance == null) {
            // Width and Height are given in tiles and set only on creation, so they are not
            // refreshed when the popup is reshown.
            mapSizeEditorPopupInstance = (GameObject)Instantiate(mapSizeEditorPopupPrefab, new Vector3(-2041, 770, -6), Quaternion.identity);
            EditMapSizePopupController popupController = mapSizeEditorPopupInstance.GetComponent<EditMapSizePopupController>();
            popupController.Width = Mathf.CeilToInt(((float)currentMapWidth / (float)mapTileLength));
            popupController.Height = Mathf.CeilToInt(((float)currentMapHeight / (float)mapTileLength));
            popupController.OnMapSizeChange += OnMapSizeChange;
            popupController.OnClose += OnCloseMapSizeEditor;
        } else {
            mapSizeEditorPopupInstance.SetActive(true);
        }

        Messenger<bool>.Broadcast("EventGrayOutCamera", false, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Pan mode and move mode exclude each other: one enables camera panning and blocks editing,
    /// and the other does the reverse.
    /// </summary>
    private void OnPan() {
        fileHasChanged = true;
        cameraPanController.panEnabled = true;
        mapEditorController.CanEdit = false;
    }

    private void OnMoveAsset() {
        fileHasChanged = true;
        cameraPanController.panEnabled = false;
        mapEditorController.CanEdit = true;
    }

    private void OnRotateAsset() {
        fileHasChanged = true;
        mapEditorController.RotateAsset(MapEditorController.Rotation.Clockwise);
    }

    private void OnEditZOrder() {
        // Does nothing unless an asset has been edited, since the popup shows that asset's z
        // value.
        if (mapEditorController.LastEditedAsset == null) { return; }

        if (zOrderEditorPopupInstance == null) {
            zOrderEditorPopupInstance = (GameObject)Instantiate(zOrderEditorPopupPrefab, new Vector3(-2041, 770, -6), Quaternion.identity);
            ZOrderEditorController popupController = zOrderEditorPopupInstance.GetComponent<ZOrderEditorController>();
            popupController.OnZOrderChange += OnZOrderChange;
            popupController.OnClose += OnCloseZOrderEditor;
        } else {
            zOrderEditorPopupInstance.SetActive(true);
        }

        // Refreshed on every open. The asset's z position is cast to decimal for the popup, and
        // OnZOrderChange passes the decimal back to the editor.
        zOrderEditorPopupInstance.GetComponent<ZOrderEditorController>().ZOrder = (decimal)mapEditorController.LastEditedAsset.transform.position.z;
        
        Messenger<bool>.Broadcast("EventGrayOutCamera", false, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnDeleteAsset() {
        fileHasChanged = true;
        mapEditorController.DeleteAsset();
    }

    private void OnSave() {
        if (saveMapPopupInstance == null) {
            saveMapPopupInstance = (GameObject)Instantiate(saveMapPopupPrefab);
            SaveMapPopupController popupController = saveMapPopupInstance.GetComponent<SaveMapPopupController>();
            // The filename is prefilled only when the popup is first created.
            popupController.CurrentFilename = mapSaveFilename;
            popupController.Save += OnSaveMap;
            popupController.Cancel += OnCancelSaveMap;
        } else {
            saveMapPopupInstance.SetActive(true);
        }

        Messenger<bool>.Broadcast("EventGrayOutCamera", false, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnFlipV() {
        mapEditorController.FlipVertical();
    }

    private void OnFlipH() {
        mapEditorController.FlipHorizontal();
    }

    /// <summary>
    /// For filename "castle" this checks persistentDataPath/Maps/castle.xml. A new file is written
    /// at once and the gray-out is lifted. An existing file stores the name and opens the overwrite
    /// confirmation, and the gray-out stays until OnConfirmSave or OnConfirmCancel lifts it. The
    /// save popup is hidden in both cases.
    /// </summary>
    private void OnSaveMap(string filename) {
        string path = Application.persistentDataPath + "/" + saveMapFolderName + "/";
        Directory.CreateDirectory(path);
        FileInfo file = new FileInfo(path + filename + ".xml");
        if (!file.Exists) {
            SaveMap(filename);
            Messenger<bool>.Broadcast("EventCancelGrayOutCamera", false, MessengerMode.DONT_REQUIRE_LISTENER);
        } else {
            mapSaveFilename = filename;
            if (savemapConfirmationInstance == null) {
                savemapConfirmationInstance = (GameObject)Instantiate(confirmationPopupPrefab);
                ConfirmationPopupController controller = savemapConfirmationInstance.GetComponent<ConfirmationPopupController>();
                // The header text and handlers are set only at creation, because the later
                // overwrite prompts reuse the same popup.
                controller.HeaderText = string.Format("File already exist.{0} Overwrite?", Environment.NewLine);
                controller.OnYes += OnConfirmSave;
                controller.OnNo += OnConfirmCancel;
            } else {
                savemapConfirmationInstance.SetActive(true);
            }
        }

        saveMapPopupInstance.SetActive(false);
    }

    private void OnCancelSaveMap() {
        saveMapPopupInstance.SetActive(false);
        Messenger<bool>.Broadcast("EventCancelGrayOutCamera", false, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnConfirmSave() {
        SaveMap(mapSaveFilename);
        savemapConfirmationInstance.SetActive(false);
        Messenger<bool>.Broadcast("EventCancelGrayOutCamera", false, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnConfirmCancel() {
        savemapConfirmationInstance.SetActive(false);
        Messenger<bool>.Broadcast("EventCancelGrayOutCamera", false, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// width and height arrive in tiles. The size keeps the partial last tile of the old size: with
    /// 1024 and tiles of 100, wModulo is 24 and (100 - 24) % 100 is 76, so 12 tiles give 1200 - 76
    /// = 1124. An exact multiple gives a modulo of 0, and (100 - 0) % 100 is 0, so the new size is
    /// whole tiles.
    /// </summary>
    private void OnMapSizeChange(int width, int height) {
        fileHasChanged = true;
        int hModulo = currentMapHeight % mapTileLength;
        int wModulo = currentMapWidth % mapTileLength;

        currentMapHeight = (height * mapTileLength) - ((mapTileLength - hModulo) % mapTileLength);
        currentMapWidth = (width * mapTileLength) - ((mapTileLength - wModulo) % mapTileLength);

        gridController.gridSizeX = currentMapWidth;
        gridController.gridSizeY = currentMapHeight;

        mapEditorController.mapWidth = width;
        mapEditorController.mapHeight = height;

        // The camera bounds, grid and editor tile counts are all updated before FillMap refills
        // the map at the new size.
        cameraPanController.WorldRect = new Rect(0, 0, currentMapWidth, currentMapHeight);
        mapEditorController.FillMap();
    }

    private void OnCloseMapSizeEditor() {
        mapSizeEditorPopupInstance.SetActive(false);
        Messenger<bool>.Broadcast("EventCancelGrayOutCamera", false, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnZOrderChange(decimal zOrder) {
        fileHasChanged = true;
        // Applied as the value changes; closing the popup only hides it.
        mapEditorController.EditZorder(zOrder);
    }

    private void OnCloseZOrderEditor() {
        zOrderEditorPopupInstance.SetActive(false);
        Messenger<bool>.Broadcast("EventCancelGrayOutCamera", false, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnFillMap() {
        fileHasChanged = true;
        mapEditorController.FillMap();
    }

    /// <summary>
    /// Switching the asset collection does not mark the file as changed.
    /// </summary>
    private void OnCollectionChange(MapAssetCollectionData mapCollection) {
        mapEditorController.CurrentMapAssetCollection = mapCollection;
    }

    private void OnAddAsset(AssetObject asset) {
        fileHasChanged = true;
        mapEditorController.AddAsset(asset);
    }

    private void OnAddAltarButtonClick() {
        fileHasChanged = true;
        mapEditorController.AddAltar();
    }

    /// <summary>
    /// Only opens the asset menu for the current collection; the chosen asset arrives later through
    /// OnAddAsset.
    /// </summary>
    private void OnAddAssetButtonClick() {
        fileHasChanged = true;
        mapAssetMenuController.Display(mapEditorController.CurrentMapAssetCollection);
    }

    private void OnAddPathButtonClick() {
        fileHasChanged = true;
        mapEditorController.AddPath();
    }

    private void OnAddWaypointButtonClick() {
        fileHasChanged = true;
        mapEditorController.AddWayPoint();
    }

    private void OnDeleteWaypointButtonClick() {
        fileHasChanged = true;
        mapEditorController.RemoveWaypoint();
    }

    /// <summary>
    /// Subscribed only through the waypoint collection slider, which passes the collection number.
    /// </summary>
    private void OnClearLinksButtonClick(int collection) {
        fileHasChanged = true;
        mapEditorController.ClearLinks(collection);
    }

    private void OnRemovePathButtonClick() {
        fileHasChanged = true;
        mapEditorController.RemovePath();
    }

    /// <summary>
    /// Unlike the other popups, this slider does not gray out the camera. The handlers and the
    /// GetPathColor delegate are wired once, but the path count and active path are refreshed on
    /// every open.
    /// </summary>
    private void OnEditWaypointCollectionButtonClick() {
        if (waypointCollectionSliderInstance == null) {
            GameObject slider = (GameObject)Instantiate(editWaypointCollectionSliderPrefab);
            waypointCollectionSliderInstance = slider.GetComponent<WaypointCollectionSliderController>();
            waypointCollectionSliderInstance.ActiveCollectionChanged += ActiveCollectionChanged;
            waypointCollectionSliderInstance.AddWaypointButtonClicked += OnAddWaypointButtonClick;
            waypointCollectionSliderInstance.DeleteWaypointButtonClicked += OnDeleteWaypointButtonClick;
            waypointCollectionSliderInstance.Close += OnCloseWaypointCollectionSlider;
            waypointCollectionSliderInstance.ClearLinksButtonClicked += OnClearLinksButtonClick;
            // The slider gets path colours straight from the waypoints controller through this
            // delegate.
            waypointCollectionSliderInstance.GetPathColor = mapEditorController.waypointsController.GetPathColor;
        } else {
            waypointCollectionSliderInstance.gameObject.SetActive(true);
        }

        waypointCollectionSliderInstance.waypointCollectionCount = mapEditorController.waypointsController.PathCount;
        waypointCollectionSliderInstance.CurrentWaypointCollection = mapEditorController.waypointsController.GetActivePathNumber();
    }

    /// <summary>
    /// Switches which path later waypoint adds and deletes apply to.
    /// </summary>
    private void ActiveCollectionChanged(int collection) {
        fileHasChanged = true;
        mapEditorController.waypointsController.ChangeActivePath(collection);
    }

    private void OnCloseWaypointCollectionSlider() {
        waypointCollectionSliderInstance.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unity callback after a scene load, used to open a map chosen elsewhere. The lookup delegates
    /// are assigned before LoadMap so the editor can resolve asset collections by name while
    /// loading. The pending map is cleared so a later load does not open it again. Size and tile
    /// counts come from the saved WorldBounds, using the same ceiling division as Start.
    /// </summary>
    void OnLevelWasLoaded(int level) {
        if (Singleton<GameHandler>.Instance.LevelManager.CurrentEditingMap != null) {
            MapLayout layout = Singleton<GameHandler>.Instance.LevelManager.CurrentEditingMap.Layout;

            mapEditorController.GetCollectionWithName = mapAssetCollectionController.CollectionWithName;
            mapEditorController.GetMapAssetObjects = mapAssetCollectionController.AssetObjectsForCollection;

            mapSaveFilename = layout.MapName;
            Singleton<GameHandler>.Instance.LevelManager.CurrentEditingMap = null;

            currentMapWidth = (int)layout.WorldBounds.width;
            currentMapHeight = (int)layout.WorldBounds.height;

            gridController.gridSizeX = currentMapWidth;
            gridController.gridSizeY = currentMapHeight;

            mapEditorController.mapWidth = Mathf.CeilToInt(((float)currentMapWidth / (float)mapTileLength));
            mapEditorController.mapHeight = Mathf.CeilToInt(((float)currentMapHeight / (float)mapTileLength));

            mapEditorController.LoadMap(layout);
        }
    }
}
