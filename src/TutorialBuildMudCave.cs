/*
 * Runs the tutorial step in which the player builds a mud cave on cave slot 0. Load finds slot 0,
 * places this object near it in UI space, opens the slot's build menu by code and takes over the
 * grunt cave button's click handler. Start sets the text and calls Play, which either raises the
 * textbox or, if a mud cave already exists, goes straight to OnBuildCave. OnBuildCave runs on the
 * global build-button event or from Play: it lowers both textboxes, starts an animated spotlight
 * radius change and moves the HUD elements to the UIElements layer. When that animation ends,
 * OnChangeRadiusEnded resumes the game and advances the tutorial.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

public class TutorialBuildMudCave : TutorialStepBase {

    public TutorialTextboxController textBoxController;
    public TutorialTextboxController theOtherTextBox;
    
    /// <summary>
    /// Set in Load and cleared in OnDisable; Load fills it from a local of the same name.
    /// </summary>
    private CaveSlotController targetCaveSlot;
    private BuildCaveUIController buildCaveUI;
    /// <summary>
    /// Its OnButtonClicked handler is replaced in Load and cleared in OnBuildCave, so the grunt
    /// button shows the second textbox only until a cave is built.
    /// </summary>
    private BuildCaveButtonController gruntButton;
    
    private void Start()
    {
        textBoxController.OnAnimationUpComplete = OnAnimationUpComplete;
        textBoxController.OnAnimationDownComplete = OnAnimationDownComplete;
        textBoxController.ChangeText("Mud cavemen!");
        
        // Start runs Play itself, so Play does not wait for any outside caller.
        Play();
    }
                                            
    private void OnEnable() 
    {                
        // The handler ignores which cave key was built, so a click on any build button leads to
        // OnBuildCave.
        MessagingExtension.AddGlobalEventListener<BuildCaveUIController, string>(gameObject, "BuildCaveUIController.EventBuildButtonClicked", OnBuildCave);
        Messenger<BuildCaveUIController>.AddListener("EventCaveSlotControlsOpened", OnBuildCaveUIOpened);      
    }
    
    private void OnDisable()
    {
        MessagingExtension.RemoveGlobalEventListener<BuildCaveUIController, string>(gameObject, "BuildCaveUIController.EventBuildButtonClicked", OnBuildCave);
        Messenger<BuildCaveUIController>.RemoveListener("EventCaveSlotControlsOpened", OnBuildCaveUIOpened);
        
        // Drops the slot reference so a later Load sets it again.
        targetCaveSlot = null;
    }
    
    /// <summary>
    /// Gathers the item HUD, the object named "item_shop" and every god ability button, and moves
    /// each to the given layer. Moving to "UIElements" sets sorting layer "Default", order 0 and
    /// converts the position into UI space. Moving to "Default" sets sorting layer "Interactable",
    /// order 5 and converts the position back to game-scene space. Any other layer name changes
    /// only the layer.
    /// </summary>
    void SendGameElementsToLayer(string layerName)
    {
        //check if already in target layer
        List<GameObject> gameObjects = new List<GameObject>();
        
        // Needs an ItemHudController and an "item_shop" object in the scene, because both go into
        // the list and are used as is.
        ItemHudController itemController = (ItemHudController) GameObject.FindObjectOfType(typeof(ItemHudController));
        gameObjects.Add(itemController.gameObject);
    
        GameObject itemShop = GameObject.Find("item_shop");
        gameObjects.Add(itemShop);
    
        GodAbilityButtonController[] powerButtons = (GodAbilityButtonController[])GameObject.FindObjectsOfType(typeof(GodAbilityButtonController));
        foreach(GodAbilityButtonController button in powerButtons)
            gameObjects.Add(button.gameObject);
        
        foreach(GameObject gameObject in gameObjects)
        {  
            // Only the root's layer is checked, but it keeps an object from having its position
            // converted twice.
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
        
        CaveSlotController[] caveSlots = (CaveSlotController[])GameObject.FindObjectsOfType(typeof(CaveSlotController));        
        // Slot id 0 is the slot this step works on.
        CaveSlotController targetCaveSlot = caveSlots.ToList().Find(item => item.caveSlotId == 0);
               
        Vector3 clickSlotPos = TutorialPointConverter.ConvertToUIPosition(targetCaveSlot.transform.position);  
        // Offsets the pointer from the slot in UI units. For example, a slot at UI (400, 300) puts
        // this object at (495, 90).
        clickSlotPos.x += 95;
        clickSlotPos.y -= 210;
        transform.position = clickSlotPos;
        this.targetCaveSlot = targetCaveSlot;
        // The slot takes no input of its own, and its build menu is opened by code.
        targetCaveSlot.Interactable = false;
        targetCaveSlot.OpenBuildCaveUI();                

        BuildCaveButtonController[] buttonControllers = (BuildCaveButtonController[])GameObject.FindObjectsOfType(typeof(BuildCaveButtonController));
        foreach(BuildCaveButtonController button in buttonControllers)
        {
            if(button.caveKey.Equals("gruntCave"))
            {
                gruntButton = button;   
                // The handler is replaced outright, so no earlier handler on the grunt button runs
                // while this step holds it.
                gruntButton.OnButtonClicked = null;             
                gruntButton.OnButtonClicked = OnButtonClicked;
            }
        }
    }
    
    public override void Play()
    {
        base.Play();     
        
        // If a mud cave is already built, the build-finished path runs at once with a null
        // controller and the textbox is never raised.
        CaveController[] caveControllers = (CaveController[])GameObject.FindObjectsOfType(typeof(CaveController));
        foreach(CaveController controller in caveControllers)
        {
            if(controller.caveKey.Equals("mudCave"))
            {
                OnBuildCave(null, controller.caveKey);
                return;
            }                
        }
        textBoxController.MoveUp();                          
    }

    public override void Stop()
    {     
        base.Stop();
    }
    
    private void OnAnimationUpComplete()
    {
    }    
        
    private void OnAnimationDownComplete()
    {        
    }
        
    void OnBuildCaveUIOpened(BuildCaveUIController controller)
    {    
    }
    
    /// <summary>
    /// Undoes the earlier tutorial pause: it restarts the monster waves, unfreezes the hero,
    /// broadcasts the resume events and re-enables the cave slots. AdvanceProgress then ends the
    /// step and destroys this component.
    /// </summary>
    void OnChangeRadiusEnded(TutorialSpotlightController spotlight)
    {
        tutorialObjectsHandler.PauseMonsterWaves(false);
        tutorialObjectsHandler.FreezeHero(false);
        
        Messenger.Broadcast("EventTutorialGameResume", MessengerMode.DONT_REQUIRE_LISTENER);
        Messenger.Broadcast("EventMonsterMovementResume", MessengerMode.DONT_REQUIRE_LISTENER);
        
        tutorialObjectsHandler.EnableCaveSlots(true);
        
        AdvanceProgress();
        
    }
    
    /// <summary>
    /// buildCaveUIController is not read, so the null passed from Play is harmless.
    /// </summary>
    private void OnBuildCave(BuildCaveUIController buildCaveUIController, string caveKey)
    {        
        if(gruntButton != null)
            gruntButton.OnButtonClicked = null;        
        
        textBoxController.MoveDown();
        theOtherTextBox.MoveDown();
        spotlightController.OnSpotlightAnimatedChangeRadiusEnded = OnChangeRadiusEnded;
        // The animated radius change fires OnChangeRadiusEnded when it finishes, and that callback
        // is what finishes the step.
        spotlightController.ChangeRadius(300,100, true);
        
        SendGameElementsToLayer("UIElements");
    }
    
    /// <summary>
    /// Runs when the grunt button is clicked instead of its normal action. It resets the main
    /// textbox and shows the second one 400 units above its parent's origin at z -1, with the text
    /// that says wild cavemen are the wrong choice.
    /// </summary>
    void OnButtonClicked (BuildCaveButtonController button){
        textBoxController.Reset();      
        Vector3 localPos = Vector3.zero;
        localPos.y += 400;
        localPos.z = -1;
        theOtherTextBox.transform.localPosition = localPos;
        theOtherTextBox.ChangeText("No, not wild cavemen!");
        theOtherTextBox.Reset();
        theOtherTextBox.MoveUp();
    }

}
