/*
 * Stages a showcase around a mammoth. When a mammoth enters the combat zone it is sped up, and
 * thirty seconds later a textbox appears over the hero while cave slots 2 and 3 blink. Once the
 * box is up, a trumpet sounds and the box drops, which starts the main sequence. Caves are capped
 * at level 3, and a basher, a crafter, an artillery warrior and a slinger warrior are spawned.
 * Each warrior builds its cave where it stops, and the crafter is sent round a fixed list of caves
 * in two passes. Messenger events, Invoke and coroutines drive the steps, and the bool and index
 * fields record how far they have got.
 */
using System;
using System.Collections;
using UnityEngine;

public class WowFactor : MonoBehaviour
{
	public AudioClip waveAlertAudioClip;
	public TutorialTextboxController textBoxController;	
	public TutorialTextboxController secondTextBoxController;
	
	private GameController gameController;
	private HeroCavemanSpawner heroSpawner;
	private bool startCheckingMonsterStatus = false;
	private bool fewMonstersRemaining = false;
	private CavesManager cavesManager;
	private Health mammothHealth;
	private GameObject basherHero;
	/// <summary>
	/// Set on the basher's first arrival, so only that arrival makes him turn. Later arrivals,
	/// including the one caused by the turn, do nothing.
	/// </summary>
	private bool InCorrectSpot = false;
	public GameObject artilleryWarriorPrefab;
	private GameObject artilleryWarriorInstance;
	public GameObject slingerWarriorPrefab;
	private GameObject slingerWarriorInstance;
	private GameObject crafterHero;
	/// <summary>
	/// False during the first pass over caveIDs and true during the second. Once the second pass is
	/// done, the crafter is sent away.
	/// </summary>
	private bool nextLevelUpgrade = false;
	/// <summary>
	/// Position in caveIDs of the next cave to visit. It is reset to 0 when the second pass begins.
	/// </summary>
	private int index = 0;
	/// <summary>
	/// Set when the crafter is sent away after both passes. From then on, new caves and his
	/// arrivals drive the extra upgrades instead of caveIDs.
	/// </summary>
	private bool initialCaveUpgradesComplete = false;
	/// <summary>
	/// Limits the damage top-up in OnMonsterHealthReduced to the first mammoth hit this object
	/// sees.
	/// </summary>
	private bool mammothFirstHit = false;
	System.Collections.Generic.List<int> caveIDs = new System.Collections.Generic.List<int>();
	/// <summary>
	/// Caves found later whose cap was raised to 3. The head is removed each time the crafter is
	/// sent to it, and Contains keeps each cave listed once.
	/// </summary>
	private System.Collections.Generic.List<CaveController> additionalCavesToUpgrade = new System.Collections.Generic.List<CaveController>();	

	void Awake()
	{
		heroSpawner = FindObjectOfType(typeof(HeroCavemanSpawner)) as HeroCavemanSpawner;
		gameController = FindObjectOfType(typeof(GameController)) as GameController;
		// cavesManager is cached only here, while OnEnable looks up the other two references
		// again.
		cavesManager = gameController.cavesAndSlotsHandler.cavesManager;
	}
	
	void Start()
	{
		textBoxController.ChangeText("Oh no! I need help!");
		textBoxController.OnAnimationUpComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate(OnTextboxMoveUpComplete);
		textBoxController.OnAnimationDownComplete = new TutorialTextboxController.TutorialTextboxControllerOnAnimationDelegate(OnTextboxMoveDownComplete);
		secondTextBoxController.ChangeText("We're almost there!");		
	}
	
