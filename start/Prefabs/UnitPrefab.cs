using UnityEngine;

/// <summary>
/// gruntWarrior, slingerWarrior, ... (LevelManager.GetUnitPrefab; WowFactor loads two by name): a
/// cave's warrior. A melee one walks to its rally slot and fights the monsters its radar (a child
/// following the rally point) finds, with a health bar; a ranged one stands at the cave and throws
/// projectiles at the monsters the cave's radar finds. Parts are added in the order their Awakes
/// need them.
/// </summary>
public static class UnitPrefab
{
	public static GameObject Build(string warriorKey, bool melee)
	{
		GameObject root = global::Build.Object(warriorKey);
		root.tag = melee ? MapObjectTags.CAVEMAN_MELEE_TAG : MapObjectTags.CAVEMAN_RANGED_TAG;
		root.AddComponent<tk2dSprite>().SetSprite(warriorKey);
		tk2dSpriteAnimator animator = root.AddComponent<tk2dSpriteAnimator>();
		BoxCollider body = root.AddComponent<BoxCollider>();
		body.size = new Vector3(30, 40, 1);
		body.isTrigger = true;
		root.AddComponent<Rigidbody>().isKinematic = true;
		root.AddComponent<Stats>();
		root.AddComponent<Health>();
		root.AddComponent<EffectsController>();
		root.AddComponent<EffectiveStatsHandler>();
		root.AddComponent<UnitUpgrades>();
		root.AddComponent<UnitDamageReceiver>();
		root.AddComponent<UnitIdController>();
		root.AddComponent<SoundPlayer>();
		UnitSoundController sound = root.AddComponent<UnitSoundController>();
		sound.AttackSoundKeys = new[] { "unit_attack" };
		sound.BattleCrySoundKeys = new[] { "unit_battle_cry" };
		sound.DeathSoundKeys = new[] { "unit_death" };
		sound.HitSoundKeys = new[] { "unit_hit" };
		sound.HurtSoundKeys = new[] { "unit_hurt" };
		root.AddComponent<UnitMovementController>();
		// A hosting game sends the unit's burning (NetworkBurnable) and launches its projectiles
		// through the network, from the unit's own view.
		root.AddComponent<NetworkView>();

		if (melee)
		{
			Melee(root, animator);
		}
		else
		{
			Ranged(root, warriorKey, animator);
		}
		return root;
	}

	private static void Melee(GameObject root, tk2dSpriteAnimator animator)
	{
		// A fall that lasts, as the art's does: the attack cooldown started before it ends while
		// the warrior lies there, before the spawner puts him back in its pool.
		animator.Library = root.AddComponent<tk2dSpriteAnimation>();
		animator.Library.clips = new[] { Death("Death"), Death("DeathRed"), Death("DeathGold") };
		root.AddComponent<UnitRegeneration>();
		root.AddComponent<UnitMeleeAnimationController>();
		root.AddComponent<UnitMeleeCombat>();
		root.AddComponent<UnitMeleeTargetAcquisition>();

		HealthBarController bar = global::Build.Object<HealthBarController>("HealthBar", root);
		bar.health = root.GetComponent<Health>();
		bar.bar = global::Build.Sprite("Bar", bar.gameObject, "healthbar_back").gameObject;
		bar.fill = global::Build.Sprite("Fill", bar.bar, "healthbar_fill").transform;
		bar.transform.localPosition = new Vector3(0, 44, -1);

		UnitRadar radar = global::Build.Object<UnitRadar>("UnitRadar", root);
		radar.enemyTags = new[] { MonsterTags.monsterGround };
		radar.gameObject.AddComponent<Rigidbody>().isKinematic = true;

		UnitMeleeController controller = root.AddComponent<UnitMeleeController>();
		controller.healthbar = bar.gameObject;
		controller.unitRadar = radar;
		radar.meleeController = controller;
	}

	private static void Ranged(GameObject root, string warriorKey, tk2dSpriteAnimator animator)
	{
		animator.Library = root.AddComponent<tk2dSpriteAnimation>();
		animator.Library.clips = new[]
		{
			Attack("AttackFront"), Attack("AttackBack"), Attack("AttackSide"),
			Attack("AttackFrontRed"), Attack("AttackBackRed"), Attack("AttackSideRed"),
			Attack("AttackFrontGold"), Attack("AttackBackGold"), Attack("AttackSideGold"),
		};
		root.AddComponent<UnitRangeAnimationController>();

		UnitProjectileMotionController projectiles = root.AddComponent<UnitProjectileMotionController>();
		projectiles.BulletPrefab = global::Build.Asset<GameObject>(warriorKey + "Projectile");
		UnitProjectileSpawnPointController spawn = global::Build.Object<UnitProjectileSpawnPointController>("SpawnPoint", root);
		spawn.unit = root;
		spawn.spawnBackLeft = SpawnPoint("BackLeft", spawn, -10, 30);
		spawn.spawnBackRight = SpawnPoint("BackRight", spawn, 10, 30);
		spawn.spawnFrontLeft = SpawnPoint("FrontLeft", spawn, -10, 20);
		spawn.spawnFrontRight = SpawnPoint("FrontRight", spawn, 10, 20);
		spawn.spawnSideLeft = SpawnPoint("SideLeft", spawn, -20, 25);
		spawn.spawnSideRight = SpawnPoint("SideRight", spawn, 20, 25);
		projectiles.SpawnPoint = spawn.gameObject;
		if (warriorKey == "artilleryWarrior")
		{
			root.AddComponent<ArtilleryAOEDamageController>();
		}

		root.AddComponent<UnitRangedCombat>();
		root.AddComponent<NearestToAltarPrioritization>();
		root.AddComponent<UnitRangedTargetAcquisition>();
		root.AddComponent<UnitRangedStateController>();
	}

	/// <summary>
	/// A throw: it starts, the projectile leaves on the second frame, it ends on the third.
	/// </summary>
	private static tk2dSpriteAnimationClip Attack(string name)
	{
		return new tk2dSpriteAnimationClip
		{
			name = name,
			fps = 10,
			wrapMode = tk2dSpriteAnimationClip.WrapMode.Once,
			frames = new[]
			{
				new tk2dSpriteAnimationFrame { triggerEvent = true, eventInfo = "UnitStartAttacking" },
				new tk2dSpriteAnimationFrame { triggerEvent = true, eventInfo = "ThrowProjectile" },
				new tk2dSpriteAnimationFrame { triggerEvent = true, eventInfo = "AttackCompleted" },
			},
		};
	}

	private static tk2dSpriteAnimationClip Death(string name)
	{
		tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[15];
		for (int i = 0; i < frames.Length; i++)
		{
			frames[i] = new tk2dSpriteAnimationFrame();
		}
		return new tk2dSpriteAnimationClip { name = name, fps = 10, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once, frames = frames };
	}

	private static GameObject SpawnPoint(string name, UnitProjectileSpawnPointController spawn, float x, float y)
	{
		GameObject point = global::Build.Object(name, spawn.gameObject);
		point.transform.localPosition = new Vector3(x, y, 0);
		return point;
	}
}
