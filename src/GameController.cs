/*
 * Builds and wires up a battle scene. Awake reads the config and current stage from the
 * GameHandler singleton and instantiates the map loader, which lays the map out at once. It also
 * creates the food spawner, loot dropper, traffic manager, five sound handlers, monster manager,
 * wave handler, item handler and effects handler, then feeds data to the scene-assigned handlers.
 * Start loads and schedules waves, spawns the hero, centres the camera, starts the cave upgrade
 * alerts and broadcasts EventGameStarted. Messenger events drive the god ability intro popups and
 * food altar setup.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Soomla.Store;

public class GameController : MonoBehaviour {
	public GameObject UnitSoundsPrefab;
	public GameObject PlayerSoundsPrefab;
	public GameObject CaveSoundsPrefab;
	public GameObject MonsterSoundsPrefab;
	public GameObject AltarSoundsPrefab;
	
	public GameObject TutorialGodAbilityPrefab;
	public GameObject CaveUpgradeTutorialManagerPrefab;
	public GameObject NewMonsterManagerPrefab;
	public GameObject ItemAbilityHandlerPrefab;
	public GameObject mapLoaderPrefab;
	public GameObject foodSpawnerPrefab;
	public GameObject mapObjectsEffectsHandlerPrefab;
	public GameObject MonsterWavesHandlerPrefab;
	public GameObject MapLootDropperPrefab;
	public GameObject FoodCavesManagerPrefab;
	public GameObject WaypointsTrafficManagerPrefab;
	public GameObject hero;
	
	public HeroCavemanSpawner heroSpawner;

	public Stage CurrentStage;
	public List<GameObject> heroList = new List<GameObject>();
	public PlayerCurrencyHandler playerCurrencyHandler;
	public NewMonsterManager NewMonsterManager;
	public ItemAbilityHandler itemAbilityHandler;
	public CameraPanController cameraPanController;
	public FoodSpawner foodSpawner;
	public CavesAndSlotsHandler cavesAndSlotsHandler;
	public GameSceneMetricsHandler metricsHandler;
	public MapLootDropper mapLootDropper;
	public BoneBarricadesHandler barricadesHandler;
	public FlowerPatchHandler flowerPatchHandler;
	public NetworkMapObjectsHandler networkMapObjectsHandler;
	public FoodCavesManager foodCavesManager;
	public WaypointsTrafficManager waypointsTrafficManager;
	public GodAbilityManager godAbilityManager;
	public ScreenInputDispatcher screenInputDispatcher;

	private bool gameOver = false;
	private GameObject soundHolder;//For instantiating sound prefab
	private GameObject godAbilityIntroInstance;
	
	// SOUND HANDLER
	// UNIT SOUND HANDLER
	private SoundHandler unitSoundHandler;
	private SoundHandler playerSoundHandler;
	private SoundHandler caveSoundHandler;
	private SoundHandler monsterSoundHandler;
	private SoundHandler altarSoundHandler;
	private CavemanConfigXML currentConfigData;
	private TutorialGodAbilitiesController tutorialGodAbilitiesController;
	private CaveUpgradeTutorialManager caveUpgradeTutorialManager;
	private PlayerCurrency playerCurrency;
	private bool isTutorialRunning;
	private MapLoader mapLoader;
	private FoodAltarController activeFoodAltarController;
	private MonsterWavesHandler monsterWaveHandler;
	private MapObjectCustomizationHandler mapObjectCustomizationHandler;

	public List<string> excludeGodAbilityIntros = new List<string>();
	public MonsterWavesHandler MonsterWaveHandler{
		get{
			return monsterWaveHandler;
		}
	}

	/// <summary>
	/// Found lazily on first read and cached. OnFoodAltarInstantiated overwrites the cache, so an
	/// announced altar replaces whichever one FindObjectOfType returned.
	/// </summary>
	public FoodAltarController ActiveFoodAltarController{
		get{
			if(activeFoodAltarController == null){
				activeFoodAltarController = FindObjectOfType<FoodAltarController>();
			}
			return activeFoodAltarController;
		}
	}
	
	public CavemanConfigXML CurrentConfigData {
		get{
			return currentConfigData;
		}
	}
	
	/// <summary>
	/// LevelManager, UserSaveData and StoreManager are not cached; each read goes to the
	/// GameHandler singleton.
	/// </summary>
	public LevelManager LevelManager{
		get{
			return Singleton<GameHandler>.Instance.LevelManager;
		}
	}
	
	public MapLoader MapLoader{
		get{
			return mapLoader;
		}
	}
	
	public UserSaveData UserSaveData{
		get{
			return Singleton<GameHandler>.Instance.UserSaveData;
		}
	}
	
	public StoreManager StoreManager{
		get{
			return Singleton<GameHandler>.Instance.StoreManager;
		}
	}
	
	public SoundHandler UnitSoundHandler {
		get{
			return unitSoundHandler;
		}
	}

	public SoundHandler PlayerSoundHandler {
		get{
			return playerSoundHandler;
		}
	}
	
	public SoundHandler CaveSoundHandler {
		get{
			return caveSoundHandler;
		}
	}
	
	public SoundHandler MonsterSoundHandler {
		get{
			return monsterSoundHandler;
		}
	}
	
	public SoundHandler AltarSoundHandler {
		get{
			return altarSoundHandler;
		}
	}

	public PlayerCurrency PlayerCurrency{
		get{
			return playerCurrency;
		}
	}

	public GameSceneMetricsHandler MetricsHandler{
		get{
			return metricsHandler;
		}
	}

	public MapLootDropper MapLootDropper{
		get{
			return mapLootDropper;
		}
	}

	public WaypointsTrafficManager WaypointsTrafficManager{
		get{
			return waypointsTrafficManager;
		}
	}

	public MapObjectCustomizationHandler MapObjectCustomizationHandler{
		get{
			return mapObjectCustomizationHandler;
		}
	}

	public ScreenInputDispatcher ScreenInputDispatcher{
		get{
			return screenInputDispatcher;
		}
	}
	/** INIT **/
	void Awake(){
		// Read first because the customization handler, map loader and wave handler below all
		// receive the config or the stage.
		currentConfigData = Singleton<GameHandler>.Instance.CavemanConfig.ConfigXml;
		CurrentStage = Singleton<GameHandler>.Instance.LevelManager.CurrentStage;
		
		// One customization handler is shared by the map loader, wave handler, god ability manager
		// and, in Start, the hero, so all of them customize from the same config and stage.
		mapObjectCustomizationHandler = new MapObjectCustomizationHandler();
		mapObjectCustomizationHandler.gameConfig = currentConfigData;
		mapObjectCustomizationHandler.currentStage = CurrentStage;

		// LayoutMap runs during Awake, so the map is already laid out when MapCollectionData and
		// buildSlotsHolder are passed to cavesAndSlotsHandler below.
		GameObject mapLoaderGO = GameObject.Instantiate(mapLoaderPrefab) as GameObject;
		mapLoader = mapLoaderGO.GetComponent<MapLoader>();
		mapLoader.currentMap = CurrentStage.Map;
		mapLoader.currentMapLayout = LevelManager.CurrentMap.Layout;
		mapLoader.mapObjectCustomization = mapObjectCustomizationHandler;
		mapLoader.networkMapObjectsHandler = networkMapObjectsHandler;
		mapLoader.LayoutMap();

		GameObject foodSpawnerInstantiate = GameObject.Instantiate(foodSpawnerPrefab) as GameObject;
		foodSpawner = foodSpawnerInstantiate.GetComponent<FoodSpawner>();
		foodSpawner.cavemanConfig = currentConfigData;
		
		GameObject mapLootDropperInstantiate = GameObject.Instantiate(MapLootDropperPrefab) as GameObject;
		mapLootDropper = mapLootDropperInstantiate.GetComponent<MapLootDropper>();

		// Only created here; FoodCavesManager's Start switches it on or off depending on whether
		// the map has food caves.
		GameObject traffickManagerGO = GameObject.Instantiate(WaypointsTrafficManagerPrefab) as GameObject;
		waypointsTrafficManager = traffickManagerGO.GetComponent<WaypointsTrafficManager>();

		// SOUND SYSTEMS
		soundHolder = new GameObject("Sounds");
		
		// UNIT SOUND SYSTEM
		GameObject unitSoundHolder = (GameObject)Instantiate(UnitSoundsPrefab);
		unitSoundHolder.transform.parent = soundHolder.transform;
		unitSoundHandler = unitSoundHolder.GetComponent<SoundHandler>();
		
		// PLAYER SOUND SYSTEM
		GameObject playerSoundHolder = (GameObject)Instantiate(PlayerSoundsPrefab);
		playerSoundHolder.transform.parent = soundHolder.transform;
		playerSoundHandler = playerSoundHolder.GetComponent<SoundHandler>();
		
		// CAVE SOUND SYSTEM
		GameObject caveSoundHolder = (GameObject)Instantiate(CaveSoundsPrefab);
		caveSoundHolder.transform.parent = soundHolder.transform;
		caveSoundHandler = caveSoundHolder.GetComponent<SoundHandler>();
		
		// Monster sound
		GameObject monsterSoundHolder = (GameObject)Instantiate(MonsterSoundsPrefab);
		monsterSoundHolder.transform.parent = soundHolder.transform;
		monsterSoundHandler = monsterSoundHolder.GetComponent<SoundHandler>();

		// Altar sounds
		GameObject altarSoundHolder = (GameObject)Instantiate(AltarSoundsPrefab);
		altarSoundHolder.transform.parent = soundHolder.transform;
		altarSoundHandler = altarSoundHolder.GetComponent<SoundHandler>();

		// Receives save data and config straight from the singleton; the config is the same
		// ConfigXml cached in currentConfigData.
		GameObject newMonsterManagerGO = (GameObject)Instantiate(NewMonsterManagerPrefab);
		this.NewMonsterManager = newMonsterManagerGO.GetComponent<NewMonsterManager>();
		this.NewMonsterManager.UserSaveData = Singleton<GameHandler>.Instance.UserSaveData;
		this.NewMonsterManager.Config = Singleton<GameHandler>.Instance.CavemanConfig.ConfigXml;
		
		// Wave
		GameObject waveHandler = (GameObject)Instantiate(MonsterWavesHandlerPrefab, new Vector3(0, 0, 0), Quaternion.identity);
		
		monsterWaveHandler = waveHandler.GetComponent<MonsterWavesHandler>();
		monsterWaveHandler.currentGameConfig = currentConfigData;
		monsterWaveHandler.mapObjectCustomization = mapObjectCustomizationHandler;

		// Item Ability Handler
		GameObject itemHandler = (GameObject)Instantiate(ItemAbilityHandlerPrefab, Vector3.zero, Quaternion.identity);
		itemAbilityHandler = itemHandler.GetComponent<ItemAbilityHandler>();
		itemAbilityHandler.user = this.UserSaveData;
		itemAbilityHandler.config = CurrentConfigData;
		// Passes the inspector-assigned field, so if it is left unset in the scene the item
		// handler receives null.
		itemAbilityHandler.screenInputDispatcher = ScreenInputDispatcher;

		// Map objects Effects Handler
		GameObject mapObjectsEffectsHandlerGO = GameObject.Instantiate(mapObjectsEffectsHandlerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		mapObjectsEffectsHandlerGO.GetComponent<MapObjectsEffectsHandler>().cavemanConfig = CurrentConfigData;
		mapObjectsEffectsHandlerGO.GetComponent<MapObjectsEffectsHandler>().mapType = mapLoader.currentMap.MapType;

		// Initialize Player's currency
		playerCurrencyHandler.InitializePlayerCurrency();
		playerCurrency = playerCurrencyHandler.PlayerCurrency;
		playerCurrency.Pebbles = CurrentConfigData.GetStageWithId(LevelManager.CurrentStageId).InitialCoins;
		
		// MetricsHandler
		metricsHandler.storeManager = StoreManager;
		metricsHandler.playerCurrency = PlayerCurrency;
		metricsHandler.levelManager = LevelManager;
		// This is whatever altar FindObjectOfType finds at this point, or null if there is none.
		// OnFoodAltarInstantiated later replaces it.
		metricsHandler.foodAltarController = ActiveFoodAltarController;
		metricsHandler.monsterWavesHandler = MonsterWaveHandler;
		
		// The star is copied only for stages already cleared; otherwise currentStageStar keeps its
		// existing value.
		if (UserSaveData.HasClearedStage(CurrentStage.Id)) 
			metricsHandler.currentStageStar = UserSaveData.GetStageCleared(CurrentStage.Id).Star;

		// These handlers are scene references rather than instances created here, so they only
		// receive data.
		cavesAndSlotsHandler.levelManager = LevelManager;
		cavesAndSlotsHandler.playerCurrency = playerCurrency;
		cavesAndSlotsHandler.mapCollectionData = mapLoader.MapCollectionData;
		cavesAndSlotsHandler.caveSlotsHolder = mapLoader.buildSlotsHolder;
		cavesAndSlotsHandler.caveSlotsData = LevelManager.CurrentMap.Layout.BuildSlots;

		// BARRICADES
		barricadesHandler.cavemanConfig = CurrentConfigData;
		
		flowerPatchHandler.stageId = CurrentStage.Id;
		flowerPatchHandler.cavemanConfig = CurrentConfigData;
		flowerPatchHandler.userSaveData = UserSaveData;
		flowerPatchHandler.mapLootDropper = MapLootDropper;
		
		// Camera movement
		cameraPanController.WorldRect = LevelManager.CurrentMap.Layout.WorldBounds;

		godAbilityManager.mapObjectCustomization = mapObjectCustomizationHandler;
	}
	
	/* -------------- */
	
	void OnEnable(){
		Messenger<string>.AddListener("AbilityUnlocked", OnGodAbilityUnlocked);
		Messenger<FoodAltarController>.AddListener("EventFoodAltarInstantiated", OnFoodAltarInstantiated);
	}

	void OnDisable(){
		Messenger<string>.RemoveListener("AbilityUnlocked", OnGodAbilityUnlocked);
		Messenger<FoodAltarController>.RemoveListener("EventFoodAltarInstantiated", OnFoodAltarInstantiated);
	}
	
	// Use this for initialization
    private void Start(){
		// Sets the time scale to 1 so the battle runs at normal speed, whatever value it held
		// before.
		Time.timeScale = 1.0f;
		
		// set the Level's config after all gameobject has been awake initialized
		Singleton<GameHandler>.Instance.UpdateLevelManagerConfig();

		monsterWaveHandler.LoadWaves(CurrentStage.Id);

		// In debug builds a saved cheat value of 1 schedules with false. Any other saved value
		// schedules with true, but only outside tutorials. With no saved key, only non-tutorial
		// stages schedule with false. Release builds schedule with false when the stage is not a
		// tutorial or the scene is GameScene. A tutorial stage outside GameScene gets no wave
		// here.
		if(DLogger.isDebugBuild){
			if(CurrentStage.IsTutorial == 0 || Application.loadedLevelName.Equals("GameScene")){
				if(PlayerPrefs.HasKey(DelayWaveForeverCheat.delayWaveForeverKey)){
					int delayWaveForever = PlayerPrefs.GetInt(DelayWaveForeverCheat.delayWaveForeverKey);
					if(delayWaveForever == 1){
						monsterWaveHandler.ScheduleNextWave(false);
					}else{
						if(CurrentStage.IsTutorial == 0){
							monsterWaveHandler.ScheduleNextWave(true);
						}
					}
				}else{
					if(CurrentStage.IsTutorial == 0){
						monsterWaveHandler.ScheduleNextWave(false);
					}
				}
			}
		}else{
			if(CurrentStage.IsTutorial == 0 || Application.loadedLevelName.Equals("GameScene")){
				monsterWaveHandler.ScheduleNextWave(false);
			}
		}
		
		
		// Instantiate Hero
		hero = heroSpawner.SpawnHero(LevelManager.MainCavemanData, GetHeroPosition());
		HeroTouchHandler heroTouchHandler = hero.GetComponent<HeroTouchHandler>();
		heroTouchHandler.ScreenInputDispatcher = ScreenInputDispatcher;
		heroTouchHandler.WorldRect = LevelManager.CurrentMap.Layout.WorldBounds;
		mapObjectCustomizationHandler.Customize(MapObjectCategory.Hero, hero);
		cameraPanController.MoveCamera(hero.transform.position);
		// Appends every scene object carrying a HeroStateController; entries already in the
		// serialized list stay.
		heroList.AddRange(FindObjectsOfType<HeroStateController>().ToList().Select((heroAnimation) => {
			return heroAnimation.gameObject;
		}));

		// The cave upgrade hints follow this hero: the flower walkthrough on the first cave upgrade.
		caveUpgradeTutorialManager = (Instantiate(CaveUpgradeTutorialManagerPrefab) as GameObject).GetComponent<CaveUpgradeTutorialManager>();
		caveUpgradeTutorialManager.Hero = hero;
		caveUpgradeTutorialManager.WorldRect = LevelManager.CurrentMap.Layout.WorldBounds;
		caveUpgradeTutorialManager.DisplayCaveUpgradeAlerts();
		
		// Sent last, so listeners see EventGameStarted after the waves, hero and camera are in
		// place.
		MessagingExtension.BroadcastGlobal<Stage>(gameObject, "EventGameStarted", CurrentStage);
	}
	
	/// <summary>
	/// When the config knows the map, its HeroDefaultPosition is scaled by 100, so (3, -1.5)
	/// becomes (300, -150, 0). Otherwise the result is a random PathObjects-tagged object whose 2D
	/// distance from the active altar lies strictly between 200 and 600, or the origin if none
	/// qualifies.
	/// </summary>
	private Vector3 GetHeroPosition(){
		MapLevel currentMap = Singleton<GameHandler>.Instance.LevelManager.CurrentMap;
		Map mapData = currentConfigData.GetMapWithName(currentMap.Layout.MapName);
		
		Vector3 defaultPosition = Vector3.zero;
		
		if(mapData != null){
			Vector2Serializable vect = mapData.HeroDefaultPosition;
			defaultPosition = new Vector3(vect.X * 100, vect.Y * 100);
		}else{
			GameObject foodAltar = this.ActiveFoodAltarController.gameObject;
			GameObject[] walkPaths = GameObject.FindGameObjectsWithTag("PathObjects");
			
			IEnumerable<GameObject> pathNearAltar = walkPaths.Where(path => Vector2.Distance(foodAltar.transform.position, path.transform.position) > 200 && Vector2.Distance(foodAltar.transform.position, path.transform.position) < 600);
			if(pathNearAltar.Count() > 0){
				// The integer Random.Range excludes its upper bound, keeping the index within 0 to
				// Count-1. The deferred Where query is re-run by each Count and ElementAt call.
				int randomNumber = UnityEngine.Random.Range(0, pathNearAltar.Count());
				GameObject path = pathNearAltar.ElementAt(randomNumber);
				defaultPosition = path.transform.position;
			}
		}
		return defaultPosition;
	}

	/// <summary>
	/// Stage 2 shows no intros. Excluded keys are marked in PlayerPrefs without a popup. Otherwise
	/// nothing shows once AllIntrosPlayed or the ability's own key exists.
	/// </summary>
	void OnGodAbilityUnlocked(string godAbilityKey){
		if(CurrentStage.Id == 2){
			return;
		}

		if(excludeGodAbilityIntros.Contains(godAbilityKey)){
			PlayerPrefs.SetInt(godAbilityKey, 1);
			PlayerPrefs.Save();
			return;
		}

		if ((PlayerPrefs.HasKey("AllIntrosPlayed")) || PlayerPrefs.HasKey(godAbilityKey))
			return;
			
		
		// One popup instance is created on demand, loading TutorialGodScreen from Resources if no
		// prefab is assigned, and it is reused for later unlocks until closed.
		if(godAbilityIntroInstance == null){
			if(TutorialGodAbilityPrefab == null)
				TutorialGodAbilityPrefab = Resources.Load("TutorialGodScreen") as	 GameObject;
			godAbilityIntroInstance = Instantiate(TutorialGodAbilityPrefab) as GameObject;	
			
			GodAbilityIntroductionPopUpController godAbilityController = godAbilityIntroInstance.GetComponent<GodAbilityIntroductionPopUpController>();
			godAbilityController.currentConfig = CurrentConfigData;
			godAbilityController.OnPopUpClosed = OnTutorialGodAbilitiesClosed;
		}
		
		// show ability introduction
		godAbilityIntroInstance.GetComponent<GodAbilityIntroductionPopUpController>().ShowIntro(godAbilityKey);
	}

	/// <summary>
	/// Clears the callback, destroys the popup component and its GameObject, then forces a garbage
	/// collection. Once destroyed, godAbilityIntroInstance compares equal to null, so the next
	/// unlock builds a fresh popup.
	/// </summary>
	private void OnTutorialGodAbilitiesClosed(GodAbilityIntroductionPopUpController controller){
		controller.OnPopUpClosed = null;
		GameObject.Destroy(controller);
		GameObject.Destroy(godAbilityIntroInstance);
		GC.Collect();
	}

	/// <summary>
	/// Makes the announced altar the active one and gives it the stage's full InitialFood. It is
	/// handed to the metrics handler before the enter-battle event is logged, replacing any altar
	/// assigned in Awake.
	/// </summary>
	private void OnFoodAltarInstantiated(FoodAltarController foodAltarController){
		activeFoodAltarController = foodAltarController;
		foodAltarController.SetFood(CurrentStage.InitialFood);
		metricsHandler.foodAltarController = activeFoodAltarController;
		metricsHandler.LogEnterBattleEvent();
	}
}
