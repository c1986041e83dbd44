/*
 * Hands out pebble and flower loot from two pools created at Start, which are networked when a
 * connection exists. Only the server or an offline game spawns loot. Each spawned object's
 * LootsController receives the loot data, the HUD flag, and a callback that returns the object to
 * the pool for its type.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LootSpawner : MonoBehaviour
{
    public GameObject pebbleLootPrefab;
    public GameObject flowerLootPrefab;
	public int poolLimit = 20;
	private CustomGameObjectPool pebblePool;
    private CustomGameObjectPool flowerPool;
	public bool flyToHuDOnCollect;

    void Start () 
	{
        pebblePool = CustomGameObjectPoolHandler.Instance.GetPoolInstance(pebbleLootPrefab, Network.peerType != NetworkPeerType.Disconnected, poolLimit);
        flowerPool = CustomGameObjectPoolHandler.Instance.GetPoolInstance(flowerLootPrefab, Network.peerType != NetworkPeerType.Disconnected, poolLimit);
    }

	
	public GameObject SpawnLootObject(LootType type, Vector3 location, Loot lootData)
	{
        GameObject loot = null;
        // Any type other than Flower uses the pebble pool.
        CustomGameObjectPool pool = (type == LootType.Flower) ? flowerPool : pebblePool;

        if(Network.peerType == NetworkPeerType.Disconnected || Network.isServer)
        {
            loot = pool.CreateInstance(location);
        }
        else if(Network.isClient)
        {
            // A client gets null, because spawning happens only on the server or offline.
            return loot;
        }

        LootsController lootsController = loot.GetComponent<LootsController>();

		lootsController.FlyToHUDOnCollect = flyToHuDOnCollect;

		lootsController.LootData = lootData;
        // Assignment replaces any earlier callback, so a reused instance goes back only through
        // this spawner.
        lootsController.OnDestroyLoot = new Action<GameObject, LootType>(ReturnLootObject);

        return loot;
	}

    void ReturnLootObject(GameObject instance, LootType type)
    {
        // Types other than Pebble and Flower are not returned to any pool.
        switch(type)
        {
            case LootType.Pebble:
                pebblePool.ReturnInstance(instance);
                break;
            case LootType.Flower:
                flowerPool.ReturnInstance(instance);
                break;
        }
    }
}
