/*
 * Drives a tutorial step around a new-monster alert. When an alert spawns, the step parks beside
 * it, raises its textbox, and only then lets the alert be clicked. A click lowers the textbox.
 * When that animation finishes, the alert is removed, its monster's description popup is shown and
 * progress advances. Load must run first, because it subscribes to the spawn event, and the alert
 * stored on spawn is then used by every later handler.
 */
using UnityEngine;

public class TutorialStepMonsterAlertAppears : TutorialStepBase {

  public GameObject textbox;
  private bool isClose;
  private NewMonsterAlert newMonsterAlert;
  /// <summary>
  /// Set once the click handler has unsubscribed itself, so OnDisable does not remove that listener
  /// a second time.
  /// </summary>
  private bool alertClicked;

  public TutorialStepMonsterAlertAppears ()
  {
  }

  // Use this for initialization
  private void Start ()
  {
    textbox.GetComponent<TutorialTextboxController> ().OnAnimationUpComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate (HandleAnimationUpComplete);
    textbox.GetComponent<TutorialTextboxController> ().OnAnimationDownComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate (HandleAnimationDownComplete);

    textbox.GetComponent<TutorialTextboxController> ().ChangeText ("Monster info!");

  }

  void OnEnable ()
  {
    Messenger<NewMonsterAlert>.AddListener ("savethecave.event.newmonsteralert.button.clicked", OnNewMonsterAlertClicked);
  }

  void OnDisable ()
  {
    if (!alertClicked)
      Messenger<NewMonsterAlert>.RemoveListener ("savethecave.event.newmonsteralert.button.clicked", OnNewMonsterAlertClicked);
    Messenger<NewMonsterAlert>.RemoveListener ("savethecave.event.newmonsteralert.spawn", OnNewMonsterAlertSpawned);
  }

  public override void Load ()
  {
    base.Load ();
    Messenger<NewMonsterAlert>.AddListener ("savethecave.event.newmonsteralert.spawn", OnNewMonsterAlertSpawned);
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

    // Destroy is deferred to the end of the frame, so the alert's MonsterData can still be read
    // just below.
    Destroy (newMonsterAlert.gameObject);

    // Show description popup
    GameController gameController = FindObjectOfType (typeof(GameController)) as GameController;
    NewMonsterManager newMonsterManager = gameController.NewMonsterManager;
    newMonsterManager.ShowMonsterDescriptionPopup (newMonsterAlert.MonsterData);
    Stop ();
    AdvanceProgress ();
  }

  void HandleAnimationUpComplete ()
  {
    if (callback != null) {
      callback.OnAnimationUpComplete (this);
    }

    // The alert stays unclickable from spawn until the textbox has finished rising, so the click
    // cannot arrive before the text is on screen.
    newMonsterAlert.Clickable = true;
  }

  #endregion

  void OnNewMonsterAlertSpawned (NewMonsterAlert alert)
  {
    newMonsterAlert = alert;
    newMonsterAlert.Clickable = false;
    // Stops the alert from opening the description popup on its own; this step shows it later, in
    // HandleAnimationDownComplete.
    newMonsterAlert.spawnDescriptionPopupOnClick = false;

    // Places the step up and to the right of the alert, in the alert's own coordinates and without
    // UI conversion, keeping this object's depth: an alert at (100, 200) puts it at (255, 280).
    Vector3 position = newMonsterAlert.transform.position;
    position.x += 155f;
    position.y += 80f;
    position.z = transform.position.z;
    transform.position = position;

    Play ();
  }

  void OnNewMonsterAlertClicked (NewMonsterAlert alert)
  {
    alertClicked = true;
    // After this, further clicks do nothing; the textbox lowering leads on to
    // HandleAnimationDownComplete.
    Messenger<NewMonsterAlert>.RemoveListener ("savethecave.event.newmonsteralert.button.clicked", OnNewMonsterAlertClicked);

    textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = false;
    textbox.GetComponent<TutorialTextboxController> ().MoveDown ();

    NewMonsterManager newMonsterManager = FindObjectOfType (typeof(NewMonsterManager)) as NewMonsterManager;

    if (newMonsterManager != null) {
      // Cleared only when a NewMonsterManager is found in the scene.
      newMonsterManager.forcedSpawn = false;
    }
  }


  #region SPOTLIGHT_CALLBACK

  void OnSpotlightAnimatedChangeRadiusEnded (TutorialSpotlightController spotlight)
  {
    spotlightController.OnSpotlightAnimatedChangeRadiusEnded = null;
  }

  void OnSpotlightMoveAnimatedEnded (TutorialSpotlightController spotlight)
  {
    spotlightController.OnSpotlightAnimatedMoveEnded = null;

    if (isClose) {
      GameController gameController = FindObjectOfType (typeof(GameController)) as GameController;
      gameController.NewMonsterManager.ShowMonsterDescriptionPopup (newMonsterAlert.MonsterData);

      Destroy (newMonsterAlert.gameObject);
      AdvanceProgress ();
    } else {
      textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = false;
      textbox.GetComponent<TutorialTextboxController> ().MoveUp ();
    }
  }

  #endregion
}