	void OnEnable()
	{
		// These are found again here because OnDisable clears them.
		heroSpawner = FindObjectOfType(typeof(HeroCavemanSpawner)) as HeroCavemanSpawner;
		gameController = FindObjectOfType(typeof(GameController)) as GameController;
		Messenger<Wave>.AddListener("EventWaveStarted", OnWaveStarted);
		Messenger<GameObject>.AddListener("savethecave.event.waypointcollider.enteredcombatzone", OnMonsterEnteredCombatZone);
		Messenger<GameObject,Vector3>.AddListener("ReachedDestination", OnHeroReachedDestination);		
		Messenger<int,CaveController>.AddListener("EventCaveBuilt", OnCaveBuilt);
		Messenger<int,string,int>.AddListener("EventCaveExperienceMet", OnCaveExperiencePointsMet);	
		Messenger<GameObject, float>.AddListener("EventMonsterHealthReduced", OnMonsterHealthReduced );
		Messenger.AddListener("EventStageComplete", OnStageComplete);
	}

	void OnDisable()
	{
		Messenger<Wave>.RemoveListener("EventWaveStarted", OnWaveStarted);
		Messenger<GameObject>.RemoveListener("savethecave.event.waypointcollider.enteredcombatzone", OnMonsterEnteredCombatZone);
		Messenger<GameObject,Vector3>.RemoveListener("ReachedDestination", OnHeroReachedDestination);
		Messenger<int,CaveController>.RemoveListener("EventCaveBuilt", OnCaveBuilt);
		Messenger<int,string,int>.RemoveListener("EventCaveExperienceMet", OnCaveExperiencePointsMet);
		Messenger<GameObject, float>.RemoveListener("EventMonsterHealthReduced", OnMonsterHealthReduced );
		Messenger.RemoveListener("EventStageComplete", OnStageComplete);
		// The references are dropped here, so OnEnable finds them again before the handlers can use
		// them after a re-enable.
		gameController = null;
		heroSpawner = null;
	}
	
	void Update()
	{
	}
	
	private void ActivateInitialWow()
	{
		AddTextboxToHero();
	}
	
	private void ActivateActualWow()
	{
		UnlockCavesToLevel3();
		SpawnBasherFromLowerRight();
		SpawnArtilleryFromMiddleTop();
		SpawnSlingerFromMiddleBottom();
		// The crafter arrives five seconds after the other three units.
		Invoke("SpawnCrafterFromMiddleLeft", 5f);	
		// Within this class the chain only starts when a mammoth enters the combat zone, which
		// stores mammothHealth before ActivateInitialWow is scheduled.
		StartCoroutine(coCheckMammothHP());
	}	

	private void ActivateCaveSlots()
	{
		gameController.cavesAndSlotsHandler.caveSlotsManager.ActivateCaveSlot(2);
		gameController.cavesAndSlotsHandler.caveSlotsManager.ActivateCaveSlot(3);
		CaveSlotController caveSlot1 = gameController.cavesAndSlotsHandler.caveSlotsManager.GetCaveSlotWithID(2);
		CaveSlotController caveSlot2 = gameController.cavesAndSlotsHandler.caveSlotsManager.GetCaveSlotWithID(3);
		caveSlot1.Blink = true;
		caveSlot2.Blink = true;
		// The two slots blink for 1.5 seconds. coStopBlink then looks them up again by ID to stop
		// it.
		StartCoroutine(coStopBlink());
	}
	
	private IEnumerator coStopBlink()
	{
		yield return new WaitForSeconds(1.5f);
		
		CaveSlotController caveSlot1 = gameController.cavesAndSlotsHandler.caveSlotsManager.GetCaveSlotWithID(2);
		CaveSlotController caveSlot2 = gameController.cavesAndSlotsHandler.caveSlotsManager.GetCaveSlotWithID(3);		
		caveSlot1.Blink = false;
		caveSlot2.Blink = false;		
	}

