using UnityEngine;

/// <summary>
/// PebbleLoot and FlowerLoot: a pebble or flower a monster or flower patch drops (LootSpawner's
/// pebbleLootPrefab and flowerLootPrefab); it flies out on its curve, flickers before it expires and
/// is collected by a tap or the hero's magnet.
/// </summary>
public static class LootPrefab
{
	public static GameObject Build<T>(string name, LootType type, string spriteName) where T : LootsController
	{
		GameObject root = global::Build.Sprite(name, null, spriteName).gameObject;
		root.AddComponent<ZOrdering>();
		FlickerExpiration flicker = root.AddComponent<FlickerExpiration>();
		Collector collector = root.AddComponent<Collector>();
		collector.Type = type;
		collector.Value = 1;
		CollectableLoot collectable = root.AddComponent<CollectableLoot>();
		T loot = root.AddComponent<T>();
		loot.collector = collector;
		loot.collectable = collectable;
		loot.flickerExpiration = flicker;
		loot.bezierCurve = root.GetComponent<BezierCurve>();
		// In a networked game the server's loot flies on the other peers too.
		NetworkLootsController network = root.AddComponent<NetworkLootsController>();
		network.lootController = loot;
		network.networkTransform = root.AddComponent<NetworkInterpolatedTransfrom>();
		root.AddComponent<NetworkView>().observed = network.networkTransform;
		return root;
	}
}
