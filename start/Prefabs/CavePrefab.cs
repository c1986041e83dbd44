using UnityEngine;

/// <summary>
/// gruntCave, slingerCave, ... (LevelManager.GetCavePrefab): a built cave. Tapped with the hero
/// near, it opens its controls; it keeps its warriors spawned, rallied and upgraded. Children: the
/// body and roof its construction animation shows, the spawned units, the enemy radar (a child, so
/// its online notice reaches the cave), the hero radar, the upgrader the hero dances at, the rings.
/// </summary>
public static class CavePrefab
{
	public static GameObject Build(string caveKey, bool melee)
	{
		GameObject root = global::Build.Object(caveKey);
		CaveController cave = root.AddComponent<CaveController>();
		cave.caveKey = caveKey;
		cave.combatType = melee ? CombatType.Melee : CombatType.Ranged;
		cave.caveControlsUIPrefab = global::Build.Asset<GameObject>("CaveControlsUI");
		cave.caveControlsUIPosition = new Vector3(0, 30, -5);
		root.AddComponent<BoxCollider>().size = new Vector3(90, 70, 1);
		cave.button = root.AddComponent<tk2dUIItem>();

		cave.unitSpawner = root.GetComponent<CaveUnitSpawner>();
		cave.unitSpawner.unitsHolder = global::Build.Object("Units", root);
		cave.unitSpawner.spawnPoint = new Vector3(0, -30, 0);

		cave.rallyHandler = root.AddComponent<UnitRallyHandler>();
		cave.rallyHandler.rallyPrefab = global::Build.Asset<GameObject>(melee ? "RallyPoint" : "RangedRallyPoint");
		cave.rallyHandler.restrictedMarkerPrefab = global::Build.Asset<GameObject>("RestrictedMarker");
		cave.rallyHandler.rallyDefaultPosition = melee ? new Vector2(0, -60) : (Vector2)cave.unitSpawner.spawnPoint;

		cave.constructionAnimation = root.AddComponent<CaveConstructionAnimation>();
		cave.constructionAnimation.caveBody = Part("CaveBody", root, caveKey + "_body");
		cave.constructionAnimation.caveRoof = Part("CaveRoof", root, caveKey + "_roof");

		cave.caveRadar = global::Build.Object<CaveEnemyRadar>("EnemyRadar", root);
		cave.caveRadar.radar = cave.caveRadar.GetComponent<Radar>();
		cave.caveRadar.enemyTags = new[] { MonsterTags.monsterGround, MonsterTags.monsterFlying };
		cave.caveRadar.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		Behind(cave.caveRadar.gameObject);

		cave.heroInteractableController = root.AddComponent<HeroInteractableController>();
		cave.heroInteractableController.button = cave.button;
		cave.heroInteractableController.radar = HeroRadar(root, 60);
		// The cave stands 25 below its slot: its hero range is the slot's, where the hero stopped to build it.
		cave.heroInteractableController.radar.transform.localPosition = new Vector3(0, 25, 1);

		cave.caveUpgrader = global::Build.Object<CaveUpgrader>("Upgrader", root);
		cave.caveUpgrader.detectTags.Add("Hero");
		cave.caveUpgrader.experienceBarPrefab = global::Build.Asset<GameObject>("ExperienceBar");
		SphereCollider upgradeArea = cave.caveUpgrader.gameObject.AddComponent<SphereCollider>();
		upgradeArea.radius = 60;
		upgradeArea.isTrigger = true;
		Behind(upgradeArea.gameObject);

		GameObject rings = global::Build.Object("RadiusPreviews", root);
		cave.radiusPreviewsHandler = rings.AddComponent<RadiusPreviewsHandler>();
		cave.radiusPreviewsHandler.attackRadiusPreview = global::Build.Sprite("AttackRadius", rings, "radius_attack").gameObject;
		cave.radiusPreviewsHandler.nextAttackRadiusPreview = global::Build.Sprite("NextAttackRadius", rings, "radius_next_attack").gameObject;
		cave.radiusPreviewsHandler.rallyRadiusPreview = global::Build.Sprite("RallyRadius", rings, "radius_rally").gameObject;
		return root;
	}

	/// <summary>
	/// The radar (kinematic, so its trigger meets the hero's) through which a cave or slot learns
	/// that the hero stands by it.
	/// </summary>
	public static Radar HeroRadar(GameObject root, float radius)
	{
		Radar radar = global::Build.Object<Radar>("HeroRadar", root);
		CavesRegistry.Serialized(radar, "radius", radius);
		radar.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		Behind(radar.gameObject);
		return radar;
	}

	/// <summary>
	/// A trigger area a little behind its owner, so a tap through the camera meets the owner first.
	/// </summary>
	private static void Behind(GameObject area)
	{
		area.transform.localPosition = new Vector3(0, 0, 1);
	}

	private static GameObject Part(string name, GameObject root, string spriteName)
	{
		tk2dSprite sprite = global::Build.Sprite(name, root, spriteName);
		sprite.gameObject.AddComponent<tk2dSpriteAnimator>();
		return sprite.gameObject;
	}
}
