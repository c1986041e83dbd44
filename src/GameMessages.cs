/// <summary>
/// Collection of constant strings representing game messages.
/// </summary>
internal static class GameMessages {
    /// <summary>
    /// Event Config XML Updated
    /// </summary>
    public const string EventConfigXmlUpdated = "EventConfigXmlUpdated";
    
    /// <summary>
    /// Event Object Killed By Object
    /// </summary>
    public const string EventObjectKilledByObject = "EventObjectKilledByObject";

    /// <summary>
    /// Event Object Has Died
    /// </summary>
    public const string EventObjectHasDied = "EventObjectHasDied";

    /// <summary>
    /// Event Monster Has Reached End Waypoint
    /// </summary>
    public const string EventMonsterHasReachedEndWaypoint = "EventMonsterHasReachedEndWaypoint";

    /// <summary>
    /// Event Input End At Location On Screen
    /// </summary>
    public const string EventInputEndedAtLocationOnScreen = "EventInputEndedAtLocationOnScreen";

    /// <summary>
    /// Event Input Began At Location On Screen
    /// </summary>
    public const string EventInputBeganAtLocationOnScreen = "EventInputBeganAtLocationOnScreen";

    /// <summary>
    /// Event Input Moved At Location On Screen
    /// </summary>
    public const string EventInputMovedAtLocationOnScreen = "EventInputMovedAtLocationOnScreen";

    /// <summary>
    /// Event Input DoubleTap At Location On Screen
    /// </summary>
    public const string EventInputDoubleTapAtLocationOnScreen = "EventInputDoubleTapAtLocationOnScreen";

    /// <summary>
    /// Event Input Held At Location On Screen
    /// </summary>
    public const string EventInputHeldAtLocationOnScreen = "EventInputHeldAtLocationOnScreen";
    
    /// <summary>
    /// Event Cave Slot Controls Open
    /// </summary>
    public const string EventCaveSlotControlsOpened = "EventCaveSlotControlsOpened";

    /// <summary>
    /// Event Cave Slot Controls Close
    /// </summary>
    public const string EventCaveSlotControlsClosed = "EventCaveSlotControlsClosed";

    /// <summary>
    /// Event Cave Controls Open
    /// </summary>
    public const string EventCaveControlsOpened = "EventCaveControlsOpened";

    /// <summary>
    /// Event Cave Controls Close
    /// </summary>  
    public const string EventCaveControlsClosed = "EventCaveControlsClosed";

    /// <summary>
    /// Event Cave Construction Completed
    /// </summary>
    public const string EventCaveConstructionComplete = "EventCaveConstructionComplete";

    /// <summary>
    /// Event Cave Built
    /// </summary>
    public const string EventCaveBuilt = "EventCaveBuilt";

    /// <summary>
    /// Event Cave Reached Max Level
    /// </summary>
    public const string EventCaveReachedMaxLevel = "EventCaveReachedMaxLevel";

    /// <summary>
    /// Event Cave Sold
    /// </summary>
    public const string EventCaveSold = "EventCaveSold";

    /// <summary>
    /// Rally Point Selected
    /// </summary>
    public const string EventRallyPointSelected = "EventRallyPointSelected";

    /// <summary>
    /// Rally Point Select Finished
    /// </summary>
    public const string EventRallyPointSelectFinished = "EventRallyPointSelectFinished";

    /// <summary>
    /// Cave slot or path clicked
    /// </summary>
    public const string EventSlotClicked = "EventSlotClocked";

    /// <summary>
    /// Event Cave Building
    /// </summary>
    public const string EventCaveBuilding = "EventCaveBuilding";

    /// <summary>
    /// Event Cave Build Queue Start
    /// </summary>
    public const string EventCaveBuildQueueStart = "EventCaveBuildQueueStart";

    /// <summary>
    /// Event Cave Build Queue Stopped
    /// </summary>
    public const string EventCaveBuildQueueStopped = "EventCaveBuildQueueStopped";

