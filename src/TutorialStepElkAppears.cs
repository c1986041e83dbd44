/*
 * Waits for the first elk (MonsterId 2) to get 45% along its waypoints, then pauses the game and
 * shows a textbox about it. OnMonsterSpawned collects elk and turns on per-frame checking in
 * Update. The first elk over the threshold runs SetUpTutorial once, which wires the textbox
 * callbacks, pauses waves, freezes the hero, places the textbox by the elk, and calls Play 0.65 s
 * later. Stop lowers the textbox, and progress advances only when that lowering animation ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialStepElkAppears : TutorialStepBase {
  public GameObject textbox;
 	
  /// <summary>
  /// Set by the first elk spawn, so checking is switched on at most once.
  /// </summary>
  private bool hasEnteredCombatZone;
  private bool foundDeadUnit;
  private bool checkMonsterPercentage;
  /// <summary>
  /// Guards SetUpTutorial so a second elk crossing the threshold cannot restart the setup.
  /// </summary>
  private bool setUpDone;
  private List<GameObject> elkMonsters = new List<GameObject>();
  
  private void Start()
  {
	}

  void Update()
  {
    if (checkMonsterPercentage)
    {
      // Destroyed elk are removed first so GetComponent is never called on them.
      elkMonsters.RemoveAll(item => item == null);
      foreach (GameObject elk in elkMonsters)
      {
        WayPoints wayPoint = elk.GetComponent<WayPoints>();
        // The break means only the first elk found at 45% or more drives the setup.
        if (wayPoint.WayPointCompletionPercentage >= 0.45f)
        {
          checkMonsterPercentage = false;
          SetUpTutorial(elk);
          break;
        }
      }
    }
  }
  
  void OnEnable() 
  {
    Messenger<GameObject>.AddListener("EventMonsterSpawned", OnMonsterSpawned);
  }

  void OnDisable() 
  {
    Messenger<GameObject>.RemoveListener("EventMonsterSpawned", OnMonsterSpawned);
  }
  
  public override void Load()
  {
    base.Load();
  }

  public override void Play()
  {
    if (!canPlay)
      return;
    
    // The wave indicator is paused only if one exists in the scene.
    WaveIndicatorController waveController = FindObjectOfType(typeof(WaveIndicatorController)) as WaveIndicatorController;
    if (waveController != null)
      waveController.Paused = true;
    
    
    Messenger.Broadcast("EventMonsterMovementPause", MessengerMode.DONT_REQUIRE_LISTENER);
    
    inputDispatcher.enabled = true;
    
    textbox.GetComponent<TutorialTextboxController>().ignoreTimeScale = false;
    textbox.GetComponent<TutorialTextboxController>().MoveUp();
    
    base.Play();
  }

  public override void Stop()
  {
    if (!canStop)
      return;
    
    // Dropping tracked elk here means none are kept after the step ends.
    elkMonsters.Clear();
    textbox.GetComponent<TutorialTextboxController>().ignoreTimeScale = false;
    textbox.GetComponent<TutorialTextboxController>().MoveDown();
    base.Stop();
  }

  private void HandleAnimationDownComplete()
  {
    if (callback != null)
      callback.OnAnimationDownComplete(this);
    
    // Progress advances here, once the textbox is fully down, not in Stop.
    AdvanceProgress();
  }
  
  private void HandleAnimationUpComplete()
  {
    if (callback != null)
      callback.OnAnimationUpComplete(this);
  }

  private IEnumerator coWaitToPlay()
  {
    yield return new WaitForSeconds(0.65f);
    Play();
  }

  private void SetUpTutorial(GameObject elk)
  {
    if (setUpDone)
      return;
    
    setUpDone = true;
    
    textbox.GetComponent<TutorialTextboxController>().OnAnimationUpComplete = HandleAnimationUpComplete;
    textbox.GetComponent<TutorialTextboxController>().OnAnimationDownComplete = HandleAnimationDownComplete;
    textbox.GetComponent<TutorialTextboxController>().ChangeText("The Elk is stronger than those puny snouts!");
    
    Messenger.Broadcast("EventTutorialGamePause", MessengerMode.DONT_REQUIRE_LISTENER);
                                        
    
    tutorialObjectsHandler.PauseMonsterWaves(true);
    
    // The textbox sits up and right of the elk: an elk at UI (100, 200) puts it at (210, 270),
    // keeping its own z.
    Vector3 textboxPosition = TutorialPointConverter.ConvertToUIPosition(elk.transform.position);
    textboxPosition.x += 110;
    textboxPosition.y += 70;
    textboxPosition.z = transform.position.z;
    transform.position = textboxPosition;
    
    tutorialObjectsHandler.FreezeHero(true);
    StartCoroutine("coWaitToPlay");
  }
  
  private void OnSpotlightAnimatedChangeRadiusEnded(TutorialSpotlightController spotlight)
  {
    spotlightController.OnSpotlightAnimatedChangeRadiusEnded = null;
  }

  private void OnSpotlightMoveAnimatedEnded(TutorialSpotlightController spotlight)
  {
    spotlightController.OnSpotlightAnimatedMoveEnded = null;  
  }
  
  private void OnMonsterSpawned(GameObject monster)
  {
    MonsterPrefabId monsterId = monster.GetComponent<MonsterPrefabId>();
    // Only MonsterId 2 is tracked as an elk, and Contains keeps each one in the list once.
    if (monsterId != null && monsterId.MonsterId == 2)
    {
      if (!elkMonsters.Contains(monster))
        elkMonsters.Add(monster);
      if (!hasEnteredCombatZone)
      {
        hasEnteredCombatZone = true;
        checkMonsterPercentage = true;
      }
    } 
  }
}
