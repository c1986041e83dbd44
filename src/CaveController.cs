/*
 * Controls one cave: it keeps the cave's level, cave data and unit data in step with its spawner,
 * rally handler, upgrader, radar and radius previews, and it opens a pop-up controls UI when the
 * cave is clicked while the hero is in range. Setting Level, CaveData or UnitData pushes that
 * level's numbers into the child components through UpdateCave and UpdateUnit. A spawning request
 * from StartSpawning is only queued until RadarOnlineNotification marks the radar ready, and then
 * it runs. OnEnable wires the component events and OnDisable unwires them. Messenger events for
 * tutorial pause and for god or item abilities change whether the cave can be clicked and close
 * the UI.
 */
using System.Collections;
using System.Collections.Generic;
using Soomla.Store;
using TouchScript.Behaviors;
using TouchScript.Gestures;
using UnityEngine;

/// <summary>
/// Unity keeps a CaveUnitSpawner on the same GameObject; the unitSpawner field is still assigned on
/// its own below.
/// </summary>
[RequireComponent(typeof(CaveUnitSpawner))]
public class CaveController : MonoBehaviour
{
    #region Properties
    [HideInInspector]
    public GameObject body;

    [HideInInspector]
    public GameObject roof;

    /// <summary>
    /// The getter clamps the stored level into 1..MaxLevel and writes the clamped value back. For
    /// example, level 5 with MaxLevel 3 becomes 3. While MaxLevel is still 0, the first check sets
    /// the level to 0 and the second raises it to 1, so the getter returns 1.
    /// </summary>
    public int Level 
    {
        get
        {
            if (level > MaxLevel){
                level = MaxLevel;
            }
            if (level <= 0) {
                level = 1;
            }

            return level;
        }
        set
        {
            // The value is stored without clamping. UpdateCave reads Level straight away, and that
            // read clamps it.
            level = value;
            UpdateCave();
            UpdateUnit();
        }
    }

    /// <summary>
    /// A UI created later copies this flag when it is instantiated, so the flag can be set before
    /// the UI exists.
    /// </summary>
    public bool AllowSelling
    {
        get { return allowSelling; }
        set
        {
            allowSelling = value;
            if (caveControlsUI != null)
            {
                caveControlsUI.SellAvailable = allowSelling;
            }
        }
    }

    public bool AllowRally
    {
        get { return allowRally; }
        set
        {
            allowRally = value;
            if (caveControlsUI != null)
            {
                caveControlsUI.RallyAvailable = allowRally;
            }
        }
    }

    public bool AllowFlowerUpgrade {
        get { return allowFlowerUpgrade; }
        set
        {
            allowFlowerUpgrade = value;
            if (caveControlsUI != null) {
                caveControlsUI.EnableUpgradeButton = allowFlowerUpgrade;
            }
        }
    }

    /// <summary>
    /// The spawner and the rally handler get every new id. The controls UI copies the id only once,
    /// when it is instantiated.
    /// </summary>
    public int CaveSlotId
    {
        get { return caveSlotId; }
        set {
            caveSlotId = value;
            unitSpawner.caveSlotId = caveSlotId;
            rallyHandler.caveSlotId = caveSlotId;
        }
    }

    /// <summary>
    /// This compares the raw level field, not the clamped Level. At or above the maximum,
    /// experience gain is turned off. The setter does not call UpdateCave.
    /// </summary>
    public int MaxLevel
    {
        get { return maxLevel; }
        set
        {
            maxLevel = value;
            if (level >= maxLevel){
                caveUpgrader.DisableExperienceGain = true;
            }else{
	            caveUpgrader.DisableExperienceGain = false;
            }
        }
    }

	/// <summary>
	/// The handler is removed from the old object before it is added to the new one. Pebble changes
	/// from a replaced object then stop reaching this cave, and assigning the same object twice
	/// still leaves only one subscription.
	/// </summary>
	public PlayerCurrency PlayerCurrency {
		get { return playerCurrency; }
		set {
			if (playerCurrency != null) {
				playerCurrency.OnPebbleChange -= OnPebbleChange;
			}

			playerCurrency = value;

			if (playerCurrency != null) {
				playerCurrency.OnPebbleChange += OnPebbleChange;
			}
		}
	}

    /// <summary>
    /// UpdateCave returns at once while this is null, so per-level data is applied only once a Cave
    /// is assigned.
    /// </summary>
    public Cave CaveData
    {
        get { return caveData; }
        set
        {
            caveData = value;
            UpdateCave();
        }
    }

	/// <summary>
	/// UpdateUnit gives the spawner the upgrade that matches the current clamped Level.
	/// </summary>
	public Warrior UnitData {
		get { return unitData; }
		set {
			unitData = value;
			UpdateUnit();
		}
	}

    public GameObject UnitPrefab
    {
        get { return unitPrefab; }
        set
        {
            unitPrefab = value;
            unitSpawner.UnitPrefab = unitPrefab;
        }
    }