    /// <summary>
    /// Event Cave Progress Selector Complete
    /// </summary>
    public const string EventCaveButtonProgressSelectorComplete = "EventCaveButtonProgressSelectorComplete";
    
    /// <summary>
    /// Event rally set for cave
    /// </summary>
    public const string EventRallySet = "EventRallySet";

    /// <summary>
    /// Event Upgrade completed
    /// </summary>
    public const string EventCaveUpgradeComplete = "EventCaveUpgradeComplete";

    /// <summary>
    /// Event cave experience points met
    /// </summary>
    public const string EventCaveExperiencePointsMet = "EventCaveExperienceMet";

    /// <summary>
    /// Event unit has reached new rally point.
    /// </summary>
    public const string EventUnitNewRallyPointReached = "EventUnitNewRallyPointReached";


    /// <summary>
    /// Event cave slot in range
    /// </summary>
    public const string EventCaveSlotInRange = "EventCaveSlotInRange";


    /// <summary>
    /// Event cave hut buidling panel open
    /// </summary>
    public const string EventBuildHutOpen = "EventBuildHutOpen";


    /// <summary>
    /// Event cave hut building panel closed
    /// </summary>
    public const string EventBuildHutClose = "EventBuildHutClose";

    /// <summary>
    /// Event cave upgrader open
    /// </summary>
    public const string EventCaveUpgraderOpen = "EventCaveUpgraderOpen";


    /// <summary>
    /// When the start wave button is spawned on the map
    /// </summary>
    public const string EventStartWaveButtonSpawned = "EventStartWaveButtonSpawned";


    /// <summary>
    /// Player pebble wallet amount changed
    /// </summary>
    public const string EventPlayerPebbleAmountChanged = "EventPlayerPebbleAmountChanged";

    /// <summary>
    /// EventPebbleAdded
    /// </summary>
    public const string EventPebbleAdded = "EventPebbleAdded";

    /// <summary>
    /// EventPebbleDeducted
    /// </summary>
    public const string EventPebbleDeducted = "EventPebbleDeducted";

    /// <summary>
    /// EventPebbleLaunchingComplete
    /// </summary>
    public const string EventPebbleLaunchingComplete = "EventPebbleLaunchingComplete";


    /// <summary>
    /// EventFlowerLaunchingComplete
    /// </summary>
    public const string EventFlowerLaunchingComplete = "EventFlowerLaunchingComplete";

    /// <summary>
    /// Collected Currency
    /// </summary>
    public const string EventCollectedCurrency = "EventCollectedCurrency";
    
    /// <summary>
    /// Currency destroyed by pool
    /// </summary>
    public const string EventCurrencyDestroyed = "EventCurrencyDestroyed";

    /// <summary>
    /// EventFlowerPatchCollected
    /// </summary>
    public const string EventFlowerPatchCollected = "EventFlowerPatchCollected";

    /// <summary>
    /// Event Volcano Eruption
    /// </summary>
    public const string EventVolcanoEruption = "EventVolcanoEruption";

    /// <summary>
    /// EventUnitSpawned
    /// </summary>
    public const string EventUnitSpawned = "EventUnitSpawned";

    /// <summary>
    /// EvenUnitHitTarget
    /// </summary>
    public const string EvenUnitHitTarget = "EvenUnitHitTarget";
    
    /// <summary>
    /// EventWavesLoaded
    /// </summary>
    public const string EventWavesLoaded = "EventWavesLoaded";

    /// <summary>
    /// EventWavesChanged
    /// </summary>
    public const string EventWavesChanged = "EventWavesChanged";

    /// <summary>
    /// EventWavePrepared
    /// </summary>
    public const string EventWavePrepared = "EventWavePrepared";
    
    /// <summary>
    /// EventWaveStarted
    /// </summary>
    public const string EventWaveStarted = "EventWaveStarted";

    /// <summary>
    /// EventSubwavesEnded
    /// </summary>
    public const string EventSubwavesEnded = "EventSubwavesEnded";

    /// <summary>
    /// EventWaveEnded
    /// </summary>
    public const string EventWaveEnded = "EventWaveEnded";

