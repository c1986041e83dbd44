/*
 * Shows the sprites of one asset collection in a scrolling menu so that one can be picked. Display
 * parses the collection definition and sorts its assets by height. It builds one clickable sprite
 * object per asset, shrinks large ones to thumbnail size, and hands them to a ScrollableController
 * that is created once and reused. A click raises OnAddAsset with the asset's data, read from the
 * MapAssetObjectInfo attached at creation. The close button hides the background, the menu and
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MapAssetMenuController : MonoBehaviour {
    /// <summary>
    /// Display sets this before sorting and creating objects, since both read the sprite collection
    /// from it.
    /// </summary>
    private MapAssetCollectionData mapCollectionData;
    public GameObject assetHolderBackgroundPrefab;
    public ScrollableController mapAssetMenuPrefab;
    public tk2dUIItem closeButton;
    public System.Action<AssetObject> OnAddAsset;

    private GameObject assetsHolder;
    private GameObject assetHolderBackground;

    private ScrollableController mapPiecesMenuController;

    public Vector2 thumbnailSize = new Vector2(150, 150);

    void Start()
    {
        closeButton.OnClick += OnCloseButtonClick;
        closeButton.gameObject.SetActive(false);

        // Parent for the background object, placed at a fixed world position.
        assetsHolder = new GameObject("CollectionAssetsHolder");
        assetsHolder.transform.position = new Vector3(-2560, 1152, -10);
    }

	/// <summary>
	/// Can run repeatedly: the background and menu are reused, but the definition is parsed again
	/// and new sprite objects are built on every call.
	/// </summary>
	public void Display(MapAssetCollectionData mapCollectionData) {
        closeButton.gameObject.SetActive(true);

        if (!assetHolderBackground)
        {
            assetHolderBackground = Instantiate(assetHolderBackgroundPrefab) as GameObject;
            assetHolderBackground.transform.parent = assetsHolder.transform;
            assetHolderBackground.transform.localPosition = new Vector3(512, -384, 1);
        }
        else
        {
            assetHolderBackground.SetActive(true);
        }

        this.mapCollectionData = mapCollectionData;
        
        MapAssetObjects mapAssetsObject = MapAssetObjects.Load(mapCollectionData.collectionDefinition.text);
        AssetObject[] sortedAssets = SortAssetObjects(mapAssetsObject.Assets);

        List<ScrollableItem> items = new List<ScrollableItem>();

        foreach (AssetObject assetObject in sortedAssets)
        {
            GameObject assetGameObject = CreateAssetGameObject(assetObject, mapAssetsObject); 
            tk2dSprite sprite = assetGameObject.GetComponent<tk2dSprite>();
            CreateThumbnail(sprite, thumbnailSize);

            ScrollableItem item = new ScrollableItem();
            item.gameObject = assetGameObject;
            // Bounds are read after CreateThumbnail, so each item's size is the scaled size.
            item.width = sprite.GetBounds().size.x;
            item.height = sprite.GetBounds().size.y;
            item.center = sprite.GetBounds().center;

            items.Add(item);
        }

        if (mapPiecesMenuController == null)
        {
            mapPiecesMenuController = Instantiate(mapAssetMenuPrefab) as ScrollableController;
        }
        else
        {
            mapPiecesMenuController.gameObject.SetActive(true);
        }

        mapPiecesMenuController.Items = items;

        SetLayerRecursively(mapPiecesMenuController.scrollableArea.contentContainer, LayerMask.NameToLayer("UIElements"));
	}

    /// <summary>
    /// Scales a sprite that reaches the thumbnail size in either dimension, using its longer side.
    /// Bounds of 300 by 200 with a 150 by 150 thumbnail give a factor of 0.5 and a 150 by 100
    /// sprite. A sprite of 100 by 120 is left as is, while one exactly 150 wide is rescaled with a
    /// factor of 1.
    /// </summary>
    void CreateThumbnail(tk2dSprite sprite, Vector2 thumbnailSize)
    {
        Bounds bounds = sprite.GetBounds();
        if (bounds.size.x < thumbnailSize.x && bounds.size.y < thumbnailSize.y)
        {
            return;
        }

        float scaleFactor = 0.0f;
        if (bounds.size.x >= bounds.size.y)
        {
            scaleFactor = thumbnailSize.x / bounds.size.x;
        }
        else
        {
            scaleFactor = thumbnailSize.y / bounds.size.y;
        }

        sprite.scale = new Vector3(scaleFactor, scaleFactor, 1.0f);

        // A box collider is shrunk by the same factor in x and y; a collider of any other type is
        // destroyed and replaced by a new BoxCollider.
        BoxCollider boxCollider = sprite.GetComponent<BoxCollider>();
        Collider collider = sprite.GetComponent<Collider>();
        if (collider.GetType() == typeof(BoxCollider))
        {
            boxCollider.size = new Vector3(boxCollider.size.x * scaleFactor, boxCollider.size.y * scaleFactor, boxCollider.size.z); 
        }
        else
        {
            Destroy(collider);
            sprite.gameObject.AddComponent<BoxCollider>();
        }
    }

    /// <summary>
    /// The asset data comes from the MapAssetObjectInfo attached in CreateAssetGameObject and is
    /// read only when a listener exists.
    /// </summary>
    void OnAssetClick(tk2dUIItem button)
    {
        if (OnAddAsset != null)
        {
            MapAssetObjectInfo assetObjectInfo = button.gameObject.GetComponent<MapAssetObjectInfo>();
            OnAddAsset(assetObjectInfo.AssetObjectInfo);
        }
    }

    /// <summary>
    /// The sprite is looked up by the asset's name in the collection. A collider is added when the
    /// sprite has none, so the UI item can be hit by clicks.
    /// </summary>
    GameObject CreateAssetGameObject(AssetObject asset, MapAssetObjects mapAssetsObject)
    {
        GameObject go = new GameObject(asset.AssetName);
        tk2dSprite sprite = tk2dSprite.AddComponent(go, mapCollectionData.collection, mapCollectionData.collection.GetSpriteIdByName(asset.AssetName));
        tk2dUIItem goButton = go.AddComponent<tk2dUIItem>();
        goButton.OnClickUIItem += OnAssetClick;

        if (go.GetComponent<Collider>() == null)
        {
            go.AddComponent<BoxCollider>();
        }

        MapAssetObjectInfo assetObject = go.AddComponent<MapAssetObjectInfo>();
        assetObject.AssetObjectInfo = asset;

        return go;
    }

    void OnCloseButtonClick()
    {
        closeButton.gameObject.SetActive(false);
        assetHolderBackground.SetActive(false);

        mapPiecesMenuController.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sorts in ascending order by vertical half-extent, shortest sprites first. Each comparison
    /// builds two temporary sprite objects just to measure them, and these are destroyed at frame
    /// end.
    /// </summary>
    AssetObject[] SortAssetObjects(AssetObject[] assets)
    {
        tk2dSpriteCollectionData collection = mapCollectionData.collection;
        List<AssetObject> assetObjects = new List<AssetObject>(assets);
        assetObjects.Sort((firstObject, secondObject) => {
            GameObject firstSpriteObject = new GameObject("obj1");
            tk2dSprite firstSprite = tk2dSprite.AddComponent(firstSpriteObject, collection, collection.GetSpriteIdByName(firstObject.AssetName));
            GameObject secondSpriteObject = new GameObject("obj2");
            tk2dSprite secondSprite = tk2dSprite.AddComponent(secondSpriteObject, collection, collection.GetSpriteIdByName(secondObject.AssetName));

            Vector2 firstExtends = firstSprite.GetBounds().extents;
            Vector2 secondExtends = secondSprite.GetBounds().extents;

            Destroy(firstSpriteObject);
            Destroy(secondSpriteObject);

            return firstExtends.y.CompareTo(secondExtends.y);
        });

        return assetObjects.ToArray();
    }

    /// <summary>
    /// Also covers inactive objects and go itself, since GetComponentsInChildren includes the
    /// root's own Transform.
    /// </summary>
    void SetLayerRecursively(GameObject go, int layerNumber)
    {
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layerNumber;
        }
    }
}