    public Rect WorldBounds
    {
        get { return worldBounds; }
        set
        {
            worldBounds = value;
            caveRadar.worldBounds = worldBounds;
        }
    }

    /// <summary>
    /// These pass straight through to the upgrader's fields; nothing is stored here.
    /// </summary>
    public float UpgradeAmount {
        get { return caveUpgrader.upgradeAmount; }
        set { caveUpgrader.upgradeAmount = value; }
    }

    public float UpgradeRate {
        get { return caveUpgrader.upgradeRate; }
        set { caveUpgrader.upgradeRate = value; }
    }
    #endregion
    
    #region Properties

    /// <summary>
    /// Events for outside listeners. Each one is null-checked before it is raised.
    /// </summary>
    public System.Action<CaveController, Vector3> OnHeroEnterCaveRange;
    public System.Action<CaveController, Vector3> OnHeroExitCaveRange;
    public System.Action<CaveController> OnUIOpen;
    public System.Action<CaveController> OnUIClose;
    public System.Action<CaveController> OnSellCave;
    public System.Action<CaveController, Vector3> OnCaveRallySet;
    public System.Action<CaveController> OnCaveRallyCancelled;
    public System.Action<CaveController> OnCaveRallyHide;
    public System.Action<CaveController> OnUpgradeCave;

    /// <summary>
    /// Identifies the cave in the sold, upgrade-complete, experience-met and insufficient-currency
    /// broadcasts.
    /// </summary>
    public string caveKey = "";
    /// <summary>
    /// Stays -1 until CaveSlotId is set. Awake copies this value to the spawner.
    /// </summary>
    private int caveSlotId = -1;
    private int level = 1;
    public CombatType combatType;

    public GameObject caveControlsUIPrefab;
    public Vector3 caveControlsUIPosition;

    private bool clickable = true;
    /// <summary>
    /// False while the cave is paused. It stops the UI from opening, makes hero-exit handling
    /// return early, and decides whether newly spawned units start paused.
    /// </summary>
    public bool interactable = true;
    /// <summary>
    /// When false, clicks and OpenUI never open the controls UI.
    /// </summary>
    public bool enableControls = true;

    private Cave caveData;
    private Warrior unitData;

    /// <summary>
    /// Set once by either StartSpawning overload. It blocks repeated starts and makes UpdateCave
    /// call SpawnAllUnits again on a level change.
    /// </summary>
    private bool spawningStarted = false;

    public CaveControlsUIController caveControlsUI;
    private GameObject unitPrefab;

    private PlayerCurrency playerCurrency;

    private Rect worldBounds;

    public tk2dUIItem button;
    public CaveUnitSpawner unitSpawner;
    public UnitRallyHandler rallyHandler;
    public CaveConstructionAnimation constructionAnimation;
    public HeroInteractableController heroInteractableController;
    public CaveUpgrader caveUpgrader;
    public CaveEnemyRadar caveRadar;
    public RadiusPreviewsHandler radiusPreviewsHandler;
    public CaveUISoundController soundController;

    private bool allowSelling = true;
    private bool allowRally = true;
    private bool allowFlowerUpgrade = true;

    private int maxLevel;

    private bool paused = false;

    /// <summary>
    /// These track pending ability targeting, so the cave stays unclickable until both flags are
    /// cleared.
    /// </summary>
    private bool godAbilitySelected = false;
    private bool itemAbilitySelected = false;

    private GameController gameController;

    /// <summary>
    /// radarOnline is false until RadarOnlineNotification runs. startSpawningQueued records a spawn
    /// request that arrived before that.
    /// </summary>
    private bool radarOnline = false;
    private bool startSpawningQueued = false;

    /// <summary>
    /// When occupied is true and occupantLocalHero is false, the controls UI is not opened and hero
    /// exit does not close it.
    /// </summary>
    public bool occupied = false;

    public bool occupantLocalHero = true;

    #endregion

    void Start()
    {

    }

    /// <summary>
    /// Each subscription here has a matching removal in OnDisable, so disabling and re-enabling the
    /// object does not stack handlers. OnHeroExitRange is hooked to both the hero range and the
    /// upgrader's exit event.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener("EventTutorialGamePause", OnTutorialGamePause);
        Messenger.AddListener("EventTutorialGameResume", OnTutorialGameResume);
        Messenger<string>.AddListener("EventGodAbilitySelected", OnGodAbilitySelected);
        Messenger<string>.AddListener("EventGodAbilityCancelled", OnGodAbilityCancelled);
        Messenger<string, Vector3, GodAbilityUpgrade>.AddListener("EventGodAbilityCast", OnGodAbilityCast);
        Messenger.AddListener("savethecave.event.item.ability.prepared", OnItemAbilitySelected);
        Messenger.AddListener("savethecave.event.item.ability.cancelled", OnItemAbilityCancelled);