    /// <summary>
    /// EventAllWavesEnded
    /// </summary>
    public const string EventAllWavesEnded = "EventAllWavesEnded";

    /// <summary>
    /// EventWaveCleared
    /// </summary>
    public const string EventWaveCleared = "EventWaveCleared";

    /// <summary>
    /// EventAllWavesCleared
    /// </summary>
    public const string EventAllWavesCleared = "EventAllWavesCleared";

    /// <summary>
    /// EventStartWave
    /// </summary>
    public const string EventStartWave = "EventStartWave";

    /// <summary>
    /// EventNewWave
    /// </summary>
    public const string EventNewWave = "EventNewWave";

    /// <summary>
    /// EventWaveEnteredCombatZone
    /// </summary>
    public const string EventWaveEnteredCombatZone = "EventWaveEnteredCombatZone";

    /// <summary>
    /// EventNewMonsterWaveStarted
    /// </summary>
    public const string EventNewMonsterWaveStarted = "EventNewMonsterWaveStarted";

    /// <summary>
    /// Event Wave Started Early
    /// </summary>
    public const string EventWaveStartedEarly = "EventWaveStartedEarly";

    /// <summary>
    /// EventFoodReduced
    /// </summary>
    public const string EventFoodReduced = "EventFoodReduced";

    /// <summary>
    /// EventFoodChanged
    /// </summary>
    public const string EventFoodChanged = "EventFoodChanged";
    
    /// <summary>
    /// EventFoodAltarInstantiated
    /// </summary>
    public const string EventFoodAltarInstantiated = "EventFoodAltarInstantiated";

    /// <summary>
    /// When a requested action requires more currency then available. 
    /// </summary>
    public const string EventInsufficientCurrency = "EventInsufficientCurrency";

    /// <summary>
    /// When the game has just started
    /// </summary>
    public const string EventGameStarted = "EventGameStarted";

    /// <summary>
    /// When the game is finished
    /// </summary>
    public const string EventGameOver = "EventGameOver";

    /// <summary>
    /// When the level is done
    /// </summary>
    public const string EventLevelDone = "EventLevelDone";

    /// <summary>
    /// Event for admin script and Restart Stage ReceiveEvent.cs
    /// </summary>
    public const string EventRestartStage = "EventRestartLevel";

    /// <summary>
    /// Event for admin script
    /// </summary>
    public const string EventQuitStage = "EventQuitLevel";

    /// <summary>
    /// Event for Continue Stage ContinueStage.cs
    /// </summary>
    public const string EventContinue = "EventContinue";

    /// <summary>
    /// Event for losing stage GameOverController.cs
    /// </summary>
    public const string EventLoseStage = "EventLoseStage";

    /// <summary>
    /// Event for winning stage, script: StageLobbyUI.cs, ExitButtonAction.cs
    /// </summary>
    public const string EventWinStage = "EventWinStage";

    /// <summary>
    /// When a stage gets completed, script: AlphaTesterAdvanceStage.cs, CaveLevelTester.cs, StageCompleteController.cs
    /// </summary>
    public const string EventStageComplete = "EventStageComplete";

    /// <summary>
    /// Event when an UI button is pressed FlowerButton.cs
    /// </summary>
    public const string EventUiButtonTapped = "EventUiButtonTapped";

    /// <summary>
    /// Event when an UI button is lifted.  Similar to  EventUiButtonTapped.
    /// </summary>
    public const string EventUiButtonTappedUp = "EventUiButtonTappedUp";
    
    /// <summary>
    /// Called when a popup is added
    /// </summary> 
    public const string EventUIPopupAdded = "EventUIPopupAdded";
	
	/// <summary>
    /// Called when a popup is removed
    /// </summary> 
    public const string EventUIPopupRemoved = "EventUIPopupRemoved";

    /// <summary>
    /// Called when a flower UI object is removed
    /// </summary> 
    public const string EventUIFlowerRemoved = "EventUIFlowerRemoved";

    /// <summary>
    /// Called when a tutorial UI object is removed
    /// </summary> 
    public const string EventUITutorialRemoved = "EventUITutorialRemoved";

