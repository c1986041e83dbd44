/*
 * Runs a player's melee unit as a state machine built on FiniteStateMachineBase. Each UnitState
 * value has EnterState, Update and ExitState methods named after it, and the class changes state
 * by assigning CurrentState. Events from the combat component, target acquisition, health, the
 * damage receiver and the animation choose the next state. A new target leads to FollowEnemy,
 * catching it to PositionToBattle, reaching the slot to Attack, and a lost or dead enemy back to
 * MoveToRallyPoint or Idle. Fighting is enabled only once the rally point is reached; death
 * disables movement, targeting, regeneration and combat, and fires OnDead after the death
 * animation.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UnitMovementController))]
[RequireComponent(typeof(UnitMeleeCombat))]
[RequireComponent(typeof(UnitMeleeTargetAcquisition))]
[RequireComponent(typeof(UnitMeleeAnimationController))]
[RequireComponent(typeof(UnitRegeneration))]
[RequireComponent(typeof(Health))]
[RequireComponent(typeof(UnitSoundController))]
[RequireComponent(typeof(Stats))]
public class UnitMeleeController : FiniteStateMachineBase
{
    /// <summary>
    /// Each member pairs with the EnterState, Update and ExitState methods of the same name below.
    /// </summary>
    public enum UnitState
    {
        Idle = 0,
        FollowEnemy = 1,
        PositionToBattle = 2,
        MoveToRallyPoint = 4,
        Attack = 5,
        Die = 6
    }

	public GameObject healthbar;
    public UnitRadar unitRadar;

    [HideInInspector]
    public bool isDead;

    /// <summary>
    /// Both events pass this unit's GameObject. OnDead fires after the death animation, and
    /// OnRallyPointReached fires on each arrival at the rally point.
    /// </summary>
    public System.Action<GameObject> OnDead;
    public System.Action<GameObject> OnRallyPointReached;

    private UnitMovementController movementController;
    private UnitMeleeCombat combatController;
    private UnitMeleeTargetAcquisition targetAcquisition;
    private UnitMeleeAnimationController animationController;
    private UnitRegeneration regenController;
    private Health health;
    private UnitSoundController soundController;
    private UnitUpgrades unitUpgradeController;
    private Stats stats;
    private EffectiveStatsHandler effectiveStats;
    private UnitDamageReceiver unitDamageReceiver;
    private EffectsController effectsController;
    private HealthBarController healthBarController;
	private tk2dSprite sprite;

    private WarriorUpgrade unitData;
    private Vector2 rallyPoint;

    /// <summary>
    /// The saved flags let PauseUnitState restore exactly what was enabled before pausing.
    /// </summary>
    private bool paused = false;
    private bool unpausedRegenState;
    private bool unpausedMovementState;
    private bool unpausedTargetAcquireState;


    /// <summary>
    /// canFight starts true so that the CanFight = false in Awake is not skipped by the setter's
    /// equality check. firstRally marks the next rally point as the spawn one.
    /// </summary>
    private bool canFight = true;
    private bool firstRally = true;
    public bool CanFight
    {
        get { return canFight; }

        set
        {
            // Mirrors the value into the combat component and switches target acquisition on or
            // off. Re-enabling also calls Refresh on it.
            if (canFight == value)
            	return;
            canFight = value;
            combatController.CanFight = canFight;
            if (canFight)
            {
                targetAcquisition.enabled = true;
                targetAcquisition.Refresh();
            }
            else
            {
                targetAcquisition.enabled = false;
            }
        }
    }

    public WarriorUpgrade UnitData 
    { 
        get { return unitData;}

        set
        {
            unitData = value;
            // On a dead unit, or with null data, the value is only stored and UpdateUnit is
            // skipped.
            if (unitData != null && !isDead)
            {
                UpdateUnit();
            }
        }    
    }

    public Vector2 RallyPoint
    {
        get { return rallyPoint; }
        set
        {
            rallyPoint = value;
            // The first assignment after OnEnable counts as the spawn rally point and acts even on
            // a dead unit. Later assignments on a dead unit only store the point.
            if (firstRally)
            {
                firstRally = false;
                OnSetSpawnRallyPoint();
            }
            else if (!isDead)
            {
                OnNewRallyPoint();
            }
        }
    }

    public CaveEnemyRadar CaveRadar
    {
        // Write-only. The same cave radar goes to both target acquisition and the unit radar.
        set 
        { 
            targetAcquisition.CaveRadar = value;
            unitRadar.caveRadar = value;
        }
    }

    public void PauseUnitState(bool value)
    {
        // Repeated calls with the same value are ignored, so the saved states are not overwritten.
        // On resume, a dead unit only gets its animation back, because its components were shut
        // down on death and must stay off.
        if (paused == value) return;
        paused = value;

        if (paused)
        {
            unpausedRegenState = regenController.CanRegenerate;
            unpausedMovementState = movementController.enabled;
            unpausedTargetAcquireState = targetAcquisition.enabled;

            regenController.CanRegenerate = false;
            movementController.enabled = false;
            targetAcquisition.enabled = false;

            animationController.PauseAnimation(true);
        }
        else
        {
            animationController.PauseAnimation(false);
            if(isDead) return;
          
            regenController.CanRegenerate = unpausedRegenState; 
            movementController.enabled = unpausedMovementState;
            targetAcquisition.enabled = unpausedTargetAcquireState;
        }

    }

    /// <summary>
    /// Caches the components and hands the shared UnitRadar to both combat and targeting. Fighting
    /// starts disabled until the first rally point is reached.
    /// </summary>
    private void Awake()
    {
		sprite = GetComponent<tk2dSprite> ();
        movementController = GetComponent<UnitMovementController>();
        combatController = GetComponent<UnitMeleeCombat>();
        combatController.CanFight = false;
        combatController.unitRadar = unitRadar;
        targetAcquisition = GetComponent<UnitMeleeTargetAcquisition>();
        targetAcquisition.UnitRadar = unitRadar;

        animationController = GetComponent<UnitMeleeAnimationController>();
        regenController = GetComponent<UnitRegeneration>();
        health = GetComponent<Health>();
        soundController = GetComponent<UnitSoundController>();
        stats = GetComponent<Stats>();
        effectiveStats = GetComponent<EffectiveStatsHandler>();
        unitUpgradeController = GetComponent<UnitUpgrades>();
        unitUpgradeController.stats = stats;
        unitDamageReceiver = GetComponent<UnitDamageReceiver>();
        effectsController = GetComponent<EffectsController>();
		// healthbar has to be assigned in the Inspector; OnHealthReduced relies on the cached
		// HealthBarController.
		healthBarController = healthbar.GetComponent<HealthBarController>(); 
   
        CanFight = false;
    }

    /// <summary>
    /// Re-enables the components that DieEnterState and OnHealthDead switched off, so the unit
    /// starts alive again. It also subscribes the handlers that OnDisable removes.
    /// </summary>
    private void OnEnable()
    {
        targetAcquisition.enabled = true;
        movementController.enabled = true;
        regenController.enabled = true;
        combatController.enabled = true;
        GetComponent<Collider>().enabled = true;
        unitDamageReceiver.enabled = true;

        combatController.OnDoneFollowingEnemy += OnDoneFollowingEnemy;
        combatController.OnFollowingEnemyDied += OnFollowingEnemyDied;
        combatController.OnAttackingEnemyDied += OnAttackingEnemyDied;
        combatController.OnAttacked += OnAttacked;
		combatController.OnFightingPosition += OnFightingPosition;
        targetAcquisition.OnChangeTarget += OnChangeTarget;
        targetAcquisition.OnNoTargetAvailable += OnNoTargetAvailable;
        targetAcquisition.OnCurrentTargetOutOfRange += OnCurrentTargetOutOfRange;
        animationController.OnDeathAnimationCompleted += OnDeathAnimationCompleted;
        health.OnHealthDead += OnHealthDead;
        health.OnHealthReduced += OnHealthReduced;
        unitDamageReceiver.OnDamageTaken += OnDamageTaken;

        isDead = false;
        // Resetting firstRally makes the next RallyPoint assignment act as a spawn again,
        // including the battle cry.
        firstRally = true;
    }

    private void OnDisable()
    {
        combatController.OnDoneFollowingEnemy -= OnDoneFollowingEnemy;
        combatController.OnFollowingEnemyDied -= OnFollowingEnemyDied;
        combatController.OnAttackingEnemyDied -= OnAttackingEnemyDied;
        combatController.OnAttacked -= OnAttacked;
		combatController.OnFightingPosition -= OnFightingPosition;
        targetAcquisition.OnChangeTarget -= OnChangeTarget;
        targetAcquisition.OnNoTargetAvailable -= OnNoTargetAvailable;
        targetAcquisition.OnCurrentTargetOutOfRange -= OnCurrentTargetOutOfRange;
        animationController.OnDeathAnimationCompleted -= OnDeathAnimationCompleted;
        health.OnHealthDead -= OnHealthDead;
        health.OnHealthReduced -= OnHealthReduced;
        unitDamageReceiver.OnDamageTaken -= OnDamageTaken;

        // Turns fighting off, which also disables target acquisition and tells the combat
        // component to stop fighting.
        CanFight = false;
    }

    /// <summary>
    /// Regeneration is allowed only while idle; IdleExitState turns it back off.
    /// </summary>
    private IEnumerator IdleEnterState()
    {
        animationController.PlayIdle();
        regenController.CanRegenerate = true;
        yield break;
    }

    private void IdleUpdate()
    {
    }

    private IEnumerator IdleExitState()
    {
        regenController.CanRegenerate = false;
        yield break;
    }

    private IEnumerator FollowEnemyEnterState()
    {
        // The movement events are raised by name on this GameObject and bracket every moving
        // state, from enter to exit.
        MessagingExtension.RaiseEvent(this.gameObject, "EventMovementDetected");
        yield break;
    }

    private void FollowEnemyUpdate()
    {
        combatController.FollowEnemyUpdate();
    }

    private IEnumerator FollowEnemyExitState()
    {
        MessagingExtension.RaiseEvent(this.gameObject, "EventMovementStopped");
        yield break;
    }

    private IEnumerator PositionToBattleEnterState()
    {
        // SetupFightingPosition picks the flock slot on entry, before the first movement update
        // runs.
        combatController.SetupFightingPosition();
        MessagingExtension.RaiseEvent(this.gameObject, "EventMovementDetected");
        yield break;
    }

    private void PositionToBattleUpdate()
    {
        combatController.MoveToFightingPositionUpdate();
    }

    private IEnumerator PositionToBattleExitState()
    {
        MessagingExtension.RaiseEvent(this.gameObject, "EventMovementStopped");
        yield break;
    }

    private IEnumerator MoveToRallyPointEnterState()
    {
        // Plain assignment replaces any arrival callback the combat component left on the movement
        // controller.
        movementController.OnTargetLocationReached = OnRallyReached;
        movementController.targetLocation = rallyPoint;
        MessagingExtension.RaiseEvent(this.gameObject, "EventMovementDetected");
        yield break;
    }

    private void MoveToRallyPointUpdate()
    {
        movementController.speed = effectiveStats.GetCurrentStatValue(StatID.MoveSpeed, Modifier.CRITERIA_NONE);
        movementController.MoveUpdate();
    }

    private IEnumerator MoveToRallyPointExitState()
    {
        MessagingExtension.RaiseEvent(this.gameObject, "EventMovementStopped");
        yield break;
    }

    private IEnumerator AttackEnterState()
    {
        combatController.ResetAttackState();
        // Full-health recovery is off only while attacking and is restored on exit.
        regenController.canRecoverFullHealth = false;
        yield break;
    }

    private void AttackUpdate()
    {
        combatController.AttackUpdate();
    }

    private IEnumerator AttackExitState()
    {
        regenController.canRecoverFullHealth = true;
        yield break;
    }

    private IEnumerator DieEnterState()
    { 
        // Death disables the working components but not the animation controller, so the death
        // animation still plays and reports its completion.
        targetAcquisition.enabled = false;
        movementController.enabled = false;
        regenController.enabled = false;
        combatController.enabled = false;
        animationController.PlayDeath();
        yield break;
    }

    private void DieUpdate()
    {
    }

    private IEnumerator DieExitState()
    {
        yield break;
    }

	private void OnFightingPosition()
	{
		// Reaching the fighting slot leads to Attack, catching the monster leads to
		// PositionToBattle, and losing either monster sends the unit back toward the rally point.
		CurrentState = UnitState.Attack;
	}

    private void OnDoneFollowingEnemy()
    {
        CurrentState = UnitState.PositionToBattle;
    }

    private void OnFollowingEnemyDied()
    {
        CurrentState = UnitState.MoveToRallyPoint;
    }

    private void OnAttackingEnemyDied()
    {
        CurrentState = UnitState.MoveToRallyPoint;
    }

    private void OnAttacked()
    {
        soundController.PlayAttackSound();
    }

    private void OnSetSpawnRallyPoint()
    {
        // The spawn rally plays the battle cry and then behaves like any new rally point.
        soundController.PlayBattleCrySound();
        OnNewRallyPoint();
    }

    private void OnNewRallyPoint()
    {
        // The Notify calls below still release enemies when CanFight was already false, because in
        // that case the setter returns early.
        CanFight = false;
        CurrentState = UnitState.MoveToRallyPoint;
        combatController.NotifyDisengagedEnemy();
        combatController.NotifyUnfollowedEnemy();
    }

    private void OnRallyReached()
    {   
        // Fighting is enabled last, when the unit is already Idle at the rally point.
        CurrentState = UnitState.Idle;
        movementController.OnTargetLocationReached -= OnRallyReached;

        if (OnRallyPointReached != null)
        {
            OnRallyPointReached.Invoke(gameObject);
        }

        CanFight = true;
    }

    /// <summary>
    /// Returns whether the target was accepted. A unit that cannot fight, such as one walking to a
    /// rally point, rejects it and keeps its state.
    /// </summary>
    private bool OnChangeTarget(GameObject target)
    {
        if (CanFight)
        {
            combatController.FollowEnemy(target);
            CurrentState = UnitState.FollowEnemy;
            return true;
        }

        return false;
    }

    private void OnCurrentTargetOutOfRange()
    {
        // Releases both the followed and the engaged monster but leaves the current state
        // unchanged.
        combatController.NotifyDisengagedEnemy();
        combatController.NotifyUnfollowedEnemy();
    }

    private void OnNoTargetAvailable()
    {
        if (isDead) return;
        // For example, a unit 0.3 units from its rally point goes Idle, while one 2 units away
        // walks back first.
        if (Vector2DHelper.Is2DLocationNear(transform.position, rallyPoint, 0.5f))
        {
            CurrentState = UnitState.Idle;
        }
        else
        {
            CurrentState = UnitState.MoveToRallyPoint;
        }
        // Clears the current enemy last, after the state is chosen, and lets the fought or followed
        // one go: the spawner brings a dead monster back, and one still held would be skipped.
        targetAcquisition.SetCurrentEnemy(null);
        combatController.NotifyDisengagedEnemy();
        combatController.NotifyUnfollowedEnemy();
    }

    private void OnDeathAnimationCompleted()
    {
        if (OnDead != null)
        {
            OnDead.Invoke(gameObject);
        }
    }

    private void OnHealthDead()
    {
        // isDead ignores a second death event. The combat component's CanFight is set directly as
        // well, because this controller's setter returns early when fighting is already off.
        if (!isDead)
        {
            isDead = true;
            unitDamageReceiver.enabled = false;
            targetAcquisition.ClearEnemies();
            combatController.CanFight = false;
            CanFight = false;
            combatController.NotifyDisengagedEnemy();
            combatController.NotifyUnfollowedEnemy();
            CurrentState = UnitState.Die;
            soundController.PlayDeathSound();
            effectsController.RemoveAllEffects();
            // The collider stays off until OnEnable turns it back on.
            GetComponent<Collider>().enabled = false;
        }
    }

    private void OnHealthReduced(float damage)
    {
        // Runs on every health reduction, living or dying, and only gives visual and audio
        // feedback.
        healthBarController.FlashRed();
        soundController.PlayHurtSound();
    }

    private void OnDamageTaken(float damage, GameObject causeOfDamage)
    {
        // Each hit on a living unit resets the regeneration trigger cooldown.
        if (!isDead)
        {
            regenController.ResetRegenerationTriggerCooldown();
        }
    }

	public void UpdateUnitAppearance(int appearanceID)
	{
		// IDs 1 and 2 use the 0.9 scale with the health bar at 44. IDs 3 to 5 use 1.1 with the bar
		// at 50, and 4 and 5 also switch the animation set to Red or Gold. Any other ID changes
		// nothing.
		if (appearanceID == 1) {
			sprite.scale = new Vector3 (0.9f, 0.9f, 1f);
			healthbar.transform.localPosition = new Vector3 (0f, 44f, -1f);
		}
		else if (appearanceID == 2) {
			sprite.scale = new Vector3 (0.9f, 0.9f, 1f);
			healthbar.transform.localPosition = new Vector3 (0f, 44f, -1f);
		}
		else if (appearanceID == 3) {
			sprite.scale = new Vector3 (1.1f, 1.1f, 1f);
			healthbar.transform.localPosition = new Vector3 (0f, 50f, -1f);
		}
		else if (appearanceID == 4) {
            animationController.AnimType = UnitMeleeAnimationController.AnimationType.Red;
			sprite.scale = new Vector3 (1.1f, 1.1f, 1f);
			healthbar.transform.localPosition = new Vector3 (0f, 50f, -1f);
		}
		else if (appearanceID == 5) {
            animationController.AnimType = UnitMeleeAnimationController.AnimationType.Gold;
			sprite.scale = new Vector3 (1.1f, 1.1f, 1f);
			healthbar.transform.localPosition = new Vector3 (0f, 50f, -1f);
		}

	}

    /// <summary>
    /// Health is refilled right after MaxHP is set, so applying data leaves the unit at full
    /// health. The radar radius follows the data's AttackRadius.
    /// </summary>
    private void UpdateUnit()
    {
        UpdateUnitAppearance(unitData.Id);
        regenController.regenerationDelayInterval = unitData.IdleTimeToHeal;
        regenController.regenerationRate = unitData.HealRate;
        regenController.regenerationAmount = unitData.HealPercentage;
        health.MaxHP = unitData.Hp;
        health.RecoverFullHealth();
        unitUpgradeController.Upgrade(unitData);
        unitRadar.Radius = unitData.AttackRadius;
        soundController.PlayBattleCrySound();
    }
}
