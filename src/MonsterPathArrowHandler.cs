/*
 * Shows an arrow that marks where a wave's monsters will enter, and hides it again once a monster
 * spawns. When a wave starts and no arrow is showing, it finds the wave's path under the "GoPaths"
 * tagged object and takes the path's second waypoint as the entrance. It converts the entrance
 * from world-camera space into UI-camera space and clamps it to the screen minus padding. It then
 * passes the spawn point, the bounds and a position callback to the arrow's
 * MonsterPathArrowController. Start must create the arrow before either event arrives, because
 * both handlers use it.
 */
using UnityEngine;

public class MonsterPathArrowHandler : MonoBehaviour {
    public GameObject arrowPrefab;

    /// <summary>
    /// True while the arrow is showing. A second wave start is ignored until a monster spawn resets
    /// this flag.
    /// </summary>
    bool available = false;
    GameObject go;
    GameObject spawnPoint;
    GameObject entrance;

    public Camera worldCamera;
    public Camera uiCamera;

    /// <summary>
    /// Inset in UI-camera world units, taken from each screen edge before clamping.
    /// </summary>
    float yPadding = 50f; 
    float xPadding = 50f;

    void OnEnable() {
        Messenger<Wave>.AddListener("EventWaveStarted", OnWaveStarted);
        Messenger<GameObject>.AddListener("EventMonsterSpawned", OnMonsterSpawn);
    }

    void OnDisable() {
        Messenger<Wave>.RemoveListener("EventWaveStarted", OnWaveStarted);
        Messenger<GameObject>.RemoveListener("EventMonsterSpawned", OnMonsterSpawn);
    }

    void Start () {
        go = (GameObject)Instantiate(arrowPrefab);
        hide();
    }

    void OnMonsterSpawn(GameObject monster) {
        hide();
    }

    void hide() {
        go.SetActive(false);
        available = false;
    }

    void show() {
        go.SetActive(true);
        go.SetActive(true);
    }
    
    void OnWaveStarted(Wave wave) {
        if (!available) {

            available = true;

            int pathIndex = wave.PathNumber;
            GameObject paths = GameObject.FindGameObjectWithTag ("GoPaths");

            // Path numbers are 1-based and are looked up by child name, so path number 2 finds the
            // child "Path2".
            GameObject path = (pathIndex > paths.transform.childCount || pathIndex < 1) ? null : paths.transform.Find("Path" + pathIndex).gameObject;

            // Waypoint 0 is the monster spawn point and waypoint 1 is the entrance the arrow
            // marks.
            spawnPoint = path.GetComponent<WaypointTrafficSystem> ().Waypoints [0];
            entrance = path.GetComponent<WaypointTrafficSystem> ().Waypoints [1];

            show();

            MonsterPathArrowController arrowScript = go.GetComponent<MonsterPathArrowController>();
            arrowScript.spawnPoint = spawnPoint;

            // Screen corners in UI-camera space, moved inward by the padding. For example, corners
            // (-400,-300) and (400,300) with a padding of 50 clamp x to [-350,350] and y to
            // [-250,250].
            Vector3 bottomLeft = uiCamera.ScreenToWorldPoint(Vector3.zero);
            Vector3 topRight = uiCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

            bottomLeft.x += xPadding;
            bottomLeft.y += yPadding;

            topRight.x -= xPadding; 
            topRight.y -= yPadding;

            Vector3 entrancePosition = ConvertToUIPosition(entrance.transform.position);
            entrancePosition.z = -5;

            Vector3 position = new Vector3(Mathf.Clamp(entrancePosition.x, bottomLeft.x, topRight.x), Mathf.Clamp(entrancePosition.y, bottomLeft.y, topRight.y));
            go.transform.position = position;

            arrowScript.minPosX = bottomLeft.x;
            arrowScript.maxPosX = topRight.x;
            arrowScript.minPosY = bottomLeft.y;
            arrowScript.maxPosY = topRight.y;

            // The controller calls this back to get the current UI position of any target it
            // follows.
            arrowScript.GetNewPosition = GetNewPosition; 
        }   
    }

    Vector3 GetNewPosition(GameObject target) {
        return ConvertToUIPosition(target.transform.position);
    }

    /// <summary>
    /// Maps a world point to screen pixels with the world camera, then back out through the UI
    /// camera. Returns Vector3.zero if either camera is unassigned.
    /// </summary>
    Vector3 ConvertToUIPosition(Vector3 monsterPos) {
        if (worldCamera == null || uiCamera == null) {
            return Vector3.zero;
        }

        Vector3 screenPos = worldCamera.WorldToScreenPoint(monsterPos);
        Vector3 uiPos = uiCamera.ScreenToWorldPoint(screenPos);

        return uiPos;
    }

	void Update () {
	
	}
}