    /// <summary>
    /// Monster Spawning
    /// </summary>
    public const string EventMonsterSpawning = "EventMonsterSpawning";

    /// <summary>
    /// Monster Spawned
    /// </summary>
    public const string EventMonsterSpawned = "EventMonsterSpawned";
    
    /// <summary>
    /// When a new monster spawns.  Usually before the first monster of a new subwave
    /// </summary>
    public const string EventNewMonsterSpawned = "EventNewMonsterSpawned";

    /// <summary>
    /// When a new monster UI is clicked
    /// </summary>
    public const string EventNewMonsterUIClicked = "EventNewMonsterUIClicked";


    /// <summary>
    /// Monster told to Pause
    /// </summary>
    public const string EventMonsterMovementPause = "EventMonsterMovementPause";

    /// <summary>
    /// Monster told to Resume
    /// </summary>
    public const string EventMonsterMovementResume = "EventMonsterMovementResume";

    /// <summary>
    /// MonsterSpawnWave UI Icon Selected
    /// </summary>
    public const string EventMonsterSpawnWaveIconSelected = "EventMonsterSpawnWaveIconSelected";

    /// <summary>
    /// MonsterSpawnWave UI Icon Deselected
    /// </summary>
    public const string EventMonsterSpawnWaveIconDeselected = "EventMonsterSpawnWaveIconDeselected";

    /// <summary>
    /// MonsterSpawnWave UI Icon Held until opponent player readies.
    /// </summary>
    public const string EventMonsterWaitingForOpponent = "EventMonsterWaitingForOpponent";

    /// <summary>
    /// MonsterSpawnWave UI Icon hold Down For Longer than allowed time.
    /// </summary>
    public const string EventMonsterTouchedDownTrue = "EventMonsterTouchedDownTrue";

    /// <summary>
    /// MonsterSpawnWave UI Icon finger up before allowed time.  Same as MonsterSpawnWaveIconDeselected event.
    /// </summary>
    public const string EventMonsterTouchedDownFalse = "EventMonsterTouchedDownFalse";

    /// <summary>
    /// EventMonsterDroppedFlower
    /// </summary>
	public const string EventMonsterDroppedFlower = "EventMonsterDroppedFlower";
	
	/// <summary>
	/// EventMonsterDroppedPebble
	/// </summary>
	public const string EventMonsterDroppedPebble = "EventMonsterDroppedPebble";

    /// <summary>
    /// Monster Death
    /// </summary>
    public const string EventMonsterDied = "EventMonsterDied";

    /// <summary>
    /// Monster Health Reduced
    /// </summary>    
    public const string EventMonsterHealthReduced = "EventMonsterHealthReduced";
	
	/// <summary>
	/// EventGrayOutCamera
	/// </summary>
	public const string EventGrayOutCamera = "EventGrayOutCamera";
	
	/// <summary>
	/// EventCancelGrayOutCamera
	/// </summary>
	public const string EventCancelGrayOutCamera = "EventCancelGrayOutCamera";

	/// <summary>
	/// EventUpdateGrayoutCameraZOrder
	/// </summary>
	public const string EventUpdateGrayoutCameraZOrder = "EventUpdateGrayoutCameraZOrder";    
    
    /// <summary>
    /// Multiplayer game paused.
    /// </summary>
    public const string EventMultiplayerGamePaused = "EventMultiplayerGamePaused";
    
    /// <summary>
    /// Multiplayer game resumed.
    /// </summary>
    public const string EventMultiplayerGameResumed = "EventMultiplayerGameResumed";
    
    /// <summary>
    /// Game paused.
    /// </summary>
    public const string EventGamePaused = "EventGamePaused";
    
    /// <summary>
    /// Game resumed.
    /// </summary>
    public const string EventGameResumed = "EventGameResumed";
    
    /// <summary>
    /// Called when God ability is selected.
    /// </summary>
    public const string EventGodAbilitySelected = "EventGodAbilitySelected";

