/*
 * Guides the player to select the fireball and use it on the monster farthest along its path. Load
 * puts the spotlight on the UI layer and remembers the fireball item; Start plays at once, so Load
 * must run first. Play eases the FakeSpotlight onto the fireball, the only enabled item button.
 * Selecting an item eases it to the farthest monster, and when that tween completes the textbox
 * rises and input is enabled. Activating an item calls Stop, which resumes the game, restores
 * layers, buttons and the spotlight, and advances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class TutorialUseFireballOnMonster : TutorialStepBase
{
    public TutorialTextboxController textBoxController;

    private ItemHudController itemHud;
    private ItemHudItemController targetCtr;

    private bool spotlightMovedToMonster;

    void Start()
    {
        textBoxController.OnAnimationUpComplete = HandleAnimationUpComplete;
        textBoxController.OnAnimationDownComplete = HandleAnimationDownComplete;
        textBoxController.ChangeText("TAP!");

        Play();
    }

    void OnEnable()
    {
        Messenger<string>.AddListener("EventItemSelected", OnItemSelected);
        Messenger<string>.AddListener("EventItemActivated", OnItemActivated);
    }

    void OnDisable()
    {
        Messenger<string>.RemoveListener("EventItemSelected", OnItemSelected);
        Messenger<string>.RemoveListener("EventItemActivated", OnItemActivated);
    }

    //gotta send some elements to a higher layer since the TutorialSpotlight won't allow visible elements outside the ui camera to be shown
    private void SendGameElementsToLayer(string layerName)
    {
        // Collects the info button, the InGameHUD object, the new-monster alert and every god
        // ability button, skipping any that are missing.
        List<GameObject> gameElements = new List<GameObject> ();

        GameObject infoButton = GameObject.FindGameObjectWithTag("InfoButton");
        if(infoButton != null)
            gameElements.Add(infoButton);

        GameObject ingameHud = GameObject.Find("InGameHUD");
        if(ingameHud != null)
            gameElements.Add(ingameHud);

        NewMonsterAlert alert = FindObjectOfType(typeof(NewMonsterAlert)) as NewMonsterAlert;
        if(alert != null)
            gameElements.Add(alert.gameObject);

        GodAbilityButtonController[] godAbilityButtons = FindObjectsOfType(typeof(GodAbilityButtonController)) as GodAbilityButtonController[];

        foreach(GodAbilityButtonController godAbilityButton in godAbilityButtons)
        {
            gameElements.Add(godAbilityButton.gameObject);
        }

        foreach(GameObject gameElement in gameElements)
        {
            // Elements already on the target layer are skipped so their positions are not
            // converted twice. UIElements gets sorting layer Default at order 0 and a UI position;
            // Default gets Interactable at order 5 and a game-scene position; any other name only
            // changes the layer.
            if(LayerMask.LayerToName(gameElement.layer).Equals(layerName))
                continue;

            gameElement.ChangeLayerRecursively(layerName);

            if(layerName.Equals("UIElements"))
            {
                gameElement.ChangeSortingLayerRecursively("Default");
                gameElement.ChangeSortingOrderRecursively(0);

                gameElement.transform.position = TutorialPointConverter.ConvertToUIPosition(gameElement.transform.position, null, null);
            }
            else if(layerName.Equals("Default"))
            {
                gameElement.ChangeSortingLayerRecursively("Interactable");
                gameElement.ChangeSortingOrderRecursively(5);

                gameElement.transform.position = TutorialPointConverter.ConvertToGameScenePosition(gameElement.transform.position, null, null);
            }
        }
    }

    private void GetCorrectItem()
    {
        // Disables every item button; targetCtr ends as the last item keyed fireball, and stays
        // unchanged when there is none.
        ItemHudItemController[] items = FindObjectsOfType(typeof(ItemHudItemController)) as ItemHudItemController[];

        foreach(ItemHudItemController item in items)
        {
            item.button.enabled = false;

            if(item.itemKey.Equals("fireball"))
            {
                targetCtr = item;
            }
        }
    }

    private void MoveSpotlightWithEasing(Vector3 position)
    {
        // Stopping any running tween first lets a new move replace one in flight. iTween calls
        // UpdatePosition on each step and OnComplete at the end by name, so those methods must
        // keep these names.
        iTween.Stop(gameObject);

        Hashtable args = new Hashtable();
        args.Add("from", spotlightController.FakeSpotlight.transform.position);
        args.Add("to", position);
        args.Add("time", 0.5f);
        args.Add("onupdate", "UpdatePosition");
        args.Add("easetype", iTween.EaseType.easeInOutQuint);
        args.Add("oncomplete", "OnComplete");
        iTween.ValueTo(gameObject, args);
    }

    private void HandleAnimationUpComplete()
    {
    }

    private void HandleAnimationDownComplete()
    {
        // Stop lowers the textbox, so this turns the spotlight off at the end of the step.
        spotlightController.On = false;
    }

    public override void Load()
    {
        base.Load();

        // Moved to the UI layer so the spotlight can frame item HUD buttons; OnComplete and Stop
        // move it back to Default.
        spotlightController.gameObject.ChangeLayerRecursively("UIElements");
        spotlightController.transform.position = TutorialPointConverter.ConvertToUIPosition(spotlightController.transform.position, null, null);

        itemHud = FindObjectOfType(typeof(ItemHudController)) as ItemHudController;

        GetCorrectItem();
    }

    public override void Play()
    {
        base.Play();

        Vector3 pos = targetCtr.transform.position;
        // Keeps the FakeSpotlight's own depth so the tween changes only x and y.
        pos.z = spotlightController.FakeSpotlight.transform.position.z;

        targetCtr.button.enabled = true;

        MoveSpotlightWithEasing(pos);
    }

    public override void Stop()
    {
        base.Stop();

        textBoxController.MoveDown();

        // Mirrors TutorialWaitForMonsters.PauseGame: waves, monster movement, cave slots and god
        // ability buttons come back, and the elements it sent to Default return to UIElements
        // below.
        tutorialObjectsHandler.PauseMonsterWaves(false);
        Messenger.Broadcast("EventTutorialGameResume", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("EventMonsterMovementResume", MessengerMode.DONT_REQUIRE_LISTENER);

        spotlightController.gameObject.ChangeLayerRecursively("Default");
        spotlightController.transform.position = Vector3.zero;
        spotlightController.On = false;

        tutorialObjectsHandler.EnableCaveSlots(true);
        tutorialObjectsHandler.ToggleGodAbilityButtonState(true);

        ItemHudItemController[] items = FindObjectsOfType(typeof(ItemHudItemController)) as ItemHudItemController[];

        foreach(ItemHudItemController item in items)
        {
            item.button.enabled = true;
        }

        this.SendGameElementsToLayer("UIElements");

        itemHud.toggleButtonController.button.enabled = true;

        AdvanceProgress();
    }

    private void OnItemSelected(string itemKey)
    {
        GameObject[] monsterGrounds = GameObject.FindGameObjectsWithTag("monsterGround");
        List<GameObject> monsterGroundList = monsterGrounds.ToList();

        // Sorts ascending by waypoint completion so Last is the monster ground farthest along; for
        // example 0.2, 0.7 and 0.5 sort to 0.2, 0.5, 0.7 and 0.7 is taken. Last throws if no
        // monsterGround exists.
        monsterGroundList.Sort((GameObject x, GameObject y) => 
            x.GetComponent<WayPoints>().WayPointCompletionPercentage.CompareTo(y.GetComponent<WayPoints>().WayPointCompletionPercentage));        

        GameObject farthestMonsterGround = monsterGroundList.Last();

        // Set before the tween starts so OnComplete knows this is the move to the monster, not the
        // one from Play.
        spotlightMovedToMonster = true;

        Vector3 pos = TutorialPointConverter.ConvertToUIPosition(farthestMonsterGround.transform.position, null, null);
        pos.z = spotlightController.FakeSpotlight.transform.position.z;

        MoveSpotlightWithEasing(pos);

        Vector3 textBoxPos = TutorialPointConverter.ConvertToUIPosition(farthestMonsterGround.transform.position, null, null);
        textBoxPos.x += 85;
        textBoxPos.y += 120;
        transform.position = textBoxPos;

        // Disabled so the item HUD toggle cannot be used until Stop re-enables it.
        itemHud.toggleButtonController.button.enabled = false;
    }

    private void UpdatePosition(Vector3 position)
    {
        spotlightController.FakeSpotlight.transform.position = position;
    }

    private void OnComplete()
    {
        // The first tween, from Play onto the fireball, ends here without doing anything.
        if(spotlightMovedToMonster)
        {
            textBoxController.MoveUp();
            spotlightController.transform.position = Vector3.zero;
            spotlightController.gameObject.ChangeLayerRecursively("Default");
            inputDispatcher.enabled = true;
        }
    }


    private void OnItemActivated(string itemKey)
    {
        // Any activated item key ends the step.
        Stop();
    }
}
