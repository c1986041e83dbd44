/*
 * Places and maintains one on-map indicator for the next wave. It also manages an optional popup
 * describing that wave and an edge-of-screen marker shown while the indicator is outside the
 * camera view. ShowWaveIndicator stores the wave, picks the wave's path and positions the
 * indicator near the path's first waypoints. AddWaveIndicator creates or reuses the instance and
 * wires its visibility and popup callbacks back into this class. The off-screen marker is the
 * indicator's world position mapped into UI camera space and clamped inside a padded screen
 * rectangle. Messenger events hide the indicator when a wave starts, and quit, restart or continue
 * messages set a flag that stops the invisible callback from adding markers.
 */
using UnityEngine;
using System;

public class WaveIndicatorHandlerOld : MonoBehaviour
{
    public GameObject WaveIndicatorPrefab;
    public GameObject OutOfScreenWaveIndicatorPrefab;
    public Camera gameSceneCamera;
    public Camera uiCamera;
    public GameObject waveInfoPopupPrefab;

    /// <summary>
    /// Inset, in UI camera world units, applied on each side of the screen rectangle that the
    /// off-screen marker is clamped into.
    /// </summary>
    public float waveIndicatorPaddingX = 50f;
    public float waveIndicatorPaddingY = 50f;

    GameObject pathsParent;
    GameObject waveIndicatorInstance;
    GameObject outofScreenWaveIndicatorInstance;
    /// <summary>
    /// Set by quit, restart and continue messages and reset only in Start. While true, the
    /// invisible callback adds no off-screen marker, though AddWaveIndicator and
    /// SetWaveIndicatorInstance still can.
    /// </summary>
    bool waveIndicatorDisabled;
    GameObject waveInfoPopupInstance;
    bool paused;
    Wave waveData;
    GameController gameController;

    /// <summary>
    /// Raised by the WaveData setter with the new wave each time it is assigned.
    /// </summary>
    public Action<Wave> OnWaveDataUpdated;

    public Action OnWaveIndicatorHidden;
    public Action OnWaveIndicatorReactivated;

    /// <summary>
    /// Assignments through this property fire OnWaveDataUpdated; code that writes the waveData
    /// field directly does not.
    /// </summary>
    Wave WaveData
    {
        get { return this.waveData; }

        set
        {
            this.waveData = value;

            if (this.OnWaveDataUpdated != null)
            {
                this.OnWaveDataUpdated(this.waveData);
            }
        }
    }

    public bool Paused
    {
        get { return this.paused; }

        set
        {
            this.paused = value;
    
            // Forwards the pause state only to an active indicator. An inactive one keeps its old
            // value until Paused is set again while it is active.
            if (this.waveIndicatorInstance != null && this.waveIndicatorInstance.activeInHierarchy)
            {
                WaveIndicatorController controller = this.waveIndicatorInstance.GetComponent<WaveIndicatorController>();
                controller.Paused = this.paused;
            }
        }
    }

    void Awake()
    {
        // Looked up once here, and again lazily in GetPath if still null.
        this.pathsParent = GameObject.FindGameObjectWithTag("GoPaths");
        this.gameController = FindObjectOfType(typeof(GameController)) as GameController;
    }

    void Start()
    {
        this.waveIndicatorDisabled = false;
    }

    void OnEnable()
    {
        // Re-adding the indicator's callbacks here restores what OnDisable removed. This only
        // happens once an indicator instance exists.
        Messenger<Wave>.AddListener("EventWaveStarted", this.OnWaveStarted);

        Messenger.AddListener("EventQuitLevel", this.DisableWaveIndicator);
        Messenger.AddListener("EventRestartLevel", this.DisableWaveIndicator);
        Messenger.AddListener("EventContinue", this.DisableWaveIndicator);

        // Set wave indicator listeners
        if (this.waveIndicatorInstance != null)
        {
            this.waveIndicatorInstance.GetComponent<WaveIndicatorController>().OnWaveIndicatorBecameVisible += this.OnWaveIndicatorBecameVisible;
            this.waveIndicatorInstance.GetComponent<WaveIndicatorController>().OnWaveIndicatorBecameInvisible += this.OnWaveIndicatorBecameInvisible;

            this.waveIndicatorInstance.GetComponent<SpawnWaveButton>().ShowWaveInfoPopup += this.ShowNextWaveInfoPopup;
            this.waveIndicatorInstance.GetComponent<SpawnWaveButton>().HideWaveInfoPopup += this.HideNextWaveInfoPopup;
        }
    }

