/*
 * Drives a melee hero through a combat cycle. A target from targetAcquisition is assigned, the
 * hero is sent toward a predicted intercept point, then to a slot position supplied by the enemy's
 * FlockingSystem, and then it attacks on a cooldown. Update moves combatState forward each frame
 * using distance checks. A missing, dead or inactive target goes through FindNewEnemy, which
 * clears all enemy state and asks acquisition to search again. Movement and attack animations are
 * only requested through the public Action callbacks, and AssignEnemy and RemoveEnemy set and
 * clear the cached enemy references together.
 */
using System;
using UnityEngine;

public class HeroMeleeCombatController : CombatController
{
	/// <summary>
	/// Idle means no enemy; Following heads for the intercept point; PrepareToEngage heads for the
	/// flocking slot; Engaging attacks whenever the cooldown allows.
	/// </summary>
	private enum CombatState
	{
		Idle,
		Following,
		PrepareToEngage,
		Engaging
	}
	
	public Action<Vector3> OnFollowEnemy;
	public Action<Vector3> OnFightEnemyAtPosition;
	public Action<Direction> OnAttackEnemy;
	public Action OnEnemyLost;
	public Action<bool> OnCanFightToggled;
	public Action OnAttackHit;
	
	private Vector2 battlePosition = Vector2.zero;
	private Vector3 followTargetPosition = Vector3.zero;
	
	private HeroMeleeCombatController.CombatState combatState;
	
	private Health enemyHealth;
	private Transform enemyTransform;
	private MonsterMeleeCombat enemyCombat;
	/// <summary>
	/// Set by GetEnemyFuturePosition; when true, following ends within the enemy's EngagementRadius
	/// instead of the FlockingSystem battleRadius.
	/// </summary>
	private bool checkDistanceToBattlePosition;
	
	private float distanceToBattlePosition;
	private float enemyBattleRadius;
	
	private Transform heroTransform;
	
	public override bool CanFight {
		get {
			return base.CanFight;
		}
		// Acts only on an actual change. If OnCanFightToggled has a subscriber, the setter returns
		// after notifying it and leaves targetAcquisition and hostilities untouched.
		set {
			if (base.CanFight != value)
			{
				base.CanFight = value;
				if (OnCanFightToggled != null)
				{
					OnCanFightToggled(base.CanFight);
					return;
				}				
				if (base.CanFight)
				{
					targetAcquisition.enabled = true;
					targetAcquisition.Refresh();
				}
				else
				{
					targetAcquisition.enabled = false;
					StopHostilities();
				}
			}
		}
	}
	
	protected override void Awake ()
	{
		base.Awake ();
	}
	
	protected override void Start ()
	{
		base.Start();		
		
		heroTransform = transform;
		targetAcquisition.KeepTargetingInRange = false;
		targetAcquisition.IsHoming = true;
	}
	
	protected override void OnEnable ()
	{
		base.OnEnable();
	}
	
	protected override void OnDisable ()
	{	
		base.OnDisable();
	}
	
	private void Update ()
	{
		if (combatState != HeroMeleeCombatController.CombatState.Idle)
		{
			// currentTarget is checked first so enemyHealth is only read while a target exists;
			// Unity's null check also treats destroyed objects as null.
			if (currentTarget == null || enemyHealth.IsDead () || !currentTarget.activeSelf)
			{
				FindNewEnemy();
				return;
			}
		}

		if (combatState == HeroMeleeCombatController.CombatState.Following)
		{
			if (checkDistanceToBattlePosition) 
			{
				if(Vector2DHelper.DistanceBetwenPoints(enemyTransform.position, transform.position) <= distanceToBattlePosition) {
					PrepareToEngage();
				} else if(followTargetPosition.Equals(heroTransform.position)) {
					FindNewEnemy();
				}
			}
			else 
			{
				if(Vector2DHelper.DistanceBetwenPoints(enemyTransform.position, transform.position) <= enemyBattleRadius) {
					PrepareToEngage();
				} else if(followTargetPosition.Equals(heroTransform.position)) {
					FindNewEnemy();
				}
			}
		}
		
		// Engagement starts once the hero is within 1 unit of the slot in 2D.
		if (combatState == HeroMeleeCombatController.CombatState.PrepareToEngage && Vector2DHelper.Is2DLocationNear (transform.position, battlePosition, 1f))
		{
			EngageEnemy ();
		}
		
		if (combatState == HeroMeleeCombatController.CombatState.Engaging && !attackOnCooldown)
		{
			attackOnCooldown = true;
            // A target with x equal to the hero's counts as East.
            Direction attackDirection = currentTarget.transform.position.x >= transform.position.x ? Direction.East : Direction.West;
            if (OnAttackEnemy != null)
            {
                OnAttackEnemy(attackDirection);
            }
            StartCoroutine(coAttackCooldown());
		}
	}
	
	protected override void OnTargetAcquired (GameObject enemy)
	{
		// The previous enemy is told it is no longer followed or engaged before the new one
		// replaces it.
		StopHostilities();
		base.OnTargetAcquired (enemy);
		AssignEnemy(enemy);
		FollowEnemy();
		combatState = HeroMeleeCombatController.CombatState.Following;
	}
	
	protected override void OnTargetChosen (GameObject enemy)
	{
		StopHostilities();
		base.OnTargetChosen (enemy);
		AssignEnemy(enemy);		
		FollowEnemy();
		combatState = HeroMeleeCombatController.CombatState.Following;
	}
	
