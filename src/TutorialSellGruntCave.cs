/*
 * Teaches the player to hold the sell button on the cave controls opened by the previous step.
 * Load re-enables that sell button, places this object near the controls, subscribes to the
 * button's progress events, unlocks the mudthrower cave and enlarges the "SellButton" collider.
 * The hand pointer's finger tap fakes partial sell progress and restarts its animation two seconds
 * later; a real press cancels the restart, and a release schedules one after 1.5 seconds. When a
 * cave is sold, the step records "SellTowerIntroDone", allows selling on all caves, shrinks the
 * collider back and lowers the textbox. The textbox finishing its move down is what advances the
 * tutorial.
 */
using UnityEngine;

public class TutorialSellGruntCave : TutorialStepBase
{
    public TutorialTextboxController textBoxController;
    
    private bool secondTextBox;
    private CaveUICircularProgressController sellButtonProgressController;
    private SphereCollider sellButtonCollider;
        
    private void Start()
    {
        textBoxController.OnAnimationUpComplete = OnMoveUpComplete;
        textBoxController.OnAnimationDownComplete = OnMoveDownComplete;
        textBoxController.ChangeText("HOLD FINGER HERE");
        Play();
    }
    
    private void OnEnable() 
    {          
        Messenger<int, string>.AddListener("EventCaveSold", OnCaveSold);   
        // The pointer belongs to the textbox, so textBoxController must be assigned before
        // OnEnable runs.
        textBoxController.handPointerController.OnFingerTapMade += OnFingerTap;
    }
    
    private void OnDisable() 
    {                    
        Messenger<int, string>.RemoveListener("EventCaveSold", OnCaveSold);   
        textBoxController.handPointerController.OnFingerTapMade -= OnFingerTap;
        
        sellButtonCollider = null;
    }
    
    public override void Load()
    {
        base.Load();  
        
        // Takes the first CaveControlsUIController found, expected to be the one the previous step
        // opened.
        CaveControlsUIController targetUIController = (CaveControlsUIController)GameObject.FindObjectOfType(typeof(CaveControlsUIController));
                 
        targetUIController.sellButton.button.enabled = true;
        Vector3 location = TutorialPointConverter.ConvertToUIPosition(targetUIController.transform.position);
        location.x += 140;
        location.y -= 150;
        // Offsets 140 right and 150 below the controls in UI space. For example, (500, 400)
        // becomes (640, 250).
        transform.position = location;
        
        sellButtonProgressController = targetUIController.sellButton.progressController;
        sellButtonProgressController.OnProgressStart += OnProgressStart;
        sellButtonProgressController.OnProgressStop += OnProgressStop;
        sellButtonProgressController.OnProgressCompleted += OnProgressComplete;                        

        //allow mudthrower cave to appear
        GameController gameController = (GameController)GameObject.FindObjectOfType(typeof(GameController));
        gameController.LevelManager.UnlockCave("mudthrowerCave");
        
        sellButtonCollider = GameObject.Find("SellButton").GetComponent<SphereCollider>();
        // Enlarges the sell button's hit radius to 60 while the step runs; OnCaveSold sets it to
        // 45.
        sellButtonCollider.radius = 60.0f;
    }

    public override void Play()
    {
        base.Play();
        
        textBoxController.MoveUp();                
    }

    public override void Stop()
    {
        base.Stop();
    }
    
    void DelayPlay()
    {
        textBoxController.MoveDown();        
    }
    
    private void OnMoveUpComplete()
    {
    }    
        
    private void OnMoveDownComplete()
    {        
        // Every completed move down ends the step, including the one OnCaveSold starts.
        AdvanceProgress();
    }
    
    void OnCaveSold (int caveSlotId, string caveKey){        
        
        // Stops a pending pointer restart so the animation does not resume after the sale.
        CancelInvoke("ReplayAnimation");
        
        if(!PlayerPrefs.HasKey("SellTowerIntroDone"))
        {
            PlayerPrefs.SetInt("SellTowerIntroDone", 1);
            PlayerPrefs.Save();
        }
        
        // Lifts the selling lock that TutorialSelectGruntCave put on every cave built during its
        // step.
        CaveController[] caves = (CaveController[])GameObject.FindObjectsOfType(typeof(CaveController));
        foreach(CaveController cave in caves)
            cave.AllowSelling = true;
            
        sellButtonCollider.radius = 45.0f;                       
        textBoxController.MoveDown();
    }
    
    void OnFingerTap()
    {
        textBoxController.handPointerController.pointerAnimation.Stop();
        // Shows a sell progress of .7 without selling, then restarts the pointer animation two
        // seconds later.
        sellButtonProgressController.SimulateProgress(.7f);
        Invoke("ReplayAnimation", 2f);
    }
    
    void ReplayAnimation()
    {
        textBoxController.handPointerController.pointerAnimation.Play();
    }
    
    void OnProgressStart()
    {
        CancelInvoke("ReplayAnimation");
    }
    
    void OnProgressStop()
    {
        // A released press brings the pointer back after 1.5 seconds unless a new press cancels it
        // first.
        Invoke("ReplayAnimation",1.5f);
    }
    
    void OnProgressComplete()
    {
        // Once the sale completes, the step unsubscribes and drops the reference to the progress
        // controller.
        sellButtonProgressController.OnProgressStart -= OnProgressStart;
        sellButtonProgressController.OnProgressStop -= OnProgressStop;
        sellButtonProgressController.OnProgressCompleted -= OnProgressComplete;
        sellButtonProgressController = null;
    }
 
}
