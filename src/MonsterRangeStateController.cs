/*
 * Drives a flying ranged monster through move, attack, freeze and die states from its movement,
 * ranged combat, animation and health callbacks. Refresh resets health and waypoints, wires those
 * callbacks and enters Move. OnDisable unwires them and disables movement. ChangeState keeps the
 * last non-freeze request in pendingState for UnFreeze and ignores every request once the state is
 * Die. The death clip plays when Die is entered, and direction changes are also passed on to the
 * ranged combat component.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(MonsterRangedCombat))]
[RequireComponent(typeof(MonsterRangeAnimationController))]
[RequireComponent(typeof(MonsterMovementController))]
[RequireComponent(typeof(Health))]
[RequireComponent(typeof(MonsterSoundController))]
public class MonsterRangeStateController : FiniteStateMachineBase {

	public HealthBarController healthBarController;

	private LootDropper lootDropper;

	private MonsterMovementController movementController;
	private MonsterRangeAnimationController animationController;
	private MonsterRangedCombat rangedCombat;
	private Health health;

	private EffectiveStatsHandler effectiveStats;

    private MonsterSoundController soundController;

    /// <summary>
    /// Set through OnSetDirection and read on entering Die to pick the death clip.
    /// </summary>
    private Direction currentDirection;

	private MonsterState pendingState = MonsterState.Move;//remember state when freeze state is used

	/// <summary>
	/// While it is true, ChangeState only records requests in pendingState, except Die.
	/// </summary>
	private bool freezed = false;
	/// <summary>
	/// Set by the pause handler; while it is true UnFreeze does nothing.
	/// </summary>
	public bool paused;

	public Monster monsterData;

	#region Connectors
    public System.Action<GameObject> OnDestroyMonster;

	#endregion

	void Awake()
	{	

		lootDropper = GetComponent<LootDropper>();

		movementController = GetComponent<MonsterMovementController>();
		animationController = GetComponent<MonsterRangeAnimationController>();
		rangedCombat = GetComponent<MonsterRangedCombat>();
		effectiveStats = GetComponent<EffectiveStatsHandler>();
		health = GetComponent<Health>();
        soundController = GetComponent<MonsterSoundController>();
	}
	
	void OnEnable()
	{

	}

	void OnDisable()
	{
		//movementController
		movementController.OnMonsterReachedEndOfWayPoint -= OnMonsterReachedEndOfWayPoint;
		movementController.OnSetDirection -= OnSetDirection;
		movementController.enabled = false;

		//animationController
		animationController.OnDeathAnimationComplete -= OnDeathAnimationComplete;

		//rangedCombat
		rangedCombat.OnEnemyEngaged -= OnEnemyEngaged;
		rangedCombat.OnEnemyDisengaged -= OnEnemyDisengaged;

		//health
		health.OnHealthReduced -= OnHealthReduced;
		health.OnHealthDead -= OnHealthDead;
	}

	// Use this for initialization
	void Start () {


	}

	/// <summary>
	/// Movement and animation callbacks are assigned with =, which replaces earlier listeners.
	/// Combat and health events are added with += and removed in OnDisable, so each Refresh needs a
	/// disable before the next to keep one subscription.
	/// </summary>
	public void Refresh()
	{
		health.RecoverFullHealth();

		WayPoints waypoints = GetComponent<WayPoints>();
		
		waypoints.Reset();

		movementController.OnMonsterReachedEndOfWayPoint = OnMonsterReachedEndOfWayPoint;
		movementController.OnSetDirection = OnSetDirection;

		animationController.OnDeathAnimationComplete = OnDeathAnimationComplete;

		rangedCombat.OnEnemyEngaged += OnEnemyEngaged;
		rangedCombat.OnEnemyDisengaged += OnEnemyDisengaged;

		rangedCombat.Refresh();

		health.OnHealthReduced += OnHealthReduced;
		health.OnHealthDead += OnHealthDead;

		freezed = false;

		CurrentState = MonsterState.Move;
		
		pendingState = CurrentState;

	}

	/// <summary>
	/// Example: frozen with pendingState Attack, OnEnemyDisengaged sets pendingState to Move but
	/// the state stays Freeze. UnFreeze then applies Move. Die goes through even while frozen.
	/// </summary>
	public void ChangeState( MonsterState state )
	{
        if (CurrentState == MonsterState.Die)
            return;

        if (state != MonsterState.Freeze)
			pendingState = state;
		
		if( freezed && state != MonsterState.Die )
			return;

		CurrentState = state;
	}
	
	/// <summary>
	/// ChangeState has to run while freezed is still false, or the Freeze request itself would be
	/// ignored.
	/// </summary>
	public void Freeze()
	{
		if( !enabled )
			return;
		
		if( CurrentState == MonsterState.Freeze )
			return;
		
		ChangeState( MonsterState.Freeze );
		freezed = true;
	}
	
	/// <summary>
	/// freezed is cleared first, so ChangeState applies the pending state instead of only recording
	/// it.
	/// </summary>
	public void UnFreeze()
	{
		if( !enabled )
			return;
		
		if( CurrentState != MonsterState.Freeze || paused )
			return;		
		
		freezed = false;
		
		ChangeState( pendingState );
	}
	
	/// <summary>
	/// Does nothing for an inactive monster. Otherwise it drops loot when asked and hands the
	/// monster to OnDestroyMonster for removal.
	/// </summary>
	public void DestroyMonster(GameObject monster, bool shouldDropLoot = false)
	{
	    if(!monster.activeSelf)
	    {
	        return;

				}
				
				if(shouldDropLoot)
				{
					lootDropper.DropLoot();
				}

	    if(OnDestroyMonster != null)
	    {
	        OnDestroyMonster( monster );
	    }
	    
	}

    #region Idle State

    private IEnumerator IdleEnterState()
	{
		yield break;
	}

	private void IdleUpdate()
	{
	}

	private IEnumerator IdleExitState()
	{
		yield break;
    }

    #endregion

    #region Freeze State

    /// <summary>
    /// Pauses the animation while frozen; FreezeExitState resumes it.
    /// </summary>
    private IEnumerator FreezeEnterState()
	{
        animationController.Pause();
        yield  break;
	}

	private void FreezeUpdate()
	{
	}

	private IEnumerator FreezeExitState()
	{
		animationController.Resume();

        yield break;
    }

    #endregion

    #region Move State

    private IEnumerator MoveEnterState()
	{
		movementController.UpdateDirection();

		gameObject.RaiseEvent( "EventMovementDetected" );

		yield break;
	}

	/// <summary>
	/// Speed comes from the effective move speed stat with no criteria and is read again on every
	/// update. This also undoes the zero that Stop sets on leaving Move.
	/// </summary>
	private void MoveUpdate()
	{
		movementController.speed = effectiveStats.GetCurrentStatValue( StatID.MoveSpeed, Modifier.CRITERIA_NONE );
		movementController.Move();
	}

	private IEnumerator MoveExitState()
	{
        movementController.Stop();

		gameObject.RaiseEvent( "EventMovementStopped" );

		yield break;
	}

    #endregion

    #region Attack State

    private IEnumerator AttackEnterState()
	{

		yield break;
	}

	private void AttackUpdate()
	{
        rangedCombat.Attack();
	}

	private IEnumerator AttackExitState()
	{
		yield break;
	}

    #endregion


    #region Die State

    /// <summary>
    /// The death clip faces the last reported direction. When that clip reports completion,
    /// OnDeathAnimationComplete removes the monster with loot.
    /// </summary>
    private IEnumerator DieEnterState()
    {
        switch (currentDirection)
        {
            case Direction.North:
                animationController.PlayDeathNorth();
                break;
            case Direction.South:
                animationController.PlayDeathSouth();
                break;
            case Direction.East:
                animationController.PlayDeathEast();
                break;
            case Direction.West:
                animationController.PlayDeathWest();
                break;
        }

        soundController.PlayDeathSound();
        yield break;
    }

    private void DieUpdate()
    {

    }

    private IEnumerator DieExitState()
    {
        yield break;
    } 

    #endregion

    #region Private Methods

    /// <summary>
    /// Reaching the last waypoint counts both as an end-waypoint event and as a death, and removes
    /// the monster without loot.
    /// </summary>
    private void OnMonsterReachedEndOfWayPoint()
	{
		Messenger<GameObject>.Broadcast( "EventMonsterHasReachedEndWaypoint" , gameObject) ;
		Messenger<GameObject>.Broadcast( "EventObjectHasDied", gameObject ,MessengerMode.DONT_REQUIRE_LISTENER);
		
		DestroyMonster(gameObject);
	}

    private void OnDeathAnimationComplete()
    {
        DestroyMonster(gameObject, true);
    }

    private void OnHealthReduced( float damage )
	{
		healthBarController.FlashRed();
    }

	private void OnHealthDead()
	{
		ChangeState(MonsterState.Die);
	}

	/// <summary>
	/// The direction is copied to rangedCombat, so the combat component sees the same direction as
	/// this controller.
	/// </summary>
	private void OnSetDirection( Direction direction )
	{
        currentDirection = direction;
        rangedCombat.currentDirection = direction;
	}

	/// <summary>
	/// Engaging switches to Attack and disengaging switches back to Move. Both go through
	/// ChangeState, so a freeze only defers them.
	/// </summary>
	private void OnEnemyEngaged()
	{
		ChangeState(MonsterState.Attack);
	}

	private void OnEnemyDisengaged()
	{
		ChangeState(MonsterState.Move);
	}

    #endregion

}
