/*
 * Ties together one loot object's Collector, CollectableLoot and FlickerExpiration. Each frame,
 * Update picks the nearest hero within collectable.radius and keeps feeding it to CollectableLoot
 * while it stays in range and alive. CollectableLoot answers through OnMagnetToPosition, which
 * moves objectToMove toward the hero. Collection and expiry go to OnLootCollected or OnLootExpired
 * when those are set, and otherwise the object is destroyed. Setting LootData copies the magnet,
 * flicker, force and end-height settings into these parts.
 */
using System;
using UnityEngine;

public class LootController : MonoBehaviour
{
	public Collector collector;
	public CollectableLoot collectable;
	public FlickerExpiration flickerExpiration;
	
	public Action<int> OnCurrencyValueSet;
	public Action OnTransformUpdated;
	public Action<Loot> OnLootDataUpdated;
	public Action<float> AlphaChanged;
	public Action OnLootCollected;
	public Action OnLootExpired;
	public Action<string> OnPlayAnimation;
	public GameController gameController;
	public Loot LootData
	{
		get {return lootData;}
		set
		{
			lootData = value;
			// Assigning null stores it but leaves the components' current settings unchanged and
			// raises no event.
			if (lootData != null)
			{
				flickerExpiration.duration = lootData.Duration;
				flickerExpiration.flickerRate = lootData.FlickerRate;
				
				collectable.magnetSpeed = lootData.MagnetSpeed;
				collectable.magnetSpeedFar = lootData.MagnetSpeedFar;
				collectable.magnetRadius = lootData.MagnetRadius;
				collectable.magnetRadiusFar = lootData.MagnetRadiusFar;
				// The hero search radius uses the near magnet radius, not MagnetRadiusFar.
				collectable.radius = lootData.MagnetRadius;
				xForceRange = lootData.MonsterForceXRange;
				yForceRange = lootData.MonsterForceYRange;

				endHeightMin = lootData.MonsterEndHeightMin;
				endHeightMax = lootData.MonsterEndHeightMax;

				
				if (OnLootDataUpdated != null)
				{
					OnLootDataUpdated(lootData);
				}
			}
		}
	}
	
	public int CurrencyValue
	{
		// Reads and writes go straight to collector.Value, and unlike SetCurrencyValue they raise
		// no OnCurrencyValueSet.
		get {return collector.Value;}
		set
		{
			collector.Value = value;
		}
	}

	private Loot lootData;
	
	public ForceRange xForceRange;
	public ForceRange yForceRange;
	public int endHeightMin = -20;
	public int endHeightMax = 50;
	
	public GameObject objectToMove;
	
	private float distance = 0f;
	private GameObject targetHero;
	private Health targetHeroHealth;
	
	protected virtual void OnEnable()
	{
		// These subscriptions pair with the removals in OnDisable, and LootCollected removes two
		// of them early.
		collector.LootCollected += new Action(LootCollected);
		
		collectable.OnMagnetToPosition += new Action<Vector3>(OnMagnetedToTarget);
		flickerExpiration.OnObjectExpired += new Action(OnObjectExpired);
	}

	protected virtual void OnDisable()
	{
		collector.LootCollected -= new Action(LootCollected);
		
		collectable.OnMagnetToPosition -= new Action<Vector3>(OnMagnetedToTarget);
		flickerExpiration.OnObjectExpired -= new Action(OnObjectExpired);
	}
	
	private void Update()
	{
		if (targetHero == null)
		{
			// Starting at the radius means only heroes strictly inside it qualify, and each later
			// match must be closer. For example, with radius 55 and heroes at 40 and 30, the hero
			// at 30 is picked.
			float shortestDistance = collectable.radius;
			if (gameController != null && gameController.heroList.Count > 0)
			{
				foreach (GameObject hero in gameController.heroList)
				{
					distance = Vector3.Distance(objectToMove.transform.position, hero.transform.position);
					
					if (collectable.radius > distance && shortestDistance > distance)
					{
						targetHero = hero;
						targetHeroHealth = targetHero.GetComponent<Health>();
						shortestDistance = distance;
					}
				}
			}
		}
		else if (Vector3.Distance(objectToMove.transform.position, targetHero.transform.position) > collectable.radius || targetHeroHealth.IsDead())
		{
			// Leaving the radius or dying releases the hero, and the next frame searches again.
			collectable.LostPositionToTarget(targetHero);
			targetHero = null;
		}
		else
		{
			// This is called every frame while the hero stays valid, and CollectableLoot only
			// reports a position when its magnet is on and it is collectable.
			collectable.CalculatePositionToTarget(targetHero);
		}
	}

	private void OnMagnetedToTarget(Vector3 targetPosition)
	{
		// This is an exact type check: PebbleController instances are never moved here, but any
		// other subclass is.
		if(GetType() != typeof(PebbleController))
		{
			// MoveTowards never overshoots the target; with magnetSpeed 4 the loot closes at most
			// 4 units per second.
			objectToMove.transform.position = Vector3.MoveTowards(objectToMove.transform.position, targetPosition, Time.deltaTime * collectable.magnetSpeed);
		}

	}
	
	private void OnObjectExpired()
	{

		// A listener takes over what happens at expiry; without one, the object is destroyed.
		if (OnLootExpired != null)
		{
			OnLootExpired();
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	private void LootCollected()
	{
		// Both handlers are removed first so the loot can neither keep moving nor be collected
		// twice.
		collectable.OnMagnetToPosition -= new Action<Vector3>(OnMagnetedToTarget);

		collector.LootCollected -= new Action(LootCollected);
		
		if (OnLootCollected != null)
		{
			OnLootCollected();
		}
		else
		{
			Messenger<Collector>.Broadcast("EventCollectedCurrency", collector, MessengerMode.DONT_REQUIRE_LISTENER);
			Destroy(gameObject);
		}
	}
	
	public void UpdateTransform(GameObject parentObject, Vector3 position)
	{
		if (parentObject != null)
		{
			transform.parent = parentObject.transform;
		}

		// Setting the parent keeps the world position, so localPosition is recomputed under the
		// new parent and only its z is replaced by position.z.
		Vector3 newPosition = transform.localPosition;
		newPosition.z = position.z;

		transform.localPosition = newPosition;

		if (OnTransformUpdated != null)
		{
			OnTransformUpdated();
		}
	}
	
	public virtual void PauseExpiration(bool pause)
	{
		flickerExpiration.pause = pause;
	}
	
	public virtual void SetCurrencyValue(int value)
	{
		collector.Value = value;

		if (OnCurrencyValueSet != null)
		{
			OnCurrencyValueSet(collector.Value);
		}
	}

	public void TurnMagnetOn()
	{
		// This goes through the CanMagnet setter, so it has no effect while CanTurnMagnetOn is
		// false.
		collectable.CanMagnet = true;
	}
}