    void OnDisable()
    {
        Messenger<Wave>.RemoveListener("EventWaveStarted", this.OnWaveStarted);

        Messenger.RemoveListener("EventQuitLevel", this.DisableWaveIndicator);
        Messenger.RemoveListener("EventRestartLevel", this.DisableWaveIndicator);
        Messenger.RemoveListener("EventContinue", this.DisableWaveIndicator);

        // Remove wave indicator listeners
        if (this.waveIndicatorInstance != null)
        {
            this.waveIndicatorInstance.GetComponent<WaveIndicatorController>().OnWaveIndicatorBecameVisible -= this.OnWaveIndicatorBecameVisible;
            this.waveIndicatorInstance.GetComponent<WaveIndicatorController>().OnWaveIndicatorBecameInvisible -= this.OnWaveIndicatorBecameInvisible;

            this.waveIndicatorInstance.GetComponent<SpawnWaveButton>().ShowWaveInfoPopup -= this.ShowNextWaveInfoPopup;
            this.waveIndicatorInstance.GetComponent<SpawnWaveButton>().HideWaveInfoPopup -= this.HideNextWaveInfoPopup;
        }
    }

    void OnDestroy()
    {
        this.gameController = null;
    }

    public void UpdateWaveData(Wave newWaveData)
    {
        this.WaveData = newWaveData;
    }

    public void ShowNextWaveInfoPopup(WaveIndicatorID waveIdentification, Action<WaveInfoPopupController> callback)
    {
        // The first two waypoints of the current wave's path decide where the popup goes.
        WaypointTrafficSystem path = GetPath(this.waveData.PathNumber).GetComponent<WaypointTrafficSystem>();
        GameObject waypoint1 = path.GetWaypoint(1);
        GameObject waypoint2 = path.GetWaypoint(2);

        float lineAngle = 180f;
        Vector2 dirVector = waypoint2.transform.position - waypoint1.transform.position;
        float distance = dirVector.magnitude;
        Vector2 normalizedDirVector = dirVector/distance;

        // Classifies the path direction with a 0.1 tolerance. Near straight up or down gives 150,
        // near left or right gives 180, and any diagonal keeps the default of 180. For example,
        // waypoints at (0,0) and (0,5) give the direction (0,1), so 150 is passed to PointInLine.
        if (Vector2DHelper.IsApproximatelyEqual(normalizedDirVector, new Vector2(0f, 1f), 0.1f))
        {
            lineAngle = 150f;
        }
        else if (Vector2DHelper.IsApproximatelyEqual(normalizedDirVector, new Vector2(1f, 0f), 0.1f))
        {
            lineAngle = 180f;
        }
        else if (Vector2DHelper.IsApproximatelyEqual(normalizedDirVector, new Vector2(-1f, 0f), 0.1f))
        {
            lineAngle = 180f;
        }
        else if (Vector2DHelper.IsApproximatelyEqual(normalizedDirVector, new Vector2(0f, -1f), 0.1f))
        {
            lineAngle = 150f;
        }

        Vector2 position = Vector2DHelper.PointInLine(waypoint1.transform.position, waypoint2.transform.position, lineAngle);

        // The popup is created once and then reused; later calls reactivate and move it instead of
        // instantiating another.
        if (this.waveInfoPopupInstance == null)
        {
            this.waveInfoPopupInstance = Instantiate(this.waveInfoPopupPrefab, new Vector3(position.x, position.y, this.waveInfoPopupPrefab.transform.position.z), Quaternion.identity) as GameObject;
        }
        else
        {
            this.waveInfoPopupInstance.SetActive(true);
            this.waveInfoPopupInstance.transform.position = new Vector3(position.x, position.y, this.waveInfoPopupPrefab.transform.position.z);
        }

        WaveInfoPopupController controller = this.waveInfoPopupInstance.GetComponent<WaveInfoPopupController>();
        // Looks up the monster by the wave's key in the game controller's current config, then
        // shows its name with the wave's spawn amount.
        Monster monsterData = this.gameController.CurrentConfigData.GetMonsterWithKey(this.waveData.MonsterKey);
        controller.SetData(monsterData.Name, this.waveData.SpawnAmount);
    }

