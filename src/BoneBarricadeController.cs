using System;
using System.Collections.Generic;
using System.Linq;
using TagFrenzy;
using UnityEngine;

/// <summary>
/// A bone barricade on the path. Ground monsters that walk into it (detectTags) stop and fight it;
/// its Health takes their blows and a health bar shows what is left, and a hero nearby repairs it
/// through its BoneBarricadeRepairController. When its health is gone the monsters walk on, an
/// item barricade is handed to its BoneBarricadeItemController, and a map barricade is removed
/// (by the network side in a networked game).
/// </summary>
[RequireComponent(typeof(BoxTrigger))]
public class BoneBarricadeController : MonoBehaviour, IDamageReceiver
{
	public int barricadeID;
	public List<string> detectTags = new List<string>();
	public Vector3 healthBarOffset = new Vector3(0f, 40f, -1f);
	public MapObjectEffect effectData;

	[HideInInspector]
	public BoxTrigger boxTrigger;
	[HideInInspector]
	public Health health;
	[HideInInspector]
	public IDamageReceiver damageReceiver;
	[HideInInspector]
	public GameObject healthBar;

	public Action OnBarricadeDestroyed;

	private List<GameObject> blockedMonsters = new List<GameObject>();

	/// <summary>
	/// Everything the barricade needs is there as soon as it is added, so the caller can fill it in
	/// at once.
	/// </summary>
	void Awake()
	{
		boxTrigger = GetComponent<BoxTrigger>();
		health = GetComponent<Health>();
		if (health == null)
		{
			health = gameObject.AddComponent<Health>();
		}
		if (GetComponent<BoneBarricadeRepairController>() == null)
		{
			gameObject.AddComponent<BoneBarricadeRepairController>();
		}
		damageReceiver = this;
	}

	void OnEnable()
	{
		gameObject.AddEventListener<GameObject>(Trigger.EventOnObjectEnter, OnObjectEnter);
		gameObject.AddEventListener<GameObject>(Trigger.EventOnObjectExit, OnObjectExit);
		health.OnHealthDead += OnHealthDead;
	}

	void OnDisable()
	{
		gameObject.RemoveEventListener<GameObject>(Trigger.EventOnObjectEnter, OnObjectEnter);
		gameObject.RemoveEventListener<GameObject>(Trigger.EventOnObjectExit, OnObjectExit);
		health.OnHealthDead -= OnHealthDead;
	}

	public void AddHealthBar(GameObject healthBarPrefab)
	{
		healthBar = (GameObject)Instantiate(healthBarPrefab);
		healthBar.transform.parent = transform;
		healthBar.transform.localPosition = healthBarOffset;

		HealthBarController healthBarController = healthBar.GetComponent<HealthBarController>();
		if (healthBarController != null)
		{
			healthBarController.health = health;
		}
	}

	public void SetData(MapObjectEffect data)
	{
		effectData = data;
	}

	/// <summary>
	/// A disabled barricade (a network client's copy) takes no damage itself; the server's does.
	/// </summary>
	public void TakeDamage(float damage, GameObject caused)
	{
		if (!enabled)
		{
			return;
		}
		health.Reduce(damage);
	}

	private bool Detects(GameObject go)
	{
		return detectTags.Contains(go.tag) || detectTags.Intersect(go.tags()).Any();
	}

	private void OnObjectEnter(GameObject go)
	{
		if (health.IsDead() || blockedMonsters.Contains(go) || !Detects(go))
		{
			return;
		}

		blockedMonsters.Add(go);

		MonsterMeleeCombat melee = go.GetComponent<MonsterMeleeCombat>();
		if (melee != null)
		{
			melee.Engaged(gameObject);
		}
		MonsterRangedCombat ranged = go.GetComponent<MonsterRangedCombat>();
		if (ranged != null)
		{
			ranged.EngageEnemy(gameObject);
		}
	}

	private void OnObjectExit(GameObject go)
	{
		if (blockedMonsters.Remove(go))
		{
			Release(go);
		}
	}

	private void Release(GameObject monster)
	{
		if (monster == null)
		{
			return;
		}

		MonsterMeleeCombat melee = monster.GetComponent<MonsterMeleeCombat>();
		if (melee != null)
		{
			melee.Disengaged(gameObject);
		}
		MonsterRangedCombat ranged = monster.GetComponent<MonsterRangedCombat>();
		if (ranged != null)
		{
			ranged.DisengageEnemy(gameObject);
		}
	}

	private void OnHealthDead()
	{
		List<GameObject> released = new List<GameObject>(blockedMonsters);
		blockedMonsters.Clear();
		foreach (GameObject monster in released)
		{
			Release(monster);
		}

		if (healthBar != null)
		{
			healthBar.SetActive(false);
		}

		if (OnBarricadeDestroyed != null)
		{
			OnBarricadeDestroyed();
		}

		BoneBarricadeItemController item = GetComponent<BoneBarricadeItemController>();
		if (item != null)
		{
			item.OnBarricadeDestroyed();
		}
		else if (Network.peerType == NetworkPeerType.Disconnected)
		{
			Destroy(gameObject);
		}
	}
}
