/*
 * Creates cave slot objects from map data, placing each under a holder and giving it the sprite,
 * sorting layer and sort order the data names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CaveSlotSpawner : MonoBehaviour
{
    public GameObject caveSlotsHolder;
    public GameObject caveSlotPrefab;
    public tk2dSpriteCollectionData mapCollectionData;

    public GameObject SpawnCaveSlot(MapObject caveSlotData)
    {
        if (caveSlotData == null)
            return null;

        // Position uses the data's X and Y with Stack as depth, and rotation is built from the
        // data's Euler angles.
        var spawned = Instantiate<GameObject>(caveSlotPrefab, new Vector3(caveSlotData.Position.X, caveSlotData.Position.Y, caveSlotData.Stack), Quaternion.Euler(caveSlotData.Rotation.x, caveSlotData.Rotation.y, caveSlotData.Rotation.z));
        spawned.transform.parent = caveSlotsHolder.transform;
        tk2dSprite sprite = spawned.GetComponent<tk2dSprite>();
        // The sprite is looked up by name in the map's sprite collection using AssetKey.
        sprite.SetSprite(mapCollectionData, mapCollectionData.GetSpriteIdByName(caveSlotData.AssetKey));
        sprite.GetComponent<Renderer>().sortingLayerName = caveSlotData.SortingLayer;
        sprite.GetComponent<Renderer>().sortingOrder = caveSlotData.SortOrder;

        return spawned;
    }

    public GameObject[] SpawnCaveSlot(MapObject[] caveSlotsData)
    {
        if (caveSlotsData == null)
            return null;

        // Null or empty input yields null rather than an empty array. Otherwise the result matches
        // the input index by index, with null for each null entry.
        if(caveSlotsData.Length == 0)
        {
            return null;
        }

        var spawnedGameObjects = new GameObject[caveSlotsData.Length];

        for(int i = 0; i < caveSlotsData.Length; i++)
        {
            var caveSlotData = caveSlotsData[i];
            var spawnedObject = SpawnCaveSlot(caveSlotData);

            spawnedGameObjects[i] = spawnedObject;
        }

        return spawnedGameObjects;
    }
}
