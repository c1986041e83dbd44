/*
 * Halts the game when a monster from wave 2 or later is 44% along its path, then asks the player
 * to move the hero to a cave; the step ends when cave controls open. Start picks the cave whose
 * CaveSlotId matches targetCaveSlotId and places the textbox by it. Monsters are gathered from
 * tagged objects at Load and from spawn events, and Update prunes and checks them each frame until
 * one crosses the threshold, when Play pauses everything and raises the textbox. When the textbox
 * finishes rising, caves become interactive, the hero is unfrozen and input is hooked; the first
 * touch or click starts a coroutine that opens the cave UI once the hero is within 40 units. The
 * cave-controls event unhooks input, lowers the textbox and advances progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TutorialStepInterceptMonsters : TutorialStepBase
{
    public TutorialTextboxController textBox;
    
    private List<WayPoints> monsterWaypoints = new List<WayPoints>();
    private bool trackMonstersProgress;
    /// <summary>
    /// Once true, newly found monsters no longer turn tracking back on, so Update triggers Play
    /// only once.
    /// </summary>
    private bool monsterProgressTrackingComplete;
    private int targetCaveSlotId;
    private CaveController targetCave;
    private GameObject hero;
    /// <summary>
    /// Set by the first touch or click, so only one proximity coroutine is started.
    /// </summary>
    private bool coroutineInProgress;

    // Use this for initialization
    void Start()
    {
        List<CaveController> caves = ((CaveController[])FindObjectsOfType(typeof(CaveController))).ToList();
        targetCave = caves.Find(item => item.CaveSlotId == targetCaveSlotId);

        Vector3 pos = TutorialPointConverter.ConvertToUIPosition(targetCave.transform.position);
        pos.x += 100;
        pos.y += 100;
        pos.z = transform.position.z;
        transform.position = pos;

        textBox.OnAnimationUpComplete = HandleUpAnimationComplete;
        textBox.OnAnimationDownComplete = HandleDownAnimationComplete;
        textBox.ChangeText("Move to your cave! Hurry!");
    }

    void OnEnable()
    {
        Messenger<CaveControlsUIController>.AddListener("EventCaveControlsOpened", OnCaveControlsOpened);
        Messenger<GameObject>.AddListener("EventMonsterSpawned", OnMonsterSpawned);
    }

    void OnDisable()
    {
        Messenger<CaveControlsUIController>.RemoveListener("EventCaveControlsOpened", OnCaveControlsOpened);
        Messenger<GameObject>.RemoveListener("EventMonsterSpawned", OnMonsterSpawned);
    }

    // Update is called once per frame
    void Update()
    {
        if (trackMonstersProgress)
        {
            ClearDeadMonsters();
            if (monsterWaypoints.Count > 0)
            {
                // Any tracked monster at 0.44 or more triggers Play; one at 0.50 does, one at 0.40
                // does not.
                WayPoints monster = monsterWaypoints.Find(item => item.WayPointCompletionPercentage >= 0.44f);
                if (monster != null)
                {
                    monsterProgressTrackingComplete = true;
                    trackMonstersProgress = false;
                    Play();
                }
            }
        }
    }

    IEnumerator coMonitorHeroProximityToCave()
    {
        CaveController cave = FindObjectOfType(typeof(CaveController)) as CaveController;
        // Polls every 0.3 s; the loop ends on the first check with the hero within 40 units of the
        // cave.
        while (!IsHeroNearCave(cave))
        {
            yield return new WaitForSeconds(0.3f);
        }

        // Waits one more frame and checks again before opening the UI.
        yield return null;

        if (IsHeroNearCave(cave))
        {
            cave.OpenUI();
        }
    }

    private void ClearDeadMonsters()
    {
        monsterWaypoints.RemoveAll(item => item == null);
        // Monsters that are deactivated rather than destroyed are dropped too.
        monsterWaypoints.RemoveAll(item => !item.gameObject.activeSelf);
    }

    public override void Load()
    {
        base.Load();
        hero = ((FindObjectOfType(typeof(HeroStateController)) as HeroStateController)).gameObject;

        CheckMonsters();
    }

    private void CheckMonsters()
    {
        // Uses the same wave-2-or-later rule as OnMonsterSpawned; Contains keeps a monster found
        // both here and by its spawn event from being added twice.
        GameObject[] monsters = GameObject.FindGameObjectsWithTag("monsterGround");
        foreach (GameObject monsterObject in monsters)
        {
            MonsterPrefabId monsterPrefabId = monsterObject.GetComponent<MonsterPrefabId>();
            if (monsterPrefabId.MonsterWaveId >= 2)
            {
                WayPoints waypoint = monsterObject.GetComponent<WayPoints>();
                if (!monsterWaypoints.Contains(waypoint))
                {
                    monsterWaypoints.Add(waypoint);
                    if (!monsterProgressTrackingComplete)
                    {
                        trackMonstersProgress = true;
                    }
                }
            }
        }
    }

    public override void Play()
    {
        base.Play();

        // Both pauses are broadcast without requiring a listener, then the hero and waves are held
        // as well.
        Messenger.Broadcast("EventTutorialGamePause", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("EventMonsterMovementPause", MessengerMode.DONT_REQUIRE_LISTENER);
        tutorialObjectsHandler.FreezeHero(true);
        tutorialObjectsHandler.PauseMonsterWaves(true);

        textBox.MoveUp();
    }

    public override void Stop()
    {
        base.Stop();

        // If the hero is already in range of the cave when the step stops, its UI is opened
        // directly.
        CaveController cc = FindObjectOfType(typeof(CaveController)) as CaveController;
        if (cc.heroInteractableController.IsHeroInRange)
        {
            cc.OpenUI();
        }
    }

    private void HandleUpAnimationComplete()
    {
        if (callback != null)
        {
            callback.OnAnimationUpComplete(this);
        }

        // Every cave becomes interactive with controls enabled, and radius previews are switched
        // on.
        CaveController[] allCaves = (CaveController[])FindObjectsOfType(typeof(CaveController));
        foreach (CaveController cv in allCaves)
        {
            cv.interactable = true;
            cv.enableControls = true;
            RadiusPreviewsHandler.EnableRadiusDisplay = true;
        }

        inputDispatcher.enabled = true;
        // These handlers stay hooked until OnCaveControlsOpened removes them.
        inputDispatcher.OnTouchBegan += OnTouchDown;
        inputDispatcher.EventMouseDown += OnMouseDown;

        tutorialObjectsHandler.FreezeHero(false);
    }

    private bool IsHeroNearCave(CaveController cc)
    {
        float distance = Vector2DHelper.DistanceBetwenPoints(hero.transform.position, cc.transform.position);
        // Within 40 units, measured by Vector2DHelper, counts as near.
        return distance <= 40f;
    }

    private void HandleDownAnimationComplete()
    {
        if (callback != null)
        {
            callback.OnAnimationDownComplete(this);
        }
    }

    private void OnMouseDown(Vector3 location)
    {
        if (coroutineInProgress)
        {
            return;
        }

        coroutineInProgress = true;
        StartCoroutine(coMonitorHeroProximityToCave());
    }

    private void OnTouchDown(Touch touch)
    {
        if (coroutineInProgress)
        {
            return;
        }

        coroutineInProgress = true;
        StartCoroutine(coMonitorHeroProximityToCave());
    }

    private void OnMonsterSpawned(GameObject monster)
    {
        MonsterPrefabId monsterPrefabId = monster.GetComponent<MonsterPrefabId>();
        if (monsterPrefabId.MonsterWaveId >= 2)
        {
            WayPoints waypoint = monster.GetComponent<WayPoints>();
            if (!monsterWaypoints.Contains(waypoint))
            {
                monsterWaypoints.Add(waypoint);
                if (!monsterProgressTrackingComplete)
                {
                    trackMonstersProgress = true;
                }
            }
        }
    }

    private void OnCaveControlsOpened(CaveControlsUIController controls)
    {
        inputDispatcher.OnTouchBegan -= OnTouchDown;
        inputDispatcher.EventMouseDown -= OnMouseDown;
        textBox.MoveDown();
        AdvanceProgress();
    }
}
