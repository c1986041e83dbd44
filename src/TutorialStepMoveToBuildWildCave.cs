/*
 * Tutorial step that leads the hero to cave slot 0 so a cave can be built there. Load finds and
 * activates the slot, and Start places the textbox above it and calls Play, which after a short
 * delay moves the spotlight onto the slot. When that move ends, the textbox rises and the slot
 * blinks. Clicking the spotlight sends the hero to the slot, and reaching it freezes the hero. The
 * build-cave UI opening then lowers the textbox, whose finished animation advances progress. Start
 * reads the slot that Load sets, so Load has to run before this object's first frame.
 */
using UnityEngine;

public class TutorialStepMoveToBuildWildCave : TutorialStepBase {

  public GameObject textbox;
  private Vector3 targetPosition;
  private bool buildHutOpen;
  private const int targetCaveSlotID = 0;
  private CaveSlotController caveSlot;
  private HeroStateController hsc;

  public TutorialStepMoveToBuildWildCave ()
  {
  }

  // Use this for initialization
  private void Start ()
  {
    // The spotlight target keeps the slot's scene x and y with a fixed z of -550. The textbox
    // position instead goes through the UI conversion and is then nudged 10 right and 120 up.
    targetPosition = new Vector3 (caveSlot.gameObject.transform.position.x, caveSlot.gameObject.transform.position.y, -550);
    Vector3 newPosition = TutorialPointConverter.ConvertToUIPosition (caveSlot.gameObject.transform.position);
    newPosition.x += 10f;
    newPosition.y += 120f;
    newPosition.z = transform.position.z;
    transform.position = newPosition;

    textbox.GetComponent<TutorialTextboxController> ().OnAnimationUpComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate (HandleAnimationUpComplete);
    textbox.GetComponent<TutorialTextboxController> ().OnAnimationDownComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate (HandleAnimationDownComplete);

    textbox.GetComponent<TutorialTextboxController> ().ChangeText ("TAP to move here.");
    Play ();
  }

  public void OnEnable ()
  {
    Messenger<CaveSlotController>.AddListener ("EventCaveSlotInRange", OnCaveSlotInRange);
    MessagingExtension.AddGlobalEventListener<BuildCaveUIController> (gameObject, "BuildCaveUIController.EventOpened", OnBuildCaveUIOpened);
    spotlightController.OnSpotlightClicked += OnSpotlightClicked;
  }

  public void OnDisable ()
  {
    Messenger<CaveSlotController>.RemoveListener ("EventCaveSlotInRange", OnCaveSlotInRange);
    MessagingExtension.RemoveGlobalEventListener<BuildCaveUIController> (gameObject, "BuildCaveUIController.EventOpened", OnBuildCaveUIOpened);
    spotlightController.OnSpotlightClicked -= OnSpotlightClicked;
  }

  public override void Load ()
  {
    base.Load ();
    hsc = FindObjectOfType (typeof(HeroStateController)) as HeroStateController;
    tutorialObjectsHandler.ActivateCaveSlot (targetCaveSlotID, true);
    caveSlot = tutorialObjectsHandler.caveSlotsManager.GetCaveSlotWithID (targetCaveSlotID);
  }

  public override void Play ()
  {
    if (!canPlay) {
      return;
    }

    // Invoke counts scaled game time, so the 0.01-second delay before DelayedPlay stretches if the
    // time scale is lowered.
    Invoke ("DelayedPlay", 0.01f);
  }

  void DelayedPlay ()
  {
    // Sets the radius to 20 with a duration of 0, then starts the move; only the move's end is
    // listened for.
    spotlightController.ChangeRadius (20f, 0f, false);
    spotlightController.Move (targetPosition, 300f, true);
    spotlightController.OnSpotlightAnimatedMoveEnded = OnSpotlightMoveAnimatedEnded;
  }

  public override void Stop ()
  {
    if (!canStop) {
      return;
    }

    textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = false;
    textbox.GetComponent<TutorialTextboxController> ().MoveDown ();
  }

  #region TUTORIAL_TEXTBOX_CALLBACKS

  void HandleAnimationDownComplete ()
  {
    if (callback != null) {
      callback.OnAnimationDownComplete (this);
    }

    AdvanceProgress ();
  }

  void HandleAnimationUpComplete ()
  {
    if (callback != null) {
      callback.OnAnimationUpComplete (this);
    }
  }

  #endregion

  #region OTHER CALLBACKS

  void OnCaveSlotInRange (CaveSlotController caveSlotController)
  {
    // The event's argument is not read, so whichever slot comes into range, the stored target slot
    // is the one changed.
    caveSlot.Interactable = false;
    caveSlot.Blink = false;

    tutorialObjectsHandler.FreezeHero (true);

    // Touch is disabled exactly when FreezeHero reports the hero frozen, which the line above has
    // just requested.
    hsc.heroTouchHandler.disableTouch = hsc.FreezeHero;
  }

  void OnBuildCaveUIOpened (BuildCaveUIController buildCaveUIController)
  {
    buildCaveUIController.EnableButtonClicks (false);
    // Stop lowers the textbox, and HandleAnimationDownComplete then advances progress.
    Stop ();
  }

  void OnSpotlightAnimatedChangeRadiusEnded (TutorialSpotlightController spotlight)
  {
  }

  void OnSpotlightMoveAnimatedEnded (TutorialSpotlightController spotlight)
  {
    // Cleared first so later spotlight moves do not run this handler again.
    spotlight.OnSpotlightAnimatedMoveEnded = null;

    textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = false;
    textbox.GetComponent<TutorialTextboxController> ().MoveUp ();
    caveSlot.Blink = true;
    caveSlot.gameObject.SetActive (true);
    tutorialObjectsHandler.FreezeHero (false);
  }

  void OnSpotlightClicked ()
  {
    // Sends the hero walking to the slot and turns hero touch off while it goes.
    if (hsc != null) {
      hsc.heroTouchHandler.disableTouch = true;
      hsc.movementController.TargetLocation = caveSlot.transform.position;
    }
  }

  #endregion
}
