using UnityEngine;

/// <summary>
/// Monster movement handler.
/// This class handle every monster movement and state. It will register event that
/// can pause or resume the game.
/// Everytime game is paused, every monsters movement will be disable without having
/// to disable every script or monster lock/freeze their own state.
/// </summary>
public class MonsterMovementHandler : MonoBehaviour {

	public const string EVENT_MONSTER_MOVEMENT_PAUSED="savethecave.event.monstermovementhandler.paused";
	public const string EVENT_MONSTER_MOVEMENT_RESUMED="savethecave.event.monstermovementhandler.resumed";

	private bool paused = false;
	public bool IsPaused {
		get { return paused; }
	}

	void OnEnable()
	{
		Messenger.AddListener( "EventMonsterMovementPause", OnMonsterMovementPause );
		Messenger.AddListener( "EventMonsterMovementResume", OnMonsterMovementResume);
	}

	void OnDisable()
	{
		Messenger.RemoveListener( "EventMonsterMovementPause", OnMonsterMovementPause );
		Messenger.RemoveListener( "EventMonsterMovementResume", OnMonsterMovementResume );
	}

	private void OnMonsterMovementPause()
	{
		Pause();
	}

	private void OnMonsterMovementResume()
	{
		Resume();
	}

	public void Pause()
	{
		if(!paused)
		{
			paused = true;


			// Only objects tagged ground or flying are frozen; with any other tag only the flag
			// and the broadcast change.
			if(gameObject.CompareTag(MonsterTags.monsterGround))
			{
				MonsterMeleeStateController controller =  GetComponent<MonsterMeleeStateController>();
				// paused must be set before Freeze so that the state controller's UnFreeze check
				// refuses while paused.
				controller.paused = paused;
				controller.Freeze();
			}
			else if(gameObject.CompareTag(MonsterTags.monsterFlying))
			{
				MonsterRangeStateController controller =  GetComponent<MonsterRangeStateController>();
				controller.paused = paused;
				controller.Freeze();
			}

			Messenger<GameObject>.Broadcast( EVENT_MONSTER_MOVEMENT_PAUSED, gameObject, MessengerMode.DONT_REQUIRE_LISTENER );
		}
	}

	public void Resume()
	{
		if( paused )
		{
			paused = false;

			if(gameObject.CompareTag(MonsterTags.monsterGround))
			{
				MonsterMeleeStateController controller =  GetComponent<MonsterMeleeStateController>();
				// paused is cleared first because UnFreeze does nothing while the controller still
				// has paused set.
				controller.paused = paused;
				controller.UnFreeze();
			}
			else if(gameObject.CompareTag(MonsterTags.monsterFlying))
			{
				MonsterRangeStateController controller =  GetComponent<MonsterRangeStateController>();
				controller.paused = paused;
				controller.UnFreeze();
			}

			Messenger<GameObject>.Broadcast( EVENT_MONSTER_MOVEMENT_RESUMED, gameObject, MessengerMode.DONT_REQUIRE_LISTENER );
		}
	}
}