    public void HideNextWaveInfoPopup(WaveIndicatorID identification)
    {
        // Hides rather than destroys, so ShowNextWaveInfoPopup can reuse the same instance.
        if (this.waveInfoPopupInstance != null)
        {
            this.waveInfoPopupInstance.SetActive(false);
        }
    }

    public void ShowWaveIndicator(bool withTimer, Wave wave)
    {
        // Setting through the property notifies OnWaveDataUpdated listeners before the indicator
        // is placed.
        this.WaveData = wave;

        WaypointTrafficSystem path = GetPath(this.waveData.PathNumber).GetComponent<WaypointTrafficSystem>();
        GameObject waypoint1 = path.GetWaypoint(1);
        GameObject waypoint2 = path.GetWaypoint(2);

        // The position comes from the first two waypoints with 30 as the third argument. Its z is
        // fixed at -33 when passed on.
        Vector2 position = Vector2DHelper.PointInLine(waypoint1.transform.position, waypoint2.transform.position, 30f);

        WaveIndicatorController controller = AddWaveIndicator(this.WaveData, waypoint1, new Vector3(position.x, position.y, -33f));
        controller.HideGlow();

        if (withTimer)
        {
            // Stopping first means any running progress animation is ended before a new one
            // starts.
            controller.StopProgressAnimation();
            controller.StartProgressAnimation();
        }
    }

    public void HideWaveIndicator()
    {
        // Requires an existing indicator instance. The indicator is deactivated, not destroyed, so
        // AddWaveIndicator can reuse it. Its popup and off-screen marker are hidden along with it.
        this.HideNextWaveInfoPopup(this.waveIndicatorInstance.GetComponent<WaveIndicatorController>().identification);
        this.waveIndicatorInstance.GetComponent<WaveIndicatorController>().SetActive(false);
        this.RemoveOutOfScreenWaveIndicator();
        
        if (this.OnWaveIndicatorHidden != null)
        {
            this.OnWaveIndicatorHidden();
        }
    }

    public void SetWaveIndicatorInstance(GameObject waveIndicatorGO)
    {
        // Adopts an indicator created elsewhere and subscribes its callbacks with +=. If the icon
        // renderer is not visible, the off-screen marker is shown at once.
        this.waveIndicatorInstance = waveIndicatorGO;

        this.waveIndicatorInstance.GetComponent<WaveIndicatorController>().OnWaveIndicatorBecameVisible += this.OnWaveIndicatorBecameVisible;
        this.waveIndicatorInstance.GetComponent<WaveIndicatorController>().OnWaveIndicatorBecameInvisible += this.OnWaveIndicatorBecameInvisible;

        this.waveIndicatorInstance.GetComponent<SpawnWaveButton>().ShowWaveInfoPopup += this.ShowNextWaveInfoPopup;
        this.waveIndicatorInstance.GetComponent<SpawnWaveButton>().HideWaveInfoPopup += this.HideNextWaveInfoPopup;

        if (!this.waveIndicatorInstance.GetComponent<WaveIndicatorController>().waveIcon.GetComponent<Renderer>().isVisible)
        {
            this.AddOutOfScreenWaveIndicator();
        }
    }

    public void CheckIfIndicatorIsOffScreen()
    {
        // Renderer.isVisible is true when any camera rendered the icon, so this adds the marker
        // only when none did.
        if (!this.waveIndicatorInstance.GetComponent<WaveIndicatorController>().waveIcon.GetComponent<Renderer>().isVisible)
        {
            this.AddOutOfScreenWaveIndicator();
        }
    }

