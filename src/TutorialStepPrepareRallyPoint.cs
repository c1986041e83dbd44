/*
 * Tutorial step that asks the player to pick the rally flag of the cave in slot 0. Start puts the
 * textbox beside that cave, and Load resumes the tutorial game and raises the textbox. Selecting
 * the rally of slot 0 lowers the textbox and advances progress at once.
 */
using UnityEngine;

public class TutorialStepPrepareRallyPoint : TutorialStepBase {

  #region PUBLIC_VARIABLES

  public GameObject textbox;

  #endregion

  private const int targetCaveSlotID = 0;

  public TutorialStepPrepareRallyPoint ()
  {
  }

  #region STEP_FUNCTIONS

  // Use this for initialization
  private void Start ()
  {
    // Find the cave object to point
    CaveController[] caveControllers = FindObjectsOfType (typeof(CaveController)) as CaveController[];

    // Only the first cave with slot id 0 is used; if there is none, the step keeps its current
    // position.
    foreach (CaveController caveController in caveControllers) {
      if (caveController.CaveSlotId == targetCaveSlotID) {
        Vector3 newPosition = TutorialPointConverter.ConvertToUIPosition (caveController.transform.position);
        // The offset is applied after the UI conversion: a cave at UI (400, 300) puts the textbox
        // at (570, 370).
        newPosition.x += 170;
        newPosition.y += 70;
        newPosition.z = transform.position.z;
        transform.position = newPosition;
        break;
      }
    }

    textbox.GetComponent<TutorialTextboxController> ().OnAnimationUpComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate (HandleAnimationUpComplete);
    textbox.GetComponent<TutorialTextboxController> ().OnAnimationDownComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate (HandleAnimationDownComplete);

    textbox.GetComponent<TutorialTextboxController> ().ChangeText ("Rally Flag");
  }
  #endregion

  void OnEnable ()
  {
    Messenger<int>.AddListener ("EventRallySelected", OnRallySelected);
  }

  void OnDisable ()
  {
    Messenger<int>.RemoveListener ("EventRallySelected", OnRallySelected);
  }

  public override void Load ()
  {
    base.Load ();
    Messenger.Broadcast ("EventTutorialGameResume", MessengerMode.DONT_REQUIRE_LISTENER);
    // Raised directly rather than through Play, so canPlay is not checked and ignoreTimeScale is
    // left as it was.
    textbox.GetComponent<TutorialTextboxController> ().MoveUp ();
  }

  public override void Play ()
  {
    if (!canPlay) {
      return;
    }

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
  }

  #endregion

  void OnRallySelected (int caveSlotId)
  {
    // Selections for any other slot are ignored.
    if (caveSlotId == targetCaveSlotID) {
      textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = false;
      textbox.GetComponent<TutorialTextboxController> ().MoveDown ();
      Stop ();
      // Progress advances here without waiting for the textbox to finish lowering;
      // HandleAnimationDownComplete only forwards the event.
      AdvanceProgress ();
    }
  }
}
