/*
 * Guides the player through opening the next-wave info and then starting the battle. Play sets the
 * wave handler to immediate spawning, makes the spawn button ignore touches, and moves the
 * spotlight onto that button; when the spotlight arrives, the textbox rises and the button takes
 * touches again. The wave-info event lowers the textbox, and 0.1 s later the popup is lifted onto
 * the UI layer with an invisible tk2d button over it that forwards one click to the real spawn
 * button. The spawn-button event returns the spotlight to game layers, turns immediate spawning
 * off and unfreezes the hero. A monster with a MonsterPrefabId entering combat then moves the
 * textbox beside it, and after a short wait waves and monsters are paused and the step stops.
 */
using UnityEngine;
using System.Collections;

public class TutorialStepDoubleTapToBeginBattle : TutorialStepBase
{
    /// <summary>
    /// Must carry a TutorialTextboxController; Start sets its text and routes its up and down
    /// animation ends into this step.
    /// </summary>
    public GameObject textbox;

    private SpawnWaveButton button;
    /// <summary>
    /// Button position in scene space at Play time, used as the spotlight target.
    /// </summary>
    private Vector3 currentPosition;
    /// <summary>
    /// Made once by AddFakeButton and destroyed by OnClick after its first click.
    /// </summary>
    private GameObject fakeButton;
    private GameObject waveInfo;
  	/// <summary>
  	/// The popup's scene-space z, saved before ChangeInfoLayer sets z to 0, so Stop can restore the
  	/// depth it had.
  	/// </summary>
  	private float originalZValue;

    private void Start()
    {
        textbox.GetComponent<TutorialTextboxController>().OnAnimationUpComplete = HandleAnimationUpComplete;
        textbox.GetComponent<TutorialTextboxController>().OnAnimationDownComplete = HandleAnimationDownComplete;
        textbox.GetComponent<TutorialTextboxController>().ChangeText("Tap to see next wave info");
    }

    void OnEnable() 
    {
        Messenger.AddListener("EventWaveInfoShown", OnWaveInfoShown);
        Messenger.AddListener("EventSpawnWaveButtonClicked", OnSpawnWaveButtonClicked);
        Messenger<GameObject>.AddListener("EventMonsterSpawned", OnMonsterSpawned);
        Messenger<GameObject>.AddListener("savethecave.event.waypointcollider.enteredcombatzone", OnMonsterEnteredCombatZone);
    }

    /// <summary>
    /// Removes the same four listeners OnEnable adds, and forgets the popup so a later Stop does
    /// not restore an object found during an earlier enable.
    /// </summary>
    void OnDisable() 
    {
        Messenger.RemoveListener("EventWaveInfoShown", OnWaveInfoShown);
        Messenger.RemoveListener("EventSpawnWaveButtonClicked", OnSpawnWaveButtonClicked);
        Messenger<GameObject>.RemoveListener("EventMonsterSpawned", OnMonsterSpawned);
        Messenger<GameObject>.RemoveListener("savethecave.event.waypointcollider.enteredcombatzone", OnMonsterEnteredCombatZone);
        waveInfo = null;
    }

    public override void Load()
    {
        base.Load ();
        
        // While the step runs, the spotlight sits on the UIElements layer, its overlay on the
        // Default sorting layer, and its position in UI space; OnSpawnWaveButtonClicked reverses
        // all three.
        spotlightController.gameObject.ChangeLayerRecursively("UIElements");
        
        GameObject overlay = spotlightController.transform.Find("Overlay").gameObject;
        overlay.GetComponent<Renderer>().sortingLayerName = "Default";
        
        spotlightController.transform.position = TutorialPointConverter.ConvertToUIPosition(spotlightController.transform.position);
        
        Play();
    }

