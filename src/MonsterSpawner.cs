using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Brings the monsters of the waves onto the map. Each monster key has its prefab in Resources
/// (prefabPath + key, e.g. "Monsters/capybara"). A spawned monster gets its stats from the config,
/// starts at the first waypoint of a lane of the wave's path and walks it. Monsters that die or
/// reach the food are kept inactive and reused for the next monster of the same key.
/// </summary>
public class MonsterSpawner : MonoBehaviour
{
	public string prefabPath = "Monsters/";
	public MapObjectCustomizationHandler mapObjectCustomization;
	/// <summary>
	/// When set, every monster takes the middle lane of its path (the tutorial uses it).
	/// </summary>
	public bool forcedWaypoint;
	public bool disableFlowerDrop;

	/// <summary>
	/// A new monster object and its spawn id; reused ones raise OnMonsterSetActive instead.
	/// </summary>
	public Action<GameObject, int> OnMonsterSpawned;
	public Action<int> OnMonsterSetActive;
	public Action<int> OnMonsterSetInactive;
	public Action<int> OnMonsterRemoved;

	private CavemanConfigXML config;
	private Dictionary<string, GameObject> monsterPrefabs = new Dictionary<string, GameObject>();
	private Dictionary<string, List<GameObject>> inactiveMonsters = new Dictionary<string, List<GameObject>>();
	private List<GameObject> spawnedMonsters = new List<GameObject>();
	private int nextSpawnId;
	private WaypointsTrafficManager trafficManager;

	private WaypointsTrafficManager TrafficManager
	{
		get
		{
			if (trafficManager == null)
			{
				trafficManager = FindObjectOfType<WaypointsTrafficManager>();
			}
			return trafficManager;
		}
	}

	/// <summary>
	/// Loads the prefab of every monster the stage's waves send, and drops the monsters of an
	/// earlier stage.
	/// </summary>
	public void LoadMonsterPrefabs(CavemanConfigXML config, int stageId)
	{
		this.config = config;
		RemoveAllMonsters();
		monsterPrefabs.Clear();

		foreach (string key in config.GetMonsterKeys(stageId))
		{
			GameObject prefab = Resources.Load(prefabPath + key) as GameObject;
			if (prefab == null)
			{
				Debug.LogError("MonsterSpawner: no prefab " + prefabPath + key);
				continue;
			}
			monsterPrefabs[key] = prefab;
		}
	}

	/// <summary>
	/// Puts one monster of the wave on the map; null when its prefab or path is missing.
	/// </summary>
	public GameObject SpawnEnemy(Wave waveData)
	{
		GameObject prefab;
		if (!monsterPrefabs.TryGetValue(waveData.MonsterKey, out prefab))
		{
			return null;
		}

		WaypointsInfo path = TrafficManager.GetWaypoints(waveData, forcedWaypoint);
		if (path.WaypointsList.Count == 0)
		{
			return null;
		}
		Vector3 start = path.WaypointsList[0].position;
		start.z = prefab.transform.position.z;

		GameObject monster = TakeInactiveMonster(waveData.MonsterKey);
		bool reused = monster != null;
		if (reused)
		{
			monster.transform.position = start;
			monster.SetActive(true);
		}
		else
		{
			if (Network.isServer)
			{
				monster = Network.Instantiate(prefab, start, Quaternion.identity, 0) as GameObject;
			}
			else
			{
				monster = Instantiate(prefab, start, Quaternion.identity) as GameObject;
			}
			monster.GetComponent<MonsterPrefabId>().MonsterSpawnId = nextSpawnId++;
			spawnedMonsters.Add(monster);
		}

		SetUpMonster(monster, waveData, path);

		int spawnId = monster.GetComponent<MonsterPrefabId>().MonsterSpawnId;
		if (reused)
		{
			if (OnMonsterSetActive != null)
			{
				OnMonsterSetActive(spawnId);
			}
		}
		else
		{
			if (mapObjectCustomization != null)
			{
				bool flying = monster.GetComponent<MonsterTypeData>().Type == MonsterTypeData.MonsterType.Flying;
				mapObjectCustomization.Customize(flying ? MapObjectCategory.MonsterFlying : MapObjectCategory.MonsterGround, monster);
			}
			if (OnMonsterSpawned != null)
			{
				OnMonsterSpawned(monster, spawnId);
			}
		}

		Messenger<GameObject>.Broadcast("EventMonsterSpawned", monster, MessengerMode.DONT_REQUIRE_LISTENER);
		return monster;
	}

