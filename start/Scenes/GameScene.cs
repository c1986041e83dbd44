/*
 * Builds the level scene in a fixed order. The cameras come first, because Camera.main and the
 * UICamera-tagged object are looked up right after. Next comes the GameController, with the
 * prefabs it instantiates and the handler objects it is given. Then the standalone objects follow:
 * monster spawner, status handler, wave indicators, off-screen arrows and tooltips. After them
 * come the HUD, and last the area registries' AddToGameScene calls, each passed the controller's
 * object. Prefabs are fetched by name through Build.Asset.
 */
using UnityEngine;

/// <summary>
/// GameScene: a level. GameController lays out the stage's map and makes its helpers; the scene
/// holds the handlers GameController is given, the monster spawner, the game's status (victory,
/// defeat), the wave indicators and the HUD. The other areas add their parts through their hooks.
/// </summary>
public static class GameScene
{
	public static void Build()
	{
		global::Build.Cameras();
		Camera mainCamera = Camera.main;
		// Camera.main needs an enabled camera tagged MainCamera, and this line needs an object
		// tagged UICamera. Without either, the lookup yields null and the next access throws.
		Camera uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();

		GameController controller = global::Build.Object<GameController>("GameController");
		GameObject root = controller.gameObject;
		root.AddComponent<MultitaskController>();
		// One "Sounds" asset fills all five sound-prefab fields below.
		controller.UnitSoundsPrefab = global::Build.Asset<GameObject>("Sounds");
		controller.PlayerSoundsPrefab = controller.UnitSoundsPrefab;
		controller.CaveSoundsPrefab = controller.UnitSoundsPrefab;
		controller.MonsterSoundsPrefab = controller.UnitSoundsPrefab;
		controller.AltarSoundsPrefab = controller.UnitSoundsPrefab;
		controller.NewMonsterManagerPrefab = global::Build.Asset<GameObject>("NewMonsterManager");
		controller.CaveUpgradeTutorialManagerPrefab = global::Build.Asset<GameObject>("CaveUpgradeTutorialManager");
		controller.ItemAbilityHandlerPrefab = global::Build.Asset<GameObject>("ItemAbilityHandler");
		controller.mapLoaderPrefab = global::Build.Asset<GameObject>("MapLoader");
		controller.foodSpawnerPrefab = global::Build.Asset<GameObject>("FoodSpawner");
		controller.mapObjectsEffectsHandlerPrefab = global::Build.Asset<GameObject>("MapObjectsEffectsHandler");
		controller.MonsterWavesHandlerPrefab = global::Build.Asset<GameObject>("MonsterWavesHandler");
		controller.MapLootDropperPrefab = global::Build.Asset<GameObject>("MapLootDropper");
		controller.WaypointsTrafficManagerPrefab = global::Build.Asset<GameObject>("WaypointsTrafficManager");
		// The pan controller goes on the main camera's own object, as do the ground collider and
		// gesture added in PanCamera.
		controller.cameraPanController = mainCamera.gameObject.AddComponent<CameraPanController>();
		PanCamera(mainCamera.gameObject);

		// The handlers GameController sets up in Awake; the areas' hooks give them their prefabs.
		controller.heroSpawner = global::Build.Object<HeroCavemanSpawner>("HeroSpawner");
		// Three heroes are listed, each mapping a hero key to the prefab name loaded for it.
		controller.heroSpawner.heroList = new[]
		{
			new HeroPrefabName { key = "mainHero", prefabName = "HeroMain" },
			new HeroPrefabName { key = "basherHero", prefabName = "HeroBasher" },
			new HeroPrefabName { key = "crafterHero", prefabName = "HeroCrafter" },
		};
		controller.playerCurrencyHandler = global::Build.Object<PlayerCurrencyHandler>("PlayerCurrencyHandler");
		controller.playerCurrencyHandler.playerCurrencyPrefab = global::Build.Asset<GameObject>("PlayerCurrency");
		controller.metricsHandler = global::Build.Object<GameSceneMetricsHandler>("MetricsHandler");
		controller.cavesAndSlotsHandler = global::Build.Object<CavesAndSlotsHandler>("CavesAndSlotsHandler");
		controller.barricadesHandler = global::Build.Object<BoneBarricadesHandler>("BarricadesHandler");
		controller.flowerPatchHandler = global::Build.Object<FlowerPatchHandler>("FlowerPatchHandler");
		controller.networkMapObjectsHandler = global::Build.Object<NetworkMapObjectsHandler>("NetworkMapObjectsHandler");
		controller.godAbilityManager = global::Build.Object<GodAbilityManager>("GodAbilityManager");
		controller.screenInputDispatcher = global::Build.Object<ScreenInputDispatcher>("ScreenInputDispatcher");

		// The monster spawner is created with no fields set, and no reference to it is kept here.
		global::Build.Object<MonsterSpawner>("MonsterSpawner");
		GameStatusHandler status = global::Build.Object<GameStatusHandler>("GameStatusHandler");
		status.VictoryPopupPrefab = global::Build.Asset<GameObject>("VictoryScreen");
		status.DefeatPopupPrefab = global::Build.Asset<GameObject>("DefeatScreen");
		status.toBattleAudioClip = global::Build.Asset<AudioClip>("to_battle");
		status.persistingSoundPrefab = global::Build.Asset<GameObject>("PersistingSound");
		status.grayOutPrefab = global::Build.Asset<GameObject>("GrayOverlay");

		WaveIndicatorHandler indicators = global::Build.Object<WaveIndicatorHandler>("WaveIndicatorHandler");
		indicators.waveIndicatorPrefab = global::Build.Asset<GameObject>("WaveIndicator");
		indicators.waveInfoPopupPrefab = global::Build.Asset<GameObject>("WaveInfoPopup");
		// The indicator handler gets both the world camera and the UI camera, as the off-screen
		// arrow handler does below.
		indicators.gameSceneCamera = mainCamera;
		indicators.uiCamera = uiCamera;
		indicators.pebbleRewardController = indicators.gameObject.AddComponent<PebbleRewardController>();
		indicators.pebbleRewardController.pebbleEffectPrefab = global::Build.Asset<GameObject>("PebbleEffect");
		indicators.outOfScreenWaveIndicatorPrefab = global::Build.Asset<GameObject>("OutOfScreenWaveIndicator");

		OutOfScreenMonsterHandler arrows = global::Build.Object<OutOfScreenMonsterHandler>("OutOfScreenMonsterHandler");
		arrows.arrowPrefab = global::Build.Asset<GameObject>("OutOfScreenArrow");
		arrows.worldCamera = mainCamera;
		arrows.uiCamera = uiCamera;

		MonsterTooltipSpawner tooltips = global::Build.Object<MonsterTooltipSpawner>("MonsterTooltipSpawner");
		tooltips.monsterTooltipPrefab = global::Build.Asset<GameObject>("MonsterStatsTooltip");
		tooltips.touchDetectorHandler = tooltips.gameObject.AddComponent<MonsterTouchDetectorHandler>();
		// This reads controller.screenInputDispatcher, so it must come after that field is
		// assigned above; otherwise it would copy null.
		tooltips.touchDetectorHandler.screenInputDispatcher = controller.screenInputDispatcher;

		// The HUD is built before the registries' hooks run.
		Hud();

		// Each registry receives the GameController's object; their order here is the order in
		// which their parts are added.
		CavesRegistry.AddToGameScene(root);
		HeroRegistry.AddToGameScene(root);
		LootRegistry.AddToGameScene(root);
		MapObjectsRegistry.AddToGameScene(root);
		TutorialRegistry.AddToGameScene(root);
		StoreRegistry.AddToGameScene(root);
		LobbyRegistry.AddToGameScene(root);
	}

