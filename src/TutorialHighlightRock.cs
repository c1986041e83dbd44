/*
 * Teaches standing by a rock to throw stones, in two spotlight phases told apart by radiusExpand.
 * Play runs from Start when the wave is 3 or later, or 3 seconds after a monster keyed
 * "icthyronis" enters the combat zone; if the RockThrowIntroDone pref exists it just advances.
 * Otherwise the spotlight shrinks onto the rock, the game pauses, and once the textbox is up
 * Update polls the hero's distance. Reaching the rock saves the pref and leads to Advance, which
 * widens the spotlight, resumes the game and advances the step.
 */
using UnityEngine;

public class TutorialHighlightRock : TutorialStepBase
{
    public TutorialTextboxController textBoxController;
    public TutorialTextboxController otherTextBoxController;

    private GameObject hero;
    private GameObject targetRock;

    private bool checkForRock;
    private bool radiusExpand;
    private bool beakyPresent;

    private bool started;
    private bool clicked;

    void Start()
    {
        textBoxController.OnAnimationUpComplete = HandleUpComplete;
        textBoxController.OnAnimationDownComplete = HandleDownComplete;

        textBoxController.ChangeText("Stand by this rock to throw stones!");

        otherTextBoxController.OnAnimationUpComplete = OtherHandleUpComplete;
        otherTextBoxController.OnAnimationDownComplete = HandleDownComplete;

        otherTextBoxController.ChangeText("Oops! Basher can only throw punches, not stones!");

        beakyPresent = IsBeakyPresent();

        if(beakyPresent == true)
            Play();
    }

    private bool IsBeakyPresent()
    {
        MonsterWavesHandler monsterHandler = FindObjectOfType(typeof(MonsterWavesHandler)) as MonsterWavesHandler;

        // For example wave 2 gives false, so Play waits for the combat-zone event instead.
        return monsterHandler.CurrentWave >= 3;
    }

    void OnEnable()
    {
        Messenger<string>.AddListener("EventWaveEnteredCombatZone", OnMonsterEnteredCombatZone);
        Messenger<Wave>.AddListener("EventWaveStarted", OnWaveStarted);

        spotlightController.OnSpotlightClicked += OnSpotlightClicked;
    }

    void OnDisable()
    {
        Messenger<string>.RemoveListener("EventWaveEnteredCombatZone", OnMonsterEnteredCombatZone);
        Messenger<Wave>.RemoveListener("EventWaveStarted", OnWaveStarted);

        spotlightController.OnSpotlightClicked -= OnSpotlightClicked;
    }

    void Update()
    {
        if(checkForRock)
        {
            float distance = Vector2DHelper.DistanceBetwenPoints(hero.transform.position, targetRock.transform.position);

            // Runs once: checkForRock is cleared here, and radiusExpand makes the next
            // radius-change callback take its advance branch.
            if(distance <= 65)
            {
                checkForRock = false;
                radiusExpand = true;

                // Once saved, every later Play of this step skips straight to AdvanceProgress.
                if(PlayerPrefs.HasKey("RockThrowIntroDone") == false)
                {
                    PlayerPrefs.SetInt("RockThrowIntroDone", 1);
                    PlayerPrefs.Save();
                }

                textBoxController.MoveDown();

                // A hero with a ranged combat controller advances now; any other hero first shows
                // the second textbox, whose up handler calls Advance after 0.5 seconds.
                if(hero.GetComponent<HeroRangedCombatController>() != null)
                    Advance();
                else
                    otherTextBoxController.MoveUp();
            }
        }
    }