    /// <summary>
    /// Called when God ability is cast.
    /// </summary>
    public const string EventGodAbilityCast = "EventGodAbilityCast";

    /// <summary>
    /// Called when God ability is cancelled.
    /// </summary>
    public const string EventGodAbilityCancelled = "EventGodAbilityCancelled";
    
    /// <summary>
    /// Called when an ability is unlocked.
    /// </summary>
    public const string EventAbilityUnlocked = "AbilityUnlocked";

    /// <summary>
    /// Update the UI
    /// </summary>
    public const string EventUpdateData = "EventUpdateData";

    /// <summary>
    /// Called when hero or avatar is dead.
    /// </summary>
    public const string EventDisableCastingGodAbility = "EventDisableCastingGodAbility";

    /// <summary>
    /// Sent to the GodUI when no one is allowed to cast the God ability
    /// </summary>
    public const string EventPauseGodAbilityCooldown = "EventPauseGodAbilityCooldown";

    /// <summary>
    /// Sent to the GodUI when someone youwant is allowed to cast the God ability after it has been paused
    /// </summary>
    public const string EventResumeGodAbilityCooldown = "EventResumeGodAbilityCooldown";
    
    /// <summary>
    /// EventHeroCreated
    /// </summary>
    public const string EventHeroCreated = "EventHeroCreated";
    
    /// <summary>
    /// EventHeroUpdateSent
    /// </summary>
    public const string EventHeroUpdateSent = "EventHeroUpdateSent";

    /// <summary>
    /// EventHeroDontMove
    /// </summary>
    public const string EventHeroDontMove = "EventHeroDontMove";

    /// <summary>
    /// Event message to disable the movement of the hero.
    /// </summary>
    public const string EventDisableHeroMovement = "EventDisableHeroMovement";

    /// <summary>
    /// Event message to enable the movement of the hero.
    /// </summary>
    public const string EventEnableHeroMovement = "EventEnableHeroMovement";
    
    /// <summary>
    /// Event message invoked when the hero's start position changes.
    /// </summary>
    public const string EventHeroStartPositionSet = "EventHeroStartPositionSet";

    /// <summary>
    /// Event when the game object becomes invisible
    /// </summary>
    public const string EventOnBecameInvisible = "EventOnBecameInvisible";

    /// <summary>
    /// Event when the game object becomes visible
    /// </summary>
    public const string EventOnBecameVisible = "EventOnBecameVisible";

    /// <summary>
    /// Even in MultiplayerMonsterUIButtonPanel that a new monster UI button has been created on the panel
    /// </summary>
    public const string EventNewMonsterAlertAppeared = "EventNewMonsterAlertAppeared";

    /// <summary>
    /// Event when a new monster alert is clicked
    /// </summary>
    public const string EventNewMonsterAlertClicked = "EventNewMonsterAlertClicked";

    /// <summary>
    /// Event when the BackButtonCallback gets called
    /// </summary>
    public const string EventNewMonsterDescriptionAppeared = "EventNewMonsterDescriptionAppeared";

    /// <summary>
    /// Event when the close button of Monster Descriptions gets pressed
    /// </summary>
    public const string EventMonsterDescriptionCloseButtonPressed = "EventMonsterDescriptionCloseButtonPressed";

    /// <summary>
    /// Event when hero drops their pebble
    /// </summary>
    public const string EventHeroDroppedPebble = "EventHeroDroppedPebble";
    
    /// <summary>
    /// EventPanningStarted
    /// </summary>
    public const string EventPanningStarted = "EventPanningStarted";
    
    /// <summary>
    /// EventPanningEnded
    /// </summary>
    public const string EventPanningEnded = "EventPanningEnded";

    /// <summary>
    /// Message when data has been created to indicate the current items have been loaded.
    /// </summary>
    public const string EventItemStatusUpdated = "EventItemStatusUpdated";

    /// <summary>
    /// Event message to enable button that you can click to show item shop.
    /// </summary>
    public const string EventEnableItemShop = "EventEnableItemShop";