	/// <summary>
	/// A drag on the ground pans the camera over the map; its collider lies behind the map's
	/// objects, so touches on them go to them.
	/// </summary>
	private static void PanCamera(GameObject camera)
	{
		BoxCollider ground = camera.AddComponent<BoxCollider>();
		// The collider sits on the camera, so these are camera-local values. It spans 4096 × 4096,
		// that is −2048 to 2048 on x and y around the camera, with a thin depth of 1 centred 1000
		// units along z.
		ground.size = new Vector3(4096, 4096, 1);
		ground.center = new Vector3(0, 0, 1000);
		PanController pan = camera.AddComponent<PanController>();
		// The pan gesture is on the same camera object as the collider that the controller is
		// given.
		pan.panGesture = camera.AddComponent<TouchScript.Gestures.Simple.SimplePanGesture>();
		pan.boxCollider = ground;
	}

	/// <summary>
	/// The HUD on the UI camera (WaveAndCurrencyHUD, which the item tutorial brings forward by
	/// name): pause button, pebble and flower counters.
	/// </summary>
	private static void Hud()
	{
		GameObject hud = global::Build.Object("WaveAndCurrencyHUD");
		hud.layer = LayerMask.NameToLayer("UIElements");

		PauseButtonController pause = hud.AddComponent<PauseButtonController>();
		// The button is created at the origin and moved below, after its icon child is added.
		pause.pauseButton = global::Build.Button("PauseButton", hud, Vector3.zero);
		global::Build.Sprite("PauseIcon", pause.pauseButton.gameObject, "pause_button");
		// All three HUD items sit at y 330: pause at x 460, pebbles at −440, flowers at −300,
		// which is 140 to the right of the pebbles.
		pause.pauseButton.transform.localPosition = new Vector3(460, 330, 0);
		pause.pauseScreenPrefab = global::Build.Asset<GameObject>("PauseScreen");

		PebbleCounterController pebbles = hud.AddComponent<PebbleCounterController>();
		pebbles.counter = global::Build.Object("PebbleCounter", hud);
		pebbles.pebbleText = global::Build.Text("PebbleText", pebbles.counter, "0");
		// Only the pebble icon gets an animator; the flower icon below is a plain sprite, and no
		// reference to it is kept.
		pebbles.animator = global::Build.Sprite("PebbleIcon", pebbles.counter, "pebble_icon").gameObject.AddComponent<tk2dSpriteAnimator>();
		pebbles.counter.transform.localPosition = new Vector3(-440, 330, 0);

		FlowerCounterController flowers = hud.AddComponent<FlowerCounterController>();
		flowers.counter = global::Build.Object("FlowerCounter", hud);
		flowers.flowerText = global::Build.Text("FlowerText", flowers.counter, "0");
		global::Build.Sprite("FlowerIcon", flowers.counter, "flower_icon");
		flowers.counter.transform.localPosition = new Vector3(-300, 330, 0);
	}
}
