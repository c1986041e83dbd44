/*
 * Turns in-game events into analytics calls on MetricsManager, most of them tagged with the
 * current stage, wave, flower balance, pebble count and food amount. OnEnable subscribes handlers
 * to Messenger events, one GameObject global event and the store's IAP events, and OnDisable
 * removes them. Most handlers forward to a public Log method that reads the referenced scene
 * components at the moment of the call. Loot pickups are not logged one by one: they are summed
 * and sent as one flower and one pebble event after a five-second window, or at once when the
 * stage is won, lost, restarted or quit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameSceneMetricsHandler : MonoBehaviour
{
    /// <summary>
    /// Rank sent with the EnterBattle event; nothing in this class changes it, so it stays Unranked
    /// unless something outside sets it.
    /// </summary>
    public RankStar currentStageStar = RankStar.Unranked;

    /// <summary>
    /// Assigned from outside and hidden in the Inspector; nearly every Log method dereferences
    /// these, so an event arriving before they are set, or after OnDestroy nulls them, throws
    /// NullReferenceException.
    /// </summary>
    [HideInInspector] public PlayerCurrency     playerCurrency;
    [HideInInspector] public LevelManager       levelManager;
    [HideInInspector] public MonsterWavesHandler monsterWavesHandler;
    [HideInInspector] public FoodAltarController foodAltarController;
    /// <summary>
    /// The IAP events are hooked up only if this is already assigned when OnEnable runs; assigning
    /// it later has no effect until the component is disabled and enabled again.
    /// </summary>
    [HideInInspector] public StoreManager       storeManager;

    /// <summary>
    /// Loot totals gathered since the last flush; LogLootsCollected sends them and resets them to
    /// zero.
    /// </summary>
    private int collectedPebbleCounter = 0;
    private int collectedFlowerCounter = 0;
    /// <summary>
    /// True while a flush window is open, so later pickups only add to the counters instead of
    /// starting another timer.
    /// </summary>
    private bool sendingCollectedLootScheduled = false;
    /// <summary>
    /// Handle to the running timer so a stage-ending event can stop it.
    /// </summary>
    private Coroutine scheduledLogLootCollected;

    void Awake()
    {

    }

    void OnEnable()
    {
        if(storeManager != null)
        {
            storeManager.OnAttemptIAP += OnAttemptIAP;
            storeManager.OnIAPFailed += OnIAPFailed;
            storeManager.OnIAPSucceeded += OnIAPSucceeded;
        }

        // Every AddListener here has a matching RemoveListener in OnDisable with the same name and
        // handler; a new event needs both.
        Messenger<int, string>.AddListener("savethecave.event.tutorialmessages.step.completed", OnTutorialStepCompleted);
        Messenger<Collector>.AddListener("EventCollectedCurrency", OnLootCollected);
        Messenger.AddListener("EventRestartLevel", OnRestartStage);
        Messenger.AddListener("EventLoseStage", OnLoseStage);
        Messenger<RankStar>.AddListener("EventWinStage", OnWinStage);
        Messenger.AddListener("EventQuitLevel", OnQuitStage);
        Messenger<string, Vector3, GodAbilityUpgrade>.AddListener("EventGodAbilityCast", OnGodAbilityCast);
        Messenger<int>.AddListener("EventHeroDroppedPebble", OnHeroDroppedPebbles);
        Messenger<Wave>.AddListener("EventWaveStarted", OnWaveStarted);
        Messenger<Wave>.AddListener("EventWaveEnded", OnWaveEnded);
        Messenger<string, string>.AddListener("EventInsufficientCurrency", OnInsufficientCurrency);
        // The volcano eruption arrives through the GameObject global event extension rather than
        // Messenger and goes straight to LogVolcanoErupt.
        gameObject.AddGlobalEventListener("EventVolcanoEruption", LogVolcanoErupt);
        Messenger<int, string>.AddListener("EventCaveBuilding", OnBuildCave);
        // Both upgrade completion and reaching the experience threshold go to OnUpgradeCave, so
        // either one produces the same upgrade metric.
        Messenger<int, string, int>.AddListener("EventCaveUpgradeComplete", OnUpgradeCave);
        Messenger<int, string, int>.AddListener("EventCaveExperienceMet", OnUpgradeCave);
        Messenger<int, string>.AddListener("EventCaveSold", OnSellCave);
    }

    void OnDisable()
    {
        if(storeManager != null)
        {
            storeManager.OnAttemptIAP -= OnAttemptIAP;
            storeManager.OnIAPFailed -= OnIAPFailed;
            storeManager.OnIAPSucceeded -= OnIAPSucceeded;
        }
        Messenger<int, string>.RemoveListener("savethecave.event.tutorialmessages.step.completed", OnTutorialStepCompleted);
        Messenger<Collector>.RemoveListener("EventCollectedCurrency", OnLootCollected);
        Messenger.RemoveListener("EventRestartLevel", OnRestartStage);
        Messenger.RemoveListener("EventLoseStage", OnLoseStage);
        Messenger<RankStar>.RemoveListener("EventWinStage", OnWinStage);
        Messenger.RemoveListener("EventQuitLevel", OnQuitStage);
        Messenger<string, Vector3, GodAbilityUpgrade>.RemoveListener("EventGodAbilityCast", OnGodAbilityCast);
        Messenger<int>.RemoveListener("EventHeroDroppedPebble", OnHeroDroppedPebbles);
        Messenger<Wave>.RemoveListener("EventWaveStarted", OnWaveStarted);
        Messenger<Wave>.RemoveListener("EventWaveEnded", OnWaveEnded);
        gameObject.RemoveGlobalEventListener("EventVolcanoEruption", LogVolcanoErupt);
        Messenger<string, string>.RemoveListener("EventInsufficientCurrency", OnInsufficientCurrency);
        Messenger<int, string>.RemoveListener("EventCaveBuilding", OnBuildCave);
        Messenger<int, string, int>.RemoveListener("EventCaveUpgradeComplete", OnUpgradeCave);
        Messenger<int, string, int>.RemoveListener("EventCaveExperienceMet", OnUpgradeCave);
        Messenger<int, string>.RemoveListener("EventCaveSold", OnSellCave);
    }

    void OnDestroy()
    {
        playerCurrency    = null;
        levelManager   = null;
        monsterWavesHandler  = null;
        foodAltarController  = null;
    }

    void Start()
    {

    }

    /// <summary>
    /// Flower balance is read from the Soomla store inventory, while pebbles come from
    /// PlayerCurrency; the contextual Log methods below read the same sources at call time.
    /// </summary>
    public void LogCollectFlowers(int amount)
    {
        MetricsManager.LogCollectFlowersEvent(levelManager.CurrentStageId, monsterWavesHandler.CurrentWave,
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), amount, foodAltarController.CurrentFood);
    }

    public void LogCollectPebbles(int amount)
    {
        MetricsManager.LogCollectPebbleEvent(levelManager.CurrentStageId, monsterWavesHandler.CurrentWave, 
            playerCurrency.Pebbles, amount, foodAltarController.CurrentFood);
    }

    public void LogTutorial(int tutorialStep, string tutorialStepName)
    {
        MetricsManager.LogCompleteTutorialEvent(tutorialStep, tutorialStepName, levelManager.CurrentStageId, monsterWavesHandler.CurrentWave, 
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), playerCurrency.Pebbles, foodAltarController.CurrentFood);
    }

    public void LogConstructCave(int caveSlotID, string caveKey)
    {
        MetricsManager.LogConstructCaveEvent(caveKey, caveSlotID, levelManager.CurrentStageId, monsterWavesHandler.CurrentWave, 
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), playerCurrency.Pebbles, foodAltarController.CurrentFood);
    }

    /// <summary>
    /// Takes no wave, unlike most events, and tags the event with currentStageStar instead.
    /// </summary>
    public void LogEnterBattleEvent()
    {
        MetricsManager.LogEnterBattleEvent(currentStageStar, levelManager.CurrentStageId, 
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), playerCurrency.Pebbles, foodAltarController.CurrentFood);
    }

    public void LogExitGame()
    {
        MetricsManager.LogExitGameEvent();
    }

    public void LogHeroPebbleDrop(int droppedAmount)
    {
        MetricsManager.LogHeroPebbleDropEvent(levelManager.CurrentStageId, monsterWavesHandler.CurrentWave, 
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), playerCurrency.Pebbles, droppedAmount, foodAltarController.CurrentFood);
    }

    public void LogVolcanoErupt()
    {
        MetricsManager.LogVolcanoEruptionEvent(levelManager.CurrentStageId, monsterWavesHandler.CurrentWave, 
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), playerCurrency.Pebbles, foodAltarController.CurrentFood);
    }

    public void LogLaunchGame(string launchType)
    {
        MetricsManager.LogLaunchGameEvent(launchType);
    }

    public void LogLoseStage()
    {        
        MetricsManager.LogLoseStageEvent(levelManager.CurrentStageId, monsterWavesHandler.CurrentWave, 
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), playerCurrency.Pebbles, foodAltarController.CurrentFood);
    }

    public void LogQuitStage()
    {
        MetricsManager.LogQuitStageEvent(levelManager.CurrentStageId, monsterWavesHandler.CurrentWave, 
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), playerCurrency.Pebbles, foodAltarController.CurrentFood);
    }

    public void LogRestartStage()
    {
        MetricsManager.LogRestartStageEvent(levelManager.CurrentStageId, monsterWavesHandler.CurrentWave, 
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), playerCurrency.Pebbles, foodAltarController.CurrentFood);
    }

    public void LogSellCave(string caveKey, int caveSlotID)
    {
        MetricsManager.LogSellCaveEvent(caveKey, caveSlotID, levelManager.CurrentStageId, monsterWavesHandler.CurrentWave,
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), playerCurrency.Pebbles, foodAltarController.CurrentFood);
    }

    public void LogUpgradeCave(string caveKey, int caveLevel)
    {
        MetricsManager.LogUpgradeCaveEvent(caveKey, caveLevel, levelManager.CurrentStageId, monsterWavesHandler.CurrentWave, 
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), playerCurrency.Pebbles, foodAltarController.CurrentFood);
    }

    public void LogUseAbility(string abilityName)
    {
        MetricsManager.LogUseAbilityEvent(abilityName, levelManager.CurrentStageId, monsterWavesHandler.CurrentWave, 
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), playerCurrency.Pebbles, foodAltarController.CurrentFood);
    }

    /// <summary>
    /// Wave start and end use the ids carried by the wave rather than
    /// monsterWavesHandler.CurrentWave.
    /// </summary>
    public void LogWaveEnd(int waveId, int subWaveId)
    {
        MetricsManager.LogWaveEndEvent(levelManager.CurrentStageId, waveId, subWaveId, 
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), playerCurrency.Pebbles, foodAltarController.CurrentFood);
    }

    public void LogWaveStart(int waveId)
    {
        MetricsManager.LogWaveStartEvent(levelManager.CurrentStageId, waveId,
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), playerCurrency.Pebbles, foodAltarController.CurrentFood);
    }

    public void LogWinStage(RankStar rank)
    {
        MetricsManager.LogWinStageEvent(rank, levelManager.CurrentStageId, monsterWavesHandler.CurrentWave, 
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), playerCurrency.Pebbles, foodAltarController.CurrentFood);
    }

    public void LogInsufficientCurrency(string type, string subtype)
    {
        MetricsManager.LogInsufficientCurrencyEvent(type, subtype, levelManager.CurrentStageId, monsterWavesHandler.CurrentWave, 
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), playerCurrency.Pebbles, foodAltarController.CurrentFood);
    }

    /// <summary>
    /// The IAP handlers call MetricsManager directly instead of going through a Log method, adding
    /// the product's Id and Reward; the success event also carries the receipt and ItemId.
    /// </summary>
    void OnAttemptIAP(IAP product)
    {
        MetricsManager.LogAttempIapEvent(product.Id, levelManager.CurrentStageId, monsterWavesHandler.CurrentWave, 
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), product.Reward, playerCurrency.Pebbles, 0, foodAltarController.CurrentFood);
    }

    void OnIAPSucceeded(IAP product, string receipt)
    {
     MetricsManager.LogSuccessIapEvent(product.Id, receipt, levelManager.CurrentStageId, monsterWavesHandler.CurrentWave, 
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), product.Reward, playerCurrency.Pebbles, 0, foodAltarController.CurrentFood, product.ItemId);
      
    }

    void OnIAPFailed(IAP product, string error)
    {
        MetricsManager.LogFailIapEvent(product.Id, error, levelManager.CurrentStageId, monsterWavesHandler.CurrentWave, 
            Soomla.Store.StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID), product.Reward, playerCurrency.Pebbles, 0, foodAltarController.CurrentFood);
    }

    void OnTutorialStepCompleted(int tutorialStep, string tutorialStepName)
    {
        LogTutorial(tutorialStep, tutorialStepName);
    }

    void OnBuildCave(int caveSlotId, string caveKey)
    {
        LogConstructCave(caveSlotId, caveKey);
    }

    /// <summary>
    /// The slot id is dropped; only the cave key and the new level are logged.
    /// </summary>
    void OnUpgradeCave(int caveSlotId, string caveKey, int caveLevel)
    {
        LogUpgradeCave(caveKey, caveLevel);
    }

    void OnSellCave(int caveSlotId, string caveKey)
    {
        // The argument order changes: the event supplies (slot, key) and LogSellCave takes (key,
        // slot).
        LogSellCave(caveKey, caveSlotId);
    }

    /// <summary>
    /// Adds the pickup to the counter for its type; types other than Flower and Pebble are not
    /// counted but still open a flush window.
    /// </summary>
    void OnLootCollected(Collector collector)
    {
        switch(collector.Type)
        {
            case LootType.Flower:
            {
                collectedFlowerCounter += collector.Value;
                break;
            }
            case LootType.Pebble:
            {
                collectedPebbleCounter += collector.Value;
                break;
            }
        }

        // Only the first pickup in a window starts the timer. Example: pebbles of 3 at 0 s and 2
        // at 2 s give one CollectPebbles call with 5 at about 5 s.
        if (!sendingCollectedLootScheduled)
        {
            scheduledLogLootCollected = StartCoroutine(ScheduleLogLootCollected());
        }
    }

    IEnumerator ScheduleLogLootCollected()
    {
        // The part before the first yield runs inside StartCoroutine, so the flag is already true
        // when OnLootCollected returns.
        sendingCollectedLootScheduled = true;

        yield return new WaitForSeconds(5f);

        // Cleared before flushing so FinalizeLogLootCollected does not try to stop a coroutine
        // that has already finished.
        scheduledLogLootCollected = null;
        LogLootsCollected();
    }

    /// <summary>
    /// Flushes pending totals now. Stopping the timer first keeps it from later flushing, too
    /// early, loot that starts a new window after this call.
    /// </summary>
    void FinalizeLogLootCollected()
    {
        if (scheduledLogLootCollected != null)
        {
            StopCoroutine(scheduledLogLootCollected);
            scheduledLogLootCollected = null;
        }
        LogLootsCollected();
    }

    void LogLootsCollected()
    {
        // A zero total sends nothing, so flushing an empty window produces no events.
        if(collectedFlowerCounter > 0)
        {
            LogCollectFlowers(collectedFlowerCounter);
        }

        if(collectedPebbleCounter > 0)
        {
            LogCollectPebbles(collectedPebbleCounter);
        }

        // Resetting the counters and clearing the flag together lets the next pickup start a fresh
        // window.
        collectedFlowerCounter = 0;
        collectedPebbleCounter = 0;
        sendingCollectedLootScheduled = false;
    }

    void OnHeroDroppedPebbles(int pebbleCount)
    {
        LogHeroPebbleDrop(pebbleCount);
    }

    /// <summary>
    /// Each stage-ending handler flushes pending loot first, so loot events are sent before the
    /// stage result.
    /// </summary>
    void OnRestartStage()
    {
        FinalizeLogLootCollected();
        LogRestartStage();
    }

    void OnLoseStage()
    {
        FinalizeLogLootCollected();
        LogLoseStage();
    }

    void OnWinStage(RankStar rank)
    {
        FinalizeLogLootCollected();
        LogWinStage(rank);
    }

    void OnQuitStage()
    {
        FinalizeLogLootCollected();
        LogQuitStage();
    }

    void OnInsufficientCurrency(string type, string subType)
    {
        LogInsufficientCurrency(type, subType);
    }

    void OnGodAbilityCast(string godAbilityKey, Vector3 location, GodAbilityUpgrade abilityData)
    {
        // Only the ability key is logged; location and upgrade data are ignored.
        LogUseAbility(godAbilityKey);
    }

    void OnWaveStarted(Wave wave)
    {
        LogWaveStart(wave.WaveId);
    }

    void OnWaveEnded(Wave wave)
    {
        LogWaveEnd(wave.WaveId, wave.SubWaveId);
    }
}