        constructionAnimation.OnAnimationCompleted += OnConstructionFinish;

        heroInteractableController.OnClickAndHeroInRange += OnCaveClickAndHeroInRange;
        heroInteractableController.OnHeroExitRange += OnHeroExitRange;
        heroInteractableController.OnHeroEnterRange += OnHeroEnterRange;

        unitSpawner.OnUnitsRallyPointReached += OnUnitsReachedRallyPoint;
        unitSpawner.OnUnitSpawned += OnUnitSpawned;

        rallyHandler.OnRallySet += OnRallySet;
        rallyHandler.OnRallyCancelled += OnRallyCancelled;

        caveUpgrader.OnUpgraderExitRange += OnHeroExitRange;
        caveUpgrader.OnExperiencePointsMet += OnExperiencePointsMet;
        caveUpgrader.CaveOwnObject += CaveOwnObject;

		StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;
    }

	void OnDisable()
    {
        Messenger.RemoveListener("EventTutorialGamePause", OnTutorialGamePause);
        Messenger.RemoveListener("EventTutorialGameResume", OnTutorialGameResume);
        Messenger<string>.RemoveListener("EventGodAbilitySelected", OnGodAbilitySelected);
        Messenger<string>.RemoveListener("EventGodAbilityCancelled", OnGodAbilityCancelled);
        Messenger<string, Vector3, GodAbilityUpgrade>.RemoveListener("EventGodAbilityCast", OnGodAbilityCast);
        Messenger.RemoveListener("savethecave.event.item.ability.prepared", OnItemAbilitySelected);
        Messenger.RemoveListener("savethecave.event.item.ability.cancelled", OnItemAbilityCancelled);


        constructionAnimation.OnAnimationCompleted -= OnConstructionFinish;

        heroInteractableController.OnClickAndHeroInRange -= OnCaveClickAndHeroInRange;
        heroInteractableController.OnHeroExitRange -= OnHeroExitRange;
        heroInteractableController.OnHeroEnterRange -= OnHeroEnterRange;

        unitSpawner.OnUnitsRallyPointReached -= OnUnitsReachedRallyPoint;
        unitSpawner.OnUnitSpawned -= OnUnitSpawned;

        rallyHandler.OnRallySet -= OnRallySet;
        rallyHandler.OnRallyCancelled -= OnRallyCancelled;

        caveUpgrader.OnUpgraderExitRange -= OnHeroExitRange;
        caveUpgrader.OnExperiencePointsMet -= OnExperiencePointsMet;
        caveUpgrader.CaveOwnObject -= CaveOwnObject;

		StoreEvents.OnCurrencyBalanceChanged -= OnCurrencyBalanceChanged;
	}

    /// <summary>
    /// Needs a GameController in the scene. The button stays disabled until OnConstructionFinish
    /// enables it, and experience gain stays off until spawning starts or EnableCaveUpgrader runs.
    /// </summary>
    void Awake()
    {
        gameController = FindObjectOfType(typeof(GameController)) as GameController;
        button.enabled = false;
        unitSpawner.combatType = combatType;
        unitSpawner.caveSlotId = caveSlotId;
        unitSpawner.mapObjectCustomization = gameController.MapObjectCustomizationHandler;
        caveRadar.combatType = combatType;
        caveUpgrader.DisableExperienceGain = true;
    }

    void OnDestroy()
    {
        if (caveControlsUI != null)
        {
            // The UI was instantiated as a separate root object, so it is destroyed here along
            // with the cave.
            Destroy(caveControlsUI.gameObject);
        }
    }

    /// <summary>
    /// Melee caves get a default rally point here: near the enemy closest to the altar when the
    /// radar finds one, otherwise on the earliest path. A spawn request queued earlier then runs,
    /// and experience gain is enabled unless the cave is already at MaxLevel.
    /// </summary>
    private void RadarOnlineNotification()
    {
        radarOnline = true;

        //Set any rally points that would have been missed but now that the radar is online they can be picked up.
        if (combatType == CombatType.Melee) {
            GameObject detectedEnemy = caveRadar.GetEnemyNearestToAltar();
            if (detectedEnemy != null) {
                rallyHandler.SetDefaultRallyNearEnemy(detectedEnemy);
            }
            else {
                rallyHandler.SetDefaultRallyOnEarliestPath();
            }
        }

        if (startSpawningQueued) {
            unitSpawner.SpawnAllUnits();
            if (Level < MaxLevel){
                caveUpgrader.DisableExperienceGain = false;
            }
        }
    }

    /// <summary>
    /// Pausing closes the UI and hides all three previews. Unpausing restores interactable and
    /// clicking but does not reopen the UI. The units follow the pause state either way.
    /// </summary>
    public void PauseCave(bool pause)
    {
        interactable = !pause;
        Clickable(!pause);

        if (pause)
        {
            CloseUI();
            radiusPreviewsHandler.HideRallyRadiusPreview();
            radiusPreviewsHandler.HideAttackRadiusPreview();
            radiusPreviewsHandler.HideNextAttackRadiusPreview();
        }

        unitSpawner.PauseUnits(pause);
    }

    public void OpenUI()
    {
        // Goes through the same checks as a click, so nothing opens when controls are disabled,
        // the cave is paused or the hero is out of range.
        OnCaveClickAndHeroInRange();
    }

    public void OpenUIIfHeroInRange(float delay)
    {
        StartCoroutine(ScheduledOpenUI(delay));
    }

    /// <summary>
    /// The hero's range is checked after the wait, not when the call is made.
    /// </summary>
    private IEnumerator ScheduledOpenUI(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (heroInteractableController.IsHeroInRange)
        {
            OnCaveClickAndHeroInRange();
        }
    }

    /// <summary>
    /// OnUIClose is raised even when no UI has been created yet.
    /// </summary>
    public void CloseUI()
    {
        if (caveControlsUI != null)
        {
            caveControlsUI.Close();
        }

        if (OnUIClose != null)
        {
            OnUIClose(this);
        }
    }

    /// <summary>
    /// After the delay, gain is enabled only below the maximum. For example, Level 2 with MaxLevel
    /// 3 enables it, and Level 3 disables it.
    /// </summary>
    public void EnableCaveUpgrader(float delay)
    {
        StartCoroutine(ScheduleEnablingCaveUpgrader(delay));
    }

    public void StartSpawning(float delay)
    {
        // The flag is set before the delay, so a second call made during the wait is ignored.
        if (spawningStarted)
        {
            return;
        }

        spawningStarted = true;
        StartCoroutine(ScheduledSpawning(delay));
    }

    private IEnumerator ScheduledSpawning(float delay)
    {
        yield return new WaitForSeconds(delay);
        // If the radar is still offline when the delay ends, the request is queued for
        // RadarOnlineNotification.
        if (!radarOnline) {
            startSpawningQueued = true;
        }
        else {
            unitSpawner.SpawnAllUnits();
            if (Level < MaxLevel){
                caveUpgrader.DisableExperienceGain = false;
            }
        }
    }

    /// <summary>
    /// Same rules as the delayed overload, but without the wait.
    /// </summary>
    public void StartSpawning()
    {
        if (spawningStarted)
        {
            return;
        }

        spawningStarted = true;

        if (!radarOnline) {
            startSpawningQueued = true;
            return;
        }

        unitSpawner.SpawnAllUnits();
        if (Level < MaxLevel){
            caveUpgrader.DisableExperienceGain = false;
        }
    }

    public void Clickable(bool clickable)
    {
        // The parameter shadows the field, hence the this qualifier. The button's enabled state
        // mirrors the flag.
        this.clickable = clickable;
        button.enabled = clickable;
    }

    public void Upgrade()
    {
        // This goes through the Level setter, so UpdateCave and UpdateUnit run. For example, level
        // 2 with MaxLevel 3 becomes 3; then 3 + 1 > 3, so the experience bar is hidden. At the
        // maximum, the stored value goes one past MaxLevel and the next read clamps it back.
        Level++;
        
        if (Level + 1 > MaxLevel){
            caveUpgrader.HideExperienceBar();
            caveUpgrader.DisableExperienceGain = true;
        }

        if (caveControlsUI != null)
        {
            // nextLevelData here holds the new current level. currentLevelData below holds Level +
            // 1, which is shown as the next level.
            CaveLevel nextLevelData = caveData.GetLevel(Level);
            caveControlsUI.CurrentLevelData = nextLevelData;

            if (Level + 1 <= MaxLevel)
            {
                CaveLevel currentLevelData = caveData.GetLevel(Level + 1);
                caveControlsUI.NextLevelData = currentLevelData;
            }
            else
            {
                caveControlsUI.ShowUpgradeButton(false);
            }
        }
    }

    public void SetRallyPosition(Vector3 position)
    {
        rallyHandler.SetRallyPosition(position);
    }

    public void HideRally()
    {
        rallyHandler.HideRally();
    }

    public void ShowAttackRadiusPreview()
    {
        // Reads the raw level field, which the Level getter has already clamped in UpdateCave.
        radiusPreviewsHandler.ShowAttackRadiusPreview(caveData.GetLevel(level).AttackRadius);
    }

    public void HideAttackRadiusPreview()
    {
        radiusPreviewsHandler.HideAttackRadiusPreview();
    }

    /// <summary>
    /// Leaves rally placement mode, makes the cave clickable again and closes the UI.
    /// </summary>
    public void Close() {
        radiusPreviewsHandler.HideAllRadiusPreviews();
        rallyHandler.EnableRallyHandlerInput = false;

        Clickable(true);
        CloseUI();
    }

    private IEnumerator ScheduleEnablingCaveUpgrader(float delay)
    {
        yield return new WaitForSeconds(delay);
        caveUpgrader.DisableExperienceGain = Level >= MaxLevel;
    }

    /// <summary>
    /// Applies the current level's data to every component. It does nothing until CaveData is set.
    /// </summary>
    private void UpdateCave()
    {
        if (caveData == null)
        {
            return;
        }

        CaveLevel levelData = caveData.GetLevel(Level);

        // The rally formation size and the spawner cap both come from the spawn count. The
        // out-of-range radius adds the offset to the rally radius; for example, 3 + 1.5 = 4.5.
        rallyHandler.MaxUnitInRallyFormation = levelData.WarriorSpawnCount;
        rallyHandler.rallyRadius = levelData.AttackRadius;
        rallyHandler.outOfRangeRadius = rallyHandler.rallyRadius + levelData.OutOfRangeOffset;
        unitSpawner.MaxUnitAllowed = levelData.WarriorSpawnCount;

        CaveLevel prevLevelData = caveData.GetLevel(level - 1);
        // Experience targets are cumulative, so the upgrader gets the difference. For example, 300
        // for this level minus 100 for the previous level gives 200. When GetLevel returns null
        // for the previous level, the full value is used.
        caveUpgrader.TargetExperience = levelData.ExperienceToNextLevel - (prevLevelData == null ? 0 : prevLevelData.ExperienceToNextLevel);

        // Once spawning has started, SpawnAllUnits runs again so the spawner acts on the new
        // MaxUnitAllowed.
        if (spawningStarted)
        {
            unitSpawner.SpawnAllUnits();
        }

        // The radar gets the new level's radius before the enemy query below.
        caveRadar.Radius = levelData.AttackRadius;

	    GameObject detectedEnemy = caveRadar.GetEnemyNearestToAltar();
	    // Only before spawning starts is the default rally moved near a detected enemy. After
	    // that, the rally point the player set stays.
	    if (!spawningStarted && detectedEnemy != null)
	    {
		    rallyHandler.SetDefaultRallyNearEnemy(detectedEnemy);
	    }

        unitSpawner.respawnDelay = levelData.RespawnDelay;

        // At the top level the upgrade button and the experience bar are hidden and experience
        // gain is turned off.
        if (Level + 1 <= MaxLevel)
        {
            if (caveControlsUI != null)
            {
                CaveLevel nextLevelData = caveData.GetLevel(Level + 1);
                caveControlsUI.NextLevelData = nextLevelData;
            }
        }
        else
        {
            if (caveControlsUI != null)
            {
                caveControlsUI.ShowUpgradeButton(false);
            }

            caveUpgrader.HideExperienceBar();
	        caveUpgrader.DisableExperienceGain = true;
        }

        if (caveControlsUI != null)
        {
            caveControlsUI.CurrentLevelData = levelData;
        }
    }

    /// <summary>
    /// Does nothing until UnitData is set.
    /// </summary>
    private void UpdateUnit()
    {
        if (unitData == null)
        {
            return;
        }

        unitSpawner.UnitData = unitData.GetUpgrade(Level);
    }

    /// <summary>
    /// Leaves rally placement mode. On the server or offline, each active melee unit is re-slotted
    /// into the formation. Then the attack preview comes back, the listeners are told, and the UI
    /// is reopened through the normal click path.
    /// </summary>
    private void OnRallySet(Vector3 position)
    {
        Clickable(true);
        rallyHandler.EnableRallyHandlerInput = false;
        radiusPreviewsHandler.HideRallyRadiusPreview();

        // Units are only moved when this instance runs as the server or has no network connection.
        if (Network.isServer || Network.peerType == NetworkPeerType.Disconnected) {
            foreach (GameObject go in unitSpawner.activeUnits)
            {
                if (combatType.Equals(CombatType.Melee))
                {
                    UnitMeleeController meleeController = go.GetComponent<UnitMeleeController>();
                    Vector2 rallyPoint = rallyHandler.AddToFormation(go);
                    // A zero vector from AddToFormation means no slot was given, so the unit keeps
                    // its current rally point.
                    if (!rallyPoint.Equals(Vector2.zero))
                    {
                        meleeController.RallyPoint = rallyPoint;
                    }
                }
            }
        }

        radiusPreviewsHandler.ShowAttackRadiusPreview(caveData.GetLevel(level).AttackRadius);

        soundController.PlayRallyPointSound();

        if (OnCaveRallySet != null)
        {
            OnCaveRallySet(this, position);
        }

        if (OnUIClose != null)
        {
            OnUIClose(this);
        }
        OnCaveClickAndHeroInRange();
    }

    /// <summary>
    /// The same exit from rally mode as OnRallySet, but no units are moved and no sound is played.
    /// </summary>
    private void OnRallyCancelled()
    {
        Clickable(true);
        rallyHandler.EnableRallyHandlerInput = false;
        radiusPreviewsHandler.HideRallyRadiusPreview();

        radiusPreviewsHandler.ShowAttackRadiusPreview(caveData.GetLevel(level).AttackRadius);

        if (OnCaveRallyCancelled != null)
        {
            OnCaveRallyCancelled(this);
        }

        if (OnUIClose != null)
        {
            OnUIClose(this);
        }
        OnCaveClickAndHeroInRange();
    }

    /// <summary>
    /// Hides the rally marker once the units arrive. The broadcast goes out even when nobody is
    /// listening.
    /// </summary>
    private void OnUnitsReachedRallyPoint()
    {
        rallyHandler.HideRally();
        Messenger.Broadcast("EventUnitNewRallyPointReached", MessengerMode.DONT_REQUIRE_LISTENER);

        if (OnCaveRallyHide != null)
        {
            OnCaveRallyHide(this);
        }
    }

    /// <summary>
    /// A new unit takes its pause state from interactable, gets a formation slot, and is given this
    /// cave's radar. Combat types other than melee and ranged get only the pause and the formation
    /// slot.
    /// </summary>
    private void OnUnitSpawned(GameObject unit)
    {
        unitSpawner.PauseUnits(!interactable);

        Vector2 rallyPoint = rallyHandler.AddToFormation(unit);

        switch (combatType)
        {
            case CombatType.Melee:
                UnitMeleeController meleeController = unit.GetComponent<UnitMeleeController>();
                if (!rallyPoint.Equals(Vector2.zero))
                {
                    meleeController.RallyPoint = rallyPoint;
                }

                meleeController.CaveRadar = caveRadar;
                break;

            case CombatType.Ranged:
                UnitRangedStateController rangedController = unit.GetComponent<UnitRangedStateController>();
                if (!rallyPoint.Equals(Vector2.zero))
                {
                    rangedController.RallyPoint = rallyPoint;
                }
                rangedController.CaveRadar = caveRadar;
                break;
        }
    }

    /// <summary>
    /// Enters rally placement mode. It ends through OnRallySet, OnRallyCancelled, Close, or the
    /// hero leaving the range.
    /// </summary>
    private void OnSetRally()
    {
        Clickable(false);
        caveControlsUI.Close();
        radiusPreviewsHandler.HideAttackRadiusPreview();
        radiusPreviewsHandler.ShowRallyRadiusPreview(rallyHandler.rallyRadius);
        rallyHandler.EnableRallyHandlerInput = true;

        if (OnCaveRallyHide != null)
        {
            OnCaveRallyHide(this);
        }
    }

    /// <summary>
    /// Closes the UI, raises OnSellCave, then broadcasts the slot id and key.
    /// </summary>
    private void OnSell()
    {
        caveControlsUI.Close();

        if (OnSellCave != null)
        {
            OnSellCave(this);
        }

        Messenger<int, string>.Broadcast("EventCaveSold", caveSlotId, caveKey, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Shows the radius of the next level while an upgrade is in progress in the UI.
    /// </summary>
    private void OnUpgradeStart()
    {
        CaveLevel nextLevelData = caveData.GetLevel(Level + 1);
        radiusPreviewsHandler.ShowNextAttackRadiusPreview(nextLevelData.AttackRadius);
    }

    private void OnUpgradeStop()
    {
        radiusPreviewsHandler.HideNextAttackRadiusPreview();
    }

    /// <summary>
    /// The level rises first, so the cost listed on the new level is what is deducted. For example,
    /// going from 1 to 2 charges level 2's cost.
    /// </summary>
    private void OnUpgradeComplete(){
        Level++;

        CaveLevel levelData = caveData.GetLevel(Level);

		playerCurrency.DeductCurrency(levelData.CostType, levelData.CostAmount);

        radiusPreviewsHandler.ShowAttackRadiusPreview(levelData.AttackRadius);
        soundController.PlayUpgradeSound();

        Messenger<int, string, int>.Broadcast("EventCaveUpgradeComplete", caveSlotId, caveKey, Level, MessengerMode.DONT_REQUIRE_LISTENER);

        if (OnUpgradeCave != null)
        {
            OnUpgradeCave(this);
        }
    }

    private void OnInsufficientFunds()
    {
        // The current level is sent as a string together with the cave key.
        Messenger<string, string>.Broadcast("EventInsufficientCurrency", caveKey, Level.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Re-enables the button that Awake disabled.
    /// </summary>
    private void OnConstructionFinish()
    {
        Messenger<CaveController>.Broadcast("EventCaveConstructionComplete", this, MessengerMode.DONT_REQUIRE_LISTENER);

        button.enabled = true;
    }

    private void OnHeroEnterRange(GameObject hero)
    {
        if (OnHeroEnterCaveRange != null)
        {
            OnHeroEnterCaveRange(this, hero.transform.position);
        }
    }

    /// <summary>
    /// The single path that opens the UI. It checks controls, interactable and hero range. The
    /// attack preview is shown even when another hero occupies the cave. The UI is created and
    /// wired on first use and reactivated after that. The UI is then refreshed with the level data,
    /// both currency balances and the rally button, and it opens.
    /// </summary>
    private void OnCaveClickAndHeroInRange()
    {
        if (!enableControls)
        {
            return;
        }
        //if any of these are false, then it is disabled either by dialog or other
        if (!interactable || !heroInteractableController.IsHeroInRange) {
			return;
		}

        // rallyRadius equals the level's AttackRadius, which UpdateCave sets.
        radiusPreviewsHandler.ShowAttackRadiusPreview(rallyHandler.rallyRadius);

        if (occupied && !occupantLocalHero){
            return;
        }

        if (caveControlsUI == null)
        {
            GameObject controlObj = Instantiate(caveControlsUIPrefab) as GameObject;
            caveControlsUI = controlObj.GetComponent<CaveControlsUIController>();
            caveControlsUI.caveSlotId = this.caveSlotId;

            caveControlsUI.SellAvailable = allowSelling;
            caveControlsUI.RallyAvailable = allowRally;
            caveControlsUI.EnableUpgradeButton = allowFlowerUpgrade;

            caveControlsUI.OnSetRally += OnSetRally;
	        caveControlsUI.OnSell += OnSell;
	        caveControlsUI.OnClose += OnCaveControlsUIClose;

            caveControlsUI.OnUpgradeStart += OnUpgradeStart;
            caveControlsUI.OnUpgradeStop += OnUpgradeStop;

            caveControlsUI.OnUpgradeComplete += OnUpgradeComplete;

			caveControlsUI.OnInsufficientFunds += OnInsufficientFunds;

	        caveControlsUI.storeManager = gameController.StoreManager;
        }
        else {
            // An already open UI is left as it is: no refresh, no sound and no OnUIOpen.
            if (caveControlsUI.IsOpen){
                return;
            }
            caveControlsUI.gameObject.SetActive(true);
        }

        caveControlsUI.transform.position = transform.position + caveControlsUIPosition;
        caveControlsUI.CurrentLevelData = caveData.GetLevel(Level);

        if (Level + 1 <= MaxLevel)
        {
            caveControlsUI.ShowUpgradeButton(true);            
            caveControlsUI.NextLevelData = caveData.GetLevel(Level + 1);
        }
        else
        {
            caveControlsUI.ShowUpgradeButton(false);
        }

		caveControlsUI.CurrentFlowers = StoreInventory.GetItemBalance(IAPManager.FLOWER_CURRENCY_ID);
		caveControlsUI.CurrentPebbles = playerCurrency.Pebbles;

        // When rally is not allowed, the rally button state is not changed here.
        if (allowRally) {
            switch (combatType) {
                case CombatType.Melee:
                    caveControlsUI.ShowRallyButton(true);
                    break;

                case CombatType.Ranged:
                    caveControlsUI.ShowRallyButton(false);
                    break;
            }
        }

        caveControlsUI.Open();
        soundController.PlayPopupSound();

        if (OnUIOpen != null)
        {
            OnUIOpen(this);
        }
    }

    /// <summary>
    /// Ignored while the cave is paused. Otherwise previews and rally mode are always cleared.
    /// Closing the UI and raising OnHeroExitCaveRange are skipped when another hero occupies the
    /// cave.
    /// </summary>
    private void OnHeroExitRange(GameObject hero)
    {
        if (!interactable){
            return;
        }

        radiusPreviewsHandler.HideAllRadiusPreviews();
        rallyHandler.EnableRallyHandlerInput = false;

        Clickable(true);

        if (occupied && !occupantLocalHero){
            return;
        }

        if (caveControlsUI != null && caveControlsUI.IsOpen)
        {
            caveControlsUI.Close();

            if (OnUIClose != null)
            {
                OnUIClose(this);
            }
        }

        if (OnHeroExitCaveRange != null) {
            OnHeroExitCaveRange(this, hero.transform.position);
        }
    }

    private void OnCaveControlsUIClose()
    {
        // The UI is deactivated instead of destroyed, so the next open reuses it.
        caveControlsUI.gameObject.SetActive(false);
    }

    private void OnCaveControlsUIOpen()
    {

    }

	/// <summary>
	/// Keeps the pebble count on an existing UI up to date.
	/// </summary>
	private void OnPebbleChange(int pebble) {
		if (caveControlsUI != null) {
			caveControlsUI.CurrentPebbles = pebble;
		}
	}

	private void OnCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int currentBalance, int amountAdded) {
		// Only the flower currency updates the UI; other currencies are ignored.
		if (virtualCurrency.ItemId.Equals(IAPManager.FLOWER_CURRENCY_ID) && caveControlsUI != null) {
			caveControlsUI.CurrentFlowers = currentBalance;
		}
	}

    /// <summary>
    /// Lets the upgrader ask whether an object is one of this cave's active units.
    /// </summary>
    private bool CaveOwnObject(GameObject go) {
        return unitSpawner.activeUnits.Contains(go);
    }

    /// <summary>
    /// Levels up through experience. Unlike OnUpgradeComplete, no currency is deducted, and the
    /// preview is shown only if the hero is in range.
    /// </summary>
    private void OnExperiencePointsMet()
    {
        Level++;
        CaveLevel levelData = caveData.GetLevel(Level);
        if (heroInteractableController.IsHeroInRange)
        {
            radiusPreviewsHandler.ShowAttackRadiusPreview(levelData.AttackRadius);
        }
        soundController.PlayUpgradeSound();

        Messenger<int, string, int>.Broadcast("EventCaveExperienceMet", caveSlotId, caveKey, Level, MessengerMode.DONT_REQUIRE_LISTENER);

        if (OnUpgradeCave != null)
        {
            OnUpgradeCave(this);
        }
    }

	/// <summary>
	/// The tutorial pause reuses PauseCave.
	/// </summary>
	private void OnTutorialGamePause() {
        paused = true;

        PauseCave(true);
	}

	private void OnTutorialGameResume() {
        paused = false;

        PauseCave(false);
	}

    /// <summary>
    /// When the UI is open with the hero in range, the flag is set and the UI closes. With the UI
    /// closed and the hero in range, the cave only becomes unclickable and the flag stays false, so
    /// a later cancel takes the else branch and does not reopen the UI.
    /// </summary>
    private void OnGodAbilitySelected(string godAbilityKey)
    {
        if (caveControlsUI != null && caveControlsUI.IsOpen && heroInteractableController.IsHeroInRange)
        {
            godAbilitySelected = true;
            Clickable(false);
            radiusPreviewsHandler.HideAllRadiusPreviews();
            rallyHandler.EnableRallyHandlerInput = false;

            CloseUI();
        }
        else {
            if (heroInteractableController.IsHeroInRange) {
                Clickable(false);
            }
        }

        // If an item ability is already pending, the god flag is set no matter which branch ran.
        if (itemAbilitySelected) {
            godAbilitySelected = true;
        }
    }

    /// <summary>
    /// Clearing the flag reopens the UI only when no item ability is pending, because after the
    /// flag is cleared only itemAbilitySelected can block.
    /// </summary>
    private void OnGodAbilityCancelled(string godAbilityKey) {
        if (heroInteractableController.IsHeroInRange && godAbilitySelected)
        {
            godAbilitySelected = false;

            if (!godAbilitySelected && !itemAbilitySelected)
            {
                Clickable(true);
                OnCaveClickAndHeroInRange();
            }
        }
        else if (heroInteractableController.IsHeroInRange && !godAbilitySelected && !itemAbilitySelected)
        {
            Clickable(true);
        }
    }

    /// <summary>
    /// Casting ends god targeting the same way a cancel does.
    /// </summary>
    private void OnGodAbilityCast(string godAbilityKey, Vector3 location, GodAbilityUpgrade abilityData) {
        if (heroInteractableController.IsHeroInRange && godAbilitySelected)
        {
            godAbilitySelected = false;
			if (!godAbilitySelected && !itemAbilitySelected) {
				Clickable(true);
				OnCaveClickAndHeroInRange();
			}
        }
        else if (heroInteractableController.IsHeroInRange && !godAbilitySelected && !itemAbilitySelected)
        {
            Clickable(true);
        }
    }

    /// <summary>
    /// Mirrors OnGodAbilitySelected for item abilities.
    /// </summary>
    private void OnItemAbilitySelected() {
        if (caveControlsUI != null && caveControlsUI.IsOpen && heroInteractableController.IsHeroInRange) {
            itemAbilitySelected = true;
            Clickable(false);
            radiusPreviewsHandler.HideAllRadiusPreviews();
            rallyHandler.EnableRallyHandlerInput = false;

            CloseUI();
        }
        else {
            if (heroInteractableController.IsHeroInRange) {
                Clickable(false);
            }
        }

        if (godAbilitySelected) {
            itemAbilitySelected = true;
        }
    }

    /// <summary>
    /// When the item flag is not set and no god ability is pending, the cave becomes clickable
    /// again if the hero is in range.
    /// </summary>
    private void OnItemAbilityCancelled() {
        if (heroInteractableController.IsHeroInRange && itemAbilitySelected) {
            itemAbilitySelected = false;

            if (!godAbilitySelected && !itemAbilitySelected) {
                Clickable(true);
                OnCaveClickAndHeroInRange();
            }
        }
        else if (heroInteractableController.IsHeroInRange && !godAbilitySelected) {
            Clickable(true);
        }
    }
}