	protected override void OnTargetLost (GameObject enemy)
	{
		base.OnTargetLost (enemy);
		FindNewEnemy();
	}
	
	private void AssignEnemy(GameObject enemy)
	{
		currentTarget = enemy;
		enemyTransform = currentTarget.transform;
		enemyHealth = currentTarget.GetComponent<Health>();
		enemyCombat = currentTarget.GetComponent<MonsterMeleeCombat>();
	}
	
	private void RemoveEnemy()
	{		
		currentTarget = null;
		enemyTransform = null;
		enemyHealth = null;
		enemyCombat = null;
	}
	
	/// <summary>
	/// Tolerates having no enemy, since enemyCombat is checked before the notifications.
	/// </summary>
	private void StopHostilities()
	{
		if (enemyCombat != null)
		{
			enemyCombat.UnFollowed(gameObject);
			enemyCombat.Disengaged(gameObject);
		}
		
		combatState = HeroMeleeCombatController.CombatState.Idle;
		RemoveEnemy();
	}
	
	private void FollowEnemy()
	{	
		// Needs MonsterMeleeCombat and FlockingSystem on the target, or these reads fail.
		distanceToBattlePosition = enemyCombat.EngagementRadius;
                
        FlockingSystem flockingSystem = currentTarget.GetComponent<FlockingSystem>();
		enemyBattleRadius = flockingSystem.battleRadius;
		
		enemyCombat.Followed(gameObject);
        
		// Without a subscriber, followTargetPosition and checkDistanceToBattlePosition keep their
		// previous values, because GetEnemyFuturePosition is only called here.
		if (OnFollowEnemy != null)
		{
			followTargetPosition = GetEnemyFuturePosition();
			OnFollowEnemy(followTargetPosition);
		}
	}
	
	private void PrepareToEngage()
	{
		if (currentTarget != null && !enemyHealth.IsDead())
		{
			enemyCombat.EnemyCatchedUp();
	
			FlockingSystem flockingSystem = currentTarget.GetComponent<FlockingSystem>();
			
			// The FlockingSystem hands out a slot for this particular hero, which is then passed
			// on as the destination.
			battlePosition = flockingSystem.GetNextPosition (gameObject);
			if (OnFightEnemyAtPosition != null)
			{
				OnFightEnemyAtPosition(battlePosition);
			}
			combatState = HeroMeleeCombatController.CombatState.PrepareToEngage;
		}
		else 
		{
			FindNewEnemy();
		}
	}
	
	private void EngageEnemy()
	{
		if (currentTarget != null && !enemyHealth.IsDead())
		{
			enemyCombat.Engaged(gameObject);
			combatState = HeroMeleeCombatController.CombatState.Engaging;
		}
		else 
		{
			FindNewEnemy();
		}
	}

	private void FindNewEnemy() {
		
		if (OnEnemyLost != null) 
		{
			OnEnemyLost();
		}
		
		StopHostilities ();
		targetAcquisition.Refresh();
	}
	
	/// <summary>
	/// First tries to intercept the enemy on its current leg toward its current waypoint. If that
	/// fails, it tries the following leg, starting at that waypoint. Requires
	/// MonsterMovementController and WayPoints on the target and HeroMovementController on the
	/// hero.
	/// </summary>
	private Vector3 GetEnemyFuturePosition() 
	{
		Vector2 enemyPosition = enemyTransform.position;
		
		MonsterMovementController monsterMovementController = currentTarget.GetComponent<MonsterMovementController>();
		float enemyMovementSpeed = monsterMovementController.speed;
		
		WayPoints enemyWaypoints =  currentTarget.GetComponent<WayPoints>();
		Vector2 enemyWayPointPosition = enemyWaypoints.CurrentWayPoint().position;
		
		Vector2 heroPosition = transform.position;
		float heroMovementSpeed = GetComponent<HeroMovementController>().speed;
		
		Vector2 interceptPoint = enemyTransform.position;
		bool canIntercept = Vector2DHelper.Interception(enemyPosition, heroPosition, enemyWayPointPosition, 
		                                                 enemyMovementSpeed, heroMovementSpeed, out interceptPoint);
		
		if (!canIntercept) 
		{
			Transform nextWayPoint = enemyWaypoints.GetWaypoint(enemyWaypoints.CurrentWayPointIndex + 1);
			
			if (nextWayPoint != null) 
			{
				canIntercept = Vector2DHelper.Interception(enemyWayPointPosition, heroPosition, nextWayPoint.position, 
				                                           enemyMovementSpeed, heroMovementSpeed, out interceptPoint);                                            
			}
		}
		
		bool circleIsInVicinity = Vector2DHelper.PointIsInsideCircle(interceptPoint, 
		                                                             targetAcquisition.transform.position, AttackRadius);
		
		
		// The enemy's EngagementRadius is used only when both interception attempts failed and the
		// resulting point lies outside AttackRadius around the acquisition transform.
		if (!circleIsInVicinity && !canIntercept)
		{	
			checkDistanceToBattlePosition = true;
		}
		else 
		{
			checkDistanceToBattlePosition = false;
		}
		
		return interceptPoint;
	}
	
	/// <summary>
	/// Applies the base class's computed damage; nothing in this class calls it.
	/// </summary>
	public void AttackHit()
	{
		DealDamage (ComputeCombatDamage());
	}
}
