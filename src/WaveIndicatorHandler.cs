/*
 * Keeps one indicator per wave and sub wave id pair, tracked in a dictionary entry that holds the
 * wave list and up to three pooled scene objects: the on-path indicator, an off-screen marker
 * clamped inside the UI view, and an info popup. ShowWaveIndicator places the indicator on the
 * wave's path near its first two waypoints and adds an off-screen marker when the indicator's icon
 * is not being rendered. The indicators call back into this handler when they become visible or
 * invisible, when tapped to show or hide the info popup, and when a wave is called early, which
 * spawns pebble rewards. HideWaveIndicator runs on every wave start. It returns each tracked
 * instance to its pool and clears the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// This works with manually placed wave indicators and ones that are added to the scene
// on the fly.  It handles wave/pebble rewards as well as additional wave info pop ups.
public class WaveIndicatorHandler : MonoBehaviour
{
    // events
    public const string EventWaveIndicatorShown = "EventWaveIndicatorShown";
    /// <summary>
    /// Names of the Messenger broadcasts. The shown event carries the first wave and the indicator
    /// object, and the hidden event carries the first wave of the first tracked entry.
    /// </summary>
    public const string EventWaveIndicatorHidden = "EventWaveIndicatorHidden";
    /// <summary>
    /// Optional hooks, each checked for null before it is invoked. The show hook gets the first
    /// wave of the list, the spawn reward hook fires only for a nonzero remaining time, and the
    /// reactivated hook gets a pooled indicator before it is reused.
    /// </summary>
    public System.Action<Wave> OnShowWaveIndicator;
    public System.Action OnHideWaveIndicator;
    public System.Action<Vector3, float> OnStartSpawnReward;
    public System.Action<GameObject> OnWaveIndicatorReactivated;

    // editor
    public GameObject waveIndicatorPrefab;
    /// <summary>
    /// Prefabs that the pools instantiate when they are empty. The popup prefab's z position is
    /// also reused as the depth of every popup placed by ShowNextWaveInfoPopup.
    /// </summary>
    public GameObject waveInfoPopupPrefab;
    public GameObject outOfScreenWaveIndicatorPrefab;
    /// <summary>
    /// Both cameras are needed to map a world position into the UI. If either is missing,
    /// ConvertToUIPosition returns zero, and the UI camera alone decides whether off-screen markers
    /// are added at all.
    /// </summary>
    public Camera gameSceneCamera;
    public Camera uiCamera;
    public PebbleRewardController pebbleRewardController;

    // private
    private List<GameObject> waveIndicatorPool = new List<GameObject>();
    /// <summary>
    /// Pools hold deactivated instances. Entries whose objects were destroyed compare equal to null
    /// in Unity and are pruned each time an instance is fetched.
    /// </summary>
    private List<GameObject> outOfScreenIndicatorPool = new List<GameObject>();
    private List<GameObject> waveInfoPopupPool = new List<GameObject>();
    /// <summary>
    /// Keys are built from the first wave of each list. Because WaveIndicatorData is a struct, a
    /// value read from here is a copy, so every change must be stored back with the indexer or it
    /// is lost.
    /// </summary>
    private Dictionary<WaveIndicatorID, WaveIndicatorData> activeWaveIndicatorDatas = new Dictionary<WaveIndicatorID, WaveIndicatorData>();
    private GameObject pathsParent;
    private GameController gameController;
    private bool paused = false;
    /// <summary>
    /// Insets, in UI camera world units, taken off each edge of the screen to form the box that
    /// off-screen markers are clamped to.
    /// </summary>
    public float waveIndicatorPaddingX = 50.0f;
    public float waveIndicatorPaddingY = 50.0f;

    /// <summary>
    /// Value type grouping a wave list with its three optional instances. Any instance field may be
    /// null until the matching Get method fills it in.
    /// </summary>
    private struct WaveIndicatorData
    {
        public List<Wave> waveData;
        public GameObject waveIndicatorInstance;
        public GameObject outOfScreenIndicatorInstance;
        public GameObject waveInfoPopupInstance;

        public WaveIndicatorData(List<Wave> waveData, GameObject waveIndicatorInstance, GameObject outOfScreenIndicatorInstance, GameObject waveInfoPopupInstance)
        {
            this.waveData = waveData;
            this.waveIndicatorInstance = waveIndicatorInstance;
            this.outOfScreenIndicatorInstance = outOfScreenIndicatorInstance;
            this.waveInfoPopupInstance = waveInfoPopupInstance;
        }
    }

#region Properties

    /// <summary>
    /// Setting this forwards the flag to the controller of every tracked indicator that has an
    /// instance; entries without an instance are skipped.
    /// </summary>
    public bool Paused
    {
        get
        {
            return paused;
        }
        set
        {
            paused = value;
            foreach (WaveIndicatorData waveIndicatorData in activeWaveIndicatorDatas.Values)
            {
                if (waveIndicatorData.waveIndicatorInstance != null)
                {
                    waveIndicatorData.waveIndicatorInstance.GetComponent<WaveIndicatorController>().Paused = paused;
                }
            }
        }
    }

#endregion

#region Unity Methods

    /// <summary>
    /// Caches the paths root and the GameController once. GetPath looks the paths root up again if
    /// it was not found here.
    /// </summary>
    void Awake()
    {
        pathsParent = GameObject.FindGameObjectWithTag("GoPaths");
        gameController = FindObjectOfType(typeof(GameController)) as GameController;
    }

    /// <summary>
    /// Re-subscribes to wave starts and restores the callbacks of tracked indicators, so callbacks
    /// cleared by OnDisable are wired up again when the component is re-enabled.
    /// </summary>
    void OnEnable()
    {
        Messenger<Wave>.AddListener("EventWaveStarted", OnWaveStarted);
        EnableActiveWaveIndicators(true);
    }

    /// <summary>
    /// Unsubscribing stops wave starts from hiding indicators while the component is disabled.
    /// Clearing the callbacks keeps the indicators from calling into a disabled handler.
    /// </summary>
    void OnDisable()
    {
        Messenger<Wave>.RemoveListener("EventWaveStarted", OnWaveStarted);
        EnableActiveWaveIndicators(false);
    }

	void Start ()
    {
	}
	
    void OnDestroy()
    {
        gameController = null;
    }

#endregion

#region Wave Indicator Methods

    // This adds a wave indicator into the scene with the current config wave data
    // at the given position.  If a wave indicator with the wave/sub wave combination
    // already exists, its instance is reused.  Returns the wave indicator controller
    // that is set up.
    private WaveIndicatorController AddWaveIndicator(List<Wave> waveData, GameObject objectToLookAt, Vector3 spawnLocation)
    {
        // get instance
        WaveIndicatorID identification = new WaveIndicatorID(waveData.First().WaveId, waveData.First().SubWaveId);
        // An existing entry is kept along with whatever instances it already holds; only a new id
        // gets an entry built from the given wave list.
        WaveIndicatorData waveIndicatorData;
        if (activeWaveIndicatorDatas.ContainsKey(identification))
        {
            waveIndicatorData = activeWaveIndicatorDatas[identification];
        }
        else
        {
            waveIndicatorData = new WaveIndicatorData(waveData, null, null, null);
            activeWaveIndicatorDatas.Add(identification, waveIndicatorData);
        }
        // Reuses the instance already stored for this id, otherwise takes one from the pool or
        // instantiates one. The result is null when the network peer type is neither server nor
        // disconnected, and the method then returns null without setting anything up.
        GameObject waveIndicatorInstance = (waveIndicatorData.waveIndicatorInstance != null) ? waveIndicatorData.waveIndicatorInstance : GetWaveIndicatorInstance(spawnLocation);
        if (waveIndicatorInstance != null)
        {
            waveIndicatorInstance.transform.position = spawnLocation;
            // save instance
            waveIndicatorData.waveIndicatorInstance = waveIndicatorInstance;
            // Written back because the struct is a copy (see the dictionary above).
            activeWaveIndicatorDatas[identification] = waveIndicatorData;

            // set wave identification
            WaveIndicatorController wic = waveIndicatorInstance.GetComponent<WaveIndicatorController>();
            wic.SetIdentification(waveData.First().WaveId, waveData.First().SubWaveId);
            wic.AdjustPosition(spawnLocation);
            wic.WaveArrivalTime = waveData.First().ArrivalTime;
            // These are plain assignments, so they replace any callbacks already on the controller
            // or button, unlike AddWaveIndicatorObject, which uses +=.
            wic.OnWaveIndicatorBecameVisible = OnWaveIndicatorBecameVisible;
            wic.OnWaveIndicatorBecameInvisible = OnWaveIndicatorBecameInvisible;

            // set wave location
            SpawnWaveButton swb = waveIndicatorInstance.GetComponent<SpawnWaveButton>();
            swb.ScreenInputDispatcher = gameController.ScreenInputDispatcher;
            swb.ShowWaveInfoPopup = ShowNextWaveInfoPopup;
            swb.HideWaveInfoPopup = HideNextWaveInfoPopup;
            swb.OnStartSpawnReward = StartSpawnReward;

            Vector3 vectorDifference = objectToLookAt.transform.position - waveIndicatorInstance.transform.position;
            // Atan2 gives the angle in degrees from the indicator toward the target. For example,
            // a difference of (0, 10) gives 90 and a difference of (-10, 0) gives 180.
            float arrowAngle = Mathf.Atan2(vectorDifference.y, vectorDifference.x) * Mathf.Rad2Deg;
            wic.AdjustArrowAngle(arrowAngle, Vector3.forward);

            // set wave icon
            MonsterIcons monsterIcons = gameController.CurrentConfigData.GetMonsterIconsWithKey(waveData.First().MonsterKey);
            // The icon comes from the monster of the first wave only, even when the list holds
            // several waves.
            wic.UpdateIconSprite(monsterIcons.WaveIconKey);

            return wic;
        }
        return null;
    }

    // This adds a wave indicator that is currently off screen to the UI.
    private void AddOutOfScreenWaveIndicator(WaveIndicatorID identification)
    {
        // No entry or no UI camera means nothing is added. The early return happens before any
        // pool instance is taken.
        if (!activeWaveIndicatorDatas.ContainsKey(identification) || uiCamera == null)
        {
            return;
        }

        WaveIndicatorData waveIndicatorData = activeWaveIndicatorDatas[identification];
        GameObject waveIndicatorInstance = waveIndicatorData.waveIndicatorInstance;
        GameObject outOfScreenIndicatorInstance = waveIndicatorData.outOfScreenIndicatorInstance;

        // get top right position of camera
        Vector3 uiCameraBottomLeft = uiCamera.ScreenToWorldPoint(Vector3.zero);
        // Screen corners (0,0) and (width,height) are mapped into UI world space, then shrunk by
        // the padding. For example, UI corners (0,0) and (800,600) with padding 50 give the box
        // (50,50) to (750,550).
        Vector3 uiCameraUpRight = uiCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0.0f));
        uiCameraBottomLeft.x += waveIndicatorPaddingX;
        uiCameraBottomLeft.y += waveIndicatorPaddingY;
        uiCameraUpRight.x -= waveIndicatorPaddingX;
        uiCameraUpRight.y -= waveIndicatorPaddingY;

        // position wave indicator icon
        var position = ConvertToUIPosition(waveIndicatorInstance.transform.position);
        // The clamped vector is built from x and y only, so its z is 0. With the box above, a UI
        // position of (900,300) becomes (750,300).
        position.z = -5.0f;
        var clampedPos = new Vector3(Mathf.Clamp(position.x, uiCameraBottomLeft.x, uiCameraUpRight.x), Mathf.Clamp(position.y, uiCameraBottomLeft.y, uiCameraUpRight.y));

        // get instance of off screen indicator
        if (outOfScreenIndicatorInstance == null)
        {
            // A fresh marker starts at zero and is moved to the clamped position just below. It is
            // stored in the entry so later calls reuse it instead of taking another from the pool.
            outOfScreenIndicatorInstance = GetOutOfScreenWaveIndicatorInstance(Vector3.zero);
            waveIndicatorData.outOfScreenIndicatorInstance = outOfScreenIndicatorInstance;
            activeWaveIndicatorDatas[identification] = waveIndicatorData;
        }

        // position instance
        outOfScreenIndicatorInstance.SetActive(true);
        outOfScreenIndicatorInstance.transform.position = clampedPos;

        // set_new position delegage in indicator (this keeps it within range when screen it moved)
        OutOfScreenIndicator outOfScreenIndicator = outOfScreenIndicatorInstance.GetComponent<OutOfScreenIndicator>();
        // The marker keeps the clamp box and the followed indicator, and calls GetNewPosition to
        // recompute the indicator's UI point as the screen moves.
        outOfScreenIndicator.minPosX = uiCameraBottomLeft.x;
        outOfScreenIndicator.minPosY = uiCameraBottomLeft.y;
        outOfScreenIndicator.maxPosX = uiCameraUpRight.x;
        outOfScreenIndicator.maxPosY = uiCameraUpRight.y;
        outOfScreenIndicator.GetNewPosition = GetNewPosition;
        outOfScreenIndicator.objectToLookAt = waveIndicatorInstance;

        // update icon
        MonsterIcons monsterIcons = gameController.CurrentConfigData.GetMonsterIconsWithKey(waveIndicatorData.waveData.First().MonsterKey);
        // The sprite id is looked up by the monster icon key on the marker's own icon.
        outOfScreenIndicator.icon.SetSprite(outOfScreenIndicator.icon.GetSpriteIdByName(monsterIcons.WaveIconKey));
    }

    // This returns the out of screen wave indicator instance to the pool
    private void RemoveOutOfScreenWaveIndicator(GameObject outOfScreenWaveIndicatorInstance)
    {
        // Only deactivates the marker. It stays referenced in its entry, so
        // AddOutOfScreenWaveIndicator reactivates that same object, and it goes back to the pool
        // only through HideWaveIndicator.
        if (outOfScreenWaveIndicatorInstance != null)
        {
            outOfScreenWaveIndicatorInstance.SetActive(false);
        }
    }

    // This updates the wave indicator data for the given wave data. If there isn't
    // an entry for this wave yet, one is added.
    public void UpdateActiveWaveIndicatorDatas(List<Wave> waveData)
    {
        WaveIndicatorID identification = new WaveIndicatorID(waveData.First().WaveId, waveData.First().SubWaveId);
        // The new value always has null instances, so replacing an existing entry drops any
        // instance references it held. AddWaveIndicatorObject or AddWaveIndicator attaches
        // instances again.
        WaveIndicatorData waveIndicatorData = new WaveIndicatorData(waveData, null, null, null);
        if (activeWaveIndicatorDatas.ContainsKey(identification))
        {
            activeWaveIndicatorDatas[identification] = waveIndicatorData;
        }
        else
        {
            activeWaveIndicatorDatas.Add(identification, waveIndicatorData);
        }
    }

    // This adds a wave indicator object to the scene that isn't part of the current wave data.
    // The wave data must already be tracked in the active wave indicator data.
    public void AddWaveIndicatorObject(GameObject waveIndicatorInstance)
    {
        // Uses += so callbacks already set on a placed indicator are kept alongside this
        // handler's.
        waveIndicatorInstance.GetComponent<WaveIndicatorController>().OnWaveIndicatorBecameVisible += OnWaveIndicatorBecameVisible;
        waveIndicatorInstance.GetComponent<WaveIndicatorController>().OnWaveIndicatorBecameInvisible += OnWaveIndicatorBecameInvisible;
        waveIndicatorInstance.GetComponent<SpawnWaveButton>().ShowWaveInfoPopup += ShowNextWaveInfoPopup;
        waveIndicatorInstance.GetComponent<SpawnWaveButton>().HideWaveInfoPopup += HideNextWaveInfoPopup;
        WaveIndicatorID identification = waveIndicatorInstance.GetComponent<WaveIndicatorController>().identification;
        // The indexer requires that UpdateActiveWaveIndicatorDatas has already added the id;
        // otherwise it throws KeyNotFoundException.
        WaveIndicatorData waveIndicatorData = activeWaveIndicatorDatas[identification];
        waveIndicatorData.waveIndicatorInstance = waveIndicatorInstance;
        activeWaveIndicatorDatas[identification] = waveIndicatorData;

        // A placed indicator whose icon is not being rendered gets an off-screen marker right
        // away, because no became-invisible callback will fire for it.
        if (!waveIndicatorInstance.GetComponent<WaveIndicatorController>().waveIcon.GetComponent<Renderer>().isVisible)
        {
            AddOutOfScreenWaveIndicator(waveIndicatorInstance.GetComponent<WaveIndicatorController>().identification);
        }
    }

#endregion

#region Timed Wave Indicator Instance Methods

    // This is the public call to start a wave indicator.  It saves the wave data,
    // adds the wave indicator and then starts the countdown for the wave indicator.
    // A wave indicator will only be added if it isn't already in the scene.
    // Example use:
    // ShowWaveIndicator(waveData, true)
    public void ShowWaveIndicator(List<Wave> waveData, bool withTimer)
    {
        // The hook fires before any scene work, even if no indicator ends up being created.
        if (OnShowWaveIndicator != null)
        {
            OnShowWaveIndicator(waveData.First());
        }

        // add wave indicator
        WaypointTrafficSystem path = GetPath(waveData.First().PathNumber).GetComponent<WaypointTrafficSystem>();
        GameObject waypoint1 = path.GetWaypoint(1);
        GameObject waypoint2 = path.GetWaypoint(2);
        // The spawn point is computed on the line through waypoints 1 and 2 by
        // Vector2DHelper.PointInLine. The indicator's arrow is then aimed at waypoint 1 and its
        // depth is set to -33.
        var position = Vector2DHelper.PointInLine(waypoint1.transform.position, waypoint2.transform.position, 30.0f);
        WaveIndicatorController wic = AddWaveIndicator(waveData, waypoint1, new Vector3(position.x, position.y, -33.0f));

        // A null controller means no instance could be made for this peer type. The off-screen
        // marker, glow, animation and broadcast are then all skipped.
        if (wic != null)
        {
            // add out of screen wave indicator if we need to
            if (!wic.waveIcon.GetComponent<Renderer>().isVisible)
            {
                // Renderer.isVisible reflects the last rendered frame, so a newly placed indicator
                // may still count as invisible here and get a marker that the visible callback
                // removes later.
                AddOutOfScreenWaveIndicator(wic.identification);
            }

            // hide wave glow
            wic.HideGlow();

            // start animation
            if (withTimer)
            {
                wic.StopProgressAnimation(); // used to reverse the direction of the animation
                wic.StartProgressAnimation();
            }

            // broadcast event
            Messenger<Wave, GameObject>.Broadcast(EventWaveIndicatorShown, waveData.First(), wic.gameObject, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    // This removes all active wave indicators in the scene
    public void HideWaveIndicator()
    {
        if (OnHideWaveIndicator != null)
        {
            OnHideWaveIndicator();
        }

        // Every entry's three instances go back to their pools. Each Return method ignores null,
        // so entries without a popup or marker are fine.
        foreach (var identification in activeWaveIndicatorDatas.Keys)
        {
            WaveIndicatorData waveIndicatorData = activeWaveIndicatorDatas[identification];
            GameObject waveIndicatorInstance = waveIndicatorData.waveIndicatorInstance;
            ReturnWaveIndicatorInstance(waveIndicatorInstance);
            ReturnWaveInfoPopupInstance(waveIndicatorData.waveInfoPopupInstance);
            ReturnOutOfScreenWaveIndicatorInstance(waveIndicatorData.outOfScreenIndicatorInstance);
        }

        // The broadcast must come before Clear, because it reads the first wave of the first
        // remaining entry.
        if (activeWaveIndicatorDatas.Count > 0)
        {
            Messenger<Wave>.Broadcast(EventWaveIndicatorHidden, activeWaveIndicatorDatas.Values.First().waveData.First(), MessengerMode.DONT_REQUIRE_LISTENER);
        }
        // After this, callbacks from returned indicators find no entry, and the Show/Hide popup
        // and visibility handlers return early.
        activeWaveIndicatorDatas.Clear();
    }

    // This resumes all the wave indicators that were turned off with 'HideTemporarilyWaveIndicators'
    public void ShowAllActiveWaveIndicators()
    {
        // Entries are kept by HideTemporarilyWaveIndicators, so the same instances are simply
        // reactivated. Each entry is expected to hold an indicator instance here.
        foreach (var identification in activeWaveIndicatorDatas.Keys)
        {
            WaveIndicatorData waveIndicatorData = activeWaveIndicatorDatas[identification];
            GameObject waveIndicatorInstance = waveIndicatorData.waveIndicatorInstance;
            waveIndicatorInstance.SetActive(true);
        }
    }

    // This hides all the wave indicators temporarily (turns off game object). It is easy to resume all the hidden
    // indicators with 'ShowAllActiveWaveIndicators()'
    public void HideTemporarilyWaveIndicators()
    {
        // Only deactivates the objects. Pools and the dictionary are untouched, which is what lets
        // ShowAllActiveWaveIndicators bring back the same instances.
        foreach (var identification in activeWaveIndicatorDatas.Keys)
        {
            WaveIndicatorData waveIndicatorData = activeWaveIndicatorDatas[identification];
            GameObject waveIndicatorInstance = waveIndicatorData.waveIndicatorInstance;
            waveIndicatorInstance.SetActive(false);
        }
    }

    // This removes the out of screen wave indicator for the inputted wave indicator and adds it
    // back to the pool
    private void OnWaveIndicatorBecameVisible(WaveIndicatorController wic)
    {
        // Untracked ids are ignored. For a tracked id, the stored marker, which may be null, is
        // hidden.
        if (activeWaveIndicatorDatas.ContainsKey(wic.identification))
        {
            RemoveOutOfScreenWaveIndicator(activeWaveIndicatorDatas[wic.identification].outOfScreenIndicatorInstance);
        }
    }

    // This adds an out of screen wave indicator for the inputted wave indicator
    private void OnWaveIndicatorBecameInvisible(WaveIndicatorController wic)
    {
        // AddOutOfScreenWaveIndicator itself ignores ids that are not tracked, so no check is
        // needed here.
        AddOutOfScreenWaveIndicator(wic.identification);
    }

    /// <summary>
    /// Places the popup on the wave's path farther along than the indicator, hands the controller
    /// to the optional callback, then fills one row per wave and sets a footer. Untracked ids
    /// return without doing anything.
    /// </summary>
    public void ShowNextWaveInfoPopup(WaveIndicatorID identification, System.Action<WaveInfoPopupController> OnShowNextWaveInfoPopupComplete)
    {
        if (!activeWaveIndicatorDatas.ContainsKey(identification))
        {
            return;
        }

        WaveIndicatorData waveIndicatorData = activeWaveIndicatorDatas[identification];
        GameObject waveInfoPopupInstance = waveIndicatorData.waveInfoPopupInstance;

        // position wave info pop up on the path, just after the wave indicator
        WaypointTrafficSystem path = GetPath(waveIndicatorData.waveData.First().PathNumber).GetComponent<WaypointTrafficSystem>();
        GameObject waypoint1 = path.GetWaypoint(1);
        GameObject waypoint2 = path.GetWaypoint(2);
        
        // The offset depends on the path's first segment. A segment that is roughly vertical uses
        // 150, while a horizontal or diagonal segment keeps the default of 180.
        float distanceOffset = 180.0f;
        Vector2 difference = waypoint2.transform.position - waypoint1.transform.position;
        float magnitude = difference.magnitude;
        // The unit direction is compared to each axis with tolerance 0.1. For example, a waypoint
        // difference of (0,200) gives (0,1) and the offset 150, while (-300,0) gives (-1,0) and
        // 180.
        Vector2 pathDirection = difference/magnitude;
        if (Vector2DHelper.IsApproximatelyEqual(pathDirection, new Vector2(0.0f, 1.0f), 0.1f))
        {
            distanceOffset = 150.0f;
        }
        else if (Vector2DHelper.IsApproximatelyEqual(pathDirection, new Vector2(1.0f, 0.0f), 0.1f))
        {
            distanceOffset = 180.0f;
        }
        else if (Vector2DHelper.IsApproximatelyEqual(pathDirection, new Vector2(-1.0f, 0.0f), 0.1f))
        {
            distanceOffset = 180.0f;
        }
        else if (Vector2DHelper.IsApproximatelyEqual(pathDirection, new Vector2(0.0f, -1.0f), 0.1f))
        {
            distanceOffset = 150.0f;
        }
        var position = Vector2DHelper.PointInLine(waypoint1.transform.position, waypoint2.transform.position, distanceOffset);
        // Depth is taken from the prefab rather than the path, so every popup sits at the same z.
        var popUpPosition = new Vector3(position.x, position.y, waveInfoPopupPrefab.transform.position.z);

        // get instance of wave info popup
        if (waveInfoPopupInstance == null)
        {
            // Stored back into the dictionary so later taps reuse this popup rather than drawing
            // another from the pool.
            waveInfoPopupInstance = GetWaveInfoPopUpInstance(popUpPosition);
            waveIndicatorData.waveInfoPopupInstance = waveInfoPopupInstance;
            activeWaveIndicatorDatas[identification] = waveIndicatorData;
        }

        waveInfoPopupInstance.transform.position = popUpPosition;
        waveInfoPopupInstance.SetActive(true);
        WaveInfoPopupController wipc = waveInfoPopupInstance.GetComponent<WaveInfoPopupController>();
        // The callback receives the controller before SetData and the footer are applied.
        if (OnShowNextWaveInfoPopupComplete != null)
        {
            OnShowNextWaveInfoPopupComplete(wipc);
        }

        // One row per wave in the list, each with the monster's name from the config and the
        // wave's spawn amount. For example, two waves give two rows.
        List<WaveInfoPopupController.WaveInfo> waveInfoList = new List<WaveInfoPopupController.WaveInfo>();
        foreach (Wave waveData in waveIndicatorData.waveData)
        {
            Monster monster = gameController.CurrentConfigData.GetMonsterWithKey(waveData.MonsterKey);
            WaveInfoPopupController.WaveInfo waveInfo = new WaveInfoPopupController.WaveInfo{monsterName = monster.Name, monsterCount = waveData.SpawnAmount};
            waveInfoList.Add(waveInfo);
        }
        wipc.SetData(waveInfoList);

        // set the footer
        if (waveIndicatorData.waveData.First().WaveId == 1)
        {
            // Wave id 1 gets a different footer from every later wave; sub wave ids play no part
            // in this choice.
            wipc.SetFooterText("Tap again when ready for the monsters");
        }
        else
        {
            wipc.SetFooterText("Tap again to call it early");
        }
    }

    public void HideNextWaveInfoPopup(WaveIndicatorID identification)
    {
        // Only deactivates the popup. The instance stays in its entry for reuse and goes back to
        // the pool only through HideWaveIndicator.
        if (activeWaveIndicatorDatas.ContainsKey(identification))
        {
            WaveIndicatorData waveIndicatorData = activeWaveIndicatorDatas[identification];
            if (waveIndicatorData.waveInfoPopupInstance != null)
            {
                waveIndicatorData.waveInfoPopupInstance.SetActive(false);
            }
        }
    }

    // This triggers the calling early pebble rewards at the given location with the remaining time given
    // to show how long it takes for the monster to reach the player
    public void StartSpawnReward(Vector3 location, float remainingTime)
    {
        // Only an exact zero stops the reward. Any other value, including a negative one, reaches
        // the hook and the reward controller.
        if (remainingTime == 0.0f)
        {
            return;
        }

        if (OnStartSpawnReward != null)
        {
            OnStartSpawnReward(location, remainingTime);
        }

        // spawn rewards
        RewardData rewardData = new RewardData();
        rewardData.remainingTime = remainingTime;
        // Both reward settings are read from the game config on every call and passed, together
        // with the remaining time, to the pebble reward controller.
        rewardData.numberOfSecondsForPebbleReward = gameController.LevelManager.Config.IntValueFromGameConfigKey("numberOfSecondsForPebbleReward");
        rewardData.pebbleRewardValue = gameController.LevelManager.Config.IntValueFromGameConfigKey("pebbleRewardValue");
        pebbleRewardController.SpawnPebbleRewardForCallingEarly(location, rewardData);
    }

#endregion

#region Private Methods

    /// <summary>
    /// Given to off-screen markers so they can recompute the followed object's UI position
    /// themselves.
    /// </summary>
    private Vector3 GetNewPosition(GameObject objectToLookAt)
    {
        return ConvertToUIPosition(objectToLookAt.transform.position);
    }

    // If a wave has started, all currently active wave indicators are hidden.  The new
    // wave will spawn with its own indicator.
    private void OnWaveStarted(Wave waveData)
    {
        // The started wave is not used; every tracked indicator is hidden regardless of which wave
        // began.
        HideWaveIndicator();
    }

    // This returns the path for the given path number
    GameObject GetPath(int pathNumber)
    {
        // GetPath picks a path by number. A number from 1 to the child count finds the child named
        // "Path" plus the number, and any other number picks a random child. For example, with
        // three children, 2 finds "Path2" and 5 picks index 0, 1 or 2, since the int Random.Range
        // excludes its maximum.
        if (pathsParent == null)
        {
            pathsParent = GameObject.FindGameObjectWithTag("GoPaths");
        }
        GameObject pathInstance = null;
        if (pathNumber > pathsParent.transform.childCount || pathNumber < 1)
        {
            pathInstance = pathsParent.transform.GetChild(Random.Range(0, pathsParent.transform.childCount)).gameObject;
        }
        else
        {
            pathInstance = pathsParent.transform.Find("Path" + pathNumber).gameObject;
        }

        return pathInstance;
    }

    // This converts the position given to a position in the UI (2D)
    Vector3 ConvertToUIPosition(Vector3 pos)
    {
        // Returns zero when either camera is missing, which places markers at the clamped UI
        // origin rather than failing.
        if (gameSceneCamera == null || uiCamera == null)
        {
            return Vector3.zero;
        }

        // World goes to screen through the game camera, then screen back to world through the UI
        // camera, so the result lies in the UI camera's space.
        var screenCoordPoint = gameSceneCamera.WorldToScreenPoint(pos);
        var uiPoint = uiCamera.ScreenToWorldPoint(screenCoordPoint);
        return uiPoint;
    }

    // This enables / disables event listeners for wave indicators
    void EnableActiveWaveIndicators(bool value)
    {
        // get wave indicators
        List<GameObject> waveIndicatorList = new List<GameObject>();
        // Only entries that already have an indicator instance take part.
        foreach (WaveIndicatorData waveIndicatorData in activeWaveIndicatorDatas.Values)
        {
            if (waveIndicatorData.waveIndicatorInstance != null)
            {
                waveIndicatorList.Add(waveIndicatorData.waveIndicatorInstance);
            }
        }

        // enable / disable wave indicators
        foreach (GameObject waveIndicator in waveIndicatorList)
        {
            if (value)
            {
                waveIndicator.GetComponent<WaveIndicatorController>().OnWaveIndicatorBecameVisible += OnWaveIndicatorBecameVisible;
                waveIndicator.GetComponent<WaveIndicatorController>().OnWaveIndicatorBecameInvisible += OnWaveIndicatorBecameInvisible;
                waveIndicator.GetComponent<SpawnWaveButton>().ShowWaveInfoPopup += ShowNextWaveInfoPopup;
                waveIndicator.GetComponent<SpawnWaveButton>().HideWaveInfoPopup += HideNextWaveInfoPopup;
            }
            else
            {
                // Assigning null clears every subscriber on these delegates, not only this
                // handler's.
                waveIndicator.GetComponent<WaveIndicatorController>().OnWaveIndicatorBecameVisible = null;
                waveIndicator.GetComponent<WaveIndicatorController>().OnWaveIndicatorBecameInvisible = null;
                waveIndicator.GetComponent<SpawnWaveButton>().ShowWaveInfoPopup = null;
                waveIndicator.GetComponent<SpawnWaveButton>().HideWaveInfoPopup = null;
            }
        }
    }

    private GameObject GetWaveIndicatorInstance(Vector3 position)
    {
        GameObject waveIndicatorInstance = null;
        // Removes destroyed pool entries before the count check, so a destroyed object is never
        // handed out.
        waveIndicatorPool.RemoveAll(item => { return item == null;});
        if (waveIndicatorPool.Count > 0)
        {
            // The pool is taken from the front. The reactivated hook sees the instance before it
            // is removed from the pool and activated through its controller.
            waveIndicatorInstance = waveIndicatorPool[0];
            if (OnWaveIndicatorReactivated != null)
            {
                OnWaveIndicatorReactivated(waveIndicatorInstance);
            }
            waveIndicatorPool.Remove(waveIndicatorInstance);
            waveIndicatorInstance.GetComponent<WaveIndicatorController>().SetActive(true);
            return waveIndicatorInstance;
        }

        // A server instantiates over the network and a disconnected game instantiates locally. Any
        // other peer type leaves the result null.
        if (Network.peerType == NetworkPeerType.Server)
        {
            waveIndicatorInstance = Network.Instantiate(waveIndicatorPrefab, position, Quaternion.identity, 0) as GameObject;
        }
        else if (Network.peerType == NetworkPeerType.Disconnected)
        {
            waveIndicatorInstance = Instantiate(waveIndicatorPrefab, position, Quaternion.identity) as GameObject;
        }
        return waveIndicatorInstance;
    }

    private void ReturnWaveIndicatorInstance(GameObject waveIndicatorInstance)
    {
        if (waveIndicatorInstance != null)
        {
            // Callbacks are cleared before pooling so a parked indicator cannot call back into the
            // handler. AddWaveIndicator assigns them again on reuse.
            waveIndicatorInstance.GetComponent<WaveIndicatorController>().OnWaveIndicatorBecameVisible = null;
            waveIndicatorInstance.GetComponent<WaveIndicatorController>().OnWaveIndicatorBecameInvisible = null;
            waveIndicatorInstance.GetComponent<SpawnWaveButton>().ShowWaveInfoPopup = null;
            waveIndicatorInstance.GetComponent<SpawnWaveButton>().HideWaveInfoPopup = null;
            waveIndicatorInstance.GetComponent<WaveIndicatorController>().SetActive(false);
            waveIndicatorPool.Add(waveIndicatorInstance);
        }
    }

    private GameObject GetOutOfScreenWaveIndicatorInstance(Vector3 position)
    {
        GameObject outOfScreenWaveIndicatorInstance = null;
        // Same pruning and front-first reuse as the indicator pool. Unlike that pool, a new
        // instance here is always created locally.
        outOfScreenIndicatorPool.RemoveAll(item => { return item == null; });
        if (outOfScreenIndicatorPool.Count > 0)
        {
            outOfScreenWaveIndicatorInstance = outOfScreenIndicatorPool[0];
            outOfScreenIndicatorPool.Remove(outOfScreenWaveIndicatorInstance);

            outOfScreenWaveIndicatorInstance.SetActive(true);
            return outOfScreenWaveIndicatorInstance;
        }

        outOfScreenWaveIndicatorInstance = Instantiate(outOfScreenWaveIndicatorPrefab, position, Quaternion.identity) as GameObject;
        return outOfScreenWaveIndicatorInstance;
    }

    private void ReturnOutOfScreenWaveIndicatorInstance(GameObject outOfScreenWaveIndicatorInstance)
    {
        if (outOfScreenWaveIndicatorInstance != null)
        {
            // Deactivated and parked. Any marker settings are overwritten when
            // AddOutOfScreenWaveIndicator reuses it.
            outOfScreenWaveIndicatorInstance.SetActive(false);
            outOfScreenIndicatorPool.Add(outOfScreenWaveIndicatorInstance);
        }
    }

    private GameObject GetWaveInfoPopUpInstance(Vector3 position)
    {
        GameObject waveInfoPopupInstance = null;
        // Same pruning and reuse as the other pools. The given position matters only when a new
        // popup is instantiated.
        waveInfoPopupPool.RemoveAll(item => { return item == null; });
        if (waveInfoPopupPool.Count > 0)
        {
            waveInfoPopupInstance = waveInfoPopupPool[0];
            waveInfoPopupPool.Remove(waveInfoPopupInstance);

            waveInfoPopupInstance.SetActive(true);
            return waveInfoPopupInstance;
        }

        waveInfoPopupInstance = Instantiate(waveInfoPopupPrefab, position, Quaternion.identity) as GameObject;
        return waveInfoPopupInstance;
    }

    private void ReturnWaveInfoPopupInstance(GameObject waveInfoPopupInstance)
    {
        if (waveInfoPopupInstance != null)
        {
            // Deactivated and parked. ShowNextWaveInfoPopup sets position, rows and footer again
            // on reuse.
            waveInfoPopupInstance.SetActive(false);
            waveInfoPopupPool.Add(waveInfoPopupInstance);
        }
    }

#endregion
}