	private void AddTextboxToHero()
	{
		HeroStateController heroController = FindObjectOfType(typeof(HeroStateController)) as HeroStateController;
		textBoxController.transform.parent = heroController.transform;
		textBoxController.transform.localPosition = new Vector3(77.0f, 15.0f, 0.0f);
		
		// The converted position is reused for the second box, so both boxes sit at the same spot
		// on the hero.
		var screenLocation = TutorialPointConverter.ConvertToUIPosition(textBoxController.transform.localPosition);
		textBoxController.transform.localPosition = screenLocation;
		
		// When the box is fully up, OnTextboxMoveUpComplete starts the trumpet countdown that
		// leads to ActivateActualWow.
		textBoxController.MoveUp();

		//add second textbox
		secondTextBoxController.transform.parent = heroController.transform;
		secondTextBoxController.transform.localPosition = screenLocation;
		// The second box stays hidden until coCheckMammothHP activates it.
		secondTextBoxController.gameObject.SetActive(false);
		
		//activate the available cave slots
		ActivateCaveSlots();
	}

	private IEnumerator coSoundTrumpet(float waitTime = 3.0f)
	{
		yield return new WaitForSeconds(waitTime);
		HeroStateController heroController = FindObjectOfType(typeof(HeroStateController)) as HeroStateController;
		
		// The clip plays only when sound effects are on, but the takedown timer starts either way,
		// so the sequence goes on with sound off.
		if(Singleton<SoundStatus>.Instance.SfxOn)
		{
			AudioSource.PlayClipAtPoint(waveAlertAudioClip, heroController.transform.position, 2);
		}
		StartCoroutine( coTakeDownTextBox(2) );
	}
	
	private IEnumerator coTakeDownTextBox(float waitTime = 2.0f)
	{
		yield return new WaitForSeconds(waitTime);
		textBoxController.MoveDown();
		// The main sequence starts in the same frame as MoveDown and does not wait for the down
		// animation.
		ActivateActualWow();
	}	

	private void OnWaveStarted(Wave waveData)
	{
		if(waveData.WaveId == 4)
		{
			gameController.NewMonsterManager.enabled = false;
		}
	}

	private void OnMonsterEnteredCombatZone(GameObject monster)
	{
		MonsterPrefabId monsterId = monster.GetComponent<MonsterPrefabId>();
		// Only monsters keyed "mammoth" trigger this, compared as an exact ordinal string.
		if(monsterId.MonsterKey.Equals("mammoth"))
		{
			float currentSpeed = monster.GetComponent<Stats>().MovementSpeed; 
			// Speed doubles on each entry, for example from 10 to 20. Any later mammoth entry
			// doubles it again and schedules another ActivateInitialWow.
			monster.GetComponent<Stats>().MovementSpeed = currentSpeed * 2f;
			mammothHealth = monster.GetComponent<Health>();
			Invoke("ActivateInitialWow", 30f);
		}
	}

	private IEnumerator coRemoveSecondTextBox(float waitTime = 4f)
	{
		yield return new WaitForSeconds(waitTime);
		secondTextBoxController.MoveDown();
	}

	private IEnumerator coCheckMammothHP()
	{

		// Health is polled every two seconds. The loop leaves once Percentage() is at or below
		// 0.25, so 0.30 keeps waiting and 0.25 exits.
		while(mammothHealth.Percentage() > .25f)
		{
			yield return new WaitForSeconds(2f);
		}
		yield return null;
		secondTextBoxController.gameObject.SetActive(true);
		secondTextBoxController.MoveUp();
		StartCoroutine(coRemoveSecondTextBox(4f));
	}

	private void OnStageComplete()
	{
		MakeHeroesDance();
		MagnetizeAllLoots();
	}

	private void MagnetizeAllLoots()
	{
		// FindObjectsOfType returns only active objects, so only loot present when the stage
		// completes is changed.
		LootsController[] loots = FindObjectsOfType(typeof(LootsController)) as LootsController[];
		foreach(LootsController loot in loots)
		{	
			loot.collectable.magnetRadius = 1000f;
		}

	}

