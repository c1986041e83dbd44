/*
 * Assembles a hero GameObject in one pass and wires each part into its HeroStateController. The
 * root gets the "Hero" tag, a sprite, a 40×40 trigger collider and a kinematic Rigidbody, then the
 * state, health, stats, sound and network components. The ranged flag picks the combat controller:
 * Ranged adds a rock detector, a range preview, a projectile controller and six launch points,
 * while a melee hero just gets HeroMeleeCombatController. Either way the root becomes the combat
 * owner and an EnemyRadar child does the targeting. Build must add the state controller and Health
 * before it calls Ranged or HealthBar, since both read fields set on it.
 */
using UnityEngine;

/// <summary>
/// HeroMain, HeroBasher, HeroCrafter: a hero spawned by HeroCavemanSpawner, its HeroStateController
/// wired to every part. A ranged hero throws rocks while one lies near (rock detector, projectiles,
/// range ring); a melee one chases monsters and hits them.
/// </summary>
public static class HeroPrefab
{
	public static GameObject Build(string name, string spriteName, bool ranged)
	{
		GameObject root = global::Build.Object(name);
		root.tag = "Hero";
		root.AddComponent<tk2dSprite>().SetSprite(spriteName);
		BoxCollider body = root.AddComponent<BoxCollider>();
		body.size = new Vector3(40, 40, 1);
		body.isTrigger = true;
		// Unity raises trigger events only when one of the two colliders has a Rigidbody; making
		// it kinematic keeps physics from moving the hero.
		root.AddComponent<Rigidbody>().isKinematic = true;
		root.AddComponent<ZOrdering>();

		HeroStateController hero = root.AddComponent<HeroStateController>();
		// A game hosting a lobby spawns the hero through the network and launches its rocks from its
		// view; the view streams the owner's moves, which the other peers' copies play back.
		hero.transformInterpolation = root.AddComponent<NetworkInterpolatedTransfrom>();
		root.AddComponent<NetworkView>().observed = hero.transformInterpolation;
		// These three are looked up with GetComponent rather than added, so each field gets
		// whatever matching component the root holds at this point.
		hero.animationController = root.GetComponent<HeroAnimationController>();
		hero.movementController = root.GetComponent<HeroMovementController>();
		hero.heroHurtHandler = root.GetComponent<HeroHurtHandler>();
		hero.health = root.AddComponent<Health>();
		hero.regeneration = root.AddComponent<UnitRegeneration>();
		root.AddComponent<Stats>();
		hero.effectsController = root.AddComponent<EffectsController>();
		root.AddComponent<EffectiveStatsHandler>();
		hero.heroTouchHandler = root.AddComponent<HeroTouchHandler>();
		hero.damageReceiver = root.AddComponent<HeroDamageReceiver>();
		hero.heroMonsterCollisionHandler = root.AddComponent<HeroMonsterCollisionHandler>();
		hero.heroCaveUpgrader = root.AddComponent<HeroCaveUpgrader>();
		hero.heroObjectRepairer = root.AddComponent<HeroObjectRepairer>();
		hero.playerCurrencyDropper = root.AddComponent<PlayerCurrencyDropper>();
		hero.heroSoundController = root.AddComponent<HeroSoundController>();
		hero.heroSoundController.MoveSoundKeys = new[] { "hero_move" };
		hero.heroSoundController.HurtSoundKeys = new[] { "hero_hurt" };
		hero.heroSoundController.PickPebbleSoundKeys = new[] { "pick_pebble" };
		hero.heroSoundController.PickFlowerSoundKeys = new[] { "pick_flower" };
		// This comes after Health is added because the bar is handed hero.health.
		hero.healthBarController = HealthBar(root, hero.health);

		// The cast gives both branches of the conditional the common CombatController type.
		CombatController combat = ranged ? (CombatController)Ranged(root, hero) : root.AddComponent<HeroMeleeCombatController>();
		combat.CombatOwner = root;
		combat.targetAcquisition = Radar(root);
		// For a ranged hero the as-cast yields null, so meleeCombatController is set only on melee
		// heroes, just as rangedCombatController is set only inside Ranged.
		hero.meleeCombatController = combat as HeroMeleeCombatController;
		return root;
	}

