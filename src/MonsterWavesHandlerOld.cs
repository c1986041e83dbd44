using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Spawns monsters in waves. A Wave consists of 1 or more monsters.
public class MonsterWavesHandlerOld : MonoBehaviour
{
    public MonsterSpawner monsterSpawner;
    public CavemanConfigXML gameConfig;
    public AudioClip waveAlertAudioClip;
	public WaveIndicatorHandlerOld waveIndicatorHandler;

    private List<GameObject> loadedWaves;
    private GameObject wavesParent;

    private int waveCounter;
    private int waveClearedCounter;
    private bool paused;
    private bool waveHandlingEnabled;

    public bool immediateSpawning;

    public bool Paused
    {
        get
        {
            return paused;
        }
        set
        {
            paused = value;

            // Setting Paused requires waveIndicatorHandler to be found in Awake, or this line
            // throws.
            waveIndicatorHandler.Paused = paused;

            foreach (GameObject wave in loadedWaves)
            {
                WaveScript waveScript = wave.GetComponent<WaveScript>();
                waveScript.paused = paused;
            }
        }
    }

    public int CurrentWave
    {
        get
        {
            return waveCounter;
        }
    }

	void Awake()
	{
        loadedWaves = new List<GameObject>();

        wavesParent = new GameObject("Waves");
        wavesParent.transform.position = new Vector3(0, 0, 0);
        
		waveIndicatorHandler = FindObjectOfType(typeof(WaveIndicatorHandlerOld)) as WaveIndicatorHandlerOld;
	}

    void OnEnable()
    {
        waveHandlingEnabled = true;
    }

    void OnDisable()
    {
        waveHandlingEnabled = false;
    }