	private void MakeHeroesDance()
	{
		// Touch is disabled on hero 0 here. The basher and crafter had touch disabled when they
		// were spawned, and each dances only if it was spawned.
		var baseHero = heroSpawner.GetHeroWithID(0);
		if(baseHero != null)
		{
			HeroTouchHandler touchHandler = baseHero.GetComponent<HeroTouchHandler>();
			touchHandler.disableTouch = true;
			HeroStateController stateController = baseHero.GetComponent<HeroStateController>();
			stateController.CurrentState = HeroStateController.HeroState.Dance;
		}
		
		//dance
		if(basherHero != null)
		{
			HeroStateController basherState = basherHero.GetComponent<HeroStateController>();
			basherState.CurrentState = HeroStateController.HeroState.Dance;
		}
		
		if(crafterHero != null)
		{
			HeroStateController crafterState = crafterHero.GetComponent<HeroStateController>();
			crafterState.CurrentState = HeroStateController.HeroState.Dance;
		}
	}

	private void OnTextboxMoveUpComplete()
	{
		StartCoroutine(coSoundTrumpet(3f));
	}

	private void OnTextboxMoveDownComplete()
	{
	}
	
	private void SpawnBasherFromLowerRight()
	{
		MainCaveman basherData = gameController.CurrentConfigData.GetHeroWithKey("basherHero");
		basherHero = heroSpawner.SpawnHero(basherData, new Vector3(752, 37, 0));
		HeroTouchHandler touchHandler = basherHero.GetComponent<HeroTouchHandler>();
		touchHandler.disableTouch = true;
		HeroCaveUpgrader caveUpgrader = basherHero.GetComponent<HeroCaveUpgrader>();
		// Unlike the crafter, the basher cannot upgrade caves, and his collider is turned off.
		caveUpgrader.EnableUpgradeCapability = false;
		gameController.MapObjectCustomizationHandler.Customize(MapObjectCategory.Hero, basherHero);
		basherHero.GetComponent<Collider>().enabled = false;
		Invoke("MoveBasherToCorrectPosition", .5f);
	}
	
	private void MoveBasherToCorrectPosition()
	{
		// Doubling MaxHP and then recovering fills health to the new maximum, so 100 becomes 200
		// with all 200 HP restored.
		basherHero.GetComponent<HeroStateController>().health.MaxHP *= 2;
		basherHero.GetComponent<HeroStateController>().health.RecoverFullHealth();

		basherHero.GetComponent<HeroStateController>().CurrentState = HeroStateController.HeroState.Move;
		Vector3 movePoint = new Vector3(450, 421, 0);
		// The world target is converted to screen coordinates because it is delivered as an OnTap
		// message, which takes a screen position.
		movePoint = Camera.main.WorldToScreenPoint(movePoint);
		// With DontRequireReceiver, nothing happens and no error is raised if no component handles
		// OnTap.
		basherHero.GetComponent<HeroStateController>().SendMessage("OnTap", movePoint, SendMessageOptions.DontRequireReceiver);

	}
	
	private void MakeBasherFacePath()
	{
		Vector3 screenPos = basherHero.transform.position;
		// A tap 11 world units below where he stands makes him turn that way. InCorrectSpot is
		// already set, so arriving there does not repeat this.
		screenPos.y -= 11;
		screenPos = Camera.main.WorldToScreenPoint(screenPos);
		basherHero.GetComponent<HeroStateController>().SendMessage("OnTap", screenPos, SendMessageOptions.DontRequireReceiver);
	}
	
	private void OnHeroReachedDestination(GameObject hero, Vector3 location)
	{
		if(hero == basherHero)
		{
			if(!InCorrectSpot)
			{
				InCorrectSpot = true;
				MakeBasherFacePath();
			}
		}
		else if(hero == crafterHero && initialCaveUpgradesComplete)
		{
			LookForAdditionalCavesToUpgrade();
		}
	}
	
