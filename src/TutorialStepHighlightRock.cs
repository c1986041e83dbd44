/*
 * Teaches throwing stones. Once the mammoth is about a third along its path, all rocks appear,
 * rock 3 flashes and the textbox rises; reaching that rock then enables ranged combat and advances
 * the tutorial. Load finds the rock holder, hero 0 and the target rock, places the textbox, and
 * looks for a mammoth already in the scene; if there is none, the combat-zone event supplies its
 * waypoints. coTrackMammothProgress polls until 32% and then calls Play. When the textbox finishes
 * rising, Update checks the hero's distance to the rock each frame, and within 65 units the flash
 * stops, combat is enabled, and 1 s later the textbox lowers and progress advances.
 */
using UnityEngine;
using System.Collections;

public class TutorialStepHighlightRock : TutorialStepBase
{
    public TutorialTextboxController textBoxController;
   
    private WayPoints mammothWayPoint;
    private GameObject hero;
    private GameObject targetRock;
  	private GameObject rockSpritesHolder;
    /// <summary>
    /// Turned on only when the textbox finishes rising, so the distance check cannot pass before
    /// the player has seen the hint.
    /// </summary>
    private bool trackHeroDistanceFromRock;
 
    private void Start()
    {
        textBoxController.ChangeText("Stand by rocks to throw stones!");
        textBoxController.OnAnimationUpComplete = OnTextboxMoveUpComplete;
        textBoxController.OnAnimationDownComplete = OnTextboxMoveDownComplete;
    }

    void OnEnable() 
    {
        Messenger<GameObject>.AddListener("savethecave.event.waypointcollider.enteredcombatzone", OnMonsterEnteredCombatZone);
    }

    void OnDisable() 
    {
        Messenger<GameObject>.RemoveListener("savethecave.event.waypointcollider.enteredcombatzone", OnMonsterEnteredCombatZone); 
    }
 	
    void Update()
    {
      if (trackHeroDistanceFromRock)
      {
        // The flag is cleared on the first frame within 65 units, so this block runs once.
        float distance = Vector2DHelper.DistanceBetwenPoints(targetRock.transform.position, hero.transform.position);
        if (distance <= 65f)
        {
          trackHeroDistanceFromRock = false;
          StopRocksFlash();
          hero.GetComponent<HeroStateController>().rangedCombatController.EnableCombat = true;
          StartCoroutine(coAdvance());
        }
      }
    }
    
    IEnumerator coAdvance() 
    {
      yield return new WaitForSeconds(1f);
      textBoxController.MoveDown();
      AdvanceProgress();	
    }

    private void LookForMammoth()
    {
        GameObject mammoth = GameObject.Find("mammoth(Clone)");
        if (mammoth != null)
        {
            mammothWayPoint = mammoth.GetComponent<WayPoints>();
            StartCoroutine(coTrackMammothProgress());
        }
    }

    private IEnumerator coTrackMammothProgress()
    {
        // Checks every 1.5 s, so Play can start up to 1.5 s after the mammoth reaches 32%.
        while (mammothWayPoint.WayPointCompletionPercentage < 0.32f)
        {
            yield return new WaitForSeconds(1.5f);
        }

        yield return null;
        Play();
    }

 

    private void ShowAndFlashRocks()
    {
        foreach (Transform rockTransform in rockSpritesHolder.transform)
        {
            RockController rock = rockTransform.gameObject.GetComponent<RockController>();
            rock.Show();
        }

        targetRock.GetComponent<RockController>().StartFlash();
    }

    private void StopRocksFlash()
    {
     	targetRock.GetComponent<RockController>().StopFlash();
    }

   
    private void LookForRock()
    {
        // The first rock with rockID 3 becomes the target; the textbox is placed 85 left of and
        // 100 above it in UI space.
        int TargetId = 3;
        foreach (Transform rockTransform in rockSpritesHolder.transform)
        {
            if (rockTransform.gameObject.GetComponent<RockController>().rockID == TargetId)
            {
                targetRock = rockTransform.gameObject;
                break;
            }
        }
        
        Vector3 converted = TutorialPointConverter.ConvertToUIPosition(targetRock.transform.position);

        converted.x -= 85;
        converted.y += 100;

        transform.position = converted;
    }

    public override void Load()
    {
        base.Load();

        rockSpritesHolder = GameObject.Find("RockSprites");

        HeroCavemanSpawner heroCavemanSpawner = FindObjectOfType(typeof(HeroCavemanSpawner)) as HeroCavemanSpawner;
        hero = heroCavemanSpawner.GetHeroWithID(0);

        LookForRock();
        LookForMammoth();
    }

    public override void Play()
    {
        // Base play runs first, then all rocks under the holder are shown, the target starts
        // flashing, and the textbox rises.
        base.Play();
        ShowAndFlashRocks();
        textBoxController.MoveUp();
    }

    public override void Stop()
    {
        base.Stop();
    }

    void OnTextboxMoveUpComplete()
    {
      trackHeroDistanceFromRock = true;
      // LoopArrow starts on the textbox once it is fully up.
      textBoxController.LoopArrow();
    }

    void OnTextboxMoveDownComplete()
    {

    }

    private void OnMonsterEnteredCombatZone(GameObject monster)
    {
        // Once the mammoth is known from either path, later entries are ignored, so only one
        // tracking coroutine starts.
        if (mammothWayPoint != null)
        {
            return;
        }

        MonsterPrefabId monsterPrefabId = monster.GetComponent<MonsterPrefabId>();
        // A monster is treated as the mammoth when its MonsterKey is "mammoth".
        if (monsterPrefabId.MonsterKey.Equals("mammoth"))
        {
            mammothWayPoint = monster.GetComponent<WayPoints>();
            StartCoroutine(coTrackMammothProgress());
        }
    }
}
