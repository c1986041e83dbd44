/*
 * Runs a ranged unit's attack cycle: each AttackUpdate call starts a directional attack clip once
 * the previous projectile is thrown and the cooldown has elapsed. Frame events from the animation
 * controller drive the rest. ThrowProjectile launches a projectile at the target, and
 * AttackCompleted returns the unit to idle or a sheath clip. Damage is rolled from the effective
 * min and max attack stats for the target's tag when the projectile launcher reports a hit, and
 * these events are relayed upward through this class's own delegates.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UnitRangeAnimationController))]
[RequireComponent(typeof(Stats))]
[RequireComponent(typeof(UnitProjectileMotionController))]
public class UnitRangedCombat : MonoBehaviour
{
	/// <summary>
	/// Not among the required components; every damage roll reads from it.
	/// </summary>
	private EffectiveStatsHandler effectiveStatsHandler;

	private UnitRangeAnimationController animationController;
	private Stats stats;
	private UnitProjectileMotionController projectileLauncher;
	private Direction currentDirection;

	/// <summary>
	/// The first two flags gate AttackAvailable: projectileThrown goes false when an attack starts
	/// and true on its throw event; attackCoolDowned goes false at the same time and true when
	/// CoolDown ends.
	/// </summary>
	private bool projectileThrown=true;
	private bool attackCoolDowned=true;
	private bool canFight=true;

	public bool CanFight{
		get{return canFight;}
		set{
			if(canFight==value)
				return;

			canFight=value;

			// Resets projectileThrown, so an attack interrupted before its throw event does not
			// block the next one.
			ResetAttackState();
		}
	}

	public GameObject targetEnemy;

	public delegate void UnitRangedCombatDelegate();
	public UnitRangedCombatDelegate OnAttackAnimationStarted;
	public UnitRangedCombatDelegate OnTargetDied;
	public UnitRangedCombatDelegate OnProjectileHit;

	void Awake()
	{
		animationController=	GetComponent<UnitRangeAnimationController>();
		stats=GetComponent<Stats>();
		effectiveStatsHandler=GetComponent<EffectiveStatsHandler>();
		projectileLauncher=GetComponent<UnitProjectileMotionController>();
	}

	void OnEnable()
	{
		animationController.OnThrowProjectile+=OnThrowProjectile;
		animationController.OnAttackCompleted+=OnAttackAnimationCompleted;
		animationController.OnAttackAnimationStarted+=OnAttackStarted;
		projectileLauncher.OnProjectileHitEnemy+=OnProjectileHitTarget;
	}

	void OnDisable()
	{
		animationController.OnThrowProjectile-=OnThrowProjectile;
		animationController.OnAttackCompleted-=OnAttackAnimationCompleted;
		animationController.OnAttackAnimationStarted-=OnAttackStarted;
		projectileLauncher.OnProjectileHitEnemy-=OnProjectileHitTarget;
	}

	// Use this for initialization
	void Start ()
	{
	
	}

	public float CalculateDamage(){
		// Returns 0 when there is no target or it is dead or inactive; otherwise a float roll
		// between the target-specific min and max damage.
		float attackDamage=0;
		if(targetEnemy==null)
			return attackDamage;

		if(!targetEnemy.GetComponent<Health>().IsDead()&&targetEnemy.activeSelf){	
			float minAttackDamage=effectiveStatsHandler.GetCurrentStatValue(StatID.MinAttackDamage,targetEnemy.tag);
			float maxAttackDamage=effectiveStatsHandler.GetCurrentStatValue(StatID.MaxAttackDamage,targetEnemy.tag);
			attackDamage=Random.Range(minAttackDamage,maxAttackDamage);
		}

		return attackDamage;
	}

	public void DealDamage(float damage){
		if(targetEnemy==null)
			return;

		if(!targetEnemy.GetComponent<Health>().IsDead()&&targetEnemy.activeSelf){
			IDamageReceiver damageReceiver=targetEnemy.GetComponent(typeof(IDamageReceiver)) as IDamageReceiver;
			damageReceiver.TakeDamage(damage,this.gameObject);
		}
	}

	public void AttackUpdate(){

		// Called repeatedly by the state controller while in Attack. It does nothing until both
		// flags allow; a dead or inactive target raises OnTargetDied instead of attacking.
		if(!CanFight)
			return;

		if(targetEnemy==null)
			return;

		if(AttackAvailable()&&targetEnemy.GetComponent<Health>()!=null)
		{
			if(targetEnemy.GetComponent<Health>().IsDead()||(!targetEnemy.activeSelf)){

				// tell state controller target change
				OnTargetDied();

				return;
			}
			// Cleared before the clip plays so no second attack starts until this one's throw
			// event.
			projectileThrown=false;
			Direction direction= ObjectDirectionHelper.GetDirection(this.transform.position,targetEnemy.transform.position);
			currentDirection=direction;
			switch(direction){
			case Direction.North:
				animationController.PlayAttackNorth();
				break;
			case Direction.East:
				animationController.PlayAttackEast();
				break;
			case Direction.West:
				animationController.PlayAttackWest();
				break;
			case Direction.South:
				animationController.PlayAttackSouth();
				break;
			}
			// The cooldown counts from the start of the attack, not from the throw.
			attackCoolDowned=false;
			StartCoroutine("CoolDown");
		}
	}

	void DamageEnemy(GameObject enemy)	
	{
		if(enemy!=null){
			IDamageReceiver damageReceiver=enemy.GetComponent(typeof(IDamageReceiver)) as IDamageReceiver;
			float minAttackDamage=effectiveStatsHandler.GetCurrentStatValue(StatID.MinAttackDamage,enemy.tag);
			float maxAttackDamage=effectiveStatsHandler.GetCurrentStatValue(StatID.MaxAttackDamage,enemy.tag);
			float damage=Random.Range(minAttackDamage,maxAttackDamage);
			damageReceiver.TakeDamage(damage,this.gameObject);
		}
	}

	float ComputeAttackCoolDown()
	{
		// Attack speed divides the base time: with 100 increased attack speed the divisor is 1 + 1
		// = 2, so a base time of 2 becomes 1 second.
		float attackCoolDown=stats.BaseAttackTime/(1+stats.IncreasedAttackSpeed/100);
		return attackCoolDown;
	}

	IEnumerator CoolDown()
	{
		float coolDown=ComputeAttackCoolDown();
		yield return new WaitForSeconds(coolDown);
		attackCoolDowned=true;
	}

	bool AttackAvailable()
	{
		if(!projectileThrown||!attackCoolDowned)
			return false;

		return true;
	}

	public void ResetAttackState()
	{
		projectileThrown=true;
	}

	void OnAttackStarted()
	{
		if( OnAttackAnimationStarted!=null)
			OnAttackAnimationStarted();
	}

	void OnThrowProjectile()
	{
		// projectileThrown is set true on every path, including a missing or dead target, so the
		// attack cycle can continue.
		if(targetEnemy==null){
			projectileThrown=true;
			return;
		}

		if(!targetEnemy.GetComponent<Health>().IsDead()&&targetEnemy.activeSelf){
			projectileLauncher.LaunchProjectileWithDirection(targetEnemy,ObjectDirectionHelper.GetDirection(this.transform.position,targetEnemy.transform.position));
		}

		projectileThrown=true;
	}

	void OnAttackAnimationCompleted()
	{
		// While the cooldown is still running the unit shows idle; units with sheath clips then
		// play the one for the last attack direction, which replaces that idle clip.
		if(!attackCoolDowned){
			animationController.PlayIdle();
		}
		if(!animationController.hasSheathAnimation)
			return;

		Direction direction= currentDirection;
		switch(direction){
		case Direction.North:
			animationController.PlaySheathNorth();
			break;
		case Direction.East:
			animationController.PlaySheathEast();
			break;
		case Direction.West:
			animationController.PlaySheathWest();
			break;
		case Direction.South:
			animationController.PlaySheathSouth();
			break;
		}
	}

	void OnProjectileHitTarget(GameObject target,Vector3 location)
	{
		// Damage goes to the object reported by the hit, not to targetEnemy.
		if(OnProjectileHit!=null)
			OnProjectileHit();

		if(target!=null)
			DamageEnemy(target);
	}
}
