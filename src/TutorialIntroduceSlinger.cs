/*
 * Holds back the slinger cave until the monster "icthyronis" reaches the combat zone, then unlocks
 * it and guides the player to build it. The PlayerPrefs key "SlingerTutorialFinishKey" records
 * that the introduction was shown. On Load, if the key is missing, the step locks the slinger cave
 * and hides slot 3. If the key is present, it grants the slinger's level-1 cost in pebbles and
 * ends the step. The monster event unlocks the cave, saves the key, shows a popup, tops pebbles up
 * to 75 and shows slot 3 again. The hand pointer marks the wave indicator from the time wave 3 is
 * prepared until it starts, and the step ends 4 seconds after a slinger cave is built or when a
 * wave with id 4 or higher starts.
 */
using UnityEngine;

public class TutorialIntroduceSlinger : TutorialStepBase {

    public GameObject slingerIntroductionPrefab;
    public TutorialTextboxController textBoxController;
    public HandPointerController handPointerController;  

    /// <summary>
    /// The GameObject of slot id 3: hidden in Load, then shown again and made interactable when the
    /// monster arrives.
    /// </summary>
    private GameObject targetCaveSlot;
    /// <summary>
    /// Becomes true only on the path that shows the popup, and it stops OnCaveSlotUIOpened from
    /// moving the pointer earlier.
    /// </summary>
    private bool tutorialStarted;
    /// <summary>
    /// Taken in Start and put back when wave 3 starts, after the pointer has been moved to the wave
    /// indicator.
    /// </summary>
    private Vector3 pointerOriginalPosition = Vector3.zero;
    
    private void Start()
    {
        textBoxController.ChangeText("NEW!");
        pointerOriginalPosition = handPointerController.transform.position;
        // Mirrors the pointer horizontally; OnWaveStarted sets the scale back to one.
        handPointerController.transform.localScale = new Vector3(-1,1,1);
        handPointerController.gameObject.SetActive(false);
    }
    
    private void OnEnable() 
    {
        Messenger<string>.AddListener("EventWaveEnteredCombatZone", OnMonsterEnteredCombatZone);
        Messenger<Wave>.AddListener("EventWavePrepared", OnWavePrepared);
        Messenger<int, CaveController>.AddListener("EventCaveBuilt", OnCaveBuilt);
        Messenger<Wave>.AddListener("EventWaveStarted", OnWaveStarted);
        MessagingExtension.AddGlobalEventListener<BuildCaveUIController>(gameObject, "BuildCaveUIController.EventOpened", OnCaveSlotUIOpened);
    }
    
    private void OnDisable() 
    {
        Messenger<string>.RemoveListener("EventWaveEnteredCombatZone", OnMonsterEnteredCombatZone);
        Messenger<Wave>.RemoveListener("EventWavePrepared", OnWavePrepared);
        Messenger<int, CaveController>.RemoveListener("EventCaveBuilt", OnCaveBuilt);
        Messenger<Wave>.RemoveListener("EventWaveStarted", OnWaveStarted);
        MessagingExtension.RemoveGlobalEventListener<BuildCaveUIController>(gameObject, "BuildCaveUIController.EventOpened", OnCaveSlotUIOpened);
    }

