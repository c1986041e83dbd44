// A flower dropped by a monster or a flower patch (see LootsController); it follows
// FlowerController.PAUSE_FLOWER_EXPIRATION like the older flowers.
public class FlowersController : LootsController
{
	protected override void OnEnable()
	{
		base.OnEnable();

		Messenger<bool>.AddListener(FlowerController.PAUSE_FLOWER_EXPIRATION, PauseExpiration);
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		Messenger<bool>.RemoveListener(FlowerController.PAUSE_FLOWER_EXPIRATION, PauseExpiration);
	}
}
