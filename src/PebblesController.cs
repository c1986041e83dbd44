// A pebble dropped by a monster or a pebble effect (see LootsController); it follows
// PebbleController.PAUSE_PEBBLE_EXPIRATION like the older pebbles.
public class PebblesController : LootsController
{
	protected override void OnEnable()
	{
		base.OnEnable();

		Messenger<bool>.AddListener(PebbleController.PAUSE_PEBBLE_EXPIRATION, PauseExpiration);
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		Messenger<bool>.RemoveListener(PebbleController.PAUSE_PEBBLE_EXPIRATION, PauseExpiration);
	}
}
