/*
 * Drives one hero as a state machine over the HeroState values, wiring its sibling components
 * (movement, animation, health, hurt handling, combat, repairing and cave upgrading) to that
 * machine through their events. Taps, arrivals, combat, repair, upgrade and health events each
 * assign CurrentState, and the per-state enter, update and exit routines then switch on or off
 * what those components may do and choose the animation. UpdateHeroData copies a MainCaveman
 * record's numbers into the components. Handlers are attached in Awake, re-attached without
 * doubling in OnEnable and detached in OnDisable; Start enters Idle and only then lets the hero be
 * hurt.
 */
using UnityEngine;

[RequireComponent(typeof(HeroAnimationController))]
[RequireComponent(typeof(HeroMovementController))]
[RequireComponent(typeof(HeroHurtHandler))]
public class HeroStateController : FiniteStateMachineBase
{
    /// <summary>
    /// Message name broadcast from OnReachedDestination with this hero's GameObject and world
    /// position; the broadcast does not require a listener.
    /// </summary>
    public const string EventReachedDestination = "ReachedDestination";

    public enum HeroState
    {
        Idle,
        Move,
        Dance,
        Hurt,
        Wave,
        Combat
    }

    public int HeroID;

    /// <summary>
    /// State to restore when FreezeHero is cleared; it keeps its default, Idle (the first enum
    /// member), if freezing happened while CurrentState was still null.
    /// </summary>
    HeroState previousState;

    bool freezeHero = false;

    /// <summary>
    /// Freezing disables touch input, remembers the current state and forces Idle; unfreezing
    /// re-enables touch and restores the remembered state. Assigning the value it already has does
    /// nothing, so a second freeze cannot overwrite previousState with Idle.
    /// </summary>
    public bool FreezeHero
    {
        get
        {
            return freezeHero;
        }

        set
        {
            if (freezeHero != value)
            {
                freezeHero = value;
                heroTouchHandler.disableTouch = freezeHero;

                if (freezeHero == true)
                {
                    if (CurrentState != null)
                    {
                        previousState = (HeroState)CurrentState;
                    }

                    CurrentState = HeroState.Idle;
                }
                else
                {
                    CurrentState = previousState;
                }
            }
        }
    }

    public HeroSoundController heroSoundController;
    public HeroAnimationController animationController;
    public HeroMovementController movementController;
    public HeroHurtHandler heroHurtHandler;
    public PlayerCurrencyDropper playerCurrencyDropper;
    public HealthBarController healthBarController;
    public Health health;
    public UnitRegeneration regeneration;
    public HeroDamageReceiver damageReceiver;
    public HeroTouchHandler heroTouchHandler;
    public HeroCaveUpgrader heroCaveUpgrader;
    public EffectsController effectsController;
    public HeroRangedCombatController rangedCombatController;
    public HeroMeleeCombatController meleeCombatController;
    public HeroObjectRepairer heroObjectRepairer;
    public HeroMonsterCollisionHandler heroMonsterCollisionHandler;

    EffectiveStatsHandler effectiveStatsHandler;
    Stats stats;
    public NetworkInterpolatedTransfrom transformInterpolation;
    /// <summary>
    /// Set by OnTakingDamage and read by OnHealthDead to decide how many pebbles the hero drops.
    /// </summary>
    GameObject lastSourceOfDamage;

    MainCaveman heroData = null;

    /// <summary>
    /// World point from the latest tap, used as the move target when the Move state is entered.
    /// </summary>
    Vector3 tapLocation = Vector3.zero;
    /// <summary>
    /// Facing used to pick the idle animation on entering Idle; updated on direction changes and
    /// whenever a move starts.
    /// </summary>
    Direction currentDirection;

    CaveUpgrader contactedUpgrader = null;

    /// <summary>
    /// Mirrored into heroMonsterCollisionHandler.CanGetHurt at every change; false from Awake until
    /// Start and while hurt or getting up.
    /// </summary>
    bool canGetHurt;

    /// <summary>
    /// Copied to heroMonsterCollisionHandler only in Awake, so later changes to these two fields
    /// are not passed on.
    /// </summary>
    public float collidableDistance = 25f;
    public float collidableZDistance = 0.5f;