    /// <summary>
    /// Event message to disable button that you can click to show item shop.
    /// </summary>
    public const string EventDisableItemShop = "EventDisableItemShop";

    /// <summary>
    /// Event message when the item shop button has been clicked to hide or show the item shop
    /// </summary>
    public const string EventItemShopClicked = "EventItemShopClicked";

    /// <summary>
    /// Event message when the item shop has opened. We might want to disable the timer.
    /// </summary>
    public const string EventItemShopOpened = "EventItemShopOpened";

    /// <summary>
    /// Event message when the item shop has closed. We might want to disable the timer.
    /// </summary>
    public const string EventItemShopClosed = "EventItemShopClosed";

    /// <summary>
    /// A defense caveman is spawned.
    /// </summary>
    public const string EventDefenseCavemanSpawned = "EventDefenseCavemanSpawned";

    /// <summary>
    /// A defense caveman has acquired a target.
    /// </summary>
    public const string EventDefenseCavemanTargetAcquired = "EventDefenseCavemanTargetAcquired";

    /// <summary>
    /// A defense caveman's target is not available.
    /// </summary>
    public const string EventDefenseCavemanTargetUnavailable = "EventDefenseCavemanTargetUnavailable";

    /// <summary>
    /// A defense caveman has lost its target.
    /// </summary>
    public const string EventDefenseCavemanTargetLost = "EventDefenseCavemanTargetLost";

    /// <summary>
    /// Defense Caveman Health Reduced
    /// </summary>    
    public const string EventDefenseCavemanHealthReduced = "EventDefenseCavemanHealthReduced";

    /// <summary>
    /// Caveman has moved to point.
    /// </summary>
    public const string EventDefenseCavemanMovedToLocation = "EventDefenseCavemanMovedToLocation";

    /// <summary>
    /// Multiplayer enabled.
    /// </summary>
    public const string EventMultiplayerEnabled = "EventMultiplayerEnabled";

    /// <summary>
    /// Multiplayer disabled.
    /// </summary>
    public const string EventMultiplayerDisabled = "EventMultiplayerDisabled";

    /// <summary>
    /// Event to drop pebbles
    /// </summary>
    public const string EventDropLoot = "EventDropLoot";

    /// <summary>
    /// Event Spawn hero
    /// </summary>
    public const string EventSpawnHero = "EventSpawnHero";

    /// <summary>
    /// Event remove hero
    /// </summary>
    public const string EventRemoveHero = "EventRemoveHero";

    /// <summary>
    /// Event hero deal damage
    /// </summary>
    public const string EventHeroDealDamage = "EventHeroDealDamage";

    /// <summary>
    /// Event add network view to cave slot
    /// </summary>
    public const string EventCaveSlotAddNetworkView = "EventCaveSlotAddNetworkView";

    /// <summary>
    /// Event cave instantiated
    /// </summary>
    public const string EventCaveInstantiated = "EventCaveInstantiated";

    /// <summary>
    /// Event tutorial post pause
    /// </summary>
    public const string EventTutorialGamePause = "EventTutorialGamePause";

    /// <summary>
    /// Event Resume Game trigger by pressing the resume button
    /// </summary>
    public const string EventTutorialGameResume = "EventTutorialGameResume";

    /// <summary>
    /// Event spawn next wave of monsters
    /// </summary>
    public const string EventNetworkWaveStarted = "EventNetworkWaveStarted";

    /// <summary>
    /// Event Purchase Successful
    /// </summary>
    public const string EventPurchaseSuccessful = "EventPurchaseSuccessful";

    /// <summary>
    /// Event to tell UI that the Encyclopedia button is available for the stage/level selected.
    /// </summary>
    public const string EVENT_ENCYCLOPEDIA_UNLOCKED = "EVENT_ENCYCLOPEDIA_UNLOCKED";
    
    /// <summary>
    /// Event to tell UI that the Encyclopedia button is not available for the stage/level selected.
    /// </summary>
    public const string EVENT_ENCYCLOPEDIA_LOCKED = "EVENT_ENCYCLOPEDIA_LOCKED";
}
