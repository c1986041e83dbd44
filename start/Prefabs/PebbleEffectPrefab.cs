using UnityEngine;

/// <summary>
/// PebbleEffect: the sack of pebbles item; its pebbles burst out where it is cast, fly to the
/// pebble counter and are added one by one.
/// </summary>
public static class PebbleEffectPrefab
{
	public static GameObject Build()
	{
		PebbleSpawnController spawner = global::Build.Object<PebbleSpawnController>("PebbleEffect");
		GameObject root = spawner.gameObject;
		spawner.PebblePrefab = global::Build.Asset<GameObject>("PebbleLoot");
		root.AddComponent<AudioSource>().clip = global::Build.Asset<AudioClip>("pebbles_added");
		root.AddComponent<PebbleEffect>().pebbleSpawnController = spawner;
		return root;
	}
}
