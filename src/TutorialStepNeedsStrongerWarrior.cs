/*
 * Tutorial step that points at cave slot 1 and walks the player into building a stronger cave
 * there. Load finds the slot among the children of the object tagged "Slots", then places and
 * raises the textbox. Once the textbox is up, the hero is unfrozen, the slot is activated and set
 * blinking, and "tankCave" is unlocked. When that slot comes into range, the step opens its
 * build-cave UI with the "gruntCave" button turned off. The UI's opened event then disables its
 * clicks and lowers the textbox, whose finished animation advances progress.
 */
using UnityEngine;

public class TutorialStepNeedsStrongerWarrior: TutorialStepBase {

  #region PUBLIC_VARIABLES

  public GameObject textbox;

  private bool buildHutOpen;
  private const int targetSlotID = 1;
  private GameObject buildableSlot;

  #endregion

  public TutorialStepNeedsStrongerWarrior ()
  {
  }

  // Use this for initialization
  private void Start ()
  {
  }

  private void OnEnable ()
  {
    Messenger<CaveSlotController>.AddListener ("EventCaveSlotInRange", OnCaveSlotInRange);
    MessagingExtension.AddGlobalEventListener<BuildCaveUIController> (gameObject, "BuildCaveUIController.EventOpened", OnBuildCaveUIOpened);
  }

  private void OnDisable ()
  {
    Messenger<CaveSlotController>.RemoveListener ("EventCaveSlotInRange", OnCaveSlotInRange);
    MessagingExtension.RemoveGlobalEventListener<BuildCaveUIController> (gameObject, "BuildCaveUIController.EventOpened", OnBuildCaveUIOpened);
  }

  public override void Load ()
  {
    base.Load ();

    GameObject slotsObject = GameObject.FindGameObjectWithTag ("Slots");

    // There is no break, so if several children carry id 1 the last one wins; every child is
    // expected to have a CaveSlotController.
    for (int i = 0; i < slotsObject.transform.childCount; i++) {
      GameObject slotNode = slotsObject.transform.GetChild (i).gameObject;

      if (slotNode.GetComponent<CaveSlotController> ().caveSlotId == targetSlotID) {
        buildableSlot = slotNode.gameObject;
      }
    }

    // Move textbox to the new cave
    Vector3 newTextBoxPosition = buildableSlot.transform.position;
    // The offset is added in scene coordinates before the UI conversion: a slot at (200, 50)
    // becomes (320, 150) and is then converted.
    newTextBoxPosition.x += 120;
    newTextBoxPosition.y += 100;
    newTextBoxPosition.z = gameObject.transform.position.z;
    gameObject.transform.position = TutorialPointConverter.ConvertToUIPosition (newTextBoxPosition);

    // Wired here, before the Play call below, so the up and down callbacks are in place when the
    // textbox first moves.
    textbox.GetComponent<TutorialTextboxController> ().OnAnimationUpComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate (HandleAnimationUpComplete);
    textbox.GetComponent<TutorialTextboxController> ().OnAnimationDownComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate (HandleAnimationDownComplete);

    textbox.GetComponent<TutorialTextboxController> ().ChangeText ("We need a stronger warrior!");
    Play ();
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

    textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = false;
    textbox.GetComponent<TutorialTextboxController> ().MoveDown ();
    base.Stop ();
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

    // Unfreezes the hero that was held while the textbox rose.
    tutorialObjectsHandler.FreezeHero (false);

    buildableSlot.SetActive (true);
    buildableSlot.GetComponent<CaveSlotController> ().Interactable = true;
    buildableSlot.GetComponent<CaveSlotController> ().Blink = true;

    GameController gameController = FindObjectOfType (typeof(GameController)) as GameController;

    // The check keeps UnlockCave from being called for a cave that is already unlocked.
    if (!gameController.LevelManager.IsCaveUnlock ("tankCave")) {
      gameController.LevelManager.UnlockCave ("tankCave");
    }
  }

  #endregion

  #region SPOTLIGHT_CALLBACK

  void OnSpotlightAnimatedChangeRadiusEnded (TutorialSpotlightController spotlight)
  {
    spotlightController.OnSpotlightAnimatedChangeRadiusEnded = null;
  }

  void OnSpotlightMoveAnimatedEnded (TutorialSpotlightController spotlight)
  {
    spotlightController.OnSpotlightAnimatedMoveEnded = null;

    textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = false;
    textbox.GetComponent<TutorialTextboxController> ().MoveUp ();
  }

  #endregion

  #region OTHER CALLBACKS

  void OnCaveSlotInRange (CaveSlotController caveSlot)
  {
    // Slots other than the target are ignored.
    if (buildableSlot.GetComponent<CaveSlotController> () != caveSlot) {
      return;
    }

    tutorialObjectsHandler.FreezeHero (true);
    buildableSlot.GetComponent<CaveSlotController> ().Interactable = false;
    buildableSlot.GetComponent<CaveSlotController> ().Blink = false;

    // Open Build Hut UI Here
    buildableSlot.GetComponent<CaveSlotController> ().OpenBuildCaveUI ();

    // Looks up the build UI after OpenBuildCaveUI has run and turns off its "gruntCave" button.
    BuildCaveUIController buildCaveUIController = FindObjectOfType (typeof(BuildCaveUIController)) as BuildCaveUIController;
    buildCaveUIController.SetEnableCaveButton ("gruntCave", false);
  }

  void OnBuildCaveUIOpened (BuildCaveUIController buildCaveUI)
  {
    buildCaveUI.EnableButtonClicks (false);
    // Stop lowers the textbox, and its down callback advances progress; button clicks in the build
    // UI stay off from here.
    Stop ();
  }

  /// <summary>
  /// Stops the step when the given slot is the target and buildHutOpen is false; any other slot is
  /// logged and ignored.
  /// </summary>
  void OnBuildHutOpen (CaveSlotController caveSlot)
  {
    if (buildableSlot.GetComponent<CaveSlotController> () != caveSlot) {
      Debug.Log ("return");
      return;
    }

    if (!buildHutOpen) {
      Stop ();
    }
  }

  #endregion
}