    public MainCaveman HeroData
    {
        get
        {
            return heroData;
        }
    }

    /// <summary>
    /// The getter returns the effective value from EffectiveStatsHandler, while the setter writes
    /// the base Stats value, so a value read back after setting can differ when modifiers apply.
    /// </summary>
    public float MoveSpeed
    {
        get
        {
            return effectiveStatsHandler.GetCurrentStatValue(StatID.MoveSpeed, Modifier.CRITERIA_NONE);
        }

        set
        {
            stats.MovementSpeed = value;
        }
    }

    /// <summary>
    /// BlinkInterval, BlinkDuration and HurtCooldown store nothing here; they read and write the
    /// fields on heroHurtHandler.
    /// </summary>
    public float BlinkInterval
    {
        get
        {
            return heroHurtHandler.blinkInterval;
        }

        set
        {
            heroHurtHandler.blinkInterval = value;
        }
    }

    public float BlinkDuration
    {
        get
        {
            return heroHurtHandler.blinkDuration;
        }

        set
        {
            heroHurtHandler.blinkDuration = value;
        }
    }

    public float HurtCooldown
    {
        get
        {
            return heroHurtHandler.hurtCooldownDuration;
        }

        set
        {
            heroHurtHandler.hurtCooldownDuration = value;
        }
    }

    /// <summary>
    /// Creates an empty RepairData on first read if the repairer has none, so callers such as
    /// UpdateHeroData never get null.
    /// </summary>
    public RepairData RepairData
    {
        get
        {
            if(heroObjectRepairer.repairData == null)
            {
                heroObjectRepairer.repairData = new RepairData();
            }

            return heroObjectRepairer.repairData;
        }

        set
        {
            heroObjectRepairer.repairData = value;
        }
    }

    /// <summary>
    /// Copies one hero record into every component. Health is set to full by giving CurrentHP the
    /// same value as MaxHP. Combat settings are written only to the combat controllers that are
    /// present; the ranged one also receives the animation controller and the air damage
    /// multiplier, which the melee one does not.
    /// </summary>
    public void UpdateHeroData(MainCaveman data)
    {
        heroData = data;
        MoveSpeed = data.MoveSpeed;
        BlinkDuration = data.BlinkTime;
        BlinkInterval = data.BlinkInterval;
        HurtCooldown = data.DropCooldown;
        health.MaxHP = data.Health;
        health.CurrentHP = data.Health;
        regeneration.regenerationDelayInterval = data.IdleTimeToHeal;
        regeneration.regenerationRate = data.HealRate;
        regeneration.regenerationAmount = data.HealPercentage;
        RepairData.RepairRate = data.RepairRate;
		heroHurtHandler.deathTime = data.DeathTime;

        if(meleeCombatController != null)
        {
            meleeCombatController.AttackRadius = data.AttackRadius;
            meleeCombatController.AttackDamage = data.AttackDamage;
            meleeCombatController.BaseAttackTime = data.BaseAttackTime;
        }

        if(rangedCombatController != null)
        {
            rangedCombatController.heroAnimationController = animationController;
            rangedCombatController.AttackRadius = data.AttackRadius;
            rangedCombatController.BaseAttackTime = data.BaseAttackTime;
            rangedCombatController.AttackDamage = data.AttackDamage;
            rangedCombatController.DamageMultiplier = data.AirDamageMultiplier;
        }

    }

