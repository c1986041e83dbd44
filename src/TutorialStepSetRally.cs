/*
 * Tutorial step in which the player drops a rally point near the cave. Start makes the cave's
 * rally uncancellable, places the textbox above the cave, adds an extra check area below the
 * textbox and raises the textbox. The textbox's finished up animation lets rallies be set. A
 * dropped rally, or units reaching their new rally point, ends the step: the game and monsters
 * resume, the check area is removed, cave controls come back and progress advances.
 * didSetRallyPoint lets only the first of these two events do this.
 */
using UnityEngine;

public class TutorialStepSetRally : TutorialStepBase {

  #region PUBLIC_VARIABLES

  public GameObject textbox;

  #endregion

  #region PRIVATE_VARIABLES

  private bool didSetRallyPoint;
  private UnitRallyHandler rallyHandler;

  #endregion

  public TutorialStepSetRally ()
  {

  }

  // Use this for initialization
  void Start ()
  {
    // FindObjectOfType returns a single cave, so only that cave's rally is made uncancellable
    // here, while the completion handlers act on every cave.
    CaveController caveController = FindObjectOfType (typeof(CaveController)) as CaveController;
    caveController.rallyHandler.canCancelRally = false;
    GameObject cave = caveController.gameObject;
    Vector3 newTextboxPosition = TutorialPointConverter.ConvertToUIPosition (cave.transform.position);
    newTextboxPosition.x += 100f;
    newTextboxPosition.y += 100;
    newTextboxPosition.z = transform.position.z;
    transform.position = newTextboxPosition;

    // Add a new check spot in the cave so user wont cancel when they drop it near the cave
    Vector2 rallyPosition = TutorialPointConverter.ConvertToGameScenePosition (newTextboxPosition);
    rallyHandler = FindObjectOfType (typeof(UnitRallyHandler)) as UnitRallyHandler;
    // The check area is centred on the textbox point mapped back to scene coordinates and moved
    // 120 down, with 100 passed alongside it.
    rallyPosition.y -= 120;
    rallyHandler.AddSecondaryCheckArea (rallyPosition, 100);

    textbox.GetComponent<TutorialTextboxController> ().OnAnimationUpComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate (HandleAnimationUpComplete);
    textbox.GetComponent<TutorialTextboxController> ().OnAnimationDownComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate (HandleAnimationDownComplete);

    textbox.GetComponent<TutorialTextboxController> ().ChangeText ("Rally your caveman here!");
    Play ();
  }

  void OnEnable ()
  {
    Messenger<int,GameObject,Vector2>.AddListener ("EventRallyDropped", OnSetRallyPointCompleted);
    Messenger.AddListener ("EventUnitNewRallyPointReached", OnRallyPointReached);
  }

  void OnDisable ()
  {
    Messenger<int,GameObject,Vector2>.RemoveListener ("EventRallyDropped", OnSetRallyPointCompleted);
    Messenger.RemoveListener ("EventUnitNewRallyPointReached", OnRallyPointReached);
  }

  public override void Load ()
  {
    base.Load ();
  }

  public override void Play ()
  {
    if (!canPlay) {
      return;
    }

    textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = false;
    textbox.GetComponent<TutorialTextboxController> ().MoveUp ();
    base.Play ();
  }

  public override void Stop ()
  {
    if (!canStop) {
      return;
    }

    base.Stop ();
  }

  #region TUTORIAL_TEXTBOX_CALLBACKS

  void HandleAnimationDownComplete ()
  {
    if (callback != null) {
      callback.OnAnimationDownComplete (this);
    }
  }

  void HandleAnimationUpComplete ()
  {
    if (callback != null) {
      callback.OnAnimationUpComplete (this);
    }

    UnitRallyHandler rally = FindObjectOfType (typeof(UnitRallyHandler)) as UnitRallyHandler;
    rally.CancelWhenTooFar = false;

    if (rally != null) {
      // Rallies can be set only once the textbox is fully up.
      rally.canSetRally = true;
    }
  }

  #endregion

  void OnRallyPointReached ()
  {
    // Units back at a point set before this step (announced in the frame it is enabled, before
    // its Start finds the rally handler) do not count.
    if (didSetRallyPoint || rallyHandler == null) return;
    Messenger.Broadcast ("EventTutorialGameResume", MessengerMode.DONT_REQUIRE_LISTENER);
    Messenger.Broadcast ("EventMonsterMovementResume", MessengerMode.DONT_REQUIRE_LISTENER);
    tutorialObjectsHandler.PauseMonsterWaves (false);
    rallyHandler.RemoveSecondayCheckArea ();
    // Turns back on the setting that HandleAnimationUpComplete turned off for this step.
    rallyHandler.CancelWhenTooFar = true;
    didSetRallyPoint = true;
    textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = false;
    textbox.GetComponent<TutorialTextboxController> ().MoveDown ();

    CaveController[] caves = FindObjectsOfType (typeof(CaveController)) as CaveController[];

    // Unlike OnSetRallyPointCompleted, this path does not give canCancelRally back to the caves.
    foreach (CaveController cave in caves) {
      cave.enableControls = true;
    }

    // Progress advances before Stop, and the lowering textbox's down callback does not advance it
    // again.
    AdvanceProgress ();
    Stop ();
  }

  void OnSetRallyPointCompleted (int caveSlotId, GameObject cave, Vector2 rallyMarkerPosition)
  {
    // A drop is announced twice in one frame (the rally handler, then the cave), and the units
    // may reach the point in that frame too: only the first advances, or the step after this one
    // is skipped.
    if (didSetRallyPoint) return;
    Messenger.Broadcast ("EventTutorialGameResume", MessengerMode.DONT_REQUIRE_LISTENER);
    Messenger.Broadcast ("EventMonsterMovementResume", MessengerMode.DONT_REQUIRE_LISTENER);
    tutorialObjectsHandler.PauseMonsterWaves (false);
    rallyHandler.RemoveSecondayCheckArea ();
    rallyHandler.CancelWhenTooFar = true;
    didSetRallyPoint = true;
    textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = false;
    textbox.GetComponent<TutorialTextboxController> ().MoveDown ();

    CaveController[] caves = FindObjectsOfType (typeof(CaveController)) as CaveController[];

    foreach (CaveController caveController in caves) {
      caveController.enableControls = true;
      // Gives back, on every cave, the rally cancelling that Start took away.
      caveController.rallyHandler.canCancelRally = true;
    }

    AdvanceProgress ();
    Stop ();
  }

  #region SPOTLIGHT_CALLBACK

  void OnSpotlightAnimatedChangeRadiusEnded (TutorialSpotlightController spotlight)
  {
    spotlightController.OnSpotlightAnimatedChangeRadiusEnded = null;
  }

  void OnSpotlightMoveAnimatedEnded (TutorialSpotlightController spotlight)
  {
    spotlightController.OnSpotlightAnimatedMoveEnded = null;
  }

  #endregion
}
