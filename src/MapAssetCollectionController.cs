/*
 * Holds a list of asset collections set in the editor, lets the previous and next buttons cycle
 * through them with wrap-around, and shows the alias of the active one. Each change raises
 * OnCollectionChange, including the first selection made in Start. The fill button raises
 * OnFillMap. Parsed collection definitions are cached by name, and the cache is created in Awake
 * so lookups work before Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MapAssetCollectionController : MonoBehaviour{
    public tk2dUIItem previousButton, nextButton;
    public tk2dUIItem fillMapButton;
    public tk2dTextMesh activeCollectionName;

    public MapAssetCollectionData[] mapCollections;

    public System.Action OnFillMap;
    public System.Action<MapAssetCollectionData> OnCollectionChange;

    int activeCollectionIndex;
    MapAssetCollectionData activeCollection;

    /// <summary>
    /// Cache of parsed definitions keyed by collectionName, so each definition is parsed at most
    /// once per controller.
    /// </summary>
    Dictionary<string, MapAssetObjects> loadedMapAssetObjects;

    public MapAssetCollectionData ActiveCollection
    {
        get
        {
            return activeCollection;
        }
    }

    /// <summary>
    /// Returns the first collection whose name matches exactly, or null if none does; when names
    /// are duplicated, later entries are never returned.
    /// </summary>
    public MapAssetCollectionData CollectionWithName(string collectionName)
    {
        IEnumerable<MapAssetCollectionData> mapCollectionData = mapCollections.Where(collection => collection.collectionName == collectionName);
        if (mapCollectionData.Count() > 0)
        {
            return mapCollectionData.First();
        }

        return null;
    }

    /// <summary>
    /// The definition is parsed and cached on the first request. The name must match a collection,
    /// because the lookup result is used without a null check.
    /// </summary>
    public MapAssetObjects AssetObjectsForCollection(string collectionName)
    {
        if (loadedMapAssetObjects.ContainsKey(collectionName))
        {
            return loadedMapAssetObjects[collectionName];
        }

        MapAssetCollectionData mapCollectionData = CollectionWithName(collectionName);
        MapAssetObjects mapObjects = MapAssetObjects.Load(mapCollectionData.collectionDefinition.text);
        loadedMapAssetObjects.Add(collectionName, mapObjects);

        return mapObjects;
    }

    /// <summary>
    /// Same first-match lookup as CollectionWithName, but it returns the display alias, or null if
    /// no collection matches.
    /// </summary>
    public string CollectionNameAlias(string collectionName)
    {
        IEnumerable<MapAssetCollectionData> mapCollectionData = mapCollections.Where(collection => collection.collectionName == collectionName);
        if (mapCollectionData.Count() > 0)
        {
            return mapCollectionData.First().collectionNameAlias;
        }

        return null;
    }

    void Awake()
    {
        loadedMapAssetObjects = new Dictionary<string, MapAssetObjects>();
    }

    void Start()
    {
        previousButton.OnClick += OnPreviousButtonClick;
        nextButton.OnClick += OnNextButtonClick;
        fillMapButton.OnClick += OnFillMapButtonClick;

        UpdateActiveCollection(0);
    }

    /// <summary>
    /// Wraps around: with three collections, previous from index 0 goes to 2, and next from index 2
    /// goes back to 0.
    /// </summary>
    void OnPreviousButtonClick()
    {
        if (activeCollectionIndex == 0)
        {
            UpdateActiveCollection(mapCollections.Length - 1);
        }
        else
        {
            UpdateActiveCollection(activeCollectionIndex - 1);
        }
    }

    void OnNextButtonClick()
    {
        if (activeCollectionIndex == mapCollections.Length - 1)
        {
            UpdateActiveCollection(0);
        }
        else
        {
            UpdateActiveCollection(activeCollectionIndex + 1);
        }
    }

    void OnFillMapButtonClick()
    {
        if (OnFillMap != null)
        {
            OnFillMap();
        }
    }

    /// <summary>
    /// The index must lie within mapCollections; Start passes 0, so at least one collection must be
    /// assigned.
    /// </summary>
    void UpdateActiveCollection(int index)
    {
        activeCollectionIndex = index;
        activeCollection = mapCollections[index];

        activeCollectionName.text = mapCollections[index].collectionNameAlias; 
        activeCollectionName.Commit();

        if (OnCollectionChange != null)
        {
            OnCollectionChange(activeCollection);
        }
    }
}

[System.Serializable]
public class MapAssetCollectionData
{
    public string collectionName;
    public string collectionNameAlias; // shown in UI
    public tk2dSpriteCollectionData collection;
    public TextAsset collectionDefinition;
}