    #region Private methods
    WaveIndicatorController AddWaveIndicator(Wave wave, GameObject objectToLookAt, Vector3 spawnLocation)
    {
        // Only the first call creates an instance. A server uses Network.Instantiate so the
        // indicator exists on all peers, and a disconnected game uses a local Instantiate. A
        // connected client gets no instance from this branch.
        if (this.waveIndicatorInstance == null)
        {
            //Create a Wave Indicator
            if (Network.peerType == NetworkPeerType.Server)
            {
                this.waveIndicatorInstance = Network.Instantiate(this.WaveIndicatorPrefab, spawnLocation, Quaternion.identity, 0) as GameObject;
            }
            else if (Network.peerType == NetworkPeerType.Disconnected)
            {
                this.waveIndicatorInstance = Instantiate(this.WaveIndicatorPrefab, spawnLocation, Quaternion.identity) as GameObject;
            }
        }
        else
        {
            // On reuse, the existing indicator is moved, OnWaveIndicatorReactivated is raised, and
            // then it is activated.
            this.waveIndicatorInstance.transform.position = spawnLocation;
            if (this.OnWaveIndicatorReactivated != null)
            {
                this.OnWaveIndicatorReactivated();
            }
            this.waveIndicatorInstance.GetComponent<WaveIndicatorController>().SetActive(true);
        }

        WaveIndicatorController waveIndicatorController = this.waveIndicatorInstance.GetComponent<WaveIndicatorController>();

        waveIndicatorController.AdjustPosition(spawnLocation);
        waveIndicatorController.WaveArrivalTime = wave.ArrivalTime;

        // Plain assignment replaces the delegate's whole invocation list. Handlers added earlier
        // with += on this instance are dropped, and each handler here is attached exactly once.
        waveIndicatorController.OnWaveIndicatorBecameVisible = this.OnWaveIndicatorBecameVisible;
        waveIndicatorController.OnWaveIndicatorBecameInvisible = this.OnWaveIndicatorBecameInvisible;

        SpawnWaveButton swButton = this.waveIndicatorInstance.GetComponent<SpawnWaveButton>();
        swButton.ShowWaveInfoPopup = this.ShowNextWaveInfoPopup;
        swButton.HideWaveInfoPopup = this.HideNextWaveInfoPopup;

        // Gives the angle in degrees from the indicator toward the first waypoint. For example, a
        // waypoint directly above gives Atan2(1, 0) = 90.
        Vector3 relativePos = objectToLookAt.transform.position - this.waveIndicatorInstance.transform.position;
        float angle = Mathf.Atan2(relativePos.y, relativePos.x) * Mathf.Rad2Deg;
        waveIndicatorController.AdjustArrowAngle(angle, Vector3.forward);

        MonsterIcons icons = this.gameController.CurrentConfigData.GetMonsterIconsWithKey(wave.MonsterKey);
        waveIndicatorController.UpdateIconSprite(icons.WaveIconKey);

        if (!waveIndicatorController.waveIcon.GetComponent<Renderer>().isVisible)
        {
            this.AddOutOfScreenWaveIndicator();
        }

        return waveIndicatorController;
    }

