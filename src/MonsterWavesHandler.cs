/*
 * Loads a stage's enabled waves from the game config into wave objects grouped by WaveId, then
 * runs them in ascending WaveId order and relays what happens to them as Messenger events.
 * LoadWaves builds the groups and resets all counters. ScheduleNextWave or StartNextWave then
 * begin the next unstarted group, and each WaveScript reports back through the prepared, started,
 * ended and cleared callbacks it is given. Those callbacks count sub-waves per WaveId, so a wave
 * counts as started, ended or cleared only when every sub-wave in its group has reported. The last
 * sub-wave start of one wave prepares the next, and wave indicators are fed from the next
 * unstarted group, split by path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MonsterWavesHandler : MonoBehaviour {
    /// <summary>
    /// Parent for every instantiated wave object; it is created in Awake so LoadWaves can nest the
    /// waves under it.
    /// </summary>
    private GameObject wavesParent;
    /// <summary>
    /// Wave objects grouped by WaveId. The SortedDictionary keeps the keys ascending, which
    /// GetNextWaves relies on to index waves by waveCounter, and each list is sorted by SubWaveId
    /// so its first entry is sub-wave 1.
    /// </summary>
    private SortedDictionary<int, List<GameObject>> loadedWaves = new SortedDictionary<int, List<GameObject>>();
    /// <summary>
    /// Per WaveId, how many sub-waves have reported started; clearedWaves and endedWaves count
    /// cleared and ended reports the same way.
    /// </summary>
    private Dictionary<int, int> startedWaveIds = new Dictionary<int, int>();
    private Dictionary<int, int> clearedWaves = new Dictionary<int, int>();
    private Dictionary<int, int> endedWaves = new Dictionary<int, int>();
    /// <summary>
    /// Number of distinct WaveIds that have started, which is also the index of the next wave in
    /// the sorted key list.
    /// </summary>
    private int waveCounter;
    /// <summary>
    /// Number of WaveIds whose sub-waves have all been cleared.
    /// </summary>
    private int waveClearedCounter;
    /// <summary>
    /// Mirrors the component's enabled state; only ScheduleNextWave checks it.
    /// </summary>
    private bool waveHandlingEnabled;

    private bool paused;
    public bool Paused {
        // Pushes the pause flag to the indicator handler and to every loaded wave; waves created
        // later pick it up in LoadWaves.
        set {
            paused = value;
            waveIndicatorHandler.Paused = paused;
            foreach (List<GameObject> waveset in loadedWaves.Values) {
                foreach (GameObject wave in waveset) {
                    WaveScript wvSc = wave.GetComponent<WaveScript>();
                    wvSc.paused = paused;
                }
            }
        }
        get {
            return paused;
        }
    }

    private WaveIndicatorHandler waveIndicatorHandler;

        
    // Public References
    public GameObject waveGoPrefab;
    public MonsterSpawner monsterSpawner;
    public CavemanConfigXML currentGameConfig;
    public AudioClip waveAlertAudioClip;
    public MapObjectCustomizationHandler mapObjectCustomization;
    public bool immediateSpawning;

    public int CurrentWave {
        get {
            return waveCounter;
        }
    }

    private void Awake() {
        wavesParent = new GameObject("Waves");
        // Looked up once in the scene; ScheduleNextWave and OnWavePrepared use it without a null
        // check.
        waveIndicatorHandler = FindObjectOfType(typeof(WaveIndicatorHandler)) as WaveIndicatorHandler;
    }

    void Start() {

    }

    void OnEnable() {
        waveHandlingEnabled = true;
    }

    void OnDisable() {
        waveHandlingEnabled = false;
    }

    /// <summary>
    /// True while some started wave still has uncleared sub-waves, e.g. 3 waves started and 2
    /// cleared gives true.
    /// </summary>
    public bool IsThereAnActiveWave() {
        return waveClearedCounter < waveCounter;
    }

    public void LoadWaves(int stageId) {
        // Falls back to a scene object named MonsterSpawner when none was assigned; if none is
        // found, no prefabs are loaded and OnSpawnWaveObject has no spawner to call.
        if (monsterSpawner == null) {
            GameObject go = GameObject.Find("MonsterSpawner");
            if (go != null) {
                monsterSpawner = go.GetComponent<MonsterSpawner>();
            }
        }

        if (monsterSpawner != null) {
            monsterSpawner.mapObjectCustomization = mapObjectCustomization;
            monsterSpawner.LoadMonsterPrefabs(currentGameConfig, stageId);
        }

        // Destroy previously loaded waves
        foreach (List<GameObject> waveGroup in loadedWaves.Values) {
            foreach (GameObject o in waveGroup) {
                GameObject.Destroy(o);
            }
            waveGroup.Clear();
        }
        loadedWaves.Clear();
        // All counters are reset along with the wave set, so GetNextWaves starts again from the
        // lowest WaveId.
        waveClearedCounter = 0;
        waveCounter = 0;
        startedWaveIds.Clear();
        clearedWaves.Clear();
        endedWaves.Clear();

        // Load new waves
        Wave[] waves = currentGameConfig.GetStageWithId(stageId).Waves;
        List<Wave> activeWaves = new List<Wave>(waves);
        activeWaves.RemoveAll(wave => !wave.Enable); // Filter out disabled waves
        activeWaves.Sort((Wave x, Wave y) => {
            return x.WaveId.CompareTo(y.WaveId);    // Sort by wave Id
        });
        foreach (Wave waveData in activeWaves.ToArray()) {
            // Each enabled Wave entry becomes its own object; entries that share a WaveId are that
            // wave's sub-waves.
            GameObject wvObj = (GameObject)Instantiate(waveGoPrefab);  // Create wave GO
            wvObj.name = "Wave " + waveData.WaveId + "-" + waveData.SubWaveId;
            wvObj.transform.parent = wavesParent.transform;
            wvObj.transform.localPosition = Vector3.zero;
            WaveScript wvScript = wvObj.GetComponent<WaveScript>();
            // These callbacks route every report from this wave back into this handler's counters.
            wvScript.OnWavePrepared = OnWavePrepared;   // Setup delegates
            wvScript.OnWaveStarted = OnWaveStarted;
            wvScript.OnWaveCleared = OnWaveCleared;
            wvScript.OnWaveEnded = OnWaveEnded;
            wvScript.OnSpawnWaveObject = OnSpawnWaveObject;
            wvScript.waveData = waveData;               // Assign wave data to wave Go
            // Copies the current pause state, so waves loaded while paused start paused.
            wvScript.paused = paused;
            // Add to existing wave list
            if (!loadedWaves.ContainsKey(waveData.WaveId)) {
                List<GameObject> newWaveSet = new List<GameObject>();
                newWaveSet.Add(wvObj);
                loadedWaves.Add(waveData.WaveId, newWaveSet);
            } else if (!loadedWaves[waveData.WaveId].Contains(wvObj)) {
                loadedWaves[waveData.WaveId].Add(wvObj);
            }
        }
        // Sort in ascending order to follow subWaveId (1,2,3,..)
        foreach (List<GameObject> waveGroup in loadedWaves.Values) {
            waveGroup.Sort((GameObject x, GameObject y) => {
                return x.GetComponent<WaveScript>().waveData.SubWaveId.CompareTo(y.GetComponent<WaveScript>().waveData.SubWaveId);
            });
        }

        // Notify wave data loaded!
        List<List<GameObject>> waveSets = loadedWaves.Values.ToList();
        // Listeners get the groups in ascending WaveId order, since SortedDictionary values follow
        // key order.
        Messenger<List<List<GameObject>>>.Broadcast("EventWavesLoaded", waveSets,
            MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Shows or prepares the next unstarted wave; it does nothing while disabled or once every wave
    /// has started.
    /// </summary>
    public void ScheduleNextWave(bool withTimer) {
        if (!waveHandlingEnabled) {
            return;
        }

        List<GameObject> nextWaveSet = GetNextWaves();
        if (nextWaveSet == null) {
            return;
        }

        // Anyway, indicator is displayed no matter what
        if (withTimer) {
            ScheduleNextWaves();
        } else {
            Dictionary<int, List<Wave>> compiledWaveSet = CompileWaveData();
            foreach (List<Wave> waveList in compiledWaveSet.Values) {
                // Show wave indicator with 3 lined waveset
                waveIndicatorHandler.ShowWaveIndicator(waveList, false);
            }
        }
    }

    /// <summary>
    /// Starts the next unstarted wave at once: sub-wave 1 starts and the other sub-waves are
    /// prepared.
    /// </summary>
    public void StartNextWave() {
        if (waveCounter == loadedWaves.Count) {
            return;
        }

        // Prevent forcing start at wave 1 if early start is not allowed
        if (waveCounter > 0 && currentGameConfig.IntValueFromGameConfigKey("wavesCanBeStartedEarly") == 0) {
            return;
        }

        List<GameObject> scheduledWaves = GetNextWaves();
        // First() is sub-wave 1 because LoadWaves sorted each group by SubWaveId.
        GameObject first = scheduledWaves.First();
        WaveScript firstWpScript = first.GetComponent<WaveScript>();

        // Send event for early wave start
        if (waveCounter > 0) {
            // Reports how much time sub-wave 1 still had before arriving, i.e. how much earlier it
            // was started.
            Messenger<float>.Broadcast("EventWaveStartedEarly", firstWpScript.RemainingTimeBeforeArrival,
                                       MessengerMode.DONT_REQUIRE_LISTENER);
        }

        // Force the first wave's spawn interval to 0.1 seconds
        if (immediateSpawning) {
            // This writes into the Wave object taken from the stage's Waves array, not into a
            // copy.
            firstWpScript.waveData.SpawnInterval = 0.1f;
        }

        foreach (GameObject waveObj in scheduledWaves) {
            if (first == waveObj) {
                firstWpScript.StartWave();
            } else {
                waveObj.GetComponent<WaveScript>().PrepareWave();
            }
        }
    }

    /// <summary>
    /// Prepares every sub-wave of the given wave except the first, which has already started.
    /// </summary>
    private void StartTheOtherSubWaves(int waveId) {
        List<GameObject> allRelatedWaves = GetSubWavesForWave(waveId);
        if (allRelatedWaves != null && allRelatedWaves.Count > 0) {
            GameObject first = allRelatedWaves.First();

            foreach (GameObject waveObj in allRelatedWaves) {
                if (first != waveObj) {
                    waveObj.GetComponent<WaveScript>().PrepareWave();
                }
            }
        }
    }

    /// <summary>
    /// Prepares only sub-wave 1 of the next unstarted wave. Callers must first make sure such a
    /// wave exists, since a null list from GetNextWaves would throw here.
    /// </summary>
    private void ScheduleNextWaves() {
        List<GameObject> scheduledWaves = GetNextWaves();
        
        GameObject firstWave = scheduledWaves.First();
        if (firstWave != null) {
            WaveScript wvScript = firstWave.GetComponent<WaveScript>();
            wvScript.PrepareWave();
        }
    }

    IEnumerator coDelayWaveClearBroadcast(Wave waveData) {
        // The short wait moves the broadcast out of the WaveScript callback and into a later
        // frame.
        yield return new WaitForSeconds(0.01f);
        Messenger<Wave>.Broadcast("EventWaveCleared", waveData, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    IEnumerator coDelayAllWavesClearedBroadcast() {
        yield return new WaitForSeconds(0.01f);
        Messenger.Broadcast("EventAllWavesCleared", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    void OnWavePrepared(Wave waveData) {
        // Wave indicator is always invoked (whether wave couldStartEarly or not)
        if (waveData.SubWaveId == 1) {
            // All wave indicator triggers at one time, everytime waves are prepared
            Dictionary<int, List<Wave>> compiledWaveSet = CompileWaveData();
            foreach (List<Wave> waveList in compiledWaveSet.Values) {
                // Show wave indicator with 3 lined waveset
                waveIndicatorHandler.ShowWaveIndicator(waveList, true);
            }
            Messenger<Wave>.Broadcast("EventWavePrepared", waveData, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    void OnWaveStarted(Wave waveData) {
        // Sub-wave 1 announces the wave and then prepares its siblings; every sub-wave, sub-wave 1
        // included, is counted below.
        if (waveData.SubWaveId == 1) {
            Messenger<Wave>.Broadcast("EventWaveStarted", waveData, MessengerMode.DONT_REQUIRE_LISTENER);
            gameObject.BroadcastGlobal("EventWaveStarted", waveData);

            // Once sub-wave #1 has invoked wave start, trigger the other subwaves indicator
            StartTheOtherSubWaves(waveData.WaveId);
        }

        // Play sound start wave sound
        if (!startedWaveIds.ContainsKey(waveData.WaveId)) {
            startedWaveIds.Add(waveData.WaveId, 1);
            if (Singleton<SoundStatus>.Instance.SfxOn) {
                AudioSource.PlayClipAtPoint(waveAlertAudioClip, transform.position, 2.0f);
            }
        } else {
            startedWaveIds[waveData.WaveId]++;
        }
        // Counting distinct keys means a wave advances waveCounter once, however many sub-waves it
        // has.
        waveCounter = startedWaveIds.Count;
        
        // If all sub-routines are already sent, and the number of wave counter is still less than the whole count
        //  , schedule the next wave again
        if (startedWaveIds[waveData.WaveId] == loadedWaves[waveData.WaveId].Count &&
            waveCounter < loadedWaves.Count) {
                ScheduleNextWaves();
        }
    }

    void OnWaveEnded(Wave waveData) {
        Messenger<Wave>.Broadcast("EventWaveEnded", waveData, MessengerMode.DONT_REQUIRE_LISTENER);

        // Ended sub-waves are counted per WaveId, and EventAllWavesEnded fires when the count
        // reaches that wave's group size.
        if (!endedWaves.ContainsKey(waveData.WaveId)) {
            endedWaves.Add(waveData.WaveId, 1);
        } else {
            endedWaves[waveData.WaveId]++;
        }
        int waveCount = loadedWaves[waveData.WaveId].Count;

        if (endedWaves[waveData.WaveId] == waveCount) {
            Messenger<Wave>.Broadcast("EventAllWavesEnded", waveData, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    void OnWaveCleared(Wave waveData) {
        if (!clearedWaves.ContainsKey(waveData.WaveId)) {
            clearedWaves.Add(waveData.WaveId, 1);
        } else {
            clearedWaves[waveData.WaveId]++;
        }
        int waveCount = loadedWaves[waveData.WaveId].Count;

        // Broadcast wave cleared event if all sub-waves in a wave has been cleared
        if (clearedWaves[waveData.WaveId] == waveCount) {
            waveClearedCounter++;
            StartCoroutine(coDelayWaveClearBroadcast(waveData));
        }

        // This check runs on every clear report, after the per-wave count has been updated.
        if (waveClearedCounter >= loadedWaves.Count) {
            StartCoroutine(coDelayAllWavesClearedBroadcast());
        }
    }
    
    GameObject OnSpawnWaveObject(Wave waveData) {
        // Spawning is handed to the spawner that LoadWaves set up.
        GameObject spawnedGo = monsterSpawner.SpawnEnemy(waveData);
        return spawnedGo;
    }

#region Wave Indicator
    /** Organize scheduled waves into its path (1,2 or 3) **/
    Dictionary<int, List<WaveScript>> OrganizeScheduledWaves() {
        // Groups the next unstarted wave's sub-wave scripts by PathNumber, keeping their SubWaveId
        // order within each path.
        Dictionary<int, List<WaveScript>> pathToWaveScript = new Dictionary<int, List<WaveScript>>();
        // Expects a next wave to exist; a null result would throw in the loop below.
        List<GameObject> scheduledWaves = GetNextWaves();

        foreach (GameObject scheduledWave in scheduledWaves) {
            WaveScript wvScript = scheduledWave.GetComponent<WaveScript>();

            if (!pathToWaveScript.ContainsKey(wvScript.waveData.PathNumber)) {
                // Initialize the key if it's not existing yet (add new key w/ value)
                List<WaveScript> wvList = new List<WaveScript>();
                wvList.Add(wvScript);
                pathToWaveScript.Add(wvScript.waveData.PathNumber, wvList);
            } else {
                // If path is already existing, just add the waveScript in the value itself
                List<WaveScript> wvList = pathToWaveScript[wvScript.waveData.PathNumber];
                wvList.Add(wvScript);
                pathToWaveScript[wvScript.waveData.PathNumber] = wvList;
            }
        }

        return pathToWaveScript;
    }

    /** Generate waveData to be used for wave indicators **/
    Dictionary<int, List<Wave>> CompileWaveData() {
        Dictionary<int, List<WaveScript>> pathToWaveScript = OrganizeScheduledWaves();
        Dictionary<int, List<Wave>> pathToWave = new Dictionary<int, List<Wave>>();
        
        foreach (int pathNumber in pathToWaveScript.Keys) {
            List<WaveScript> wvScripts = pathToWaveScript[pathNumber];
            foreach (WaveScript wvScript in wvScripts) {
                if (!pathToWave.ContainsKey(pathNumber)) {
                    List<Wave> wvList = new List<Wave>();
                    wvList.Add(wvScript.waveData);
                    pathToWave.Add(pathNumber, wvList);
                } else {
                    pathToWave[pathNumber].Add(wvScript.waveData);
                }
            }
        }

        // For every item in the Dictionary, sort and remove wave items with 
        //  index > 2 (wave indicator can only list 3 lines per path)
        foreach (List<Wave> waveList in pathToWave.Values) {
            // Sorting and then trimming keeps the three lowest SubWaveIds per path, e.g. 4, 1, 5,
            // 2, 3 ends as 1, 2, 3.
            waveList.Sort((Wave x, Wave y) => {
                return x.SubWaveId.CompareTo(y.SubWaveId);
            });

            if (waveList.Count > 3) {
                waveList.RemoveAll(item => waveList.IndexOf(item) > 2);
            }
        }
        
        return pathToWave;
    }
#endregion

    List<GameObject> GetSubWavesForWave(int id) {
        return loadedWaves[id];
    }
    
    List<GameObject> GetNextWaves() {
        // Returns null once every wave has started; callers either check for this or rule it out
        // beforehand.
        if (waveCounter == loadedWaves.Count) {
            return null;
        }

        List<int> allWaveIds = loadedWaves.Keys.ToList();
        // waveCounter doubles as an index into the ascending keys, e.g. keys 1, 3, 7 with
        // waveCounter 1 pick wave 3's group.
        int currWaveId = allWaveIds[waveCounter];
        return loadedWaves[currWaveId];
    }
}