	private void SpawnArtilleryFromMiddleTop()
	{	
		// Loading here replaces any prefab set in the Inspector.
		artilleryWarriorPrefab = Resources.Load("artilleryWarrior") as GameObject;
		artilleryWarriorInstance = (GameObject)Instantiate(artilleryWarriorPrefab, new Vector3(450, 780, 0), Quaternion.identity);
		Warrior warriorData = gameController.CurrentConfigData.GetWarriorWithKey("artilleryWarrior");
		artilleryWarriorInstance.GetComponent<UnitRangedStateController>().UnitData = warriorData.GetUpgrade(1);
		// Upgrade 1 of the configured warrior data is applied, and target acquisition is switched
		// off for the walk.
		artilleryWarriorInstance.GetComponent<UnitRangedTargetAcquisition>().enabled = false;
		// The handler unsubscribes itself on arrival, so the cave is built only once.
		artilleryWarriorInstance.GetComponent<UnitMovementController>().OnTargetLocationReached += OnArtilleryWarriorReachedLocation;
		Invoke("MoveArtilleryWarriorToCorrectPosition", .5f);
	}

	private void MoveArtilleryWarriorToCorrectPosition()
	{
		// The rally point matches where BuildArtilleryCave spawns the slot, so the cave appears
		// where the warrior stopped.
		artilleryWarriorInstance.GetComponent<UnitRangedStateController>().RallyPoint = new Vector2(450,450);
	}
	
	private void RemoveTree()
	{
		GameObject trees = GameObject.Find("TreeSprites");
		foreach(Transform tree in trees.transform)
		{
			// Only the first child with this treeID is destroyed, and nothing happens if none
			// matches.
			if(tree.gameObject.GetComponent<TreeTypeHolder>().treeID == 39)
			{
				Destroy(tree.gameObject);
				break;
			}
		}
	}
	
	private void BuildArtilleryCave()
	{
		// The cave type is unlocked only for the instant build and is locked again once the cave
		// is placed.
		gameController.LevelManager.UnlockCave("artilleryCave");
		
		GameObject caveSlot = gameController.cavesAndSlotsHandler.caveSlotsManager.SpawnCaveSlot(new Vector2(450, 450));
		CaveSlotController caveSlotController = caveSlot.GetComponent<CaveSlotController>();
		int caveSlotId = caveSlotController.caveSlotId;
		//move down 25
		Vector3 pos = caveSlot.transform.position;
		// The cave sits 25 units below the slot, so a slot at y 450 puts the cave at y 425.
		pos.y-=25f;
		
		GameObject cave = gameController.cavesAndSlotsHandler.cavesManager.BuildCaveInstant(caveSlotId, pos, "artilleryCave", true);
		cave.GetComponent<CaveController>().MaxLevel = 3;
		cave.GetComponent<CaveController>().AllowFlowerUpgrade = false;
		gameController.cavesAndSlotsHandler.caveSlotsManager.DeactivateCaveSlot(caveSlotId);
		gameController.LevelManager.LockCave("artilleryCave");
	}
	
	private void OnArtilleryWarriorReachedLocation()
	{
		artilleryWarriorInstance.GetComponent<UnitMovementController>().OnTargetLocationReached -= OnArtilleryWarriorReachedLocation;
		RemoveTree();
		BuildArtilleryCave();

		// The warrior is removed as soon as its cave stands.
		Destroy(artilleryWarriorInstance);
	}

	private void OnCaveBuilt(int caveSlotID, CaveController caveController)
	{
		// Every cave built while this object is enabled is made unsellable. After both passes, a
		// new cave not yet capped at 3 is capped, and the crafter goes straight to it.
		caveController.AllowSelling = false;
		if(caveController.MaxLevel != 3  && initialCaveUpgradesComplete)
		{
			caveController.MaxLevel = 3;
			caveController.AllowFlowerUpgrade = false;
			SendCrafterToCave(caveController);
		}
	}
	
	private void SpawnSlingerFromMiddleBottom()
	{
		slingerWarriorPrefab = Resources.Load("slingerWarrior") as GameObject;
		slingerWarriorInstance = (GameObject)Instantiate(slingerWarriorPrefab, new Vector3(450, -30, 0), Quaternion.identity);
		Warrior warriorData = gameController.CurrentConfigData.GetWarriorWithKey("slingerWarrior");
		slingerWarriorInstance.GetComponent<UnitRangedStateController>().UnitData = warriorData.GetUpgrade(1);
		slingerWarriorInstance.GetComponent<UnitRangedTargetAcquisition>().enabled = false;
		slingerWarriorInstance.GetComponent<UnitMovementController>().OnTargetLocationReached += OnSlingerWarriorReachedLocation;
		Invoke("MoveSlingerWarriorToCorrectPosition", .5f);
	}
	