    /// <summary>
    /// Attaches all event handlers and caches the stats components. Hurting stays off until Start,
    /// and ranged fighting stays off until Idle is entered.
    /// </summary>
    void Awake()
    {
        animationController.OnAnimationComplete += OnHeroAnimationComplete;
        animationController.OnAttackAnimationLanded += OnHeroAnimationAttackLanded;
        movementController.OnChangedDirection += OnChangedDirection;
        movementController.OnReachedDestination += OnReachedDestination;
        heroTouchHandler.didTap += OnTap;
        heroHurtHandler.OnHeroGotUp += OnHeroGotUp;
        health.OnHealthChanged += OnHealthChanged;
        health.OnHealthReduced += OnHealthReduced;
        health.OnHealthDead += OnHealthDead;
        // Turned off here; health is filled explicitly through health.RecoverFullHealth in
        // RecoverHealth.
        regeneration.canRecoverFullHealth = false;
        heroCaveUpgrader.OnStartUpgrading += OnHeroStartUpradingCave;
        heroCaveUpgrader.OnStopUpgrading += OnHeroStopUpgradingCave;

        if(meleeCombatController != null)
        {
            meleeCombatController.OnFollowEnemy += OnFollowEnemy;
            meleeCombatController.OnFightEnemyAtPosition += OnFightEnemyAtPosition;
            meleeCombatController.OnAttackEnemy += OnAttackEnemy;
            meleeCombatController.OnEnemyLost += OnEnemyLost;
        }

        if(damageReceiver != null)
        {
            damageReceiver.HeroTakingDamage += OnTakingDamage;
        }

        canGetHurt = false;

        effectiveStatsHandler = GetComponent<EffectiveStatsHandler>();
        stats = GetComponent<Stats>();

        if (rangedCombatController != null)
        {
            rangedCombatController.CanFight = false;
        }

        heroObjectRepairer.OnStartRepairing += OnHeroStartRepairing;
        heroObjectRepairer.OnStopRepairing += OnHeroStopRepairing;

        if(heroMonsterCollisionHandler != null)
        {
            heroMonsterCollisionHandler.CanGetHurt = canGetHurt;
            heroMonsterCollisionHandler.collidableDistance = collidableDistance;
            heroMonsterCollisionHandler.collidableZDistance = collidableZDistance;
            // The collision callback is assigned with "=", not added, so the handler holds exactly
            // this one callback and OnDisable can clear it by setting null.
            heroMonsterCollisionHandler.OnCollidedWithMonster = OnCollidedWithMonster;
        }

    }

    void OnEnable()
    {
        // Handlers are removed first so that the subscriptions made in Awake are not doubled.
        animationController.OnAnimationComplete -= OnHeroAnimationComplete;
        animationController.OnAnimationComplete += OnHeroAnimationComplete;
        animationController.OnAttackAnimationLanded -= OnHeroAnimationAttackLanded;
        animationController.OnAttackAnimationLanded += OnHeroAnimationAttackLanded;

        movementController.OnChangedDirection -= OnChangedDirection;
        movementController.OnChangedDirection += OnChangedDirection;
        movementController.OnReachedDestination -= OnReachedDestination;
        movementController.OnReachedDestination += OnReachedDestination;
        // Components switched off in OnDisable are switched back on here together with their
        // subscriptions.
        movementController.enabled = true;

        heroTouchHandler.didTap -= OnTap;
        heroTouchHandler.didTap += OnTap;
        heroTouchHandler.enabled = true;

        heroHurtHandler.OnHeroGotUp -= OnHeroGotUp;
        heroHurtHandler.OnHeroGotUp += OnHeroGotUp;

        health.OnHealthChanged -= OnHealthChanged;
        health.OnHealthChanged += OnHealthChanged;
        health.OnHealthReduced -= OnHealthReduced;
        health.OnHealthReduced += OnHealthReduced;
        health.OnHealthDead -= OnHealthDead;
        health.OnHealthDead += OnHealthDead;

        heroCaveUpgrader.OnStartUpgrading -= OnHeroStartUpradingCave;
        heroCaveUpgrader.OnStartUpgrading += OnHeroStartUpradingCave;
        heroCaveUpgrader.OnStopUpgrading -= OnHeroStopUpgradingCave;
        heroCaveUpgrader.OnStopUpgrading += OnHeroStopUpgradingCave;

        if(damageReceiver != null)
        {
            damageReceiver.HeroTakingDamage -= OnTakingDamage;
            damageReceiver.HeroTakingDamage += OnTakingDamage;
            damageReceiver.enabled = true;
        }

        if(meleeCombatController != null)
        {
            meleeCombatController.enabled = true;
            meleeCombatController.OnFollowEnemy -= OnFollowEnemy;
            meleeCombatController.OnFollowEnemy += OnFollowEnemy;
            meleeCombatController.OnFightEnemyAtPosition -= OnFightEnemyAtPosition;
            meleeCombatController.OnFightEnemyAtPosition += OnFightEnemyAtPosition;
            meleeCombatController.OnAttackEnemy -= OnAttackEnemy;
            meleeCombatController.OnAttackEnemy += OnAttackEnemy;
            meleeCombatController.OnEnemyLost -= OnEnemyLost;
            meleeCombatController.OnEnemyLost += OnEnemyLost;
        }

        if (rangedCombatController != null)
        {
            rangedCombatController.enabled = true;
        }

        heroObjectRepairer.OnStartRepairing -= OnHeroStartRepairing;
        heroObjectRepairer.OnStartRepairing += OnHeroStartRepairing;
        heroObjectRepairer.OnStopRepairing -= OnHeroStopRepairing;
        heroObjectRepairer.OnStopRepairing += OnHeroStopRepairing;

        if(heroMonsterCollisionHandler != null)
        {
            heroMonsterCollisionHandler.OnCollidedWithMonster = OnCollidedWithMonster;
        }

        // Plays pickup sounds for collected currency; removed again in OnDisable.
        Messenger<Collector>.AddListener("EventCollectedCurrency", OnCurrencyCollected);
    }

