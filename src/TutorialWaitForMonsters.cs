/*
 * Waits for the first monster, then pauses the game and points at the item HUD toggle. Load
 * disables the toggle, places this step beside the HUD and checks for monsters already present;
 * that check or the combat-zone event schedules PauseGame 0.8 seconds later. PauseGame disables
 * cave slots and god ability buttons, pauses monsters and waves, then calls Play, which moves and
 * shrinks the spotlight onto the toggle. When the shrink ends the textbox rises and game elements
 * move to the Default layer. The slider-toggled event disables the toggle controller and advances.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class TutorialWaitForMonsters : TutorialStepBase
{
    public TutorialTextboxController textBoxController;

    private bool monstersFound;
    private ItemHudController itemHud;
    private bool toggled;

    void Start()
    {
        textBoxController.OnAnimationUpComplete = HandleAnimationUpComplete;
        textBoxController.OnAnimationDownComplete = HandleAnimationDownComplete;

        textBoxController.ChangeText("Your purchased items are here!");
    }

    void OnEnable()
    {
        Messenger<string>.AddListener("EventWaveEnteredCombatZone", OnMonsterEnteredCombatZone);
        Messenger<bool>.AddListener("EventSliderToggled", OnItemHudSliderToggled);

        spotlightController.OnSpotlightClicked += OnSpotlightClicked;
    }

    void OnDisable()
    {
        Messenger<string>.RemoveListener("EventWaveEnteredCombatZone", OnMonsterEnteredCombatZone);
        Messenger<bool>.RemoveListener("EventSliderToggled", OnItemHudSliderToggled);

        spotlightController.OnSpotlightClicked -= OnSpotlightClicked;
    }

    private void LookForMonsters()
    {
        GameObject monsterGround = GameObject.FindGameObjectWithTag("monsterGround");

        if(monsterGround != null)
        {
            monstersFound = true;

            // The 0.8-second delay lets the game run briefly before PauseGame freezes it.
            Invoke("PauseGame", 0.8f);
        }
    }

    private void PauseGame()
    {
        // Cave slots and god ability buttons stay disabled until TutorialUseFireballOnMonster.Stop
        // enables them.
        tutorialObjectsHandler.EnableCaveSlots(false);

        Messenger.Broadcast("EventTutorialGamePause", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("EventMonsterMovementPause", MessengerMode.DONT_REQUIRE_LISTENER);

        tutorialObjectsHandler.PauseMonsterWaves(true);

        tutorialObjectsHandler.ToggleGodAbilityButtonState(false);

        Play();
    }

    //gotta send some elements to a higher layer since the TutorialSpotlight won't allow visible elements outside the ui camera to be shown
    private void SendGameElementsToLayer(string layerName)
    {
        // Same element list and layer handling as in TutorialUseFireballOnMonster, whose Stop
        // sends the elements back to UIElements after this step sends them to Default.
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

    public override void Load()
    {
        base.Load();

        itemHud = FindObjectOfType(typeof(ItemHudController)) as ItemHudController;
        itemHud.toggleButtonController.button.enabled = false;

        Vector3 pos = itemHud.transform.position;
        pos.x += 137;
        pos.y += 70;
        // Offsets 137 right and 70 up from the HUD, at a fixed depth of 600.
        pos.z = 600;

        transform.position = pos;

        // The wave's first monster may have entered the combat zone before this step listened.
        LookForMonsters();
    }

    public override void Play()
    {
        base.Play();

        spotlightController.On = true;
        spotlightController.OnSpotlightAnimatedChangeRadiusEnded = OnSpotlightAnimatedChangeRadiusEnded;
        // The toggle's UI position is converted to game-scene coordinates before the spotlight
        // moves there.
        spotlightController.Move(TutorialPointConverter.ConvertToGameScenePosition(itemHud.toggleButtonController.transform.position, null, null), 900f, true);
        spotlightController.ChangeRadius(15, 50, true);
    }

    public override void Stop()
    {
        base.Stop();

        textBoxController.MoveDown();
    }

    private void OnSpotlightAnimatedChangeRadiusEnded(TutorialSpotlightController spotlight)
    {
        // Cleared so later radius changes do not rerun this handler.
        spotlight.OnSpotlightAnimatedChangeRadiusEnded = null;

        textBoxController.MoveUp();
        SendGameElementsToLayer("Default");
    }

    private void OnSpotlightMoveAnimatedEnded(TutorialSpotlightController spotlight)
    {
        spotlight.OnSpotlightAnimatedMoveEnded = null;
    }

    private void OnSpotlightClicked()
    {
        if(toggled == true)
            return;

        // Until the slider has toggled, a spotlight click acts as a click on the toggle button;
        // DontRequireReceiver avoids an error when no component handles OnClickButton.
        itemHud.toggleButtonController.SendMessage("OnClickButton", SendMessageOptions.DontRequireReceiver);
    }

    private void HandleAnimationUpComplete()
    {
        // Toggle and touch input come back only after the textbox has risen.
        itemHud.toggleButtonController.button.enabled = true;
        inputDispatcher.enabled = true;
    }

    private void HandleAnimationDownComplete()
    {
    }

    private void OnMonsterEnteredCombatZone(string monsterKey)
    {
        monstersFound = true;

        Invoke("PauseGame", 0.8f);
    }

    private void OnItemHudSliderToggled(bool value)
    {
        // toggled stops OnSpotlightClicked from forwarding further clicks.
        toggled = true;

        // Disables the toggle controller component itself, not only its button.
        itemHud.toggleButtonController.enabled = false;

        AdvanceProgress();
    }
}