    public override void Load()
    {
        base.Load();

        // A missing key means the introduction has not been shown yet.
        if(!PlayerPrefs.HasKey("SlingerTutorialFinishKey"))
        {
            //hide cave slot
            GameController gameController = (GameController)GameObject.FindObjectOfType(typeof(GameController));
            gameController.LevelManager.LockCave("slingerCave");
            
            GameObject caveSlots = GameObject.FindGameObjectWithTag("Slots");
            // Walks the children of the object tagged "Slots"; each child is expected to carry a
            // CaveSlotController, and if several have id 3 the last one found is kept.
            for(int i=0; i<caveSlots.transform.childCount; ++i)
            {
                GameObject caveSlot = caveSlots.transform.GetChild(i).gameObject;
                if(caveSlot.GetComponent<CaveSlotController>().caveSlotId == 3)
                {
                    targetCaveSlot = caveSlot;
                    caveSlot.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            PlayerCurrency pc = (PlayerCurrency)GameObject.FindObjectOfType(typeof(PlayerCurrency));
            GameController gameController = (GameController)GameObject.FindObjectOfType(typeof(GameController));
            Cave slingerCaveData = gameController.CurrentConfigData.GetCaveWithKey("slingerCave");
            // Grants the price of a level-1 slinger cave. For example, a cost of 60 adds 60
            // pebbles.
            int amount = slingerCaveData.GetLevel(1).CostAmount;
            pc.AddCurrency(CurrencyType.Pebbles, amount);
            // Ends the step at once; OnDisable removes the listeners when the component goes away.
            AdvanceProgress();
        }        
        
    }

    public override void Play()
    {
        base.Play();
    }

    /// <summary>
    /// Also reached through the base input handlers, so a tap after the pointer appears lowers the
    /// textbox.
    /// </summary>
    public override void Stop()
    {
        base.Stop();
        textBoxController.MoveDown();
    }
    
    /// <summary>
    /// Places this object 100 right and 90 above the slinger build button, converted to UI space,
    /// and plays the pointer once. It then enables the input dispatcher so the next allowed tap
    /// calls Stop.
    /// </summary>
    void OnCaveSlotUIOpened(BuildCaveUIController caveSlotUI)
    {
        if(!tutorialStarted)
            return;

        // Finds the button by its instance name, so the slinger button must exist when the build
        // menu opens.
        GameObject slingerCave = GameObject.Find("SlingerCaveButton(Clone)");
        Vector3 location = slingerCave.transform.position;
        location.x += 100;
        location.y += 90;
        transform.position = TutorialPointConverter.ConvertToUIPosition(location);
        textBoxController.handPointerController.gameObject.SetActive(true);
        textBoxController.handPointerController.Play(false);

        inputDispatcher.enabled = true;
    }

    private void OnMonsterEnteredCombatZone(string monsterKey)
    {
        if(monsterKey.Equals("icthyronis"))
        {
            // This branch runs when the key already exists. For example, after the popup path
            // saves the key, a second "icthyronis" arriving ends the step.
            if(PlayerPrefs.HasKey("SlingerTutorialFinishKey"))
            {
                AdvanceProgress();
            }
            else
            {
                GameController gameController = (GameController)GameObject.FindObjectOfType(typeof(GameController));
                gameController.LevelManager.UnlockCave("slingerCave");
                PlayerPrefs.SetInt("SlingerTutorialFinishKey", 1);
                PlayerPrefs.Save();
                
                tutorialStarted = true;
                
                GameObject go = (GameObject) Instantiate(slingerIntroductionPrefab);
                go.GetComponent<TutorialNewCaveAvailablePopup>().OnPopUpClosed = OnClose;
                
                PlayerCurrency pc = (PlayerCurrency)GameObject.FindObjectOfType(typeof(PlayerCurrency));
                // Tops pebbles up to 75 and never removes any. For example, 40 pebbles get 35
                // added, while 90 stay at 90.
                if(pc.Pebbles < 75)
                {
                    pc.AddCurrency(CurrencyType.Pebbles, 75 - pc.Pebbles);
                }

                // Uses the slot hidden in Load; the loop below finds slot 3 again and also makes
                // it interactable.
                targetCaveSlot.SetActive(true);
                
                GameObject caveSlots = GameObject.FindGameObjectWithTag("Slots");
                for(int i=0; i<caveSlots.transform.childCount; ++i)
                {
                    GameObject caveSlot = caveSlots.transform.GetChild(i).gameObject;
                    if(caveSlot.GetComponent<CaveSlotController>().caveSlotId == 3)
                    {
                        targetCaveSlot = caveSlot;
                        caveSlot.gameObject.SetActive(true);
                        caveSlot.GetComponent<CaveSlotController>().Interactable = true;
                    }
                }
            }
        }
    }    

    private void OnCaveBuilt(int caveSlotId, CaveController caveController)
    {
        if(caveController.caveKey.Equals("slingerCave"))
        {
            // The 4-second delay lets the build finish on screen before the step ends; the method
            // is called by name.
            Invoke("AdvanceProgress", 4f);
        }
    }
    
    private void OnWavePrepared(Wave waveData)
    {
        // Only wave 3 shows the pointer, placed 10 left and 15 below the wave indicator in UI
        // space and set to loop.
        if(waveData.WaveId == 3)
        {
            WaveIndicatorController waveIndicator = (WaveIndicatorController)GameObject.FindObjectOfType(typeof(WaveIndicatorController));
    
            Vector3 pointerPosition = TutorialPointConverter.ConvertToUIPosition(waveIndicator.transform.position);
            pointerPosition.x -= 10f;
            pointerPosition.y -= 15f;
            handPointerController.transform.position = pointerPosition;
            handPointerController.Loop = true;
            handPointerController.gameObject.SetActive(true);
            handPointerController.Play(false);
        }
    }
    
    private void OnWaveStarted(Wave waveData)
    {
        if(waveData.WaveId == 3)
        {                        
            // Puts back the scale and position set in Start, then releases the reference.
            handPointerController.Stop();
            handPointerController.Loop = false;
            handPointerController.transform.localScale = Vector3.one;
            handPointerController.gameObject.SetActive(false);
            handPointerController.transform.position = pointerOriginalPosition;
            handPointerController = null;
        }        
        // A wave with id 4 or higher ends the step whether or not a slinger cave was built.
        if(waveData.WaveId >= 4)
            AdvanceProgress();       
    }
    
    /// <summary>
    /// Detaches the handler before destroying the popup, so the popup keeps no link to this step.
    /// </summary>
    private void OnClose(TutorialNewCaveAvailablePopup popUp)
    {
        popUp.OnPopUpClosed = null;
        Destroy(popUp.gameObject);
    }
}