    /// <summary>
    /// Mirrors OnEnable: detaches every handler and disables the components it drives, so a
    /// disabled hero neither moves, takes taps, fights nor receives damage through damageReceiver.
    /// </summary>
    void OnDisable()
    {
        animationController.OnAnimationComplete -= OnHeroAnimationComplete;
        animationController.OnAttackAnimationLanded -= OnHeroAnimationAttackLanded;

        movementController.OnChangedDirection -= OnChangedDirection;
        movementController.OnReachedDestination -= OnReachedDestination;
        movementController.enabled = false;

        heroTouchHandler.didTap -= OnTap;
        heroTouchHandler.enabled = false;

        heroHurtHandler.OnHeroGotUp -= OnHeroGotUp;

        health.OnHealthChanged -= OnHealthChanged;
        health.OnHealthReduced -= OnHealthReduced;
        health.OnHealthDead -= OnHealthDead;

        heroCaveUpgrader.OnStartUpgrading -= OnHeroStartUpradingCave;
        heroCaveUpgrader.OnStopUpgrading -= OnHeroStopUpgradingCave;

        if(damageReceiver != null)
        {
            damageReceiver.HeroTakingDamage -= OnTakingDamage;
            damageReceiver.enabled = false;
        }

        if(meleeCombatController != null)
        {
            meleeCombatController.enabled = false;
            meleeCombatController.OnFollowEnemy -= OnFollowEnemy;
            meleeCombatController.OnFightEnemyAtPosition -= OnFightEnemyAtPosition;
            meleeCombatController.OnAttackEnemy -= OnAttackEnemy;
            meleeCombatController.OnEnemyLost -= OnEnemyLost;
        }

        if (rangedCombatController != null)
        {
            rangedCombatController.enabled = false;
        }

        heroObjectRepairer.OnStartRepairing -= OnHeroStartRepairing;
        heroObjectRepairer.OnStopRepairing -= OnHeroStopRepairing;

        Messenger<Collector>.RemoveListener("EventCollectedCurrency", OnCurrencyCollected);

        if(heroMonsterCollisionHandler != null)
        {
            heroMonsterCollisionHandler.OnCollidedWithMonster = null;
        }
    }

    void Start()
    {
        // Facing starts south, so the first Idle entry plays the south idle animation.
        currentDirection = Direction.South;
        CurrentState = HeroState.Idle;

        // Hurting is enabled only after the first Idle state is set.
        canGetHurt = true;

        if(heroMonsterCollisionHandler != null)
        {
            heroMonsterCollisionHandler.CanGetHurt = canGetHurt;
        }

        // Another player's hero arrives after the GameController filled its hero list at Start.
        GameController gameController = FindObjectOfType<GameController>();
        // The Contains check keeps a hero from being listed twice if GameController already added
        // it.
        if(gameController != null && !gameController.heroList.Contains(gameObject))
        {
            gameController.heroList.Add(gameObject);
        }
    }