	private void MoveSlingerWarriorToCorrectPosition()
	{
		slingerWarriorInstance.GetComponent<UnitRangedStateController>().RallyPoint = new Vector2(450,250);
	}

	/// <summary>
	/// Mirrors BuildArtilleryCave at the slinger's rally point (450, 250), with no tree removed.
	/// </summary>
	private void BuildSlingerCave()
	{
		gameController.LevelManager.UnlockCave("slingerCave");
		
		GameObject caveSlot = gameController.cavesAndSlotsHandler.caveSlotsManager.SpawnCaveSlot(new Vector2(450, 250));
		CaveSlotController caveSlotController = caveSlot.GetComponent<CaveSlotController>();
		int caveSlotId = caveSlotController.caveSlotId;
		//move down 25
		Vector3 pos = caveSlot.transform.position;
		pos.y-=25f;
		
		GameObject cave = gameController.cavesAndSlotsHandler.cavesManager.BuildCaveInstant(caveSlotId, pos, "slingerCave", true);
		cave.GetComponent<CaveController>().MaxLevel = 3;
		cave.GetComponent<CaveController>().AllowFlowerUpgrade = false;
		gameController.cavesAndSlotsHandler.caveSlotsManager.DeactivateCaveSlot(caveSlotId);
		gameController.LevelManager.LockCave("slingerCave");
	}
	
	private void OnSlingerWarriorReachedLocation()
	{
		slingerWarriorInstance.GetComponent<UnitMovementController>().OnTargetLocationReached -= OnSlingerWarriorReachedLocation;
		BuildSlingerCave();

		Destroy(slingerWarriorInstance);
	}

	private void UnlockCavesToLevel3()
	{
		// Only caves active right now are capped. Caves built later are capped in OnCaveBuilt or
		// LookForAdditionalCavesToUpgrade.
		CaveController[] caves = FindObjectsOfType(typeof(CaveController)) as CaveController[];
		foreach(CaveController controller in caves)
		{
			controller.MaxLevel = 3;
			controller.AllowFlowerUpgrade = false;
		}
	}
	
	private void SpawnCrafterFromMiddleLeft()
	{
		MainCaveman craftData = gameController.CurrentConfigData.GetHeroWithKey("crafterHero");
		crafterHero = heroSpawner.SpawnHero(craftData, new Vector3(-30, 250, 0));
		HeroTouchHandler touchHandler = crafterHero.GetComponent<HeroTouchHandler>();
		touchHandler.disableTouch = true;
		HeroCaveUpgrader caveUpgrader = crafterHero.GetComponent<HeroCaveUpgrader>();
		caveUpgrader.UpgradeMultiplier = 20f;
		gameController.MapObjectCustomizationHandler.Customize(MapObjectCategory.Hero, crafterHero);
		// The crafter visits slots in the order 0, 1, 4, 5 on each pass.
		caveIDs.Add(0);
		caveIDs.Add(1);
		caveIDs.Add(4);
		caveIDs.Add(5);
		Invoke("MoveCrafterToCave", .5f);
	}
	