    void AddOutOfScreenWaveIndicator()
    {
        // Without a UI camera, no off-screen marker is placed.
        if (this.uiCamera == null)
        {
            return;
        }

        // Maps the screen corners (0,0) and (width,height) into UI world space, then insets them
        // by the padding. For example, corners at x = -400 and 400 with padding 50 give bounds of
        // -350 to 350.
        Vector3 minPos = this.uiCamera.ScreenToWorldPoint(Vector3.zero);
        Vector3 maxPos = this.uiCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));

        minPos.x += this.waveIndicatorPaddingX;
        minPos.y += this.waveIndicatorPaddingY;

        maxPos.x -= this.waveIndicatorPaddingX;
        maxPos.y -= this.waveIndicatorPaddingY;

        Vector3 pos = this.ConvertToUIPosition(this.waveIndicatorInstance.transform.position);
        pos.z = -5f;
        // Clamps the indicator's UI-space position into the padded bounds, pinning the marker to
        // the nearest screen edge. An indicator mapped to x = 600 ends up at 350.
        Vector3 position = new Vector3(Mathf.Clamp(pos.x, minPos.x, maxPos.x), Mathf.Clamp(pos.y, minPos.y, maxPos.y));

        // Created once and then reused, like the popup.
        if (this.outofScreenWaveIndicatorInstance == null)
        {
            this.outofScreenWaveIndicatorInstance = Instantiate(this.OutOfScreenWaveIndicatorPrefab) as GameObject;
        }
        else
        {
            this.outofScreenWaveIndicatorInstance.SetActive(true);
        }
        this.outofScreenWaveIndicatorInstance.transform.position = position;

        OutOfScreenIndicator outScreenController = this.outofScreenWaveIndicatorInstance.GetComponent<OutOfScreenIndicator>();
        // The marker receives the same bounds, the indicator as objectToLookAt, and
        // GetNewPosition, which maps a GameObject's world position into UI space.
        outScreenController.minPosX = minPos.x;
        outScreenController.minPosY = minPos.y;
        outScreenController.maxPosX = maxPos.x;
        outScreenController.maxPosY = maxPos.y;
        outScreenController.GetNewPosition = GetNewPosition;
        outScreenController.objectToLookAt = this.waveIndicatorInstance;

        // Uses the same icon key as the on-map indicator for the current wave's monster.
        MonsterIcons icons = this.gameController.CurrentConfigData.GetMonsterIconsWithKey(this.waveData.MonsterKey);
        outScreenController.icon.SetSprite(outScreenController.icon.GetSpriteIdByName(icons.WaveIconKey));
    }

    void RemoveOutOfScreenWaveIndicator()
    {
        if (this.outofScreenWaveIndicatorInstance != null)
        {
            this.outofScreenWaveIndicatorInstance.SetActive(false);
        }
    }

    void OnWaveIndicatorBecameInvisible(WaveIndicatorController wic)
    {
        // Called when the indicator leaves view; ignored once a quit, restart or continue message
        // has disabled it.
        if (this.waveIndicatorDisabled)
        {
            return;
        }
        this.AddOutOfScreenWaveIndicator();
    }

    void OnWaveIndicatorBecameVisible(WaveIndicatorController wic)
    {
        // Coming back into view hides the marker without destroying it, for reuse by
        // AddOutOfScreenWaveIndicator.
        if (this.outofScreenWaveIndicatorInstance != null)
        {
            this.outofScreenWaveIndicatorInstance.SetActive(false);
        }
    }

    void OnWaveStarted(Wave wave)
    {
        // A started wave hides the next-wave indicator together with its popup and off-screen
        // marker.
        this.HideWaveIndicator();
    }

    Vector3 GetNewPosition(GameObject objectToLookAt)
    {
        return this.ConvertToUIPosition(objectToLookAt.transform.position);
    }

    void DisableWaveIndicator()
    {
        this.waveIndicatorDisabled = true;
    }

    GameObject GetPath(int pathNumber)
    {
        if (this.pathsParent == null)
        {
            this.pathsParent = GameObject.FindGameObjectWithTag("GoPaths");
        }

        GameObject pathGameObject = null;
        // Path numbers are 1-based child names such as Path2. A number below 1 or above the child
        // count picks a random child instead. For example, with 3 paths a number of 5 uses a
        // random index from 0 to 2, since the upper bound of the int Random.Range is exclusive.
        if (pathNumber > this.pathsParent.transform.childCount || pathNumber < 1)
        {
            pathGameObject = this.pathsParent.transform.GetChild(UnityEngine.Random.Range(0, this.pathsParent.transform.childCount)).gameObject;
        }
        else
        {
            pathGameObject = this.pathsParent.transform.Find("Path" + pathNumber).gameObject;
        }
        return pathGameObject;
    }

    Vector3 ConvertToUIPosition(Vector3 pos)
    {
        // With either camera missing, every conversion yields Vector3.zero.
        if (this.gameSceneCamera == null || this.uiCamera == null)
        {
            return Vector3.zero;
        }

        // Maps a game-world point to screen pixels with the scene camera, then back to world space
        // with the UI camera, so the result lines up with objects drawn by the UI camera.
        Vector3 pos2d = this.gameSceneCamera.WorldToScreenPoint(pos);
        Vector3 pos3d = this.uiCamera.ScreenToWorldPoint(pos2d);

        return pos3d;
    }
    #endregion
}