    /// <summary>
    /// Each contact deals 1 damage through damageReceiver unless the hurt handler reports the hero
    /// already hurting, so repeated contacts during the hurt sequence are ignored.
    /// </summary>
    void OnCollidedWithMonster(GameObject monster)
    {
        if(heroHurtHandler.IsHurting == false)
        {
            damageReceiver.TakeDamage(1.0f, monster);
        }
    }

    #region Idle
    /// <summary>
    /// Idle is the only state that turns regeneration on, enables ranged fighting, and re-enables
    /// upgrading and repairing after Move, Dance, Hurt or Combat disabled them.
    /// </summary>
    System.Collections.IEnumerator IdleEnterState()
    {
        gameObject.RaiseEvent("EventMovementStopped");
        regeneration.CanRegenerate = true;
        movementController.showLocationMarker = true;

        if (meleeCombatController != null)
        {
            meleeCombatController.CanFight = true;
        }

        if (rangedCombatController != null)
        {
            rangedCombatController.CanFight = true;
        }

        UpdateIdleAnimation(currentDirection);
        heroCaveUpgrader.CanUpgrade = true;
        heroObjectRepairer.CanRepair = true;

        yield break;
    }

    void IdleUpdate()
    {
    }

    /// <summary>
    /// Regeneration and ranged fighting are limited to Idle; melee CanFight is left unchanged here
    /// and is cleared by the next state where needed.
    /// </summary>
    System.Collections.IEnumerator IdleExitState()
    {
        regeneration.CanRegenerate = false;

        if(rangedCombatController != null)
        {
            rangedCombatController.CanFight = false;
        }

        yield break;
    }
    #endregion


    #region Move
    /// <summary>
    /// Fighting, upgrading and repairing are disabled while walking. The target comes from
    /// tapLocation, so OnTap must set it before switching to Move; the facing and move animation
    /// follow the direction the movement controller picks.
    /// </summary>
    System.Collections.IEnumerator MoveEnterState()
    {
        if (meleeCombatController != null)
        {
            meleeCombatController.CanFight = false;
        }

        heroCaveUpgrader.CanUpgrade = false;
        heroObjectRepairer.CanRepair = false;

        heroSoundController.PlayMoveSound();

        movementController.TargetLocation = tapLocation;
        movementController.Move();
        currentDirection = movementController.Direction;
        UpdateMoveAnimation(movementController.Direction);
        gameObject.RaiseEvent("EventMovementDetected");

        yield break;
    }

    /// <summary>
    /// Re-reads the effective speed every update so speed modifiers added or removed mid-walk take
    /// effect at once.
    /// </summary>
    void MoveUpdate()
    {
        movementController.speed = effectiveStatsHandler.GetCurrentStatValue(StatID.MoveSpeed, Modifier.CRITERIA_NONE);
    }

    System.Collections.IEnumerator MoveExitState()
    {
        // Halts the walk whatever the next state is, for example when a tap is overridden by a
        // hurt or freeze.
        movementController.Stop();

        yield break;
    }
    #endregion

    #region Dance
    /// <summary>
    /// Entered when an upgrade or repair starts; upgrading and repairing stay enabled here because
    /// Idle enabled them and Dance does not clear them until it exits.
    /// </summary>
    System.Collections.IEnumerator DanceEnterState()
    {
        gameObject.RaiseEvent("EventMovementStopped");

        if (meleeCombatController != null)
        {
            meleeCombatController.CanFight = false;
        }

        animationController.PlayDance();

        yield break;
    }

    void DanceUpdate()
    {
    }

    /// <summary>
    /// Leaving the dance disables upgrading and repairing; Idle enables them again.
    /// </summary>
    System.Collections.IEnumerator DanceExitState()
    {
        heroCaveUpgrader.CanUpgrade = false;
        heroObjectRepairer.CanRepair = false;

        yield break;
    }
    #endregion

    #region Hurt

