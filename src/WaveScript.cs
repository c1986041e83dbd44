/*
 * Runs one wave through timed phases: an optional preparation countdown, an arrival countdown,
 * then spawning at a fixed interval until the wave's spawn amount is reached. Spawning is handed
 * to OnSpawnWaveObject, and the objects it returns are tracked until Messenger death or
 * end-waypoint events remove them. The wave counts as cleared once spawning is done and no tracked
 * object remains. Every countdown freezes while paused is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaveScript : MonoBehaviour 
{
	public delegate void WaveDelegate(Wave waveData);
	public delegate GameObject WaveSpawnObjectDelegate(Wave waveData);


	public WaveState waveState = WaveState.Idle;

	public WaveDelegate OnWavePrepared;
	public WaveDelegate OnWaveStarted;
	public WaveSpawnObjectDelegate OnSpawnWaveObject;
	public WaveDelegate OnWaveCleared;
	public WaveDelegate OnWaveEnded;

	public Wave waveData;

	private float remainingTimeBeforeActivation;
	private float remainingTimeBeforeArrival;
	private int spawnedObjectCount;
	private bool doneSpawning;

	/// <summary>
	/// These flags keep each phase from being entered twice; only wavePreparing is ever reset, by
	/// StopWavePreparation.
	/// </summary>
	private bool wavePreparing;
	private bool wavePrepared;
	private bool waveActivated;
	private bool waveStarted;
	private bool waveCleared;

	private List<GameObject> spawnedObjects = new List<GameObject>();

	public bool paused;

	
	public bool WaveCleared
	{
		get {return waveCleared;}
	}
	
	/// <summary>
	/// Countdowns subtract whole frame times and can end below zero, so the getter clamps the value
	/// to 0 and stores it.
	/// </summary>
	public float RemainingTimeBeforeArrival {
		get {
			if(remainingTimeBeforeArrival < 0)
				remainingTimeBeforeArrival = 0;
			return remainingTimeBeforeArrival;
		}
	}

    	
	void Start()
	{
		waveState = WaveState.Idle;
	}
	
	void OnEnable()
	{
		Messenger<GameObject>.AddListener("EventObjectHasDied", OnObjectDied);
		Messenger<GameObject>.AddListener("EventMonsterHasReachedEndWaypoint", OnMonsterHasReachedEndWaypoint);
	}
	
	void OnDisable()
	{
		Messenger<GameObject>.RemoveListener("EventObjectHasDied", OnObjectDied);
		Messenger<GameObject>.RemoveListener("EventMonsterHasReachedEndWaypoint", OnMonsterHasReachedEndWaypoint);
	}

	void Update()
	{
	}

	public void PrepareWave()
	{
		waveState = WaveState.Active;
		
		// if wave data not set, wont prepare
		if(waveData == null)
			return;

		if(!wavePreparing && !wavePrepared && !waveStarted)
		{
			wavePreparing = true;
			StartCoroutine("coPrepareWaveArrival");
		}
	}

	public void StopWavePreparation()
	{
		wavePreparing = false;
		StopCoroutine("coPrepareWaveArrival");
	}

	public void ActivateWave()
	{
		waveState = WaveState.Active;
		
		// if wave data not set, wont prepare
		if(waveData == null)
			return;
	
		if(!waveActivated && !waveStarted)
		{
			waveActivated = true;
			spawnedObjectCount = 0;
			doneSpawning = false;

			StartCoroutine("ScheduleWaveArrival");
		}
	}

	IEnumerator coPrepareWaveArrival()
	{
		remainingTimeBeforeActivation = waveData.WaveInterval;
		
		// While paused, the loop keeps yielding but subtracts nothing; with WaveInterval 5 and no
		// pause, it ends after about five seconds of frames.
		while(remainingTimeBeforeActivation > 0 || paused)
		{
			remainingTimeBeforeActivation -= Time.deltaTime * (!paused?1:0);
			yield return 0;
		}

		remainingTimeBeforeActivation = 0;

		wavePrepared = true;

		if(OnWavePrepared != null)
			OnWavePrepared(waveData);
		
		ActivateWave();
	}

	IEnumerator ScheduleWaveArrival()
	{
		// Wait for delay time
		remainingTimeBeforeArrival = waveData.ArrivalTime;
		while(remainingTimeBeforeArrival > 0 || paused)
		{
			remainingTimeBeforeArrival -= Time.deltaTime * (!paused?1:0);
			yield return 0;
		}

		StartWave();
	}

	/// <summary>
	/// This can be called directly to skip both countdowns; stopping them first keeps
	/// ScheduleWaveArrival from calling StartWave a second time.
	/// </summary>
	public void StartWave()
	{
		waveState = WaveState.Active;

		// Just make sure everything else has been stopped
		StopCoroutine("coPrepareWaveArrival");
		StopCoroutine("ScheduleWaveArrival");


		if(waveStarted)
			return;

		remainingTimeBeforeArrival = 0;
		waveStarted = true;
		
		if(OnWaveStarted != null)
			OnWaveStarted(waveData);
		
		// The first object appears at once, and the coroutine waits SpawnInterval before each
		// later one.
		if(NeedToScheduleSpawn())
		{
			SpawnWaveObject();
		}

		StartCoroutine("ScheduleWaveObjectSpawn");
	}

	void WaveObjectAllSpawned()
	{
		StopCoroutine("ScheduleWaveObjectSpawn");
		
		doneSpawning = true;
		
		if(OnWaveEnded != null)
			OnWaveEnded(waveData);
	}

	IEnumerator ScheduleWaveObjectSpawn()
	{
		// Wait for delay time
		float interval = waveData.SpawnInterval;
		while(interval > 0 || paused || doneSpawning)
		{
			interval -= Time.deltaTime * (!paused?1:0);
			yield return 0;
		}
		
		if(NeedToScheduleSpawn())
			SpawnWaveObject();
		
		// Each pass restarts itself for the next object. With SpawnAmount 3 and SpawnInterval 2,
		// objects spawn at 0, 2 and 4 seconds, and OnWaveEnded fires right after the third; with
		// SpawnAmount 1, it fires after one interval.
		if(NeedToScheduleSpawn())
			StartCoroutine("ScheduleWaveObjectSpawn");
		else
			WaveObjectAllSpawned();
	}
	
	void SpawnWaveObject()
	{
		if(OnSpawnWaveObject != null)
		{
			GameObject spawnedObject = OnSpawnWaveObject(waveData);
			// The count rises even when the handler returns null, but only non-null objects are
			// tracked, so a null result never holds back clearing.
			spawnedObjectCount++;

			if(spawnedObject != null)
			{
				spawnedObjects.Add(spawnedObject);
			}
		}
	}
	
	bool NeedToScheduleSpawn()
	{
		if(spawnedObjectCount < waveData.SpawnAmount)
			return true;
		return false;
	}
	
	void OnObjectDied(GameObject objectThatDied)
	{
		if(waveCleared) return;

		CheckIfWaveIsCleared(objectThatDied);
	}
	
	void OnMonsterHasReachedEndWaypoint(GameObject monster)
	{
		if(waveCleared) return;

		CheckIfWaveIsCleared(monster);
	}

	/// <summary>
	/// A monster that reaches the end fires both the end-waypoint and death events; the second call
	/// finds it already removed, and waveCleared keeps OnWaveCleared from firing twice.
	/// </summary>
	void CheckIfWaveIsCleared(GameObject go)
	{
		ProcessWaveObject(go);
		
		if(IsWaveCleared())
		{
			waveCleared = true;
			
			if(OnWaveCleared != null)
				OnWaveCleared(waveData);
		}
	}
	
	void ProcessWaveObject(GameObject go)
	{
		// Objects that are not monsters, or were not spawned by this wave, are ignored, though the
		// cleared check still runs.
		if(MonsterTags.IsAMonster(go) && spawnedObjects.Contains(go))
		{
			spawnedObjects.Remove(go);
		}
	}

	bool IsWaveCleared()
	{
		if(spawnedObjects.Count == 0 && doneSpawning)
			return true;
		return false;
	}
}