    // Loads all waves for a level
    public void LoadWaves(int stageId)
    {
        foreach (GameObject wave in loadedWaves)
        {
            Destroy(wave);
        }

        loadedWaves.Clear();
        waveCounter = 0;
        waveClearedCounter = 0;

        // Stops a pending timer from the previous stage so it cannot activate a wave of the newly
        // loaded list.
        StopCoroutine("NextWaveScheduler");

        Wave[] waves = gameConfig.GetStageWithId(stageId).Waves;

        List<Wave> waveList = new List<Wave>(waves);

        // Disabled waves are dropped before sorting, so waveCounter indexes only enabled waves in
        // ascending WaveId order.
        waveList.RemoveAll(delegate(Wave wave) { return !wave.Enable; });
        waveList.Sort(delegate (Wave x, Wave y) { return x.WaveId.CompareTo(y.WaveId); });

        waves = waveList.ToArray();

        for (int i = 0; i < waves.Length; i++)
        {
            Wave wave = waves[i];

            // The name is built by string concatenation, so index 0 gives "Wave01" and index 9
            // gives "Wave91", not "Wave1" and "Wave10".
            GameObject waveGo = new GameObject("Wave" + i + 1);
            waveGo.transform.parent = wavesParent.transform;
            waveGo.transform.localPosition = new Vector3(0, 0, 0);
            WaveScript waveScript = waveGo.AddComponent<WaveScript>();
            waveScript.OnWaveStarted = new WaveScript.WaveDelegate(OnWaveStarted);
            waveScript.OnWaveCleared = new WaveScript.WaveDelegate(OnWaveCleared);
            waveScript.OnSpawnWaveObject = new WaveScript.WaveSpawnObjectDelegate(OnSpawnWaveObject);
            waveScript.OnWaveEnded = new WaveScript.WaveDelegate(OnWaveEnded);
            waveScript.waveData = wave;
            waveScript.paused = paused;

            loadedWaves.Add(waveGo);
        }

        Messenger<List<GameObject>>.Broadcast("EventWavesLoaded", loadedWaves, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Force start. If waveInterval timer is active, or numbers of monsters spawned is 0 makes the next wave start
    /// </summary>
    public bool canStartWave = true;
    public void StartNextWave()
    {
        if (!canStartWave)
        {
            return;
        }

        // waveCounter equals the list count once every wave has started, including when the stage
        // has no enabled waves.
        if (waveCounter == loadedWaves.Count)
        {
            return;
        }

        // cannot force start if
        if (waveCounter > 0 && gameConfig.IntValueFromGameConfigKey("wavesCanBeStartedEarly") == 0)
        {
            return;
        }

        WaveScript wave = loadedWaves[waveCounter].GetComponent<WaveScript>();

        if (waveCounter > 0)
        {
            // Listeners receive the time that was still left on the countdown the player skipped.
            Messenger<float>.Broadcast("EventWaveStartedEarly", wave.RemainingTimeBeforeArrival, MessengerMode.DONT_REQUIRE_LISTENER);
        }

        StopCoroutine("NextWaveScheduler");

        if (immediateSpawning) 
        {
            // This overwrites the shared wave data, so the shortened interval stays for any later
            // use of the same Wave object.
            wave.waveData.SpawnInterval = 0.1f;
        }

        wave.StartWave();
    }

    public void ScheduleNextWave(bool withTimer)
    {
        if (!waveHandlingEnabled)
        {
            return;
        }

        if (withTimer)
        {
            StopCoroutine("NextWaveScheduler");
            StartCoroutine("NextWaveScheduler");
        }
        else
        {
            // Show only the wave indicator in the user interface for the next wave
            Wave waveData = GetNextWave();

            if (waveData != null)
            {
                waveIndicatorHandler.ShowWaveIndicator(false, waveData);
            }
        }
    }

    // Returns the next scheduled wave. Can be null if there is no future waves.
    public Wave GetNextWave()
    {
        if (waveCounter == loadedWaves.Count)
        {
            return null;
        }

        WaveScript wave = loadedWaves[waveCounter].GetComponent<WaveScript>();
        return wave.waveData;
    }

    // Activates the next wave
    private void ActivateNextWave()
    {
        if (waveCounter == loadedWaves.Count)
        {
            return;
        }

        WaveScript wave = loadedWaves[waveCounter].GetComponent<WaveScript>();
        wave.ActivateWave();

        // Update the wave indicator in the user interface
        waveIndicatorHandler.ShowWaveIndicator(true, wave.waveData);
    }

    // Schedules next wave coroutine.
    private IEnumerator NextWaveScheduler()
    {
        if (waveCounter < loadedWaves.Count)
        {
            Wave wave = GetNextWave();
            float wait = wave.WaveInterval;

            WaveScript nextWave = loadedWaves[waveCounter].GetComponent<WaveScript>();

            // The countdown does not advance while the next wave is paused, so pausing holds the
            // remaining time rather than resetting it.
            while (wait > 0 || nextWave.paused)
            {
                wait -= Time.deltaTime * (nextWave.paused ? 0 : 1);
                yield return 0;
            }

            ActivateNextWave();
        }
    }

    private void OnWaveStarted(Wave waveData)
    {
        // waveCounter advances only when a wave reports it has started, so it counts started
        // waves, not scheduled ones.
        waveCounter++;

        if (Singleton<SoundStatus>.Instance.SfxOn)
        {
            AudioSource.PlayClipAtPoint(waveAlertAudioClip, transform.position, 2.0f);
        }

        // Broadcast the event for other objects
        Messenger<Wave>.Broadcast("EventWaveStarted", waveData, MessengerMode.DONT_REQUIRE_LISTENER);

        // Schedule the next wave
        if (waveCounter < loadedWaves.Count)
        {
            // The coroutine is started by name so that StopCoroutine("NextWaveScheduler")
            // elsewhere can cancel it.
            StartCoroutine("NextWaveScheduler");
        }
    }

    // Event from WaveScript when given wave is cleared. This means all monsters spawned for the given wave have been destroyed.
    private void OnWaveCleared(Wave waveData)
    {
        waveClearedCounter++;

        // Broadcast event in next frame. This way it won't conflict with our own event handling.
        StartCoroutine(DelayedWaveClearedBroadcast(waveData));
        
        // After checking wave cleared conditions we'll also check the leveled cleared conditions here.
        if (waveClearedCounter >= loadedWaves.Count)
        {
            // Broadcast event in next frame. This way it won't conflict with our own event handling.
            StartCoroutine(DelayedAllWavesClearedBroadcast());
        }
    }

    IEnumerator DelayedWaveClearedBroadcast(Wave waveData)
    {
        yield return new WaitForSeconds(0.01f);
        Messenger<Wave>.Broadcast("EventWaveCleared", waveData, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    IEnumerator DelayedAllWavesClearedBroadcast()
    {
        yield return new WaitForSeconds(0.01f);
        Messenger.Broadcast("EventAllWavesCleared", MessengerMode.DONT_REQUIRE_LISTENER);
    }
    
    private void OnWaveEnded(Wave waveData)
    {
        Messenger<Wave>.Broadcast("EventWaveEnded", waveData, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    // Event called by WaveScript when a wave is being activated. Here MonsterWavesHandler spawns current monsters for the wave.
    // Initially sends monster only to first waypoint
    private GameObject OnSpawnWaveObject(Wave waveData)
    {
        GameObject monster = monsterSpawner.SpawnEnemy(waveData);
        return monster;
    }
}
