/*
 * Runs the level-two tutorial as four sequences in parallel. Each sequence is a list of step
 * components stored under a tag such as "FlowerTutorial". Awake wires every step to this handler
 * and disables it. Start takes a snapshot of the flower balance, deletes the sequences whose
 * PlayerPrefs flags are set, refunding pebbles for the skipped cave tutorials, and loads the head
 * step of each remaining list. Steps report back through AdvanceProgress, which destroys the
 * finished head step, loads the next one and calls StopTutorial once every list is empty. Flower
 * patches collected before the store tutorial is done are tracked and returned on disable, and the
 * flower balance is reset.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;

[RequireComponent(typeof(TutorialObjectsHandler))]
public class TutorialLevelTwoHandler : MonoBehaviour, ITutorialStepCallback 
{
    //tutorial flags
	public const string ItemStoreTutorialFinishKey = "ItemStoreIntroDone";
	public const string SellTowerTutorialFinishKey = "SellTowerIntroDone";
	public const string SlingerTutorialFinishKey = "SlingerTutorialFinishKey";
	public const string RockThrowTutorialFinishKey = "RockThrowIntroDone";

    public TutorialSpotlightController spotlightController;
    public TutorialUIHandler uiHandler;
    private TutorialObjectsHandler objectHandler;
    private Camera uiCamera;
    private UserSaveData userSaveData;
    /// <summary>
    /// The flower balance when the tutorial starts. ReturnCollectedFlowers takes back anything
    /// above it.
    /// </summary>
    private int currentUserFlowerCount;

	/// <summary>
	/// The tutorial steps.
	/// </summary>
	public List<TutorialStepBase> FlowerAndStoreTutorialSteps = new List<TutorialStepBase>();
	public List<TutorialStepBase> ItemTutorialSteps = new List<TutorialStepBase>();
	public List<TutorialStepBase> SellTowerTutorialSteps = new List<TutorialStepBase>();
	public List<TutorialStepBase> RangedAttackTutorialSteps = new List<TutorialStepBase>();
    //Add new steps to existing keys, disables steps if flags are already turned on

	/// <summary>
	/// The tutorial steps handler.
	/// </summary>
	private Dictionary<string, List<TutorialStepBase>> tutorialSteps = new Dictionary<string, List<TutorialStepBase>>();
	/// <summary>
	/// Per tag, the 1-based position of the current step, reported in the step-completed message.
	/// </summary>
	private Dictionary<string, int> tutorialStepProgress = new Dictionary<string, int>();
	/// <summary>
	/// Maps a stage ID to the flower patch IDs collected during the tutorial.
	/// </summary>
	private Dictionary<int, List<int>> flowerPatchesCollected = new Dictionary<int, List<int>>();
	
	private void Awake()
	{
		spotlightController = FindObjectOfType(typeof(TutorialSpotlightController)) as TutorialSpotlightController;
		uiHandler = FindObjectOfType(typeof(TutorialUIHandler)) as TutorialUIHandler;
		objectHandler = GetComponent<TutorialObjectsHandler>();
		objectHandler.panController = FindObjectOfType(typeof(CameraPanController)) as CameraPanController;
		// Camera pan stays off until StopTutorial turns it back on.
		objectHandler.ToggleCameraPan(false);
		uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
		
		// The dictionary holds the same list objects as the public fields, so removing or clearing
		// steps also changes those fields. Dictionary.Add throws on a repeated tag.
		AddTutorialSteps("FlowerTutorial", FlowerAndStoreTutorialSteps);
		AddTutorialSteps("ItemTutorial", ItemTutorialSteps);
		AddTutorialSteps("SellTowerTutorial", SellTowerTutorialSteps);
		AddTutorialSteps("RangedAttackTutorial", RangedAttackTutorialSteps);
	}
	
	private void InitialSetup()
	{
		GameController gameController = FindObjectOfType(typeof(GameController)) as GameController;
		userSaveData = gameController.UserSaveData;
        currentUserFlowerCount = StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID);

		objectHandler.EnableItemShopSaleButton(false);
        // Loot does not expire while the tutorial runs. StopTutorial turns expiration back on.
        LootDropper.pauseLootExpiration = true;
	}
	
	private void Start()
	{
		InitialSetup();
		StartTutorial();
	}
	
	void OnEnable ()
	{
		Messenger<int, int>.AddListener("EventFlowerPatchCollected", OnFlowerPatchCollected);
	}
	
	void OnDisable ()
	{
	    Messenger<int, int>.RemoveListener("EventFlowerPatchCollected", OnFlowerPatchCollected);
		// This must run before userSaveData is cleared, because it saves through it.
		ReturnCollectedFlowers();
	    userSaveData = null;
	}

	private void ReturnCollectedFlowers()
	{
		// Once the store tutorial is finished, collected flowers are kept.
		if (PlayerPrefs.HasKey(ItemStoreTutorialFinishKey))
		{
			return;
		}
		
		foreach (var pair in flowerPatchesCollected)
		{
			var flowerIds = flowerPatchesCollected[pair.Key];
			foreach (int flowerId in flowerIds)
			{
				userSaveData.ReturnCollectedFlowerPatch(pair.Key, flowerId);
				// Each returned patch is saved straight away.
				userSaveData.Save();
			}
		}
		
		// Takes the difference from the starting balance; for example, 5 at the start and 8 now
		// takes 3.
		StoreInventory.TakeItem(IAPManager.FLOWER_CURRENCY_ID, StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID) - currentUserFlowerCount);
	}
	
	private void SetUpObjectHandlerForSteps(List<TutorialStepBase> steps)
	{
		for(int i=0; i<steps.Count; i++)
		{
			TutorialStepBase stepscript = steps[i];
			stepscript.callback = this;
			stepscript.activeCamera = uiCamera;
			stepscript.tutorialObjectsHandler = objectHandler;
			stepscript.spotlightController = spotlightController;
			// Every step starts disabled. Only a list's head step is later enabled and loaded.
			stepscript.enabled = false;
		}
	}
	
	private void AddTutorialSteps(string key, List<TutorialStepBase> steps)
	{
		SetUpObjectHandlerForSteps(steps);
		AddStepTag(key, steps);
		tutorialSteps.Add(key, steps);
	}
	
	private void AddStepTag(string stepTag, List<TutorialStepBase> steps)
	{
		foreach(TutorialStepBase step in steps)
		{
			step.stepTag = stepTag;
		}
	}

	private void DeleteSteps(string stepKey)
	{
		var steps = tutorialSteps[stepKey];
		tutorialSteps.Remove(stepKey);
		// Removing the key first means the start loops and ShouldStopTutorial no longer see this
		// sequence. Destroy removes the GameObjects of all its steps.
		steps.ForEach(item => Destroy(item.gameObject));
		steps.Clear();
	}

	private void StartTutorial()
	{
		LootDropper.pauseLootExpiration = true;

		// A finished store tutorial deletes both the flower and item sequences. The next wave is
		// scheduled here, because none of their steps will do it.
		if (PlayerPrefs.HasKey(ItemStoreTutorialFinishKey))
		{
			DeleteSteps("FlowerTutorial");
			DeleteSteps("ItemTutorial");
			var monsterWaveHandler = (MonsterWavesHandler)FindObjectOfType(typeof(MonsterWavesHandler));
			monsterWaveHandler.ScheduleNextWave(false);
		}

		if (PlayerPrefs.HasKey(SellTowerTutorialFinishKey))
		{
			DeleteSteps("SellTowerTutorial");
			var playerCurrency = FindObjectOfType(typeof(PlayerCurrency)) as PlayerCurrency;
			var gameController = FindObjectOfType(typeof(GameController)) as GameController;
			var cave = gameController.CurrentConfigData.GetCaveWithKey("gruntCave");
			// The refund equals the gruntCave level-1 cost in pebbles. The slingerCave refund
			// below works the same way.
			int currencyToAdd = cave.GetLevel(1).CostAmount;
			playerCurrency.AddCurrency(CurrencyType.Pebbles, currencyToAdd);
		}
		
		// The ranged sequence is removed only when both of its flags are saved.
		if (PlayerPrefs.HasKey(SlingerTutorialFinishKey) && PlayerPrefs.HasKey(RockThrowTutorialFinishKey))
		{
			DeleteSteps("RangedAttackTutorial");
			var playerCurrency = FindObjectOfType(typeof(PlayerCurrency)) as PlayerCurrency;
			var gameController = FindObjectOfType(typeof(GameController)) as GameController;
			var cave = gameController.CurrentConfigData.GetCaveWithKey("slingerCave");
			int currencyToAdd = cave.GetLevel(1).CostAmount;
			playerCurrency.AddCurrency(CurrencyType.Pebbles, currencyToAdd);
		}

		// With all four sequences deleted, the game is restored at once and no step loads.
		if (tutorialSteps.Count == 0)
		{
			StopTutorial();
			return;
		}

		foreach (string key in tutorialSteps.Keys)
		{
			tutorialStepProgress.Add(key, 1);
		}

		// The head step of every remaining list loads at the same time, so the sequences run side
		// by side.
		foreach(var steps in tutorialSteps.Values)
		{
			if (steps.Count > 0)
			{
				var step = steps[0];
				step.enabled = true;
				step.Load();
			}				   			
		}
	}

	private void StopTutorial()
	{
        LootDropper.pauseLootExpiration = false;
		
		objectHandler.FreezeHero(false);
		
		var waveIndicatorController = FindObjectOfType(typeof(WaveIndicatorController)) as WaveIndicatorController;
		if (waveIndicatorController != null)
		{
			waveIndicatorController.Paused = false;
		}
		objectHandler.ToggleGodAbilityButtonState(true);

		var itemHudController = FindObjectOfType(typeof(ItemHudController)) as ItemHudController;
		itemHudController.Show();

		Messenger.Broadcast("EventTutorialGameResume", MessengerMode.DONT_REQUIRE_LISTENER);
		objectHandler.ToggleCameraPan(true);
		
		Messenger.Broadcast(TutorialMessages.EVENT_ENDED, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	/// <summary>
	/// Returns true when every remaining list is empty, or when no lists remain.
	/// </summary>
	private bool ShouldStopTutorial()
	{
		bool result = true;
		
		foreach (var steps in tutorialSteps.Values)
		{
			if (steps.Count > 0)
			{
				result = false;
				break;
			}
		}

		return result;
	}

    public void OnAnimationUpComplete(ITutorialStep step)
	{
        Messenger<ITutorialStep>.Broadcast("savethecave.event.tutorialmessages.step.up.animation.completed", step, MessengerMode.DONT_REQUIRE_LISTENER);
	}
	
	public void OnAnimationDownComplete(ITutorialStep step)
	{
        Messenger<ITutorialStep>.Broadcast("savethecave.event.tutorialmessages.step.down.animation.completed", step, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	/// <summary>
	/// The tag must still be in both dictionaries; a deleted tag throws KeyNotFoundException. For
	/// example, if step 1 of "ItemTutorial" completes, the message carries 1 and "ItemTutorial-"
	/// plus the step type, step 2 loads and progress becomes 2.
	/// </summary>
	public void AdvanceProgress(ITutorialStep step, string stepTag)
	{
		var progress = tutorialStepProgress[stepTag];
		// This is the same string as TutorialMessages.EVENT_STEP_COMPLETED. The progress value is
		// sent before it is incremented.
		Messenger<int, string>.Broadcast("savethecave.event.tutorialmessages.step.completed", progress, stepTag + "-" + step.GetType(), MessengerMode.DONT_REQUIRE_LISTENER);
		
		var steps = tutorialSteps[stepTag];
		if (steps.Count > 0)
		{
			var stepHandler = steps[0];
			steps.RemoveAt(0);
			// The head is always treated as the finished step, whichever step called in.
			Destroy(stepHandler.gameObject);

			if (steps.Count > 0)
			{
				var nextHandler = steps[0];
				nextHandler.enabled = true;
                nextHandler.Load();
				progress++;
				tutorialStepProgress[stepTag] = progress;
			}
			else if (ShouldStopTutorial())
			{
				StopTutorial();
			}
		}
		else if (ShouldStopTutorial())
		{
			StopTutorial();
		}
	}
		
	void OnFlowerPatchCollected(int stageId, int flowerPatchId)
	{
		// The first patch of a stage creates its list. Later patches, repeats included, are
		// appended.
		if (!flowerPatchesCollected.ContainsKey(stageId))
		{
			var flowerIds = new List<int>();
			flowerIds.Add(flowerPatchId);
			flowerPatchesCollected.Add(stageId, flowerIds);
		}
		else
		{
			flowerPatchesCollected[stageId].Add(flowerPatchId);
		}
	}
	
}
