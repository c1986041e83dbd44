/*
 * Makes a ranged hero throw projectiles, but only while rockDetector reports a rock, because rock
 * events switch targetAcquisition on and off. Acquired or chosen targets set isAttacking, and
 * Update then calls ShootProjectile every frame. Each throw picks an animation by angle, and
 * animation events launch the projectile and mark the throw complete after a short delay.
 * Projectile hits deal damage, multiplied for flying monsters. A new throw needs the base cooldown
 * to be clear and the previous animation to be complete.
 */
using System;
using System.Collections;
using UnityEngine;

public class HeroRangedCombatController : CombatController
{
	public HeroRockDetector rockDetector;
	public RadiusPreviewsHandler radiusPreviewHandler;
	public UnitProjectileMotionController projectileMotionController;
    public HeroAnimationController heroAnimationController;
	
	/// <summary>
	/// Applied only when the target's MonsterType is Flying; other targets take the damage ×1.
	/// </summary>
	public float DamageMultiplier;
	/// <summary>
	/// Gates targetAcquisition.enabled in CanFight, EnableCombat and the rock enter handler.
	/// </summary>
	public bool rockDetected;
    Direction currentDirection;
    bool isAttacking = false;
    /// <summary>
    /// Reset to true whenever fighting or combat is re-enabled, so an interrupted throw cannot
    /// leave new throws blocked.
    /// </summary>
    bool attackCompleted = true;
	
	public override bool CanFight 
	{
		get 
		{
			return base.CanFight;
		}
		set
		{
			// Unlike the melee controller, this applies its side effects on every set, even when
			// the value is unchanged.
			base.CanFight = value;
			if (base.CanFight) 
			{
				targetAcquisition.enabled = rockDetected;
				targetAcquisition.Refresh();
                attackCompleted = true;
			}
			else 
			{
				targetAcquisition.enabled = false;
				StopHostilities();
			}
		}
	}
	
	public override bool EnableCombat 
	{
		get 
		{
			return base.EnableCombat;
		}
		set
		{
			base.EnableCombat = value;
			if (base.EnableCombat)
			{
				rockDetector.RecheckForRock();
				targetAcquisition.enabled = rockDetected;
				targetAcquisition.Refresh();
                attackCompleted = true;
			}
			else 
			{
				// Disabling combat reuses the rock exit path: acquisition off, hostilities
				// stopped, preview hidden. The handler ignores its argument, so null is passed.
				OnRockExitVicinity(null);
			}
		}
	}
	
	protected override void Awake ()
	{	
		base.Awake();
	}
	
	protected override void Start ()
	{
		base.Start();
		targetAcquisition.KeepTargetingInRange = true;
		targetAcquisition.IsHoming = false;		
	}
	
	private void Update()
	{
        if (isAttacking)
        {
            ShootProjectile();
        }
	}
	
	protected override void OnEnable ()
	{
		base.OnEnable();
		
		rockDetector.OnRockInVicinity += OnRockEnterVicinity;
		rockDetector.OnRockOutOfVicinity += OnRockExitVicinity;
		
		projectileMotionController.OnProjectileHitEnemy += OnProjectileHit;

        heroAnimationController.OnThrowProjectile += OnThrowProjectile;
        heroAnimationController.OnThrowAttackCompleted += OnAttackCompleted;
	}
	
	protected override void OnDisable ()
	{
		base.OnDisable();
		
		rockDetector.OnRockInVicinity -= OnRockEnterVicinity;
		rockDetector.OnRockOutOfVicinity -= OnRockExitVicinity;
		
		projectileMotionController.OnProjectileHitEnemy -= OnProjectileHit;

        heroAnimationController.OnThrowProjectile -= OnThrowProjectile;
        heroAnimationController.OnThrowAttackCompleted -= OnAttackCompleted;
	}
	
	protected override void OnTargetAcquired (GameObject enemy)
	{
		base.OnTargetAcquired (enemy);
		currentTarget = enemy;
		// Setting the target and raising the flag is enough; the throws themselves come from
		// Update.
		EngageInCombat();
	}
	
	protected override void OnTargetChosen (GameObject enemy)
	{
		base.OnTargetChosen (enemy);
		currentTarget = enemy;
		EngageInCombat();
	}
	
