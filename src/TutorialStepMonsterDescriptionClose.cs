/*
 * Tutorial step that waits for the new-monster stats popup to be closed. On Load it pulses the
 * popup's close button, pauses monster waves and raises a textbox pointing at it. When the popup
 * reports that it has closed, the step undoes both and advances progress. The input dispatcher is
 * switched back on only once the textbox is fully up.
 */
using UnityEngine;

public class TutorialStepMonsterDescriptionClose : TutorialStepBase {

  #region PUBLIC_VARIABLES

  public GameObject textbox;

  #endregion


  public TutorialStepMonsterDescriptionClose ()
  {
  }

  // Use this for initialization
  private void Start ()
  {
    // A fixed local position, not derived from any scene object.
    transform.localPosition = new Vector3 (-1735, 957, -11);
    textbox.GetComponent<TutorialTextboxController> ().OnAnimationUpComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate (HandleAnimationUpComplete);
    textbox.GetComponent<TutorialTextboxController> ().OnAnimationDownComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate (HandleAnimationDownComplete);

    textbox.GetComponent<TutorialTextboxController> ().ChangeText ("Tap here to close.");
  }

  void OnEnable ()
  {
    Messenger.AddListener ("EventNewMonsterStatsPopupClosed", OnNewMonsterStatsPopupClosed);
  }

  void OnDisable ()
  {
    Messenger.RemoveListener ("EventNewMonsterStatsPopupClosed", OnNewMonsterStatsPopupClosed);
  }

  public override void Load ()
  {
    base.Load ();

    NewMonsterStatsPopUp newMonsterStatsPopUp = FindObjectOfType (typeof(NewMonsterStatsPopUp)) as NewMonsterStatsPopUp;
    newMonsterStatsPopUp.PulseCloseButton (true);

    tutorialObjectsHandler.PauseMonsterWaves (true);
    // Nothing else plays this step: its textbox comes up as it loads, as the other steps' do.
    Play ();
  }

  public override void Play ()
  {
    // Unlike the other steps, ignoreTimeScale is set to true here and in Stop, and canPlay is not
    // checked before raising the textbox.
    textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = true;
    textbox.GetComponent<TutorialTextboxController> ().MoveUp ();
  }

  public override void Stop ()
  {
    textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = true;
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

    // Input comes back only after the up animation has finished.
    inputDispatcher.enabled = true;
  }

  #endregion

  void OnNewMonsterStatsPopupClosed ()
  {
    NewMonsterStatsPopUp newMonsterStatsPopUp = FindObjectOfType (typeof(NewMonsterStatsPopUp)) as NewMonsterStatsPopUp;
    // Load found the popup the same way; both lookups expect a NewMonsterStatsPopUp to be in the
    // scene.
    newMonsterStatsPopUp.PulseCloseButton (false);

    tutorialObjectsHandler.PauseMonsterWaves (false);

    // Progress advances straight from the close event; this step does not lower the textbox
    // itself.
    AdvanceProgress ();
  }
}
