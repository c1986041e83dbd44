/*
 * Keeps up to MaxUnitAllowed units for one cave slot, taking them from an object pool, placing
 * them at spawnPoint under unitsHolder and handing them the current UnitData. When a melee unit
 * dies it returns to the pool, and on the server or offline a respawn is scheduled after
 * respawnDelay through Invoke. Clearing CanSpawn cancels pending respawns. unitCount and
 * activeUnits track live units. OnUnitsRallyPointReached fires once as many rally arrivals as
 * active units have been counted.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CaveUnitSpawner : MonoBehaviour 
{
	public int caveSlotId;
	public GameObject unitsHolder;
	public MapObjectCustomizationHandler mapObjectCustomization;

	public float respawnDelay;
	public Vector3 spawnPoint;

	[SerializeField]
	private int maxUnitAllowed = 2;
	public CombatType combatType;

	private int unitCount;
	private bool canSpawn = true;
	private GameObjectPool unitPool;
	private GameObject unitPrefab;

	public List<GameObject> activeUnits;
	private WarriorUpgrade unitData;
	private int unitsThatReachedRallyPoint = 0;

	public Action<GameObject> OnUnitSpawned;
	public Action OnUnitsRallyPointReached;

	void Awake ()
	{
		activeUnits = new List<GameObject>();
	}

	public WarriorUpgrade UnitData
	{
		get
		{
			return unitData;
		}
		set
		{
			unitData = value;
			if (unitData != null)
			{
				// Iterates a copy; new data reaches every live unit, while a null value is stored
				// but not pushed.
				foreach(GameObject activeUnit in activeUnits.ToArray())
				{
					if (combatType == CombatType.Melee) 
					{
						UnitMeleeController unitController = activeUnit.GetComponent<UnitMeleeController>();
						unitController.UnitData = UnitData;
					} 
					else if (combatType == CombatType.Ranged) 
					{
						UnitRangedStateController unitController = activeUnit.GetComponent<UnitRangedStateController>();
						unitController.UnitData = UnitData;
					}
				}
			}
		}
	}

	public int MaxUnitAllowed 
	{
		get{ return maxUnitAllowed; }
		set{ maxUnitAllowed = value;}
	}
	
	private GameObjectPool UnitPool
	{
		get
		{
			if (unitPool == null)
			{
				unitPool = new GameObjectPool();
			}
			return unitPool;
		}
	}

	public int UnitCount
	{
		get {return unitCount; }
	}
	
	public bool CanSpawn
	{
		get {return canSpawn;}
		set
		{
			canSpawn = value;
			if (!canSpawn)
			{
				// Cancels every pending SpawnUnit call queued by ScheduleSpawnUnit.
				CancelInvoke("SpawnUnit");
			}
		}
	}
	
	public GameObject UnitPrefab
	{
		get {return unitPrefab;}
		set
		{
			unitPrefab = value;
			// Empties the pool before switching prefab so later instances come from the new one.
			UnitPool.ClearPool();
			UnitPool.Prefab = unitPrefab;
		}
	}

	private void ReassignUnitIds()
	{
		for(int id = 0; id < activeUnits.Count; id++)
		{
			GameObject activeUnit = activeUnits[id];
			activeUnit.GetComponent<UnitIdController>().unitId = id;
		}
	}
	
	public void PauseUnits(bool pause)
	{
		foreach(GameObject activeUnit in activeUnits)
		{
			// DontRequireReceiver lets units without a PauseUnitState method ignore the call.
			activeUnit.SendMessage("PauseUnitState", pause, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void ScheduleSpawnUnit(float waitTime)
	{
		// The cap is checked when scheduling, not when the call fires, and several calls can be
		// pending at once.
		if (!canSpawn || unitCount >= MaxUnitAllowed)
		{
			return;
		}

		Invoke("SpawnUnit", waitTime);
	}
	
	public void SpawnAllUnits()
	{
		if (!canSpawn || unitCount >= MaxUnitAllowed)
		{
			return;
		}
		
		int missingUnits = MaxUnitAllowed - unitCount;
		for(int i = 0; i <= missingUnits; i++)
		{
			SpawnUnit();
		}
	}

	public GameObject SpawnUnit()
	{
		// The cap applies only on the server or when not networked; a connected client spawns
		// regardless of count.
		if (Network.isServer || Network.peerType == NetworkPeerType.Disconnected)
		{
			if (unitCount >= MaxUnitAllowed)
			{
				return null;
			}
		}

		GameObject unit	= UnitPool.GetInstance();
		activeUnits.Add(unit);
		
		unit.transform.parent = unitsHolder.transform;
		unit.transform.localPosition = spawnPoint;
		
		if (combatType == CombatType.Melee)
		{
			UnitMeleeController unitController = unit.GetComponent<UnitMeleeController>();
			unitController.isDead = false;
			unitController.UnitData = UnitData;
			// OnUnitDead removes these subscriptions; without that, a pooled unit reused here
			// would run each handler twice.
			unitController.OnRallyPointReached += OnUnitRallyPointReached;
			unitController.OnDead += OnUnitDead;
			mapObjectCustomization.Customize(MapObjectCategory.CavemanMelee, unit);
		}
		else if (combatType == CombatType.Ranged)
		{
			UnitRangedStateController unitController = unit.GetComponent<UnitRangedStateController>();
			unitController.UnitData = UnitData;
		}
		
		// Ranged units are counted too, but only melee units subscribe to OnDead, so only they
		// lower the count again.
		unitCount ++;

		if (OnUnitSpawned != null)
		{
			OnUnitSpawned(unit);
		}
		
		return unit;
	}

	public void AddUnit(GameObject unit)
	{
		activeUnits.Add(unit);
		// The id is the unit's index in activeUnits, the last position after the Add above unless
		// it was already listed. No cap is checked here.
		unit.GetComponent<UnitIdController>().unitId = activeUnits.IndexOf(unit);
		unit.transform.parent = unitsHolder.transform;
		unit.transform.localPosition = spawnPoint;
		
		if (combatType == CombatType.Melee)
		{
			UnitMeleeController unitController = unit.GetComponent<UnitMeleeController>();
			unitController.isDead = false;
			unitController.UnitData = UnitData;
			unitController.OnRallyPointReached += OnUnitRallyPointReached;
			unitController.OnDead += OnUnitDead;
		}
		else if (combatType == CombatType.Ranged)
		{
			UnitRangedStateController unitController = unit.GetComponent<UnitRangedStateController>();
			unitController.UnitData = UnitData;
		}

		unit.GetComponent<UnitIdController>().caveSlotId = caveSlotId;
		unitCount ++;
		
		if (OnUnitSpawned != null)
		{
			OnUnitSpawned(unit);
		}
	}
	
	void OnUnitRallyPointReached(GameObject unit)
	{
		unitsThatReachedRallyPoint ++;
		// With two active units, the second arrival reaches 2, resets the counter and raises
		// OnUnitsRallyPointReached.
		if (unitsThatReachedRallyPoint >= activeUnits.Count)
		{
			unitsThatReachedRallyPoint = 0;
			if (OnUnitsRallyPointReached != null)
			{
				OnUnitsRallyPointReached();
			}
		}

	}

	void OnUnitDead(GameObject unit)
	{
		unitCount --;
		activeUnits.Remove(unit);
		
		if (combatType == CombatType.Melee)
		{
			UnitMeleeController unitController = unit.GetComponent<UnitMeleeController>();
			unitController.OnRallyPointReached -= OnUnitRallyPointReached;
			unitController.OnDead -= OnUnitDead;
		}

		EffectsController effectsController = unit.GetComponent<EffectsController>();
		if (effectsController != null)
		{
			effectsController.RemoveAllEffects();
		}

		// SpawnUnit repositions the unit when it is reused.
		unit.transform.localPosition = Vector3.zero;
		unitPool.ReturnInstance(unit);
		
		// Only the server or an offline game schedules respawns.
		if (Network.isServer || Network.peerType == NetworkPeerType.Disconnected)
		{
			ScheduleSpawnUnit(respawnDelay);
		}
	}
}
