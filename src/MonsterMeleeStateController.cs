/*
 * Drives a ground melee monster through move, idle, attack, freeze and die states, reacting to
 * callbacks from its movement, combat, animation and health components. Refresh resets health and
 * waypoints, re-enables movement and combat, wires their callbacks to this controller and enters
 * Move. OnDisable unhooks those callbacks and disables movement and combat, so Refresh must run
 * again before a re-enabled monster acts. Every state request goes through ChangeState, which
 * keeps the last non-freeze request in pendingState so UnFreeze can restore it, and which ignores
 * all requests once the state is Die. The monster leaves play through DestroyMonster, either on
 * reaching the final waypoint or after its death animation.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(MonsterMeleeAnimationController))]
[RequireComponent(typeof(MonsterMeleeCombat))]
[RequireComponent(typeof(MonsterMovementController))]
[RequireComponent(typeof(Health))]
[RequireComponent(typeof(MonsterSoundController))]
public class MonsterMeleeStateController : FiniteStateMachineBase {

	public HealthBarController healthBarController;

	private LootDropper lootDropper;

	private MonsterMovementController movementController;
	private MonsterMeleeCombat combatController;
	private MonsterMeleeAnimationController animationController;
	private Health health;

	private EffectiveStatsHandler effectiveStats;

    private MonsterSoundController soundController;

	private MonsterPrefabId prefabId;

	private MonsterState pendingState = MonsterState.Move;//remember state when freeze state is used

	/// <summary>
	/// Set by Freeze and cleared by UnFreeze, Refresh and the death handler. While it is true,
	/// ChangeState only records requests in pendingState, except Die, which still goes through.
	/// </summary>
	private bool freezed = false;
	
	/// <summary>
	/// Raised by ChangeState with the state it applied; requests blocked while frozen or dead do
	/// not raise it.
	/// </summary>
	public System.Action<MonsterState> OnChangedState;

	/// <summary>
	/// Last direction reported by movement or combat through OnSetCurrentDirection; it picks which
	/// idle and death clips play.
	/// </summary>
	public Direction currentDirection;
	/// <summary>
	/// Set by the pause handler; while it is true UnFreeze does nothing, so a pause freeze can't be
	/// lifted until the flag is cleared.
	/// </summary>
	public bool paused;

	public Monster monsterData;

    #region Connectors

    /// <summary>
    /// Receives the monster when it should leave play; DestroyMonster itself neither deactivates
    /// nor destroys the object.
    /// </summary>
    public System.Action<GameObject> OnDestroyMonster;

    #endregion

    void Awake()
	{	
		lootDropper = GetComponent<LootDropper>();

		movementController = GetComponent<MonsterMovementController>();
		combatController = GetComponent<MonsterMeleeCombat>();
		animationController = GetComponent<MonsterMeleeAnimationController>();
		effectiveStats = GetComponent<EffectiveStatsHandler>();
		health = GetComponent<Health>();
		prefabId = GetComponent<MonsterPrefabId>();
        soundController = GetComponent<MonsterSoundController>();
	}

	void OnEnable()
	{

	}

	/// <summary>
	/// Undoes the wiring done in Refresh and turns off movement and combat, so an inactive monster
	/// neither moves nor fights.
	/// </summary>
	void OnDisable()
	{
		//movementController
		movementController.OnMonsterReachedEndOfWayPoint -= OnMonsterReachedEndOfWayPoint;
		movementController.OnSetDirection -= OnSetCurrentDirection;
		movementController.enabled = false;

		//combatController
		combatController.OnStartBattle -= OnStartOfBattle;
		combatController.OnOutOfBattle -= OnOutOfBattle;
		combatController.OnDying -= OnDying;
        combatController.OnAttacked -= OnAttacked;
        combatController.OnEnemyIsNear -= OnEnemyIsNear;
        combatController.OnSetDirection -= OnSetCurrentDirection;
        combatController.enabled = false;

        //animationController
		animationController.OnDeathAnimationComplete -= OnDeathAnimationComplete;

		//health
		health.OnHealthReduced -= OnHealthReduced;
		health.OnHealthDead -= OnHealtDead;
	}

	// Use this for initialization
	void Start () {
		
	}

    /// <summary>
    /// Movement and combat callbacks are assigned with =, which replaces any earlier listener. The
    /// animation and health events are added with +=.
    /// </summary>
    public void Refresh()
    {
		health.RecoverFullHealth();

		WayPoints waypoints = GetComponent<WayPoints>();

		waypoints.Reset();
		
		movementController.enabled = true;
		movementController.OnMonsterReachedEndOfWayPoint = OnMonsterReachedEndOfWayPoint;
		movementController.OnSetDirection = OnSetCurrentDirection;

		combatController.enabled = true;
		combatController.Refresh();
		combatController.OnStartBattle = OnStartOfBattle;
		combatController.OnOutOfBattle = OnOutOfBattle;
		combatController.OnDying = OnDying;
        combatController.OnAttacked = OnAttacked;
        combatController.OnEnemyIsNear = OnEnemyIsNear;
        combatController.OnSetDirection = OnSetCurrentDirection;
        
		// Added with +=, so it has to be removed in OnDisable before the next Refresh to keep a
		// single subscription.
		animationController.OnDeathAnimationComplete += OnDeathAnimationComplete;
		
		health.OnHealthReduced += OnHealthReduced;
		health.OnHealthDead += OnHealtDead;

		CurrentState = MonsterState.Move;

		// pendingState is reset as well, so a later UnFreeze can't restore a state from before the
		// refresh.
		pendingState = CurrentState;

        combatController.CanFight = true;

        freezed = false;
    }

	/// <summary>
	/// Example: while attacking, Freeze sets the state to Freeze and pendingState stays Attack. An
	/// OnOutOfBattle during the freeze only sets pendingState to Move. UnFreeze then applies Move.
	/// </summary>
	public void ChangeState( MonsterState state )
	{
		if( CurrentState == MonsterState.Die )
			return;

		// Freeze requests are never stored, so pendingState holds the state to return to after a
		// freeze.
		if( state != MonsterState.Freeze )
			pendingState = state;

		if( freezed && state != MonsterState.Die )
			return;

		CurrentState = state;

		if(OnChangedState != null)
			OnChangedState(state);
    }

	/// <summary>
	/// ChangeState runs before freezed is set, because with the flag already true the Freeze
	/// request itself would be ignored.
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
	/// freezed is cleared before ChangeState; otherwise the pending state would only be recorded
	/// again and the monster would stay frozen.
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
    /// An inactive monster is skipped, so a call after deactivation neither drops loot nor raises
    /// OnDestroyMonster. Loot drops only on the death-animation path; reaching the final waypoint
    /// passes false.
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

    /// <summary>
    /// Stops movement and shows the idle clip that matches currentDirection.
    /// </summary>
    private IEnumerator IdleEnterState()
	{
		movementController.Stop();
		switch(currentDirection)
		{
			case Direction.North:
				animationController.PlayIdleNorth();
				break;
			case Direction.East:
				animationController.PlayIdleEast();
				break;
			case Direction.West:
				animationController.PlayIdleWest();
				break;
			case Direction.South:
				animationController.PlayIdleSouth();
				break;
		}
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

    private IEnumerator FreezeEnterState()
	{
        animationController.Pause();
		yield break;
	}

	private void FreezeUpdate()
	{
	}

	private IEnumerator FreezeExitState()
	{
		animationController.Resume();
        yield  break;
	}
    #endregion

    //Attack State
    private IEnumerator AttackEnterState()
	{
		yield break;
	}

	private void AttackUpdate()
	{
        combatController.Attack();
	}

	private IEnumerator AttackExitState()
	{
		yield break;
	}

    //Move State
    private IEnumerator MoveEnterState()
	{
		movementController.UpdateDirection();

		gameObject.RaiseEvent( "EventMovementDetected" );

		yield break;
	}

	/// <summary>
	/// Speed is read again on every update from the effective stats, keyed by this monster's
	/// MonsterKey. This also restores it after Stop set it to zero on leaving Move.
	/// </summary>
	private void MoveUpdate()
	{
		movementController.speed = effectiveStats.GetCurrentStatValue( StatID.MoveSpeed, prefabId.MonsterKey );
		movementController.Move();
	}

	private IEnumerator MoveExitState()
	{
        movementController.Stop();

		gameObject.RaiseEvent( "EventMovementStopped" );

		yield break;
	}

    //Die State
    private IEnumerator DieEnterState()
    {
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
    
    /// <summary>
    /// Reaching the end is reported both as an end-waypoint event and as a death, and the monster
    /// is removed without loot.
    /// </summary>
    private void OnMonsterReachedEndOfWayPoint()
	{
		Messenger<GameObject>.Broadcast( "EventMonsterHasReachedEndWaypoint", gameObject, MessengerMode.DONT_REQUIRE_LISTENER );
		Messenger<GameObject>.Broadcast( "EventObjectHasDied", gameObject ,MessengerMode.DONT_REQUIRE_LISTENER);

		DestroyMonster(gameObject);
	}

	private void OnStartOfBattle()
	{
		ChangeState(MonsterState.Attack);
	}

	private void OnOutOfBattle()
	{
		ChangeState(MonsterState.Move);
	}

    private void OnAttacked()
    {
        soundController.PlayAttackSound();
    }

    private void OnDying()
	{
		ChangeState (MonsterState.Die);
	}

    /// <summary>
    /// The waiting broadcast goes out on every call, but the switch to Idle happens only from Move,
    /// so attacking or frozen monsters keep their state.
    /// </summary>
    private void OnEnemyIsNear()
    {
        Messenger<GameObject>.Broadcast("EventMonsterWaitingForOpponent", gameObject, MessengerMode.DONT_REQUIRE_LISTENER);

        if (CurrentState == MonsterState.Move)
            ChangeState(MonsterState.Idle);
    }

    /// <summary>
    /// Fired when the death clip ends; this is the only path here that removes the monster with
    /// loot.
    /// </summary>
    private void OnDeathAnimationComplete()
    {
        DestroyMonster(gameObject, true);
    }

    private void OnHealthReduced( float damage )
	{
		healthBarController.FlashRed();
    }

	/// <summary>
	/// Picks the battle death clip when death comes during Attack and the plain clip otherwise,
	/// both by currentDirection. The check has to run before ChangeState(Die) replaces
	/// CurrentState. Clearing CanFight stops further attacks.
	/// </summary>
	private void OnHealtDead()
	{
        freezed = false;
        combatController.CanFight = false;

        if (CurrentState == MonsterState.Attack)
        {
            switch (currentDirection)
            {
                case Direction.North:
                    animationController.PlayBattleDeathNorth();
                    break;
                case Direction.South:
                    animationController.PlayBattleDeathSouth();
                    break;
                case Direction.East:
                    animationController.PlayBattleDeathEast();
                    break;
                case Direction.West:
                    animationController.PlayBattleDeathWest();
                    break;
            }
        }
        else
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
        }

        ChangeState(MonsterState.Die);
    }

	private void OnSetCurrentDirection( Direction direction )
	{
		currentDirection = direction;
	}
}