    public override void Play()
    {
        if (!canPlay)
            return;
        
        tutorialObjectsHandler.DisableFlowerDrop(true);
        
        // Schedule wave spawning
        MonsterWavesHandler waveHandler = FindObjectOfType(typeof(MonsterWavesHandler)) as MonsterWavesHandler;
        // Immediate spawning stays on until the spawn button is clicked, where
        // OnSpawnWaveButtonClicked turns it off again.
        waveHandler.ScheduleNextWave(false);
        waveHandler.immediateSpawning = true;
      
        button = FindObjectOfType(typeof(SpawnWaveButton)) as SpawnWaveButton;
        button.enableTouch = false; // We want to accept touch for monsters info popup only
        
        spotlightController.On = true;
        currentPosition = button.gameObject.transform.position;
        spotlightController.ChangeRadius(18, 0, false);
        spotlightController.Move(TutorialPointConverter.ConvertToUIPosition(currentPosition));
        
        // The move-end handler raises the textbox and makes the button touchable again, then
        // clears itself so later spotlight moves do not repeat this.
        spotlightController.OnSpotlightAnimatedMoveEnded = OnSpotlightMoveAnimatedEnded;
        
        Vector3 textboxPosition = TutorialPointConverter.ConvertToUIPosition(button.gameObject.transform.position);
        // The textbox sits right of and below the button: a button at UI (200, 300) puts it at
        // (340, 200), with its own z kept so depth does not change.
        textboxPosition.x += 140;
        textboxPosition.y -= 100;
      	textboxPosition.z = transform.position.z;
        transform.position = textboxPosition;
      
        base.Play();
    }

    public override void Stop()
    {
        if (!canStop)
            return;
        
        // Set only if ChangeInfoLayer found the popup; it goes back to the UIButton layer and to
        // scene space with its saved z.
        if (waveInfo != null)
        {
            waveInfo.ChangeLayerRecursively("UIButton");
            Vector3 pos = TutorialPointConverter.ConvertToGameScenePosition(waveInfo.transform.position);
          	pos.z = originalZValue;
            waveInfo.transform.position = pos;
        }
        
        AdvanceProgress();
        
        base.Stop ();
    }

    /// <summary>
    /// Runs after OnWaveInfoShown lowers the textbox, and only then lets the spawn button show its
    /// wave-info popup.
    /// </summary>
    private void HandleAnimationDownComplete()
    {
        if (callback != null)
        {
            callback.OnAnimationDownComplete(this);
        }
        
        button.canShowWaveInfoPopup = true;
    }
    
    private void HandleAnimationUpComplete()
    {
        if (callback != null)
        {
            callback.OnAnimationUpComplete(this);
        }
    }
    
    /// <summary>
    /// Started by name with 0.8 s from OnMonsterEnteredCombatZone, replacing the 2 s default; it
    /// pauses waves and broadcasts the monster pause without needing a listener before calling
    /// Stop.
    /// </summary>
    IEnumerator coWaitToStop(float waitTime = 2f)
    {
        yield return new WaitForSeconds(waitTime);
        
        tutorialObjectsHandler.PauseMonsterWaves(true);
        Messenger.Broadcast("EventMonsterMovementPause", MessengerMode.DONT_REQUIRE_LISTENER);
        
        Stop();
    }
    
    private void AddFakeButton() 
    {
        // Keeps a single fake button even if ChangeInfoLayer runs more than once.
        if (fakeButton != null)
            return;
        
        fakeButton = new GameObject("FakeButton");
        
        fakeButton.layer = LayerMask.NameToLayer("UIElements");
        
        tk2dUIItem buttonItem = fakeButton.AddComponent<tk2dUIItem>();
        buttonItem.OnClick += OnClick;
        
        BoxCollider boxCollider = fakeButton.AddComponent<BoxCollider>();
        // The collider is a local-space box over the popup; the object is placed 100 units right
        // of the spawn button in scene space, then converted to UI space.
        boxCollider.center = new Vector3(-30, 2.75f, 0);
        boxCollider.size = new Vector3(280, 150, 0.2f);
      
        Vector3 pos = button.transform.position;
        pos.x += 100;
        fakeButton.transform.position = TutorialPointConverter.ConvertToUIPosition(pos);
    }
    
    /// <summary>
    /// Unlocks starting the wave on the real button, then sends it OnButtonClicked, which raises no
    /// error if no component receives it; unhooking and destroying the fake button means at most
    /// one click is forwarded.
    /// </summary>
    void OnClick() 
    {
        button.GetComponent<SpawnWaveButton>().canCallStartWave = true;
        button.GetComponent<SpawnWaveButton>().SendMessage("OnButtonClicked", SendMessageOptions.DontRequireReceiver);
        fakeButton.GetComponent<tk2dUIItem>().OnClick -= OnClick;
        Destroy(fakeButton);  
    }
    
