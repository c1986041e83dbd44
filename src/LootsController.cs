using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A LootController whose loot flies out along a curve (BezierCurve) when its LootData is set: to
/// one side by xForceRange, arcing up by yForceRange, landing endHeightMin to endHeightMax lower.
/// Once landed it can be collected, by the hero's magnet (see LootController) or by a tap on it,
/// and it starts to expire. Collected loot gives its currency (EventCollectedCurrency) or, with
/// FlyToHUDOnCollect, flies to its counter on the HUD first. Spent loot goes back through
/// OnDestroyLoot (the spawner's pool), or is destroyed. Its Collector, CollectableLoot,
/// FlickerExpiration and BezierCurve are those on its own object.
/// </summary>
[RequireComponent(typeof(BezierCurve))]
public class LootsController : LootController
{
	public BezierCurve bezierCurve;
	public bool FlyToHUDOnCollect;
	public bool launchComplete;

	public float launchDuration = 0.6f;
	/// <summary>
	/// The share of the force ranges taken as distances: a force of 200 throws 60 units aside.
	/// </summary>
	public float launchSpread = 0.3f;
	public float tapRadius = 30f;
	public float reachDistance = 5f;
	public float hudFlySpeed = 900f;

	public Action<GameObject> OnLaunchStarted;
	public Action<GameObject> OnLaunchFinished;
	public Action OnTargetReached;
	/// <summary>
	/// When set, a loot that reached the HUD is left to it: no currency is given nor loot returned.
	/// </summary>
	public Action<GameObject> OnReachedHUD;
	public Action<GameObject, LootType> OnDestroyLoot;
	public new Action<LootType, int> OnCurrencyValueSet;

	public GameController GameController
	{
		get { return gameController; }
		set
		{
			ListenToTaps(false);
			gameController = value;
			ListenToTaps(true);
		}
	}

	private void Awake()
	{
		collector = GetComponent<Collector>();
		collectable = GetComponent<CollectableLoot>();
		flickerExpiration = GetComponent<FlickerExpiration>();
		bezierCurve = GetComponent<BezierCurve>();
		if (objectToMove == null)
		{
			objectToMove = gameObject;
		}

		OnLootCollected = Collected;
		OnLootExpired = DestroyLoot;
		OnLootDataUpdated += Launch;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		launchComplete = false;
		bezierCurve.OnCurveCompleted += HandleLaunchComplete;
		collectable.OnMagnetToPosition += CheckTargetReached;
		ListenToTaps(true);
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		StopAllCoroutines();
		flickerExpiration.pause = false;
		bezierCurve.OnCurveCompleted -= HandleLaunchComplete;
		collectable.OnMagnetToPosition -= CheckTargetReached;
		ListenToTaps(false);
	}

	public override void SetCurrencyValue(int value)
	{
		base.SetCurrencyValue(value);

		if (OnCurrencyValueSet != null)
		{
			OnCurrencyValueSet(collector.Type, value);
		}
	}

	public void ToggleIsCollectable(bool isCollectable)
	{
		collectable.CanTurnMagnetOn = isCollectable;
		collector.IsCollectable = isCollectable;
	}

	public void HandleLaunchComplete(BezierCurve curve)
	{
		launchComplete = true;

		if (OnLaunchFinished != null)
		{
			OnLaunchFinished(gameObject);
		}

		string launchedEvent = collector.Type == LootType.Pebble ? "EventPebbleLaunchingComplete" : "EventFlowerLaunchingComplete";
		Messenger<GameObject>.Broadcast(launchedEvent, gameObject, MessengerMode.DONT_REQUIRE_LISTENER);
		flickerExpiration.StartExpiration();
	}

	/// <summary>
	/// Flies the loot to its counter on the HUD; it can't be collected on the way.
	/// </summary>
	public void FlyToHUD()
	{
		collectable.IsCollectable = false;
		collector.IsCollectable = false;
		flickerExpiration.pause = true;

		StartCoroutine(FlyingToHUD());
	}

