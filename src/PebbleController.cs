using UnityEngine;

// The physics-launched pebble loot (see LootController), and the pebble values the droppers share:
// from MIN_VAL_MEDIUM_PEBBLE a drop may be merged into medium pebbles, from MIN_VAL_BIGGEST_PEBBLE
// into the biggest. PAUSE_PEBBLE_EXPIRATION (bool) pauses or resumes every pebble's expiry.
public class PebbleController : LootController
{
	public const int MIN_VAL_MEDIUM_PEBBLE = 3;
	public const int MIN_VAL_BIGGEST_PEBBLE = 5;
	public static string PAUSE_PEBBLE_EXPIRATION = "PAUSE_PEBBLE_EXPIRATION";

	protected override void OnEnable()
	{
		base.OnEnable();

		Messenger<bool>.AddListener(PAUSE_PEBBLE_EXPIRATION, PauseExpiration);
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		Messenger<bool>.RemoveListener(PAUSE_PEBBLE_EXPIRATION, PauseExpiration);
	}
}