	private void MoveCrafterToCave()
	{
		// Each call sends the crafter to the next listed cave. Calls 1 to 4 cover the first pass,
		// call 5 resets and starts the second pass, calls 6 to 8 finish it, and call 9 sends him
		// away.
		if(index < caveIDs.Count)
		{
			int id = caveIDs[index];
			CaveController cave = cavesManager.GetCaveWithID(id);
			SendCrafterToCave(cave);
			index++;
		}
		else if(!nextLevelUpgrade)
		{
			nextLevelUpgrade = true;
			index = 0;
			// The recursive call sends him to caveIDs[0] at once, so the second pass starts within
			// the same call.
			MoveCrafterToCave();
		}
		else
		{
			//make him physically leave
			crafterHero.GetComponent<HeroStateController>().CurrentState = HeroStateController.HeroState.Move;
			CaveController cave = cavesManager.GetCaveWithID(4);
			Vector3 point = cave.transform.position;
			// He walks to a point 65 world units left of cave 4. The flag below is set by the time
			// he arrives, so his arrival triggers LookForAdditionalCavesToUpgrade.
			point.x-=65f;
			point = Camera.main.WorldToScreenPoint(point);
			crafterHero.GetComponent<HeroStateController>().SendMessage("OnTap", point, SendMessageOptions.DontRequireReceiver);
			initialCaveUpgradesComplete = true;
		}
	}
	
	private void SendCrafterToCave(CaveController cave)
	{
		crafterHero.GetComponent<HeroStateController>().CurrentState = HeroStateController.HeroState.Move;
		Vector3 point = Camera.main.WorldToScreenPoint(cave.transform.position);
		// Screen y is lowered by 8 after conversion, so the tap lands just below the cave on
		// screen.
		point.y-=8;
		crafterHero.GetComponent<HeroStateController>().SendMessage("OnTap", point, SendMessageOptions.DontRequireReceiver);
	}

	private void LookForAdditionalCavesToUpgrade()
	{
		CaveController[] caves = FindObjectsOfType(typeof(CaveController)) as CaveController[];
		foreach(CaveController controller in caves)
		{			
			// Caves already capped at 3, including those from the two passes, are skipped.
			if(controller.MaxLevel != 3)
			{
				controller.MaxLevel = 3;
				controller.AllowFlowerUpgrade = false;	
				if(!additionalCavesToUpgrade.Contains(controller)){
					additionalCavesToUpgrade.Add(controller);
				}
			}
		}
		
		// The first queued cave is dispatched one second later. Each later one follows when the
		// cave being upgraded reaches its max level.
		Invoke("StartOtherUpgrades", 1f);
	}

	private void StartOtherUpgrades()
	{
		if(additionalCavesToUpgrade.Count > 0)
		{
			CaveController controller = additionalCavesToUpgrade[0];
			additionalCavesToUpgrade.RemoveAt(0);
			SendCrafterToCave(controller);
		}
	}
	
	private void OnCaveExperiencePointsMet(int caveSlotId, string caveKey, int level)
	{
		// Before the passes finish, an experience event from any cave moves the crafter on to his
		// next listed cave.
		if (!initialCaveUpgradesComplete)
		{
			MoveCrafterToCave();
		}
		else
		{
			CaveController cave = cavesManager.GetCaveWithID(caveSlotId);
			// The crafter moves on only when the reporting cave is at its maximum, so a cave at
			// level 2 of 3 keeps him there.
			if(cave.Level == cave.MaxLevel)
			{
				if(additionalCavesToUpgrade.Count > 0)
				{
					CaveController nextCaveController = additionalCavesToUpgrade[0];
					additionalCavesToUpgrade.RemoveAt(0);
					SendCrafterToCave(nextCaveController);
				}
			}	
		}
	}

	private void OnMonsterHealthReduced(GameObject monster, float damageTaken)
	{
		if (mammothFirstHit)
		{
			return;
		}

		MonsterPrefabId monsterId = monster.GetComponent<MonsterPrefabId>();
		if(monsterId.MonsterKey.Equals("mammoth"))
		{
			// The flag is set before TakeDamage. If that damage raises this event again, the early
			// return ends it.
			mammothFirstHit = true;
			// The first mammoth hit is topped up to 33% of max HP. With MaxHP 900 and a 50-point
			// hit, 297 − 50 = 247 more damage is applied.
			float newDamage = monster.GetComponent<Health>().MaxHP * .33f;
			newDamage -= damageTaken;

			MonsterDamageReceiver damageReceiver= monster.GetComponent<MonsterDamageReceiver>();
			damageReceiver.TakeDamage(newDamage);
		}
	}
}
