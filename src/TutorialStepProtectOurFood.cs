/*
 * Tutorial step that introduces the food altar. Play moves the step beside the altar and animates
 * the spotlight onto it, and the end of the radius animation raises the textbox. Once the textbox
 * is up, an arrow starts looping and an extra clickable object is placed over the altar. The first
 * tap on that object lowers the textbox and removes the object, and the end of that animation
 * advances progress.
 */
using UnityEngine;

public class TutorialStepProtectOurFood : TutorialStepBase {

  #region PUBLIC_VARIABLES

  public GameObject textbox;

  #endregion

  private bool canTouch;
  private GameObject fakeAltar;

  public TutorialStepProtectOurFood ()
  {
  }

  private void Awake ()
  {
  }

  // Use this for initialization
  private void Start ()
  {
    textbox.GetComponent<TutorialTextboxController> ().OnAnimationUpComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate (HandleAnimationUpComplete);
    textbox.GetComponent<TutorialTextboxController> ().OnAnimationDownComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate (HandleAnimationDownComplete);

    textbox.GetComponent<TutorialTextboxController> ().ChangeText ("This is your Cave! \n( tap to continue )");
  }

  private void RepositionSpotlight ()
  {
    // The altar's scene position is offset by (-55, 96) before the UI conversion, keeping this
    // object's z: an altar at (300, 100) gives (245, 196).
    FoodAltarController foodAltar = FindObjectOfType (typeof(FoodAltarController)) as FoodAltarController;

    Vector3 position = foodAltar.transform.position;
    position += new Vector3 (-55, 96, 0);
    position.z = transform.position.z;
    transform.position = TutorialPointConverter.ConvertToUIPosition (position);
  }

  private void CreateFakeAltar (FoodAltarController foodAltar)
  {
    // Placed on the "UIElements" layer at the altar's UI position. It carries only a collider and
    // a tk2dUIItem, so it catches the tap without drawing anything.
    fakeAltar = new GameObject ("FakeAltar");
    fakeAltar.transform.position = TutorialPointConverter.ConvertToUIPosition (foodAltar.transform.position);
    fakeAltar.layer = LayerMask.NameToLayer ("UIElements");

    BoxCollider boxCollider = fakeAltar.AddComponent (typeof(BoxCollider)) as BoxCollider;
    // A thin box 280 wide and 220 high, shifted 30 units left of the altar point.
    boxCollider.center = new Vector3 (-30, 2.75f, 0);
    boxCollider.size = new Vector3 (280, 220, 0.2f);

    tk2dUIItem addUIItem = fakeAltar.AddComponent<tk2dUIItem> ();
    addUIItem.OnClick += OnFoodAltarClicked;
  }

  void OnEnable ()
  {
  }

  void OnDisable ()
  {
  }

  public override void Load ()
  {
    base.Load ();
    Play ();
  }

  public override void Play ()
  {
    if (!canPlay) {
      return;
    }

    RepositionSpotlight ();
    // Registered before the radius change starts, so the change's end reaches
    // OnSpotlightAnimatedChangeRadiusEnded, which raises the textbox.
    spotlightController.OnSpotlightAnimatedChangeRadiusEnded = OnSpotlightAnimatedChangeRadiusEnded;
    spotlightController.On = true;

    FoodAltarController foodAltar = FindObjectOfType (typeof(FoodAltarController)) as FoodAltarController;
    // The spotlight centre sits 40 units left of the altar in scene coordinates: an altar at (300,
    // 100) gives (260, 100).
    Vector2 position = new Vector2 (foodAltar.transform.position.x - 40, foodAltar.transform.position.y);
    spotlightController.Move (position, 1f, false);
    spotlightController.ChangeRadius (30f, 50f, true);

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

    AdvanceProgress ();
  }

  void Loop ()
  {
    TutorialTextboxController controller = textbox.GetComponent<TutorialTextboxController> ();
    controller.LoopArrow (0.5f);
  }

  void HandleAnimationUpComplete ()
  {
    if (callback != null) {
      callback.OnAnimationUpComplete (this);
    }
    // The arrow loop starts half a second after the textbox is up.
    Invoke ("Loop", 0.5f);

    // Taps count only from here on, and OnFoodAltarClicked clears this flag, so a second tap does
    // nothing.
    canTouch = true;
    FoodAltarController foodAltar = FindObjectOfType (typeof(FoodAltarController)) as FoodAltarController;
    CreateFakeAltar (foodAltar);
  }

  #endregion

  #region SPOTLIGHT_CALLBACK

  void OnSpotlightAnimatedChangeRadiusEnded (TutorialSpotlightController spotlight)
  {
    spotlightController.OnSpotlightAnimatedChangeRadiusEnded = null;

    textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = false;
    textbox.GetComponent<TutorialTextboxController> ().MoveUp ();
  }

  void OnSpotlightMoveAnimatedEnded (TutorialSpotlightController spotlight)
  {
    spotlightController.OnSpotlightAnimatedMoveEnded = null;
  }

  #endregion

  void OnFoodAltarClicked ()
  {
    if (canTouch) {
      canTouch = false;
      textbox.GetComponent<TutorialTextboxController> ().StopLoopArrow ();
      textbox.GetComponent<TutorialTextboxController> ().ignoreTimeScale = false;
      textbox.GetComponent<TutorialTextboxController> ().MoveDown ();
      // HandleAnimationDownComplete advances progress once the textbox is down.
      Destroy (fakeAltar);
    }
  }

}