    private void OnWaveInfoShown()
    {
        if (textbox != null)
        {
            textbox.GetComponent<TutorialTextboxController>().ignoreTimeScale = false;       
            textbox.GetComponent<TutorialTextboxController>().MoveDown();
        }
        
        // ChangeInfoLayer runs 0.1 s later and looks the popup up by its clone name; if nothing is
        // found, no fake button is made.
        Invoke("ChangeInfoLayer", 0.1f);
    }
    
    void ChangeInfoLayer() 
    {
        waveInfo = GameObject.Find("WaveInfoPopup(Clone)");
        if (waveInfo != null)
        {
        	// Read before the move to UI space, which overwrites z.
        	originalZValue = waveInfo.transform.position.z;
        
          waveInfo.ChangeLayerRecursively("UIElements");
          Vector3 pos = TutorialPointConverter.ConvertToUIPosition(waveInfo.transform.position);
          pos.z = 0;
          waveInfo.transform.position = pos;
          AddFakeButton();
        }
    }
    
    private void OnSpawnWaveButtonClicked()
    {
        // Reverses the layer, sorting-layer and UI-space changes made in Load.
        spotlightController.gameObject.ChangeLayerRecursively("Default");
        GameObject overlay = spotlightController.transform.Find("Overlay").gameObject;
        overlay.GetComponent<Renderer>().sortingLayerName = "UILayer";
        
        spotlightController.transform.position = TutorialPointConverter.ConvertToGameScenePosition(spotlightController.transform.position);
        
        Vector3 pos = spotlightController.FakeSpotlight.transform.position;
        pos.z = 50;
        spotlightController.FakeSpotlight.transform.position = pos;
              
        // The handler is set before the radius animation starts; when it ends it shows the pause
        // HUD and turns the spotlight off.
        spotlightController.OnSpotlightAnimatedChangeRadiusEnded = OnSpotlightAnimatedChangeRadiusEnded;
        spotlightController.ChangeRadius(300, 100, true);
      
        // INFO - Wave spawning was locked to not spawn unnecessary monsters. Unlock it
        MonsterWavesHandler waveHandler = FindObjectOfType(typeof(MonsterWavesHandler)) as MonsterWavesHandler;
        waveHandler.immediateSpawning = false;
      
        tutorialObjectsHandler.FreezeHero(false);  
    }
    
    private void OnMonsterSpawned(GameObject monster)
    {
    }

    void PauseWave()
    {
    }

    
    private void OnMonsterEnteredCombatZone(GameObject monster)
    {
        // Only objects with a MonsterPrefabId count; each one forces a pebble drop and places the
        // textbox 30 left of and 180 below the monster.
        MonsterPrefabId monsterId = monster.GetComponent<MonsterPrefabId>();
        if (monsterId != null) 
        {
          monster.GetComponent<LootDropper>().forcedPebbleDrop = true;
					Vector3 textboxPosition = TutorialPointConverter.ConvertToUIPosition(monster.transform.position);
          textboxPosition.x -= 30;
          textboxPosition.y -= 180;
          textboxPosition.z = transform.position.z;
          transform.position = textboxPosition;
          
          StartCoroutine("coWaitToStop", 0.8f);
        }
    }
    
  	void ShowPause()
    {
        tutorialObjectsHandler.ShowPauseHUD(true);
    }
    
    private void OnSpotlightAnimatedChangeRadiusEnded(TutorialSpotlightController spotlight)
    {
      	tutorialObjectsHandler.ShowPauseHUD(true);
        spotlightController.On = false;
        // Clears its own handler so later radius animations do not show the HUD again.
        spotlight.OnSpotlightAnimatedChangeRadiusEnded = null;
    }

    private void OnSpotlightMoveAnimatedEnded(TutorialSpotlightController spotlight)
    {
        spotlight.OnSpotlightAnimatedMoveEnded = null;

        // The textbox moves to the UILayer sorting layer before rising.
        textbox.ChangeSortingLayerRecursively("UILayer");
        textbox.GetComponent<TutorialTextboxController>().ignoreTimeScale = false;       
        textbox.GetComponent<TutorialTextboxController>().MoveUp();

        button.enableTouch = true;
    }
}