	private static HeroRangedCombatController Ranged(GameObject root, HeroStateController hero)
	{
		HeroRangedCombatController ranged = root.AddComponent<HeroRangedCombatController>();
		hero.rangedCombatController = ranged;
		ranged.heroAnimationController = hero.animationController;

		ranged.rockDetector = global::Build.Object<HeroRockDetector>("RockDetector", root);
		ranged.rockDetector.boxCollider = ranged.rockDetector.gameObject.AddComponent<BoxCollider>();
		ranged.rockDetector.boxCollider.size = new Vector3(80, 80, 1);
		ranged.rockDetector.boxCollider.isTrigger = true;

		ranged.radiusPreviewHandler = root.AddComponent<RadiusPreviewsHandler>();
		ranged.radiusPreviewHandler.attackRadiusPreview = global::Build.Sprite("AttackRadius", root, "radius_attack").gameObject;

		UnitProjectileMotionController projectiles = root.AddComponent<UnitProjectileMotionController>();
		projectiles.BulletPrefab = global::Build.Asset<GameObject>("HeroRockProjectile");
		projectiles.shouldAddOffsetToTarget = false;
		UnitProjectileSpawnPointController spawn = global::Build.Object<UnitProjectileSpawnPointController>("SpawnPoint", root);
		spawn.unit = root;
		// Launch points are placed relative to the SpawnPoint child: the back pair at y 30, the
		// front pair at y 20 and the side pair at y 25 with x ±20, the left of each pair on
		// negative x.
		spawn.spawnBackLeft = SpawnPoint("BackLeft", spawn, -10, 30);
		spawn.spawnBackRight = SpawnPoint("BackRight", spawn, 10, 30);
		spawn.spawnFrontLeft = SpawnPoint("FrontLeft", spawn, -10, 20);
		spawn.spawnFrontRight = SpawnPoint("FrontRight", spawn, 10, 20);
		spawn.spawnSideLeft = SpawnPoint("SideLeft", spawn, -20, 25);
		spawn.spawnSideRight = SpawnPoint("SideRight", spawn, 20, 25);
		projectiles.SpawnPoint = spawn.gameObject;
		ranged.projectileMotionController = projectiles;
		return ranged;
	}

	/// <summary>
	/// The radar child that finds monsters in attack reach (untagged, so cave and map triggers
	/// looking for the hero ignore it).
	/// </summary>
	private static TargetAcquisition Radar(GameObject root)
	{
		TargetAcquisition acquisition = global::Build.Object<TargetAcquisition>("EnemyRadar", root);
		// Only objects carrying the ground or flying monster tag are picked up.
		acquisition.GetComponent<Radar>().detectTags = new[] { MonsterTags.monsterGround, MonsterTags.monsterFlying };
		return acquisition;
	}

	private static HealthBarController HealthBar(GameObject root, Health health)
	{
		HealthBarController bar = global::Build.Object<HealthBarController>("HealthBar", root);
		// The bar sits 40 units above the hero's centre, so with the 40-unit-tall collider it
		// floats 20 units over the hero's top edge.
		bar.transform.localPosition = new Vector3(0, 40, 0);
		bar.health = health;
		bar.bar = global::Build.Sprite("Bar", bar.gameObject, "healthbar_back").gameObject;
		bar.fill = global::Build.Sprite("Fill", bar.bar, "healthbar_fill").transform;
		return bar;
	}

	private static GameObject SpawnPoint(string name, UnitProjectileSpawnPointController spawn, float x, float y)
	{
		GameObject point = global::Build.Object(name, spawn.gameObject);
		point.transform.localPosition = new Vector3(x, y, 0);
		return point;
	}
}