	/// <summary>
	/// Clears the state of a loot whose copy is driven from the network.
	/// </summary>
	public void Reset()
	{
		StopAllCoroutines();
		launchComplete = false;
		OnReachedHUD = null;
	}

	private void Launch(Loot lootData)
	{
		launchComplete = false;

		Vector3 start = transform.position;
		float side = UnityEngine.Random.Range(0, 2) == 0 ? -1f : 1f;
		Vector3 end = start + new Vector3(side * UnityEngine.Random.Range(xForceRange.Min, xForceRange.Max) * launchSpread, -UnityEngine.Random.Range(endHeightMin, endHeightMax), 0f);
		float top = Mathf.Max(start.y, end.y) + UnityEngine.Random.Range(yForceRange.Min, yForceRange.Max) * launchSpread;

		bezierCurve.StartPoint = start;
		bezierCurve.ControlPoint = new Vector3((start.x + end.x) / 2f, top, start.z);
		bezierCurve.EndPoint = end;
		bezierCurve.BezierTimeScale = 1f / launchDuration;
		bezierCurve.Refresh();

		if (OnLaunchStarted != null)
		{
			OnLaunchStarted(gameObject);
		}
	}

	private void CheckTargetReached(Vector3 targetPosition)
	{
		if (Vector2.Distance(objectToMove.transform.position, targetPosition) <= reachDistance)
		{
			RaiseTargetReached();
		}
	}

	private void RaiseTargetReached()
	{
		if (OnTargetReached != null)
		{
			OnTargetReached();
		}
	}

	private void ListenToTaps(bool listen)
	{
		if (gameController == null || gameController.ScreenInputDispatcher == null)
		{
			return;
		}

		ScreenInputDispatcher input = gameController.ScreenInputDispatcher;
		input.OnTouchEnded -= OnTouchEnded;
		input.EventMouseUp -= OnTap;
		if (listen)
		{
			input.OnTouchEnded += OnTouchEnded;
			input.EventMouseUp += OnTap;
		}
	}

	private void OnTouchEnded(Touch touch)
	{
		OnTap(touch.position);
	}

	private void OnTap(Vector3 screenPosition)
	{
		if (launchComplete && Camera.main != null && Vector2.Distance(Camera.main.ScreenToWorldPoint(screenPosition), transform.position) <= tapRadius)
		{
			RaiseTargetReached();
		}
	}

	private void Collected()
	{
		if (FlyToHUDOnCollect)
		{
			FlyToHUD();
		}
		else
		{
			GiveCurrency();
			DestroyLoot();
		}
	}

	private IEnumerator FlyingToHUD()
	{
		Transform counter = collector.Type == LootType.Pebble
			? FindObjectOfType<PebbleCounterController>().animator.transform
			: FindObjectOfType<FlowerCounterController>().counter.transform;

		// The counter is drawn by the UI camera; the loot heads for the point of the map under it.
		Vector3 target = TutorialPointConverter.ConvertToGameScenePosition(counter.position);
		while (Vector2.Distance(transform.position, target) > reachDistance)
		{
			target.z = transform.position.z;
			transform.position = Vector3.MoveTowards(transform.position, target, hudFlySpeed * Time.unscaledDeltaTime);
			yield return null;
			target = TutorialPointConverter.ConvertToGameScenePosition(counter.position);
		}

		if (OnReachedHUD != null)
		{
			OnReachedHUD(gameObject);
		}
		else
		{
			GiveCurrency();
			DestroyLoot();
		}
	}

	private void GiveCurrency()
	{
		Messenger<Collector>.Broadcast("EventCollectedCurrency", collector, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	private void DestroyLoot()
	{
		if (OnDestroyLoot != null)
		{
			OnDestroyLoot(gameObject, collector.Type);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
