/*
 * Registers with Engine the "GameScene" scene and, under string keys, the builder functions for
 * the prefabs the level uses. Each builder returns a fresh GameObject; some wire in assets loaded
 * by name through Build.Asset, so those prefabs depend on resources such as "Food", "Wave",
 * "wave_alert" and "WaveCompassPopup". The two monster lists decide both the "Monsters/<key>"
 * registrations and the picture data MonsterAssets builds.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The GameScene area's scenes and prefabs: the level scene, the helpers GameController makes,
/// the map's parts, the monsters and the level's popups.
/// </summary>
public static class GameSceneRegistry
{
	/// <summary>
	/// The list a key sits in sets the flying flag passed to MonsterPrefab.Build: false for these,
	/// true for FlyingMonsters.
	/// </summary>
	public static readonly string[] GroundMonsters = { "capybara", "moose", "squirrel", "dodo", "mammoth", "shrew", "tiger", "armadillo" };
	public static readonly string[] FlyingMonsters = { "icthyronis", "jeholornis", "pterodactyl" };
	/// <summary>
	/// Static initializers run in text order, so both lists exist before Concat; the result is
	/// ground then flying, for example "armadillo" followed by "icthyronis".
	/// </summary>
	public static readonly string[] Monsters = GroundMonsters.Concat(FlyingMonsters).ToArray();

	public static void Register()
	{
		Engine.RegisterScene("GameScene", GameScene.Build);

		// GameController's helpers, made in its Awake.
		Engine.RegisterPrefab("MapLoader", MapLoaderPrefab.Build);
		Engine.RegisterPrefab("FoodSpawner", FoodSpawner);
		Engine.RegisterPrefab("MapLootDropper", () => Holder<MapLootDropper>("MapLootDropper"));
		Engine.RegisterPrefab("WaypointsTrafficManager", () => Holder<WaypointsTrafficManager>("WaypointsTrafficManager"));
		Engine.RegisterPrefab("Sounds", () => Holder<SoundHandler>("Sounds"));
		Engine.RegisterPrefab("NewMonsterManager", NewMonsterManagerPrefab.Build);
		Engine.RegisterPrefab("NewMonsterAlert", NewMonsterAlertPrefab.Build);
		Engine.RegisterPrefab("NewMonsterStatsPopup", NewMonsterStatsPopupPrefab.Build);
		Engine.RegisterPrefab("MonsterStatsTooltip", MonsterStatsTooltipPrefab.Build);
		Engine.RegisterPrefab("MapObjectsEffectsHandler", () => Holder<MapObjectsEffectsHandler>("MapObjectsEffectsHandler"));
		Engine.RegisterPrefab("MonsterWavesHandler", WavesHandler);
		Engine.RegisterPrefab("Wave", () => Holder<WaveScript>("Wave"));
		Engine.RegisterPrefab("PlayerCurrency", PlayerCurrencyPrefab.Build);

		// The map: its holders, sprite collections by theme, the altar and its food, the paths.
		Engine.RegisterPrefab("MapObjectsHolder", MapObjectsHolderPrefab.Build);
		// The keys are MapLoader's own constants, so the names the loader asks for match these
		// registrations; the string picks the theme's sprites.
		Engine.RegisterPrefab(MapLoader.mapGrassCollectionData, () => MapCollectionPrefab.Build("Grass"));
		Engine.RegisterPrefab(MapLoader.mapDesertCollectionData, () => MapCollectionPrefab.Build("Desert"));
		Engine.RegisterPrefab(MapLoader.mapWinterCollectionData, () => MapCollectionPrefab.Build("Winter"));
		Engine.RegisterPrefab("FoodAltar", FoodAltarPrefab.Build);
		Engine.RegisterPrefab("Food", FoodPrefab.Build);
		Engine.RegisterPrefab("WaypointCollider", WaypointColliderPrefab.Build);

		// Waves and monsters.
		Engine.RegisterPrefab("WaveIndicator", WaveIndicatorPrefab.Build);
		Engine.RegisterPrefab("WaveIndicatorTouchDelay", () => Holder<WaveIndicatorTouchDelay>("WaveIndicatorTouchDelay"));
		Engine.RegisterPrefab("WaveInfoPopup", WaveInfoPopupPrefab.Build);
		Engine.RegisterPrefab("WaveCompassPopup", WaveCompassPopupPrefab.Build);
		Engine.RegisterPrefab("OutOfScreenWaveIndicator", OutOfScreenWaveIndicatorPrefab.Build);
		Engine.RegisterPrefab("OutOfScreenArrow", OutOfScreenArrowPrefab.Build);
		foreach (string key in GroundMonsters)
		{
			// Each lambda runs later, at build time, so it captures its own per-iteration copy of
			// the key.
			string monster = key;
			Engine.RegisterPrefab("Monsters/" + monster, () => MonsterPrefab.Build(monster, false));
		}
		foreach (string key in FlyingMonsters)
		{
			string monster = key;
			Engine.RegisterPrefab("Monsters/" + monster, () => MonsterPrefab.Build(monster, true));
		}

		// The level's screens.
		Engine.RegisterPrefab("PauseScreen", PauseScreenPrefab.Build);
		Engine.RegisterPrefab("VictoryScreen", VictoryScreenPrefab.Build);
		Engine.RegisterPrefab("DefeatScreen", DefeatScreenPrefab.Build);
		Engine.RegisterPrefab("VictoryFood", VictoryFood);
	}

	/// <summary>
	/// A prefab that is one object holding one component.
	/// </summary>
	public static GameObject Holder<T>(string name) where T : Component
	{
		// Build.Object<T> makes a parentless object and returns the added component, so the
		// holder's GameObject is taken back from it.
		return Build.Object<T>(name).gameObject;
	}

	/// <summary>
	/// The monsters' pictures by key (preview_&lt;key&gt;), on the given object.
	/// </summary>
	public static UnitsAssetData MonsterAssets(GameObject owner)
	{
		UnitsAssetData assets = owner.AddComponent<UnitsAssetData>();
		// No caveman pictures here: an empty array rather than null.
		assets.cavemanAssetsData = new UnitsAssetData.CavemanAssetData[0];
		// One entry per Monsters element, in the same order; "capybara" gets monsterSprite
		// "preview_capybara".
		assets.monsterAssetsData = Array.ConvertAll(Monsters, monster => new UnitsAssetData.MonsterAssetData { key = monster, monsterSprite = "preview_" + monster });
		return assets;
	}

	private static GameObject FoodSpawner()
	{
		FoodSpawner spawner = Build.Object<FoodSpawner>("FoodSpawner");
		// The Food prefab is loaded by name; Resources.Load gives null if no resource has that
		// name.
		spawner.foodPrefab = Build.Asset<GameObject>("Food");
		return spawner.gameObject;
	}

	private static GameObject VictoryFood()
	{
		GameObject food = Build.Sprite("VictoryFood", null, "greenCoconut").gameObject;
		food.AddComponent<VictoryFoodFlyController>();
		return food;
	}

	private static GameObject WavesHandler()
	{
		MonsterWavesHandler handler = Build.Object<MonsterWavesHandler>("MonsterWavesHandler");
		handler.waveGoPrefab = Build.Asset<GameObject>("Wave");
		handler.waveAlertAudioClip = Build.Asset<AudioClip>("wave_alert");
		// The network handler sits on the same object as the waves handler, beside its
		// NetworkView, and is handed the handler directly instead of looking it up.
		handler.gameObject.AddComponent<NetworkView>();
		NetworkMonsterWavesHandler network = handler.gameObject.AddComponent<NetworkMonsterWavesHandler>();
		network.monsterWavesHandler = handler;
		network.beginningWaveCompassPopupPrefab = Build.Asset<GameObject>("WaveCompassPopup");
		return handler.gameObject;
	}
}
