/*
 * Holds a path's waypoints, reloaded from this object's children when waves load. For each wave it
 * builds parallel lane copies of those waypoints, spread diagonally across PathSize. The lanes are
 * stored by wave ID when the wave starts and handed out by random pick, skipping excluded lanes.
 * They are destroyed when the wave is cleared. The first build also spawns a collider at the
 * second waypoint, using network instantiation on the server.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaypointTrafficSystem : MonoBehaviour {
    public GameObject wayPointColliderPrefab;
    public GameObject[] Waypoints;
    public Rect PathSize;

    public WaypointLinkInfo[] linkInfo;
    /// <summary>
    /// Maps a wave ID to its lanes. Each lane is a list of generated waypoint objects in path
    /// order.
    /// </summary>
    private Dictionary<int, List<List<GameObject>>> waveLaneWaypoints;

    bool spawnedWaypointCollider = false;

    /// <summary>
    /// Lane indices skipped by random picks. The list is shared by every wave.
    /// </summary>
    private List<int> excludedLanes = new List<int> (); 

    void Awake() {
        waveLaneWaypoints = new Dictionary<int, List<List<GameObject>>>(); 
    }

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {

    }

    void OnEnable() {
        Messenger<Wave>.AddListener("EventWaveStarted", OnWaveStarted);
        Messenger<List<List<GameObject>>>.AddListener("EventWavesLoaded", OnWavesLoaded); 
        Messenger<Wave>.AddListener("EventWaveCleared", OnWaveCleared); 
    }

    void OnDisable() {
        Messenger<Wave>.RemoveListener("EventWaveStarted", OnWaveStarted); 
        Messenger<List<List<GameObject>>>.RemoveListener("EventWavesLoaded", OnWavesLoaded);
        Messenger<Wave>.RemoveListener("EventWaveCleared", OnWaveCleared); 
    }

    public void ExcludeLane(int index) {
        if (!excludedLanes.Contains(index)) { 
            excludedLanes.Add(index);
        }
    }

    public void IncludeLane(int index) {
        if (excludedLanes.Contains(index)) {
            excludedLanes.Remove(index); 
        }
    }

    /// <summary>
    /// True if any index in [0, laneCount) is not excluded. When all lanes are excluded, the retry
    /// loops stop and return an excluded index rather than spinning forever.
    /// </summary>
    private bool HasIncludedLane(int laneCount) {
        for (int i = 0; i < laneCount; i++) {
            if (!excludedLanes.Contains(i)) {
                return true;
            }
        }
        return false;
    }

    public GameObject[] RandomLaneWaypoints(int waveId) {
        if (!waveLaneWaypoints.ContainsKey (waveId)) {
            return null; 
        }

        List<List<GameObject>> list = waveLaneWaypoints [waveId]; 
        // Random.Range with ints excludes the maximum, so the pick falls in 0..Count-1.
        int randomIndex = Random.Range(0, list.Count); 
        while (excludedLanes.Contains (randomIndex) && HasIncludedLane(list.Count)) {
            randomIndex = Random.Range(0, list.Count); 
        }

        return list [randomIndex].ToArray();
    }

    /// <summary>
    /// Makes the same pick as RandomLaneWaypoints but returns the index, for later use with
    /// GetLaneWaypoints. Returns 0 for an unknown wave.
    /// </summary>
    public int GetRandomIndex(int waveId) {
        if (!waveLaneWaypoints.ContainsKey (waveId)) {
            return 0; 
        }
        
        List<List<GameObject>> list = waveLaneWaypoints [waveId]; 
        int randomIndex = Random.Range(0, list.Count); 
        while (excludedLanes.Contains (randomIndex) && HasIncludedLane(list.Count)) {
            randomIndex = Random.Range(0, list.Count); 
        }

        return randomIndex;
    }

    public GameObject[] GetLaneWaypoints(int waveId, int waypointIndex) {
        if (!waveLaneWaypoints.ContainsKey (waveId)) {
            return null; 
        }

        List<List<GameObject>> list = waveLaneWaypoints [waveId]; 
        // No bounds check: waypointIndex must be a lane index below the wave's lane count.
        return list [waypointIndex].ToArray();
    }

    public GameObject GetStartOfWaypoints() {
        return Waypoints [0];
    }

    public GameObject GetWaypoint(int waypointNumber) {
        if (waypointNumber >= Waypoints.Length) {
            return null;
        }

        // Numbers are 1-based, so number 3 returns Waypoints[2]. Numbers at or above
        // Waypoints.Length return null.
        return Waypoints [waypointNumber - 1]; //account for enemy spawn waypoints
    }

    void OnWaveStarted(Wave wave) {
        GenerateLaneWayPoints (wave.WaveId, wave.NumberOfLanes);
    }

    /// <summary>
    /// The wave list is ignored; only the child waypoints are reloaded.
    /// </summary>
    void OnWavesLoaded (List<List<GameObject>> waveList) {
        AddDefaultWayPoints (); 
    }

    void OnWaveCleared (Wave wave) {
        if (!waveLaneWaypoints.ContainsKey (wave.WaveId)) {
            return;
        }

        List<List<GameObject>> list = waveLaneWaypoints [wave.WaveId]; 
        foreach (List<GameObject> subList in list) {
            foreach (GameObject go in subList) {
                Destroy (go);
            }
        }
        // Destroying each object leaves the lists holding destroyed references, so they are
        // cleared before the entry is removed.
        list.Clear(); 

        waveLaneWaypoints.Remove(wave.WaveId);
    }

    void AddDefaultWayPoints() {
        List<GameObject> list = new List<GameObject>(); 
        foreach (Transform child in transform) {
            list.Add(child.gameObject);
        }
        
        Waypoints = list.ToArray();
    } 

    void GenerateLaneWayPoints(int waveId, int numberOfLanes) {
        // Lanes are built once per wave ID, so repeated start events reuse the first build.
        if (waveLaneWaypoints.ContainsKey (waveId)) {
            return; 
        }

        // Lane spacing is the size divided by lanes plus a half. A width of 10 with 3 lanes gives
        // 10/3.5 ≈ 2.857.
        float xDiff = PathSize.width / (numberOfLanes + 0.5f);
        float yDiff = PathSize.height / (numberOfLanes + 0.5f);

        List<List<GameObject>> lanesWayPointList = new List<List<GameObject>>();
        for (int i = 0; i < numberOfLanes; i++) {
            lanesWayPointList.Add(new List<GameObject>());
        }

        for (int i = 0, length = Waypoints.Length; i < length; i++) {
            GameObject waypoint = Waypoints[i];

            // Shifts left and up by half the span so the lanes are centered on the waypoint. With
            // 3 lanes the offset is one step, giving x-2.857, x and x+2.857, with y falling as x
            // rises.
            float newX = waypoint.transform.position.x - (xDiff * ((numberOfLanes - 1) / 2.0f));
            float newY = waypoint.transform.position.y + (yDiff * ((numberOfLanes - 1) / 2.0f));

            // Runs only once per component, at the second waypoint.
            if (i == 1 && !spawnedWaypointCollider) {
                spawnedWaypointCollider = true; 
                GameObject waypointCollider;

                Vector3 position = new Vector3(waypoint.transform.position.x, waypoint.transform.position.y, 0);
                if (Network.isServer) {
                    waypointCollider = Network.Instantiate(wayPointColliderPrefab, position, Quaternion.identity, 0) as GameObject;
                } else {
                    waypointCollider = (GameObject)Instantiate(wayPointColliderPrefab, position, Quaternion.identity); 
                }

                // The collider spans two lane steps in x and y, with a depth of 100.
                waypointCollider.GetComponent<WaypointCollider>().UpdateColliderSize(new Vector3(xDiff * 2, yDiff * 2, 100));
            }

            for (int j  = 0; j < numberOfLanes; j++) {
                // Lane names are 1-based, such as "<waypoint name>Lane-1".
                GameObject go = new GameObject(waypoint.name + "Lane-" + (j + 1));
                go.AddComponent<ZOrdering>();
                go.transform.position = new Vector3(newX + xDiff * j, newY - yDiff * j, 0);
                go.transform.parent = gameObject.transform;

                lanesWayPointList[j].Add(go);
            }
        }

        waveLaneWaypoints.Add(waveId, lanesWayPointList);
    }
}
