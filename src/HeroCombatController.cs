/*
 * Drives the hero's melee targeting. A Radar reports objects entering, staying and leaving, and
 * each living one becomes currentTarget together with its MonsterMeleeCombat. The hero follows or
 * engages through that monster and registers itself in its lists and flock, while other code hears
 * about this through the Action callbacks. Update falls back to Idle when the target disappears
 * and streams its position while following persistently. It also fires OnAttack toward the
 * monster's side whenever shouldAttack is set, and CooldownAttack re-arms that flag only while the
 * state is Attacking. Messenger events for death, the end waypoint and touch-down clear or switch
 * the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeroCombatController : UnityEngine.MonoBehaviour {
	public enum CombatState {
		Idle, Following, PositioningForCombat, Attacking
	};
	
	public HeroMovementController movementController;
	public GameObject parent;
	public Radar radar;
	public CombatState combatState;
    [SerializeField]
    private float radius;
	public GameObject currentTarget;
	public float attackCooldown = 0.5f;
	private MonsterMeleeCombat currentMonster;
	private bool followPersistently;
	private bool shouldAttack;
	private bool checkDistanceToBattlePosition;
	
	public Action<Vector3> EnemyAtPosition;
	public Action<GameObject> DidChooseEnemy;
	public Action<GameObject, Vector3> HasFoundEnemy;
	public Action<GameObject> HasLostEnemy;
	public Action<Direction> OnAttack;

    public float Radius {
        get {
            return radius;
        }

        set {
            radius = value;
            radar.Radius = radius;
        }
    }
	
	private void Awake() {
		combatState = CombatState.Idle;
	}
	
	private void OnEnable() {
		radar.OnObjectEnter += OnObjectEnter;
		radar.OnObjectStay += OnObjectStay;
		radar.OnObjectExit += OnObjectExit;
		Messenger<GameObject>.AddListener ("EventObjectHasDied", OnObjectDied);
		Messenger<GameObject>.AddListener ("EventMonsterHasReachedEndWaypoint", OnMonsterHasReachedWaypoint);
		Messenger<GameObject>.AddListener ("EventMonsterTouchedDownTrue", OnMonsterTouchedDownTrue);
	}
	
	private void OnDisable() {
		radar.OnObjectEnter -= OnObjectEnter;
		radar.OnObjectStay -= OnObjectStay;
		radar.OnObjectExit -= OnObjectExit;
		Messenger<GameObject>.RemoveListener ("EventObjectHasDied", OnObjectDied);
		Messenger<GameObject>.RemoveListener ("EventMonsterHasReachedEndWaypoint", OnMonsterHasReachedWaypoint);
		Messenger<GameObject>.RemoveListener ("EventMonsterTouchedDownTrue", OnMonsterTouchedDownTrue);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (currentTarget == null) {
			// The target was destroyed or cleared elsewhere. This drops to Idle once and notifies
			// with null, since no object is left to pass.
			if (combatState != CombatState.Idle) {
				combatState = CombatState.Idle;
				
				if (HasLostEnemy != null) {
					HasLostEnemy(null);
				}

				UnFollowEnemy();
			}
		}

		
		if (followPersistently && currentTarget != null) {
			if (EnemyAtPosition != null) {
				EnemyAtPosition(GetEnemyFuturePosition());
			}
		}
		
		if (shouldAttack && currentMonster != null) {
			// Cleared at once so that each arming produces one OnAttack; CooldownAttack sets it
			// again.
			shouldAttack = false;
			
			// A monster at the same x as the hero counts as East.
			if (currentMonster.transform.position.x >= transform.position.x) {
				if (OnAttack != null) {
					OnAttack(Direction.East);
				}
			}else {
				if (OnAttack != null) {
					OnAttack(Direction.West);
				}
			}
			
			StartCoroutine("CooldownAttack");
		}
	}
	
	private void OnObjectEnter(GameObject enemy) {
		SearchForEnemies(enemy);
	}
	
	private void OnObjectStay(GameObject enemy) {
		SearchForEnemies(enemy);
	}
	
	private void OnObjectExit(GameObject enemy) {
		if (currentTarget != null) {
			if (enemy == currentTarget) {
				RemoveEnemy();
			}
		}
	}
	
	private Vector3 GetEnemyFuturePosition() {
		return currentTarget.transform.position;
	}
	
	private void SearchForEnemies(GameObject enemy) {
		// Targets with 0 HP or less are ignored, and every detected object must carry a Health
		// component.
		if (enemy.GetComponent<Health>().CurrentHP <= 0) {
			return;
		}
		
		// When switching targets, the hero first leaves the previous monster's followers and
		// flock.
		if (currentMonster != null && currentTarget != enemy) {
			UnFollowEnemy();
		}
		
		currentTarget = enemy;
		currentMonster = currentTarget.GetComponent<MonsterMeleeCombat>();
		
		// OnObjectStay also calls this, so HasFoundEnemy fires again on every stay report for the
		// same target.
		if (HasFoundEnemy == null) {
			return;
		}
		
		HasFoundEnemy(currentTarget, GetEnemyFuturePosition());
	}
	
	private float ComputeHeroDamage(AttackDamage damage) {
		return UnityEngine.Random.Range(damage.Min, damage.Max);
	}
	
	
	public bool IsEnemyInRange() {
		// Checks 3D colliders within Radius of the hero and returns true only when one sits on the
		// currentTarget object itself.
		Collider[] hitColliders = Physics.OverlapSphere(gameObject.transform.position, Radius);
		var possibleTarget = from collider in hitColliders
			where collider.gameObject == currentTarget
			select collider;

		if (possibleTarget.Count() > 0) {
			return true;
		}
		
		return false;
	}
	
	public Direction EnemyFacingDirection() {
		if (currentTarget != null) {
			return currentTarget.GetComponent<MonsterMeleeStateController> ().currentDirection;
		}
		
		// South is the fallback when there is no target.
		return Direction.South;
	}
	
	public void RemoveEnemy() {
		// The flags are reset before the null check, so calling this without a target still
		// returns the hero to Idle.
		combatState = CombatState.Idle;
		shouldAttack = false;
		followPersistently = false;

		if (currentTarget == null) {
			return;
		}
		
		if (HasLostEnemy != null) {
			// Listeners are notified before the reference is cleared, so they still receive the
			// object.
			HasLostEnemy(currentTarget);
		}
		
		UnFollowEnemy();
		DisengageEnemy();
		currentTarget = null;
		currentMonster = null;
	}
	
	public void EnableCombat(bool enabled) {
		radar.enabled = enabled;
	}
	
	public void FollowEnemy(bool persistentFollow = false) {
		followPersistently = persistentFollow;
		// Removes any earlier registration before re-adding, so the hero is not listed twice as a
		// follower.
		UnFollowEnemy();
		currentMonster.Followed(parent);
		combatState = CombatState.Following;
	}
	
	public void EngageEnemy() {
		followPersistently = false;
		UnFollowEnemy();
		// Clears both following and engagement first, so the hero ends up registered once, as
		// engaged only.
		DisengageEnemy();
		currentMonster.Engaged(parent);
		combatState = CombatState.Attacking;
	}
	
	public void UnFollowEnemy() {
		currentMonster.UnFollowed(parent);
		var flock = currentTarget.GetComponent<FlockingSystem>();
		flock.RemoveFromFlock(parent);
	}
	
	public void DisengageEnemy() {
		// Acts only when the hero is in the engaged list, so a hero that only followed gets no
		// Disengaged call.
		if (currentMonster.engagedMeleeEnemies.Contains(parent)) {
			currentMonster.Disengaged(parent);
			var flock = currentTarget.GetComponent<FlockingSystem>();
			flock.RemoveFromFlock(parent);
		}
	}
	
	public void NotifyEnemyCatchedUp() {
		if (currentMonster == null) {
			return;
		}
		
		MonsterMeleeCombat combatController = currentMonster.GetComponent<MonsterMeleeCombat>();
		combatController.EnemyCatchedUp();
	}
	
	public void StartAttacking() {
		shouldAttack = true;
	}
	
	public void StopAttacking() {
		shouldAttack = false;
	}
	
	public void DealDamage(AttackDamage damage) {
		if (currentTarget != null) {
			float calculatedDamage = ComputeHeroDamage(damage);
			var receiver = currentTarget.GetComponent(typeof(IDamageReceiver)) as IDamageReceiver;
			receiver.TakeDamage(calculatedDamage, parent);
		}
	}
	
	public Vector3 GetCombatPosition() {
		var flock = currentTarget.GetComponent<FlockingSystem>();
		// GetNextPosition also places the hero in one of the flocks, so each call may move it to
		// the other side; currentTarget must be set.
		Vector3 position = (Vector3)flock.GetNextPosition(parent);
		combatState = CombatState.PositioningForCombat;

		return position;
	}
	
	private void OnObjectDied(GameObject monster) {
		if (currentTarget == monster) {
			RemoveEnemy();
		}
	}
	
	private void OnMonsterHasReachedWaypoint(GameObject monster) {
		if (currentTarget == monster) {
			RemoveEnemy();
		}
	}
	
	private void OnMonsterTouchedDownTrue(GameObject monster) {
		
		if (currentTarget != null) {
			// Touch-down always drops the current target first, so currentMonster is null below
			// and no unfollow runs. Then any monster whose tag matches the radar's tags is
			// adopted.
			RemoveEnemy();
		}
		
		foreach (string tag in radar.detectTags) {
			if (monster.CompareTag(tag)) {
				if (monster.GetComponent<Health>().CurrentHP <= 0) {
					RemoveEnemy();
					return;
				}
				
				if (currentMonster != null && currentTarget != monster) {
					UnFollowEnemy();
				}
				
				currentTarget = monster; 
				currentMonster = currentTarget.GetComponent<MonsterMeleeCombat>();
				
				if (DidChooseEnemy != null) {
					DidChooseEnemy(currentTarget);
				}
			}
		}
	}
	
	IEnumerator CooldownAttack() {
		yield return new WaitForSeconds(attackCooldown);
		
		// Re-arms only while Attacking, so following or positioning ends the attack loop.
		if (combatState == CombatState.Attacking) {
			shouldAttack = true;
		}
	}
}