	private void SetUpMonster(GameObject monster, Wave waveData, WaypointsInfo path)
	{
		Monster monsterData = config.GetMonsterWithKey(waveData.MonsterKey);

		MonsterPrefabId prefabId = monster.GetComponent<MonsterPrefabId>();
		prefabId.MonsterKey = waveData.MonsterKey;
		prefabId.MonsterWaveId = waveData.WaveId;

		if (monsterData != null)
		{
			Stats stats = monster.GetComponent<Stats>();
			stats.DamageLow = monsterData.AttackDamage.Min;
			stats.DamageHigh = monsterData.AttackDamage.Max;
			stats.MovementSpeed = monsterData.MoveSpeed;
			stats.BaseAttackTime = monsterData.BaseAttackTime;
			stats.Defense = monsterData.Defense;
			monster.GetComponent<Health>().MaxHP = monsterData.Hp;
		}

		LootDropper lootDropper = monster.GetComponent<LootDropper>();
		if (lootDropper != null)
		{
			lootDropper.mapLootDropper = FindObjectOfType<MapLootDropper>();
			lootDropper.pebbleLootData = config.GetLoot("pebble");
			lootDropper.flowerLootData = config.GetLoot("flower");
			lootDropper.disableFlowerDrop = disableFlowerDrop;
		}

		// Refresh clears the waypoints, so the path is given after it.
		MonsterMeleeStateController melee = monster.GetComponent<MonsterMeleeStateController>();
		MonsterRangeStateController range = monster.GetComponent<MonsterRangeStateController>();
		if (melee != null)
		{
			melee.monsterData = monsterData;
			melee.OnDestroyMonster = OnDestroyMonster;
			melee.Refresh();
		}
		else if (range != null)
		{
			range.monsterData = monsterData;
			range.OnDestroyMonster = OnDestroyMonster;
			range.Refresh();
		}

		WayPoints waypoints = monster.GetComponent<WayPoints>();
		waypoints.ListOfWayPoints = path.WaypointsList;
		waypoints.LaneNumber = path.LaneNumber;
		waypoints.PathLinkInfo = path.LinkInfo;
		waypoints.ActivePathNumber = TrafficManager.enabled ? TrafficManager.ActivePathNumber : waveData.PathNumber;

		MonsterMovementController movement = monster.GetComponent<MonsterMovementController>();
		movement.WaveId = waveData.WaveId;
		movement.GetUpdatedPathList = TrafficManager.GetUpdatedPathList;
		TrafficManager.OnActivePathChanged -= movement.OnActivePathChange;
		TrafficManager.OnActivePathChanged += movement.OnActivePathChange;
		movement.Reset();
		movement.Refresh();
	}

	/// <summary>
	/// The state controllers call this when a monster has died or reached the food.
	/// </summary>
	private void OnDestroyMonster(GameObject monster)
	{
		if (trafficManager != null)
		{
			trafficManager.OnActivePathChanged -= monster.GetComponent<MonsterMovementController>().OnActivePathChange;
		}

		EffectsController effects = monster.GetComponent<EffectsController>();
		if (effects != null)
		{
			effects.RemoveAllEffects();
		}
		monster.SetActive(false);

		string key = monster.GetComponent<MonsterPrefabId>().MonsterKey;
		List<GameObject> pool;
		if (!inactiveMonsters.TryGetValue(key, out pool))
		{
			pool = new List<GameObject>();
			inactiveMonsters.Add(key, pool);
		}
		pool.Add(monster);

		if (OnMonsterSetInactive != null)
		{
			OnMonsterSetInactive(monster.GetComponent<MonsterPrefabId>().MonsterSpawnId);
		}
	}

	private GameObject TakeInactiveMonster(string key)
	{
		List<GameObject> pool;
		if (!inactiveMonsters.TryGetValue(key, out pool))
		{
			return null;
		}
		pool.RemoveAll(monster => monster == null);
		if (pool.Count == 0)
		{
			return null;
		}
		GameObject taken = pool[0];
		pool.RemoveAt(0);
		return taken;
	}

	private void RemoveAllMonsters()
	{
		foreach (GameObject monster in spawnedMonsters)
		{
			if (monster == null)
			{
				continue;
			}
			int spawnId = monster.GetComponent<MonsterPrefabId>().MonsterSpawnId;
			Destroy(monster);
			if (OnMonsterRemoved != null)
			{
				OnMonsterRemoved(spawnId);
			}
		}
		spawnedMonsters.Clear();
		inactiveMonsters.Clear();
	}
}