	/// <summary>
	/// Blocks melee, repairing, upgrading, monster hits and tap-to-move, stops walking and starts
	/// the hurt animation and sound. OnHealthDead enters this state.
	/// </summary>
	System.Collections.IEnumerator HurtEnterState()
	{
        gameObject.RaiseEvent("EventMovementStopped");

        if (meleeCombatController != null)
        {
            meleeCombatController.CanFight = false;
        }

        canGetHurt = false;

        if(heroMonsterCollisionHandler != null)
        {
            heroMonsterCollisionHandler.CanGetHurt = canGetHurt;
        }

		heroObjectRepairer.CanRepair = false;
		heroCaveUpgrader.CanUpgrade = false;

		heroHurtHandler.PlayHurtAnimation();
		movementController.Stop();
		heroSoundController.PlayHurtSound();
		heroTouchHandler.canMove = false;
		yield break;
	}
	
	void HurtUpdate()
	{
	}

    /// <summary>
    /// Restores tap-to-move and monster hits. RecoverHealth leaves Hurt by switching to Idle, then
    /// sets canGetHurt again itself.
    /// </summary>
    System.Collections.IEnumerator HurtExitState()
    {
        heroTouchHandler.canMove = true;
        canGetHurt = true;

        if(heroMonsterCollisionHandler != null)
        {
            heroMonsterCollisionHandler.CanGetHurt = canGetHurt;
        }

        yield break;
    }
    #endregion

    #region Wave

    System.Collections.IEnumerator WaveEnterState()
    {
        gameObject.RaiseEvent("EventMovementStopped");

        if (meleeCombatController != null)
        {
            meleeCombatController.CanFight = false;
        }

        animationController.PlayWave();

        yield break;
    }

    void WaveUpdate()
    {
    }

    System.Collections.IEnumerator WaveExitState()
    {
        yield break;
    }

    #endregion

    #region Combat

    /// <summary>
    /// While chasing an enemy, arriving at the target must not switch the hero to Idle, so the
    /// arrival handler is detached here and re-attached in CombatExitState. Melee CanFight is left
    /// as Idle set it, because combat is entered only from Idle.
    /// </summary>
    System.Collections.IEnumerator CombatEnterState()
    {
        gameObject.RaiseEvent("EventMovementStopped");

        heroCaveUpgrader.CanUpgrade = false;
        heroObjectRepairer.CanRepair = false;

        movementController.OnReachedDestination -= OnReachedDestination;

        yield break;
    }

    /// <summary>
    /// Same per-update speed refresh as MoveUpdate, since combat also walks toward the enemy.
    /// </summary>
    void CombatUpdate()
    {
        movementController.speed = effectiveStatsHandler.GetCurrentStatValue(StatID.MoveSpeed, Modifier.CRITERIA_NONE);
    }

    /// <summary>
    /// Stops any chase and restores the arrival handler that CombatEnterState removed.
    /// </summary>
    System.Collections.IEnumerator CombatExitState()
    {

        movementController.Stop();
        movementController.OnReachedDestination += OnReachedDestination;

        yield break;
    }

    #endregion

    #region Touch Event Handlers

    /// <summary>
    /// The tap arrives in screen coordinates and is converted to world space with the main camera
    /// before Move is entered.
    /// </summary>
    void OnTap(Vector3 location)
    {
        movementController.showLocationMarker = true;
        tapLocation = Camera.main.ScreenToWorldPoint(location);
        CurrentState = HeroState.Move;
    }

    #endregion

    #region Movement Event Handlers

    void OnChangedDirection(Direction direction)
    {
        currentDirection = direction;
        UpdateMoveAnimation(direction);
    }

