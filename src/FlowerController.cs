/*
 * Adds flower behaviour on top of LootController. While enabled, it listens for the
 * PAUSE_FLOWER_EXPIRATION message to pause expiry. On landing, it announces
 * EventFlowerLaunchingComplete and starts the flicker countdown.
 */
using UnityEngine;

public class FlowerController : LootController {
    public static string PAUSE_FLOWER_EXPIRATION = "PAUSE_FLOWER_EXPIRATION";
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		Messenger<bool>.AddListener(PAUSE_FLOWER_EXPIRATION, PauseExpiration);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		
		Messenger<bool>.RemoveListener(PAUSE_FLOWER_EXPIRATION, PauseExpiration);
	}

	/// <summary>
	/// This method takes no parameters, so it can answer a name-based OnTrajectoryFinished message;
	/// the expiry countdown starts only from here.
	/// </summary>
	private void OnTrajectoryFinished()
	{
		Messenger<GameObject>.Broadcast("EventFlowerLaunchingComplete", gameObject, MessengerMode.DONT_REQUIRE_LISTENER);
		flickerExpiration.StartExpiration();
	}

	public void ToggleIsCollectable(bool isCollectable)
	{
		// This goes through CanTurnMagnetOn, so false also switches off an active magnet, and
		// Collector.IsCollectable then blocks collection in OnTargetReached.
		collectable.CanTurnMagnetOn = isCollectable;
		GetComponent<Collector>().IsCollectable = isCollectable;
	}

	public override void SetCurrencyValue(int value)
	{
		base.SetCurrencyValue(value);
	}

	public override void PauseExpiration(bool pause)
	{
		base.PauseExpiration(pause);
	}
}
