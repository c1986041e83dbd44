/*
 * Drives a melee unit's fight against one monster at a time: it chases the monster to a predicted
 * interception point, walks to a slot in the monster's flock, then strikes on a cooldown.
 * FollowEnemy stores the target in followingEnemy and registers with the monster's combat, state
 * and flocking components. FollowEnemyUpdate steers each frame until the unit is close enough,
 * which raises OnDoneFollowingEnemy. SetupFightingPosition and MoveToFightingPositionUpdate then
 * move the unit to its flock slot; on arrival the target moves from followingEnemy to engagedEnemy
 * and OnFightingPosition fires. AttackUpdate starts a swing only when the previous hit has landed
 * and the cooldown has run out, and the damage is dealt when the animation reports the hit.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UnitMovementController))]
[RequireComponent(typeof(Stats))]
[RequireComponent(typeof(UnitMeleeAnimationController))]
[RequireComponent(typeof(EffectiveStatsHandler))]
public class UnitMeleeCombat : MonoBehaviour 
{
    /// <summary>
    /// The monster's speed when the interception point was last computed. FollowEnemyUpdate
    /// recomputes the point whenever the monster's current speed differs from this value. It is
    /// reset to 0 when the unit stops following.
    /// </summary>
    private float followingEnemySpeed;
    /// <summary>
    /// Cached by GetInterceptionPosition so that each frame can compare the monster's speed without
    /// another component lookup.
    /// </summary>
    private MonsterMovementController followingEnemyMVC;

    /// <summary>
    /// A monster is held here while the unit chases it. OnTargetLocationReached moves it into
    /// engagedEnemy once the unit reaches its fighting slot.
    /// </summary>
    private GameObject followingEnemy;
    private GameObject engagedEnemy;

    private UnitMovementController movementController;
    private UnitMeleeAnimationController animationController;
    private bool canFight;
	
	private EffectiveStatsHandler effectiveStatsHandler;
	private EffectsController effectsController;

    private Stats stats;
    
    /// <summary>
    /// OnFollowingEnemyDied, OnAttackingEnemyDied and OnAttacked are invoked without a null check
    /// in FollowEnemyUpdate, SetupFightingPosition, AttackUpdate and OnAttackHit, so a subscriber
    /// must be attached before those run.
    /// </summary>
    public UnitMeleeCombatDelegate OnFollowingEnemyDied;
    public UnitMeleeCombatDelegate OnAttackingEnemyDied;
	public UnitMeleeCombatDelegate OnDoneFollowingEnemy;
    public UnitMeleeCombatDelegate OnAttacked;
	public UnitMeleeCombatDelegate OnFightingPosition;
    
    /// <summary>
    /// Assigned by the owning controller. Its position and Radius decide whether a predicted
    /// interception point lies within the unit's reach.
    /// </summary>
    public UnitRadar unitRadar;
    
    /// <summary>
    /// The monster's EngagementRadius. It is the stop distance when the interception point lay
    /// outside the radar and no interception was found.
    /// </summary>
    private float distanceToBattlePosition;
    /// <summary>
    /// The monster's flock battleRadius. It is the stop distance in every other case.
    /// </summary>
    private float enemyBattleRadius;
    /// <summary>
    /// Set in GetInterceptionPosition. True makes FollowEnemyUpdate stop at
    /// distanceToBattlePosition, false makes it stop at enemyBattleRadius.
    /// </summary>
    private bool checkDistanceToBattlePosition;
    private bool isOnBattlePosition;
    /// <summary>
    /// Cleared before each MoveUpdate in FollowEnemyUpdate and set by OnTargetEnemyReached, so the
    /// frame can tell whether the movement callback already ended the chase.
    /// </summary>
    private bool targetEnemyReached;

    public delegate void UnitMeleeCombatDelegate();
    public bool CanFight
    {
        get { return canFight; }
        // Setting the same value does nothing. Turning fighting off drops both the followed and
        // the engaged monster. In either direction a pending swing is marked as landed, so
        // AttackUpdate is not blocked by it.
        set
        {
            if (canFight == value) return;
            canFight = value;
            if (!canFight)
            {
                UnfollowCurrentEnemy();
                DisengageCurrentEnemy();
            }
            ResetAttackState();
        }
    }

    /// <summary>
    /// attackHit is false from the start of a swing until the animation's hit event.
    /// attackCoolDowned is false until the CoolDown coroutine finishes. AttackAvailable needs both
    /// to be true.
    /// </summary>
    private bool attackHit = true;
    private bool attackCoolDowned = true;

	// Use this for initialization
	private void Start () 
    {
        movementController = GetComponent<UnitMovementController>();
        animationController = GetComponent<UnitMeleeAnimationController>();
        // The animation controller sets the attack timing: its hit event applies the damage, and
        // its completion event plays the sheath animation.
        animationController.OnAttacked += new System.Action(OnAttackHit);
        animationController.OnAttackAnimationCompleted += new System.Action(OnAttackAnimationCompleted);
		effectiveStatsHandler = GetComponent<EffectiveStatsHandler>();
		effectsController = GetComponent<EffectsController>();
		stats = GetComponent<Stats>();
    }

    private void OnDestroy()
    {
        UnfollowCurrentEnemy();
        DisengageCurrentEnemy();
    }
    private void OnEnable()
    {
        // If the object was deactivated mid-cooldown, the coroutine has stopped, so the full
        // cooldown is started again here. Without this, attackCoolDowned would stay false and no
        // further swing could start.
        if (!attackCoolDowned)
        {
            StartCoroutine("CoolDown");
        }
    }
    private void OnDisable()
    {
		// EffectsController is not among the required components, so it may be missing.
		if(effectsController != null){
			effectsController.RemoveAllEffects();
	}
    }

    /// <summary>
    /// Predicts where the unit can meet the monster as the monster walks toward its current
    /// waypoint, using both speeds. If there is no meeting point on that leg, it tries the next
    /// leg, from the current waypoint to the one after it. As side effects it caches the monster's
    /// speed and sets checkDistanceToBattlePosition.
    /// </summary>
    private Vector2 GetInterceptionPosition(GameObject enemy)
    {
        Vector2 chase = enemy.transform.position;
        followingEnemyMVC = enemy.GetComponent<MonsterMovementController>();
        float chaseSpeed = followingEnemyMVC.speed;
        followingEnemySpeed = chaseSpeed;

        WayPoints relativeWaypoints = enemy.GetComponent<WayPoints>();
        Vector2 destination = relativeWaypoints.CurrentWayPoint().position;

        Vector2 catcher = transform.position;
        float catcherSpeed = movementController.speed;

        Vector2 position = enemy.transform.position;
        bool awaitInterception = Vector2DHelper.Interception(chase, catcher, destination, chaseSpeed, catcherSpeed, out position);

        if (!awaitInterception)
        {
            // When GetWaypoint returns null there is no next leg, and the result of the first
            // Interception call stands.
            Transform newPosition = relativeWaypoints.GetWaypoint(relativeWaypoints.CurrentWayPointIndex + 1);
            if (newPosition != null)
            {
                awaitInterception = Vector2DHelper.Interception(destination, catcher, newPosition.position, chaseSpeed, catcherSpeed, out position);
            }
        }

        // Only a point outside the radar combined with two failed interception attempts selects
        // the EngagementRadius stop distance. Every other outcome selects the flock battleRadius.
        if (!Vector2DHelper.PointIsInsideCircle(position, unitRadar.transform.position, unitRadar.Radius) && !awaitInterception)
        {
            checkDistanceToBattlePosition = true;
        }
        else
        {
            checkDistanceToBattlePosition = false;
        }

        return position;
    }

    /// <summary>
    /// The call is ignored while the component is disabled, while fighting is off, or when the
    /// monster is already the followed or engaged one, so repeated target notifications do not
    /// restart the chase.
    /// </summary>
    public void FollowEnemy(GameObject enemy)
    {
        if (!enabled)
        {
            return;
        }

        if (!CanFight)
        {
            return;
        }

        if (followingEnemy == enemy || engagedEnemy == enemy)
        {
            return;
        }

        // Releases any previous monster before taking the new one, so the unit is registered with
        // at most one monster at a time.
        UnfollowCurrentEnemy();
        DisengageCurrentEnemy ();
        ResetAttackState();

        followingEnemy = enemy;
        // A dead or inactive monster is still stored and steered toward, but it gets no
        // registration and the stop radii keep their old values. FollowEnemyUpdate then raises
        // OnFollowingEnemyDied on its next call.
        if (!followingEnemy.GetComponent<Health>().IsDead() && followingEnemy.activeSelf)
        {
            MonsterMeleeCombat combatController = followingEnemy.GetComponent<MonsterMeleeCombat>();
            MonsterMeleeStateController stateController = followingEnemy.GetComponent<MonsterMeleeStateController>();
            stateController.OnChangedState += OnFollowingEnemyChangedState;

            combatController.Followed(gameObject);
            distanceToBattlePosition = combatController.EngagementRadius;
            FlockingSystem enemyFlocking = followingEnemy.GetComponent<FlockingSystem>();
            enemyBattleRadius = enemyFlocking.battleRadius;
        }

        Vector2 position = GetInterceptionPosition(followingEnemy);
        movementController.targetLocation = position;
        // Plain assignment replaces any earlier arrival callback, such as the rally-point one.
        movementController.OnTargetLocationReached = OnTargetEnemyReached;
    }

    public void FollowEnemyUpdate()
    {
        if (!enabled)
        {
            return;
        }

        // A destroyed GameObject compares equal to null in Unity, so this check also covers a
        // monster removed mid-chase.
        if (followingEnemy == null)
        {
            movementController.OnTargetLocationReached -= OnTargetEnemyReached;
            OnFollowingEnemyDied.Invoke();
            return;
        }

        if (followingEnemy.GetComponent<Health>().IsDead() || !followingEnemy.activeSelf)
        {
            movementController.OnTargetLocationReached -= OnTargetEnemyReached;
            OnFollowingEnemyDied.Invoke();
            return;
        }

        // Once the monster is already fighting other units, the unit heads straight for its
        // current position instead of the predicted point.
        if (followingEnemy.GetComponent<MonsterMeleeCombat>().engagedMeleeEnemies.Count > 0)
        {
            movementController.targetLocation = followingEnemy.transform.position;
        }

        // A change in the monster's speed invalidates the prediction. Recomputing it also
        // refreshes followingEnemySpeed and the stop-distance choice.
        if (followingEnemySpeed != followingEnemyMVC.speed)
        {
            movementController.targetLocation = GetInterceptionPosition(followingEnemy);
        }
            
        // Move speed is read from the effective stats on every frame, so changes to MoveSpeed
        // apply at once.
        movementController.speed = effectiveStatsHandler.GetCurrentStatValue(StatID.MoveSpeed, Modifier.CRITERIA_NONE);
        targetEnemyReached = false;
        movementController.MoveUpdate();

        if(targetEnemyReached)
        {
            return;
        }

        // For example, with EngagementRadius 1.5 and battleRadius 0.8, the unit on the
        // outside-radar path stops within 1.5 units of the monster, and within 0.8 otherwise.
        if(checkDistanceToBattlePosition)
        {
            if (Vector2DHelper.DistanceBetwenPoints(followingEnemy.transform.position, transform.position)
                    <= distanceToBattlePosition)
            {
                OnTargetEnemyReached();
            }
        }
        else
        {
            if(Vector2DHelper.DistanceBetwenPoints(followingEnemy.transform.position, transform.position) 
                    <= enemyBattleRadius)
            {
                OnTargetEnemyReached();
            }
        }
    }

    /// <summary>
    /// The distance check is skipped when the movement callback already ran this frame, so the
    /// two never trigger twice in the same frame.
    /// </summary>
    private void OnTargetEnemyReached()
    {
        targetEnemyReached = true;
        movementController.OnTargetLocationReached -= OnTargetEnemyReached;
        followingEnemy.GetComponent<MonsterMeleeCombat>().EnemyCatchedUp(); 
        MonsterMeleeStateController stateController = followingEnemy.GetComponent<MonsterMeleeStateController>();
        stateController.OnChangedState -= OnFollowingEnemyChangedState;
        if (OnDoneFollowingEnemy != null)
        {
            OnDoneFollowingEnemy.Invoke();
        }
    }

    private void OnFollowingEnemyChangedState(MonsterState state)
    {
        if (followingEnemy == null && OnFollowingEnemyDied != null)
        {
            OnFollowingEnemyDied.Invoke();
        }
        else if (state == MonsterState.Freeze || state == MonsterState.Idle)
        {
            movementController.targetLocation = followingEnemy.transform.position;
        }
    }
        
    /// <summary>
    /// Runs when the unit enters the battle-positioning state. It asks the monster's flock for this
    /// unit's slot and walks there; OnTargetLocationReached completes the engagement. It expects
    /// followingEnemy to still be set.
    /// </summary>
    public void SetupFightingPosition()
    {
        if (!enabled)
        {
            return;
        }

        if (followingEnemy.GetComponent<Health>().IsDead() || !followingEnemy.activeSelf)
        {
            OnFollowingEnemyDied.Invoke();
            return;
        }

        FlockingSystem enemyFlocking = followingEnemy.GetComponent<FlockingSystem>();
        Vector2 battlePos = enemyFlocking.GetNextPosition(gameObject);

        movementController.targetLocation = battlePos;
        movementController.OnTargetLocationReached = OnTargetLocationReached;
    }
        
    /// <summary>
    /// Only moves the unit. Arrival is handled by the callback set in SetupFightingPosition.
    /// </summary>
    public void MoveToFightingPositionUpdate()
    {   
        if (!enabled)
        {
            return;
        }

        if(!CanFight)
        {
            return;
        }
            
        movementController.speed = effectiveStatsHandler.GetCurrentStatValue(StatID.MoveSpeed, Modifier.CRITERIA_NONE);
        movementController.MoveUpdate();
    }
        
    /// <summary>
    /// The target check runs only when a swing could start, so a dead target is noticed at the next
    /// possible swing rather than during the cooldown.
    /// </summary>
    public void AttackUpdate()
    {
        if (!enabled)
        {
            return;
        }

        if(AttackAvailable())
        {
            if(engagedEnemy == null || engagedEnemy.GetComponent<Health>().IsDead() || !engagedEnemy.activeSelf)
            {
                OnAttackingEnemyDied.Invoke();
                return;
            }

            // Blocks new swings until OnAttackHit reports that the hit landed.
            attackHit = false;

            // The swing faces the enemy along x. Equal x counts as west.
            if (transform.position.x >= engagedEnemy.transform.position.x)
            {             
                animationController.PlayAttackWest();
            }
            else
            {             
                animationController.PlayAttackEast();
            }

            // The cooldown starts with the swing and runs alongside the animation.
            attackCoolDowned = false;
            StartCoroutine("CoolDown");
        }     
    }

    /// <summary>
    /// Undoes the registrations made while following: the monster's followed list, its flock, its
    /// state event and the arrival callback. It does nothing while this component is disabled.
    /// </summary>
    private void UnfollowCurrentEnemy()
    {
        if (!enabled)
        {
            return;
        }

        if (followingEnemy != null)
        {
            followingEnemy.GetComponent<MonsterMeleeCombat>().UnFollowed(gameObject);
            FlockingSystem enemyFlocking = followingEnemy.GetComponent<FlockingSystem>();
            enemyFlocking.RemoveFromFlock(gameObject);
            MonsterMeleeStateController stateController = followingEnemy.GetComponent<MonsterMeleeStateController>();
            stateController.OnChangedState -= OnFollowingEnemyChangedState;
            movementController.OnTargetLocationReached -= OnTargetEnemyReached;

            followingEnemy = null;
            followingEnemyMVC = null;
            followingEnemySpeed = 0;
        }
    }

	/// <summary>
	/// Unlike UnfollowCurrentEnemy, this runs even while the component is disabled, so the engaged
	/// monster is still released after combat has been switched off.
	/// </summary>
	private void DisengageCurrentEnemy()
	{
		if (engagedEnemy != null) 
		{
			engagedEnemy.GetComponent<MonsterMeleeCombat>().Disengaged(gameObject);
			FlockingSystem enemyFlocking = engagedEnemy.GetComponent<FlockingSystem>();
			enemyFlocking.RemoveFromFlock(gameObject);
			engagedEnemy = null;
		}
	}

    /// <summary>
    /// Entry points the controller uses to release targets, for example on a new rally point or on
    /// death.
    /// </summary>
    public void NotifyUnfollowedEnemy()
    {
        UnfollowCurrentEnemy();
    }

    public void NotifyDisengagedEnemy()
    {
        DisengageCurrentEnemy();
    }
        
    /// <summary>
    /// Rolls a value between the effective min and max attack damage, looked up with the engaged
    /// monster's tag as the criteria. Returns 0 when no monster is engaged.
    /// </summary>
    public float CalculateDamage()
    {
        float damage = 0.0f;
        if (engagedEnemy!=null) {
            float minDamage = effectiveStatsHandler.GetCurrentStatValue(StatID.MinAttackDamage, engagedEnemy.tag);
            float maxDamage = effectiveStatsHandler.GetCurrentStatValue(StatID.MaxAttackDamage, engagedEnemy.tag);
            damage = Random.Range (minDamage, maxDamage);
        }
        return damage;
    }

    /// <summary>
    /// Applies the given amount to the engaged monster through its IDamageReceiver, naming this
    /// unit as the source.
    /// </summary>
    public void DealDamage(float damage)
    {
        if(engagedEnemy!=null)
        {
            IDamageReceiver receiver = engagedEnemy.GetComponent(typeof(IDamageReceiver)) as IDamageReceiver;
            receiver.TakeDamage(damage, gameObject);
        }
    }

    /// <summary>
    /// The same roll as CalculateDamage followed by the same hit as DealDamage. OnAttackHit calls
    /// this when the animation lands.
    /// </summary>
    private void DamageEnemy()
    {
        if(engagedEnemy != null)
        {
            IDamageReceiver receiver = engagedEnemy.GetComponent(typeof(IDamageReceiver)) as IDamageReceiver;
            float minDamage = effectiveStatsHandler.GetCurrentStatValue(StatID.MinAttackDamage, engagedEnemy.tag);
            float maxDamage = effectiveStatsHandler.GetCurrentStatValue(StatID.MaxAttackDamage, engagedEnemy.tag);
            float damage = Random.Range(minDamage, maxDamage);
            receiver.TakeDamage(damage, gameObject);
        }
    }

    /// <summary>
    /// IncreasedAttackSpeed is a percentage. For example, BaseAttackTime 1.5 with
    /// IncreasedAttackSpeed 50 gives 1.5 / 1.5 = 1 second between swings, and with 0 the base time
    /// applies unchanged.
    /// </summary>
    private float ComputeAttackCoolDown()
    {
        float attackCoolDownTime;
        attackCoolDownTime = stats.BaseAttackTime / (1.0f + stats.IncreasedAttackSpeed / 100);
        return attackCoolDownTime;
    }

    private IEnumerator CoolDown()
    {
        float coolDown = ComputeAttackCoolDown();
        yield return new WaitForSeconds(coolDown);
        attackCoolDowned = true;
    }

    private bool AttackAvailable()
    {
        if(!attackHit || !attackCoolDowned)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only clears the pending-hit flag. A running cooldown still blocks the next swing.
    /// </summary>
    public void ResetAttackState()
    {
        attackHit = true;
    }

    private void OnAttackAnimationCompleted()
    {
        animationController.PlaySheath();
    }

    /// <summary>
    /// Reopens AttackAvailable, subject to the cooldown, applies the damage and notifies the
    /// controller.
    /// </summary>
    private void OnAttackHit()
    {
        attackHit = true;
        DamageEnemy();
        OnAttacked.Invoke();
    }

    private void OnDeathAnimationCompleted()
    {
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// Handles the hand-off from following to engaged once the flock slot is reached. If the
    /// monster died in the meantime, nothing is engaged and only the callback is removed.
    /// </summary>
    private void OnTargetLocationReached() 
    {
        movementController.OnTargetLocationReached -= OnTargetLocationReached;
        if (followingEnemy.GetComponent<Health>().IsDead() || !followingEnemy.activeSelf)
        {
            return;
        }

        // followingEnemy is cleared directly rather than through UnfollowCurrentEnemy, so the unit
        // stays in the monster's flock. DisengageCurrentEnemy removes it later.
        engagedEnemy = followingEnemy;
        followingEnemy = null;
        followingEnemyMVC = null;
        followingEnemySpeed = 0;

        MonsterMeleeCombat combatController = engagedEnemy.GetComponent<MonsterMeleeCombat>();
        combatController.Engaged(gameObject);
		if (OnFightingPosition != null) OnFightingPosition.Invoke ();
		isOnBattlePosition = true;
    }
}