    /// <summary>
    /// Reaching a tapped destination ends the move in Idle, then broadcasts the arrival.
    /// </summary>
    void OnReachedDestination()
    {
        CurrentState = HeroState.Idle;
        Messenger<GameObject, Vector3>.Broadcast(EventReachedDestination, gameObject, transform.position, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    #endregion

    #region Animation Event Handlers

    void OnHeroAnimationComplete(string clipName)
    {
    }

    /// <summary>
    /// Lets the melee controller apply the hit when the attack animation reaches its impact point.
    /// </summary>
    void OnHeroAnimationAttackLanded(string clipName)
    {
        meleeCombatController.AttackHit();
    }

    #endregion

    #region HurtEvent Handlers

    /// <summary>
    /// Clears effects, turns the collider off and blocks monster hits, then after 0.3 seconds
    /// RecoverHealth restores the hero. The collider stays off for that gap.
    /// </summary>
    void OnHeroGotUp()
    {
        effectsController.RemoveAllEffects();

	    Collider collider = GetComponent<Collider>();
	    collider.enabled = false;

        regeneration.enabled = true;
        canGetHurt = false;

        if(heroMonsterCollisionHandler != null)
        {
            heroMonsterCollisionHandler.CanGetHurt = canGetHurt;
        }
        Invoke("RecoverHealth", 0.3f);
    }

    /// <summary>
    /// Switches to Idle before setting canGetHurt, because leaving Hurt also sets it; health is
    /// refilled and the collider turned back on last.
    /// </summary>
    void RecoverHealth()
    {
        CurrentState = HeroState.Idle;
        canGetHurt = true;

        if(heroMonsterCollisionHandler != null)
        {
            heroMonsterCollisionHandler.CanGetHurt = canGetHurt;
        }

        if(rangedCombatController != null)
        {
            // Asks the ranged controller's rock detector to look again for a rock after the hero
            // gets up.
            rangedCombatController.rockDetector.RecheckForRock();
        }

        health.RecoverFullHealth();

	    Collider collider = GetComponent<Collider>();
	    collider.enabled = true;
    }

    #endregion

    #region Health Event Handlers

    void OnHealthChanged()
    {
    }

    void OnHealthReduced(float damage)
    {
		healthBarController.FlashRed();
    }

    /// <summary>
    /// On death regeneration stops and the hero enters Hurt, then pebbles are dropped based on what
    /// last damaged it. With an effect holder whose PebblePercentDropped is above zero, that
    /// percentage of the player's pebbles is dropped, rounded down: 250 pebbles at 7 gives 250 ×
    /// 0.07 = 17.5, so 17. An effect holder without a positive percentage uses the default drop, a
    /// source with only a MonsterPebbleDropPenalty drops that fixed amount, a source with neither
    /// drops nothing, and no recorded source uses the default drop.
    /// </summary>
    void OnHealthDead()
    {
        regeneration.enabled = false;
        CurrentState = HeroState.Hurt;

        if(lastSourceOfDamage != null)
        {
            MapObjectEffectDataHolder dataHolder = lastSourceOfDamage.GetComponent<MapObjectEffectDataHolder>();
            MonsterPebbleDropPenalty monsterPebbleDropPenalty = lastSourceOfDamage.GetComponent<MonsterPebbleDropPenalty>();

            if(dataHolder != null)
            {
                MapObjectEffect mapObjectEffect = dataHolder.mapObjectEffectData;

                if (mapObjectEffect != null && mapObjectEffect.PebblePercentDropped > 0)
                {
                    float pebbles = playerCurrencyDropper.playerCurrency.Pebbles * (mapObjectEffect.PebblePercentDropped *0.01f);
                    int pebblesToDrop = Mathf.FloorToInt(pebbles);
                    playerCurrencyDropper.DropPebbles(pebblesToDrop);
                }
                else
                {
                    playerCurrencyDropper.DropPebbles();
                }
            }
            else if(monsterPebbleDropPenalty != null)
            {
                playerCurrencyDropper.DropPebbles(monsterPebbleDropPenalty.PebbleDropPenalty);
            }
        }
        else
        {
            playerCurrencyDropper.DropPebbles();
        }
    }

	/// <summary>
	/// Any damage restarts the idle wait before regeneration. The source is stored before
	/// health.Reduce so that, if the reduction raises OnHealthDead, the handler sees this source.
	/// </summary>
	void OnTakingDamage(float damage, GameObject sourceOfDamage)
	{
        regeneration.ResetRegenerationTriggerCooldown();
        lastSourceOfDamage = sourceOfDamage;
		health.Reduce(damage);
	}

    #endregion

    #region Animation Helper Methods

    /// <summary>
    /// Only the four compass directions have move animations; any other Direction value leaves the
    /// current animation playing. UpdateIdleAnimation follows the same rule.
    /// </summary>
    void UpdateMoveAnimation(Direction direction)
    {
        switch (direction)
        {
            case Direction.North:
                animationController.PlayMoveNorth();
                break;
            case Direction.East:
                animationController.PlayMoveEast();
                break;
            case Direction.West:
                animationController.PlayMoveWest();
                break;
            case Direction.South:
                animationController.PlayMoveSouth();
                break;
            default:
                break;
        }
    }

    void UpdateIdleAnimation(Direction direction)
    {
        switch (direction)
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
            default:
                break;
        }
    }

    #endregion

    #region Sound Methods

    /// <summary>
    /// Only flowers and pebbles have pickup sounds; other loot types play nothing.
    /// </summary>
    void OnCurrencyCollected(Collector loot)
    {
        switch (loot.Type)
        {
            case LootType.Flower:
                heroSoundController.PlayPickFlowerSound();
                break;
            case LootType.Pebble:
                heroSoundController.PlayPickPebbleSound();
                break;
        }
    }

    #endregion

    /// <summary>
    /// Starting a cave upgrade switches to Dance unless the hero is already dancing, so Dance is
    /// never entered twice in a row from this handler.
    /// </summary>
    void OnHeroStartUpradingCave()
    {
        HeroState current = (HeroState)CurrentState;

        if (current != HeroState.Dance)
        {
            CurrentState = HeroState.Dance;
        }
    }

    /// <summary>
    /// Stopping an upgrade forces Idle from any other state, unlike OnHeroStopRepairing, which only
    /// leaves Dance.
    /// </summary>
    void OnHeroStopUpgradingCave()
    {
        HeroState current = (HeroState)CurrentState;
        if (current != HeroState.Idle)
        {
            CurrentState = HeroState.Idle;
        }
    }

    void OnHeroStartRepairing()
    {
        HeroState current = (HeroState)CurrentState;

        if (current != HeroState.Dance)
        {
            CurrentState = HeroState.Dance;
        }
    }

    /// <summary>
    /// Returns to Idle only if the hero is still dancing, so a stop that arrives after a move or
    /// hurt has begun does not cut that state short.
    /// </summary>
    void OnHeroStopRepairing()
    {
        HeroState current = (HeroState)CurrentState;

        if (current == HeroState.Dance)
        {
            CurrentState = HeroState.Idle;
        }
    }

    /// <summary>
    /// A chase starts only from Idle, so it cannot interrupt walking, dancing or being hurt. Combat
    /// is entered before Move is called, so the arrival handler is already detached when the chase
    /// begins; the location marker is hidden because the target is the enemy, not a tap.
    /// </summary>
    void OnFollowEnemy(Vector3 enemyPosition)
    {
        if ((HeroState)CurrentState == HeroState.Idle)
        {
            CurrentState = HeroState.Combat;
            movementController.showLocationMarker = false;
            movementController.TargetLocation = enemyPosition;
            movementController.Move();
            currentDirection = movementController.Direction;
            heroSoundController.PlayMoveSound();
            UpdateMoveAnimation(movementController.Direction);
        }
    }

    void OnEnemyChangePosition(Vector3 enemyPosition)
    {
         movementController.TargetLocation = enemyPosition;
    }

    /// <summary>
    /// Losing the enemy ends combat in Idle, and CombatExitState stops the chase and re-attaches
    /// the arrival handler.
    /// </summary>
    void OnEnemyLost()
    {
        CurrentState = HeroState.Idle;
    }

    /// <summary>
    /// Retargets an ongoing walk to the battle position without restarting it.
    /// </summary>
    void OnFightEnemyAtPosition(Vector3 battlePosition)
    {
        movementController.TargetLocation = battlePosition;
    }

    /// <summary>
    /// Movement is stopped for every attack, but only East and West have attack animations; other
    /// directions play none.
    /// </summary>
    void OnAttackEnemy(Direction attackDirection)
    {
        movementController.Stop();

        switch (attackDirection)
        {
            case Direction.East:
                animationController.PlayAttackEast();
                break;

            case Direction.West:
                animationController.PlayAttackWest();
                break;
        }
    }
}