	protected override void OnTargetLost (GameObject enemy)
	{
		base.OnTargetLost (enemy);
		// Only the target is cleared; the next ShootProjectile sees null, stops attacking and
		// refreshes acquisition.
		currentTarget = null;
	}
	
	private void EngageInCombat()
	{
		if (CanFight && !isAttacking)
		{
			isAttacking = true;
		}
	}
	
	private void StopHostilities() 
	{
		isAttacking = false;
        currentTarget = null;
	}

    private void ShootProjectile()
    {
        // The target is checked each frame, so a dead, inactive or lost target ends the attack and
        // triggers a new search.
        if (currentTarget == null || currentTarget.GetComponent<Health>().IsDead() || !currentTarget.activeSelf)
        {
            isAttacking = false;
            targetAcquisition.Refresh();
            return;
        }

        if (!attackOnCooldown && attackCompleted)
        {
            attackCompleted = false;
            attackOnCooldown = true;
            
            // Assumes degrees within -180..180. Shared boundaries go to the first matching branch:
            // 30 gives the side-right throw facing East, and -90 the front-left throw facing
            // South. For an angle matching no branch, the animation and direction stay unchanged
            // while the cooldown still starts.
            float angle = Vector2DHelper.AngleFromPointToPoint(transform.position, currentTarget.transform.position);
            if (angle >= -30 && angle <= 30)
            {
                heroAnimationController.PlayThrowSideRight();
                currentDirection = Direction.East;
            }
            else if (angle >= 30 && angle <= 90)
            {
                heroAnimationController.PlayThrowBackRight();
                currentDirection = Direction.North;
            }
            else if (angle >= 90 && angle <= 150)
            {
                heroAnimationController.PlayThrowBackLeft();
                currentDirection = Direction.North;
            }
            else if (angle >= 150 || angle <= -150)
            {
                heroAnimationController.PlayThrowSideLeft();
                currentDirection = Direction.West;
            }
            else if (angle >= -150 && angle <= -90)
            {
                heroAnimationController.PlayThrowFrontLeft();
                currentDirection = Direction.South;
            }
            else if (angle >= -90 && angle <= -30)
            {
                heroAnimationController.PlayThrowFrontRight();
                currentDirection = Direction.South;
            }

            StartCoroutine(coAttackCooldown());
        }
    }
	
	private void OnRockEnterVicinity(GameObject rock)
	{
		rockDetected = true;
		
		if (CanFight)
		{
			targetAcquisition.enabled = rockDetected;
		}
		
		if (EnableCombat)
		{
            radiusPreviewHandler.ShowAttackRadiusPreview(AttackRadius);
		}
	}
	
	private void OnRockExitVicinity(GameObject rock)
	{
		targetAcquisition.enabled = rockDetected = false;
		StopHostilities();
     
		radiusPreviewHandler.HideAttackRadiusPreview ();
	}
	
	/// <summary>
	/// Damage always goes to currentTarget, which needs a MonsterTypeData component; the hit target
	/// and location are not used.
	/// </summary>
	private void OnProjectileHit(GameObject target, Vector3 location)
	{
		if (currentTarget != null)
		{				
			float combatDamage = ComputeCombatDamage();
            MonsterTypeData typeData = currentTarget.GetComponent<MonsterTypeData>();
			combatDamage *= typeData.Type == MonsterTypeData.MonsterType.Flying ? DamageMultiplier : 1;
            DealDamage (combatDamage);
        }
	}

    void OnThrowProjectile()
    {
        // The animation event arrives after the throw began, so the target is checked again before
        // launching.
        if (currentTarget == null || currentTarget.GetComponent<Health>().IsDead() || !currentTarget.activeSelf)
        {
            isAttacking = false;
            targetAcquisition.Refresh();
            return;
        }
        projectileMotionController.LaunchProjectileWithDirection(currentTarget, currentDirection);
    }

    /// <summary>
    /// attackCompleted becomes true 0.1 seconds after the animation reports completion.
    /// </summary>
    void OnAttackCompleted()
    {
        StopCoroutine(coCompleteAttack());
        StartCoroutine(coCompleteAttack());
    }

    IEnumerator coCompleteAttack()
    {
        yield return new WaitForSeconds(0.1f);
        attackCompleted = true;
    }
}
