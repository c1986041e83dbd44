using System;
using UnityEngine;

// One drop queued in the MapLootDropper until its next batch: where, how much, the loot's tuning,
// and whether it starts with its expiry paused and its magnet on.
[Serializable]
public class MapLootDropperInfo
{
	public Vector3 Position;
	public int Value;
	public Loot LootData;
	public bool PauseLootExpiration;
	public bool EnableMagnet;
}