    private void Advance()
    {
        spotlightController.ChangeRadius(300, 200, true);
        // Reassigned while radiusExpand is already true, so the end of this radius change takes
        // the advance branch; the broadcasts below undo the pause from the first phase.
        spotlightController.OnSpotlightAnimatedChangeRadiusEnded = OnSpotlightRadiusChanged;

        Messenger.Broadcast("EventTutorialGameResume", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("EventMonsterMovementResume", MessengerMode.DONT_REQUIRE_LISTENER);
        tutorialObjectsHandler.PauseMonsterWaves(false);
    }

    private void GetCorrectRock()
    {
        // Rock 4 by default and rock 1 on wave 4; for example wave 3 targets rock 4. The first
        // child of RockSprites with a matching rockID is taken.
        int rockID = 4;
        MonsterWavesHandler monsterHandler = FindObjectOfType(typeof(MonsterWavesHandler)) as MonsterWavesHandler;

        if(monsterHandler.CurrentWave == 4)
            rockID = 1;

        GameObject rockParent = GameObject.Find("RockSprites");

        foreach(Transform t in rockParent.transform)
        {
            if(t.gameObject.GetComponent<RockController>().rockID == rockID)
            {
                targetRock = t.gameObject;
                break;
            }
        }

        Vector3 offset = TutorialPointConverter.ConvertToUIPosition(targetRock.transform.position, null, null);

        offset.x -= 85;
        offset.y += 100;

        transform.position = offset;
    }

    public override void Load()
    {
        base.Load();

        HeroStateController stateController = FindObjectOfType(typeof(HeroStateController)) as HeroStateController;
        hero = stateController.gameObject;

        GetCorrectRock();
    }

    public override void Play()
    {
        base.Play();

        // Intro already done: enable ranged combat when present and finish without showing the
        // spotlight.
        if(PlayerPrefs.HasKey("RockThrowIntroDone"))
        {
            HeroStateController stateController = FindObjectOfType(typeof(HeroStateController)) as HeroStateController;
            if(stateController.rangedCombatController != null)
                stateController.rangedCombatController.EnableCombat = true;

            AdvanceProgress();

            return;
        }

        tutorialObjectsHandler.FreezeHero(true);

        spotlightController.On = true;

        // Re-resolved here because the wave, and so the rock, may have changed since Load.
        GetCorrectRock();

        Vector3 pos = targetRock.transform.position;
        pos.y += 20; //rock position is screwed up. this is to kinda center them.
        spotlightController.Move(pos, 0, false);
        spotlightController.ChangeRadius(30, 200, true);
        // radiusExpand is still false, so the end of this shrink runs the pause branch of
        // OnSpotlightRadiusChanged.
        spotlightController.OnSpotlightAnimatedChangeRadiusEnded = OnSpotlightRadiusChanged;
    }

    public override void Stop()
    {
        base.Stop();

        tutorialObjectsHandler.FreezeHero(false);
    }

    private void HandleUpComplete()
    {
        // Only acts once the textbox has finished rising; then rock polling in Update starts.
        if(textBoxController.IsUp == true)
        {
            HeroStateController stateController = FindObjectOfType(typeof(HeroStateController)) as HeroStateController;
            if(stateController.rangedCombatController != null)
                stateController.rangedCombatController.EnableCombat = true;

            checkForRock = true;
        }
    }

    private void OtherHandleUpComplete()
    {
        if(otherTextBoxController.IsUp == true)
        {
            Invoke("Advance", 0.5f);
        }
    }

    private void HandleDownComplete()
    {
    }

    private void OnSpotlightMoveEnded(TutorialSpotlightController spotlight)
    {
    }

    private void OnSpotlightRadiusChanged(TutorialSpotlightController spotlight)
    {
        // The two ifs form exclusive phases, since the first branch leaves radiusExpand unchanged.
        // The first phase pauses the game, monster movement and waves, raises the textbox and sets
        // started so spotlight clicks count.
        if(radiusExpand == false)
        {
            Messenger.Broadcast("EventTutorialGamePause", MessengerMode.DONT_REQUIRE_LISTENER);
            Messenger.Broadcast("EventMonsterMovementPause", MessengerMode.DONT_REQUIRE_LISTENER);

            tutorialObjectsHandler.PauseMonsterWaves(true);
            textBoxController.MoveUp();
            inputDispatcher.enabled = true;
            started = true;
        }

        if(radiusExpand == true)
        {
            hero.GetComponent<HeroTouchHandler>().disableTouch = false;

            if(otherTextBoxController.IsUp)
                otherTextBoxController.MoveDown();

            AdvanceProgress();
        }
    }

    private void OnSpotlightClicked()
    {
        // Clicks before the pause phase, and any after the first, are ignored.
        if(started == false)
            return;

        if(clicked == true)
            return;

        clicked = true;

        hero.GetComponent<HeroMovementController>().TargetLocation = targetRock.transform.position;
        // Touch stays off until the expand phase so the player cannot send the hero away from the
        // rock.
        hero.GetComponent<HeroTouchHandler>().disableTouch = true;
    }

    private void OnMonsterEnteredCombatZone(string monsterKey)
    {
        // Only the first such monster schedules Play, and only when Start did not already play for
        // wave 3 or later.
        if(beakyPresent == true)
            return;

        if(monsterKey.Equals("icthyronis"))
        {
            beakyPresent = true;

            Invoke("Play", 3f);
        }
    }

    private void OnWaveStarted(Wave waveData)
    {
        // The wave number picks the rock, so the target and this step's position are refreshed on
        // each new wave.
        GetCorrectRock();
    }
}
