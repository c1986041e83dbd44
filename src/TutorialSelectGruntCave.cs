/*
 * Builds a grunt cave at once on slot 0 and leads the player to open its controls. Load builds the
 * cave and locks the mudthrower cave. Play is invoked one second after the first monster spawns
 * with a wave id of 2 or higher. Play pauses the game and waves, disables cave slots, animates the
 * spotlight onto the cave and closes the item HUD. When the radius animation ends, the cave is
 * unpaused, the textbox rises and input is allowed. A spotlight click then sends the hero to the
 * cave, and arrival opens its controls. When the controls for the cave's slot open, selling is
 * allowed again and the step advances, while every other cave built during the step has selling
 * turned off.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialSelectGruntCave : TutorialStepBase
{
    public TutorialTextboxController textBoxController;
 
    /// <summary>
    /// Set by AddGruntCave during Load; Play and the handlers dereference it, so Load must come
    /// first.
    /// </summary>
    private GameObject targetCave;
    /// <summary>
    /// Makes sure the delayed Play is scheduled only once, however many monsters spawn afterwards.
    /// </summary>
    private bool playCalled;
    /// <summary>
    /// Becomes true only after the spotlight's animated radius change ends; until then, clicks and
    /// opened controls are ignored.
    /// </summary>
    private bool canNowStartThisTutorial;
    /// <summary>
    /// Records the first accepted spotlight click, and OnHeroReachedDestination ignores arrivals
    /// until it is set.
    /// </summary>
    private bool clicked;
    
    private void Start()
    {
        textBoxController.OnAnimationUpComplete = OnAnimationUpComplete;
        textBoxController.OnAnimationDownComplete = OnAnimationDownComplete;
        textBoxController.ChangeText("You can sell your towers");
    }
    
    private void OnEnable()
    {            
        Messenger<GameObject>.AddListener("EventMonsterSpawned", OnMonsterSpawned);
        Messenger<int, CaveController>.AddListener("EventCaveBuilt", OnCaveBuilt);   
        Messenger<CaveControlsUIController>.AddListener("EventCaveControlsOpened", OnCaveControlsOpened);
        // spotlightController must be assigned before OnEnable runs, because it is subscribed
        // here.
        spotlightController.OnSpotlightClicked += OnSpotlightClicked;
        Messenger<GameObject, Vector3>.AddListener("ReachedDestination", OnHeroReachedDestination);        
    }
    
    private void OnDisable() 
    {                    
        Messenger<GameObject>.RemoveListener("EventMonsterSpawned", OnMonsterSpawned);
        Messenger<int, CaveController>.RemoveListener("EventCaveBuilt", OnCaveBuilt);   
        Messenger<CaveControlsUIController>.RemoveListener("EventCaveControlsOpened", OnCaveControlsOpened);
        spotlightController.OnSpotlightClicked -= OnSpotlightClicked;
        Messenger<GameObject, Vector3>.RemoveListener("ReachedDestination", OnHeroReachedDestination);        
    }
    
    private void AddGruntCave()
    {
        // Slot 0 is looked up before ActivateCaveSlot is called with false for it.
        GameObject caveSlotObject = tutorialObjectsHandler.caveSlotsManager.GetCaveSlotWithID(0).gameObject;
        tutorialObjectsHandler.ActivateCaveSlot(0, false);        
                
        Vector3 buildPos = caveSlotObject.transform.position;
        // Builds 25 units below the slot. For example, a slot at (300, 200) builds at (300, 175).
        buildPos.y -= 25f;
        CavesManager cavesManager = (CavesManager)GameObject.FindObjectOfType(typeof(CavesManager));
        GameObject cave = cavesManager.BuildCaveInstant(0, buildPos, "gruntCave", false);
        targetCave = cave;
        // SendMessage with DontRequireReceiver calls OnConstructionFinish if the cave has it and
        // raises no error if it does not.
        cave.GetComponent<CaveController>().SendMessage("OnConstructionFinish", SendMessageOptions.DontRequireReceiver);
          
        //show text
        Vector3 location = cave.transform.position;
        // Places the textbox anchor 100 right and 140 above the cave while keeping this object's
        // z. A cave at (300, 175) gives (400, 315) before conversion to UI space.
        location.x += 100;
        location.y += 140;
        location.z = transform.position.z;
        transform.position = TutorialPointConverter.ConvertToUIPosition(location);        
    }
    
    /// <summary>
    /// Moves the same HUD set (item HUD, "item_shop", god ability buttons) between layers.
    /// "UIElements" sets sorting layer "Default", order 0 and converts positions to UI space;
    /// "Default" sets "Interactable", order 5 and converts positions back to the game scene.
    /// </summary>
    void SendGameElementsToLayer(string layerName)
    {
        //check if already in target layer
        List<GameObject> gameObjects = new List<GameObject>();
        
        ItemHudController itemController = (ItemHudController) GameObject.FindObjectOfType(typeof(ItemHudController));
        gameObjects.Add(itemController.gameObject);
    
        GameObject itemShop = GameObject.Find("item_shop");
        gameObjects.Add(itemShop);
    
        GodAbilityButtonController[] powerButtons = (GodAbilityButtonController[])GameObject.FindObjectsOfType(typeof(GodAbilityButtonController));
        foreach(GodAbilityButtonController button in powerButtons)
            gameObjects.Add(button.gameObject);
        
        foreach(GameObject gameObject in gameObjects)
        {  
            if(LayerMask.LayerToName(gameObject.layer).Equals(layerName))
                continue;
                
            gameObject.ChangeLayerRecursively(layerName);
            if(layerName.Equals("UIElements"))
            {
                gameObject.ChangeSortingLayerRecursively("Default");
                gameObject.ChangeSortingOrderRecursively(0);
                gameObject.transform.position = TutorialPointConverter.ConvertToUIPosition(gameObject.transform.position);
            }
            else if(layerName.Equals("Default"))
            {
                gameObject.ChangeSortingLayerRecursively("Interactable");
                gameObject.ChangeSortingOrderRecursively(5);
                gameObject.transform.position = TutorialPointConverter.ConvertToGameScenePosition(gameObject.transform.position);
            }
                
        }                
    }

    public override void Load()
    {
        base.Load();
        
        AddGruntCave();
        
        GameController gameController = (GameController)GameObject.FindObjectOfType(typeof(GameController));
        // TutorialSellGruntCave unlocks this cave again in its Load.
        gameController.LevelManager.LockCave("mudthrowerCave");
    }

    public override void Play()
    {
        base.Play();
        
        // Pauses the game, monster movement and waves, and blocks the cave slots while the
        // spotlight is on.
        Messenger.Broadcast("EventTutorialGamePause", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("EventMonsterMovementPause", MessengerMode.DONT_REQUIRE_LISTENER);
        tutorialObjectsHandler.PauseMonsterWaves(true);
        tutorialObjectsHandler.EnableCaveSlots(false);
        
        spotlightController.On = true;        
        Vector3 targetPosition = targetCave.transform.position;
        // Aims 20 units above the cave, at the fake spotlight's depth.
        targetPosition.y += 20;
        targetPosition.z = spotlightController.FakeSpotlight.transform.position.z;        
        
        // Sets radius 200 at once, moves the spotlight to the cave, then animates the radius down
        // to 25. Only this last call passes true, and the callback assigned right after it picks
        // up the end of that animation.
        spotlightController.ChangeRadius(200,0, false);
        spotlightController.Move(targetPosition, 100, false);
        spotlightController.ChangeRadius(25.0f, 150 ,true);
        spotlightController.OnSpotlightAnimatedChangeRadiusEnded = OnSpotlightRadiusChangeEnd;
        
        //close item hud
        ItemHudToggleButtonController itemHud = (ItemHudToggleButtonController)GameObject.FindObjectOfType(typeof(ItemHudToggleButtonController));
        // Sends OnClickButton once if an item is selected and again if the on-object is still
        // active, so the HUD can get two toggles.
        if(itemHud.ItemSelected)
            itemHud.SendMessage("OnClickButton", SendMessageOptions.DontRequireReceiver);
        
        if(itemHud.onGameObject.activeSelf)                  
            itemHud.SendMessage("OnClickButton", SendMessageOptions.DontRequireReceiver);
    }

    public override void Stop()
    {
        base.Stop();
    }
    
    void OnSpotlightRadiusChangeEnd(TutorialSpotlightController spotlight)
    {        
        // Resumes the target cave before input is allowed.
        targetCave.GetComponent<CaveController>().PauseCave(false);  
        canNowStartThisTutorial = true;
        
        // Cleared so later spotlight animations do not run this handler again.
        spotlightController.OnSpotlightAnimatedChangeRadiusEnded = null;
        textBoxController.MoveUp();
        // Moves the HUD back to the game layers; TutorialBuildMudCave moves it to "UIElements".
        SendGameElementsToLayer("Default");
    }
    
    void OnSpotlightMoveEnd(TutorialSpotlightController spotlight)
    {        
    }
    
    void OnSpotlightClicked()
    {
        if(!canNowStartThisTutorial)
            return;
            
        if(clicked)
            return;
        clicked = true;
        
        // Hero touch is turned off and the hero walks to the cave; nothing in this step turns
        // touch back on.
        HeroStateController hero = (HeroStateController)GameObject.FindObjectOfType(typeof(HeroStateController));
        hero.heroTouchHandler.disableTouch = true;
        hero.movementController.TargetLocation = targetCave.transform.position;
    }
        
    private void OnAnimationUpComplete()
    {
    }    
        
    private void OnAnimationDownComplete()
    {
    }
    
    private void OnMonsterSpawned(GameObject monster)
    {        
        if(playCalled)
            return;
            
        MonsterPrefabId prefabId = monster.GetComponent<MonsterPrefabId>();
        // Waves with id below 2 are skipped. For example, a wave-1 spawn does nothing, and the
        // first wave-2 spawn schedules Play one second later.
        if(prefabId.MonsterWaveId >= 2)
        {
            playCalled = true;
            Invoke("Play", 1f);
        }
    }
    
    void OnCaveBuilt (int caveSlotId, CaveController caveController){                
        // Runs for every cave built while the step is enabled; the target cave gets selling back
        // in OnCaveControlsOpened.
        caveController.AllowSelling = false;
    }
    
    void OnCaveControlsOpened(CaveControlsUIController caveControlsUI)
    {        
        if(!canNowStartThisTutorial)
            return;
            
        // Controls opened for any other slot are ignored.
        if(caveControlsUI.caveSlotId != targetCave.GetComponent<CaveController>().CaveSlotId)
            return;                        
            
        targetCave.GetComponent<CaveController>().AllowSelling = true;
        // Rally is made unavailable and the sell button disabled; TutorialSellGruntCave enables
        // the sell button again in its Load.
        caveControlsUI.rallyButton.Available = false;
        caveControlsUI.sellButton.button.enabled = false;
        textBoxController.MoveDown();        
        tutorialObjectsHandler.FreezeHero(true);
        // Ends the step and destroys this component, so its listeners come off.
        AdvanceProgress();
    }
    
    void OnHeroReachedDestination(GameObject hero, Vector3 location)
    {
        if(!clicked)
            return;
            
        // The cave UI opens once the hero arrives, unless it is already open; the cave makes it on
        // its first open.
        if(targetCave.GetComponent<CaveController>().caveControlsUI == null || !targetCave.GetComponent<CaveController>().caveControlsUI.IsOpen)
            targetCave.GetComponent<CaveController>().OpenUI();
    }    
}
