using UnityEngine;

/// <summary>
/// Monsters/&lt;key&gt;: a monster that walks its path, fights what blocks it and eats at the altar
/// (MonsterSpawner loads them by key). Ground monsters fight in melee, flying ones at range; their
/// attack clips carry the frame events the combat waits for. Each carries its monster number, the
/// config's order from 1 (the tutorials tell the elk by it).
/// </summary>
public static class MonsterPrefab
{
	public static GameObject Build(string key, bool flying)
	{
		GameObject root = global::Build.Sprite(key, null, key).gameObject;
		root.tag = flying ? MonsterTags.monsterFlying : MonsterTags.monsterGround;
		tk2dSpriteAnimator animator = root.AddComponent<tk2dSpriteAnimator>();
		root.AddComponent<BoxCollider>().size = new Vector3(40, 40, 100);
		root.AddComponent<Rigidbody>().isKinematic = true;
		root.AddComponent<ZOrdering>();
		root.AddComponent<SoundPlayer>();
		MonsterPrefabId id = root.AddComponent<MonsterPrefabId>();
		id.MonsterKey = key;
		id.MonsterId = System.Array.FindIndex(GameHandler.Instance.CavemanConfig.ConfigXml.Monsters, monster => monster.Key == key) + 1;
		root.AddComponent<MonsterTypeData>().Type = flying ? MonsterTypeData.MonsterType.Flying : MonsterTypeData.MonsterType.Ground;
		root.AddComponent<EffectiveStatsHandler>();
		root.AddComponent<LootDropper>();
		root.AddComponent<MonsterDamageReceiver>();
		root.AddComponent<MonsterMovementHandler>();
		root.AddComponent<MonsterPebbleDropPenalty>();
		root.AddComponent<MonsterDebuffHandler>();
		root.AddComponent<TargetPointController>();
		root.AddComponent<CameraVisibilityStatus>();

		HealthBarController healthBar = global::Build.Object<HealthBarController>("HealthBar", root);
		healthBar.bar = global::Build.Sprite("Bar", healthBar.gameObject, "health_bar").gameObject;
		healthBar.fill = global::Build.Sprite("Fill", healthBar.bar, "health_bar_fill").transform;
		healthBar.transform.localPosition = new Vector3(0, 40, 0);

		if (flying)
		{
			root.AddComponent<MonsterRangeStateController>().healthBarController = healthBar;
			animator.Library = Library(root, Clip("Attack", null, "AttackHit"));
		}
		else
		{
			root.AddComponent<MonsterMeleeStateController>().healthBarController = healthBar;
			// Where the warriors and the hero that block it stand to fight it.
			root.AddComponent<FlockingSystem>().battleRadius = 40;
			animator.Library = Library(root, Clip("Attack", null, "MonsterAttacked", "AttackCompleted"));
		}

		// In a networked game the server's monster plays on the other peers: its moves stream
		// through the view, its animations, health and sounds go as calls.
		NetworkMonsterController network = root.AddComponent<NetworkMonsterController>();
		network.networkTransform = root.AddComponent<NetworkInterpolatedTransfrom>();
		root.AddComponent<NetworkView>().observed = network.networkTransform;
		network.meleeStateController = root.GetComponent<MonsterMeleeStateController>();
		network.rangeStateController = root.GetComponent<MonsterRangeStateController>();
		network.lootDropper = root.GetComponent<LootDropper>();
		network.monsterAnimationController = root.GetComponent<MonsterAnimationController>();
		network.health = root.GetComponent<Health>();
		network.healthbar = healthBar;
		network.soundController = root.GetComponent<MonsterSoundController>();
		network.debuffHandler = root.GetComponent<MonsterDebuffHandler>();
		network.monsterPebbleDropPenalty = root.GetComponent<MonsterPebbleDropPenalty>();
		return root;
	}

	/// <summary>
	/// The animation library on a child; clips it lacks come as one-frame placeholders.
	/// </summary>
	private static tk2dSpriteAnimation Library(GameObject owner, params tk2dSpriteAnimationClip[] clips)
	{
		tk2dSpriteAnimation library = global::Build.Object<tk2dSpriteAnimation>("Animations", owner);
		library.clips = clips;
		return library;
	}

	/// <summary>
	/// A clip played once, one frame for each event name (null for a frame with no event).
	/// </summary>
	private static tk2dSpriteAnimationClip Clip(string name, params string[] events)
	{
		tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[events.Length];
		for (int i = 0; i < events.Length; i++)
		{
			frames[i] = new tk2dSpriteAnimationFrame { triggerEvent = events[i] != null, eventInfo = events[i] ?? "" };
		}
		return new tk2dSpriteAnimationClip { name = name, frames = frames, fps = 10, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once };
	}
}
