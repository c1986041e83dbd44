/*
 * Moves a ranged unit between Idle, Attack and MoveToRallyPoint by setting CurrentState in
 * response to events from its combat, target-acquisition and movement components. A new rally
 * point turns fighting off and sends the unit walking. Reaching it turns fighting on and refreshes
 * target acquisition, whose target changes switch the unit to Attack. In Attack each update hands
 * off to the combat controller, and a dead target or no target returns it to Idle. UnitData
 * applies upgrades, appearance and search interval.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UnitMovementController))]
[RequireComponent(typeof(UnitRangedCombat))]
[RequireComponent(typeof(UnitRangedTargetAcquisition))]
[RequireComponent(typeof(UnitRangeAnimationController))]
[RequireComponent(typeof(UnitSoundController))]
public class UnitRangedStateController : FiniteStateMachineBase
{
	public enum UnitState
	{
		Idle,
		Attack,
		MoveToRallyPoint
	}

	private UnitMovementController movementController;
	private UnitRangedCombat combatController;
	private UnitRangedTargetAcquisition targetAcquisition;
	private UnitRangeAnimationController animationController;
	private UnitSoundController soundController;
	private UnitUpgrades unitUpgradeController;
	private Stats stats;
	private EffectiveStatsHandler effectiveStats;

	// visual
	private tk2dSprite sprite;
	private bool paused=false;

	private WarriorUpgrade unitData;
	/// <summary>
	/// Assigning non-null data applies it at once through UpdateUnit; null is stored with no other
	/// effect.
	/// </summary>
	public WarriorUpgrade UnitData{
		get{return unitData;}
		set{
			unitData=value;
			if(unitData!=null)
				UpdateUnit();
		}
	}

	private Vector2 rallyPoint;
	public Vector2 RallyPoint{
		// The first assignment plays the battle cry before moving; later ones only move. In both
		// cases fighting is off until the point is reached.
		set{
			rallyPoint=value;
			if(firstRally){
				firstRally=false;
				OnSetSpawnRallyPoint();
			}
			else
				OnNewRallyPoint();
		}
		get{
			return rallyPoint;
		}
	}

	private bool canFight=true;
	public bool CanFight{
		get{return canFight;}
		// Passes the value to the combat controller; turning fighting on also calls
		// targetAcquisition.Refresh.
		set{
			if(canFight==value)
				return;

			canFight=value;
			combatController.CanFight=canFight;
			if(canFight){
				targetAcquisition.Refresh();
			}
		}
	}

	/// <summary>
	/// Tells the spawn rally point apart from later ones; see RallyPoint.
	/// </summary>
	private bool firstRally=true;

	void Awake()
	{
		sprite=gameObject.GetComponent<tk2dSprite>();
		movementController=GetComponent<UnitMovementController>();
		combatController=GetComponent<UnitRangedCombat>();
		targetAcquisition=GetComponent<UnitRangedTargetAcquisition>();
		animationController=GetComponent<UnitRangeAnimationController>();
		soundController=GetComponent<UnitSoundController>();
		stats=GetComponent<Stats>();
		effectiveStats=GetComponent<EffectiveStatsHandler>();
		unitUpgradeController=GetComponent<UnitUpgrades>();
		// Hands the upgrade component the Stats found on this object so upgrades change the stats
		// this unit uses.
		unitUpgradeController.stats=stats;
		// The field starts true, so this assignment takes effect and tells the combat controller
		// to stop fighting until the first rally point is reached.
		CanFight=false;
	}

	void OnEnable()
	{
		targetAcquisition.enabled=true;
		movementController.enabled=true;
		combatController.enabled=true;


		combatController.OnTargetDied+=OnTargetDied;
		combatController.OnProjectileHit+=OnProjectileHit;
		combatController.OnAttackAnimationStarted+=OnStartedAttackAnimation;

		// from target acquisition controller
		targetAcquisition.OnChangeTarget+=OnChangeTarget;
		targetAcquisition.OnNoTargetAvailable+=OnNoAvailableTarget;
	}

	void OnDisable()
	{
		combatController.OnTargetDied-=OnTargetDied;
		combatController.OnProjectileHit-=OnProjectileHit;
		combatController.OnAttackAnimationStarted-=OnStartedAttackAnimation;

		// from target acquisition controller
		targetAcquisition.OnChangeTarget-=OnChangeTarget;
		targetAcquisition.OnNoTargetAvailable-=OnNoAvailableTarget;
	}

	public CaveEnemyRadar CaveRadar{

		set{
			targetAcquisition.CaveRadar=value;
		}
	}

	public void PauseUnitState(bool value){
		// Repeated calls with the same value are ignored. Only movement, target acquisition and
		// animation are paused; the combat controller stays enabled.
		if(paused==value)
			return;
		paused=value;

		movementController.enabled=!paused;
		targetAcquisition.enabled=!paused;

		animationController.PauseAnimation(paused);
	}

	// State Machine
	IEnumerator IdleEnterState()
	{
		animationController.PlayIdle();
		yield break;
	}
		
	void IdleUpdate()
	{
	}
	
	IEnumerator IdleExitState()
	{
		yield break;
	}

	IEnumerator MoveToRallyPointEnterState()
	{
		// Subscribed on entry and removed on exit, so arrival is handled only while moving to the
		// rally point and the handler is never attached twice.
		movementController.OnTargetLocationReached+=OnNewRallyPointReached;
		movementController.targetLocation=rallyPoint;
		yield break;
	}

	void MoveToRallyPointUpdate()
	{
		// Speed is re-read every update so move-speed changes apply during the walk.
		movementController.speed=effectiveStats.GetCurrentStatValue(StatID.MoveSpeed,Modifier.CRITERIA_NONE);
		movementController.MoveUpdate();
	}

	IEnumerator MoveToRallyPointExitState()
	{
		movementController.OnTargetLocationReached-=(OnNewRallyPointReached);
		yield break;
	}

	/// Attack
	IEnumerator AttackEnterState()
	{
		// Clears a pending throw flag so the first attack in this state is not blocked.
		combatController.ResetAttackState();
		yield break;
	}

	void AttackUpdate()
	{
		combatController.AttackUpdate();
	}

	IEnumerator AttackExitState()
	{
		yield break;
	}

	// Handle Events

	void OnSetSpawnRallyPoint()
	{
		soundController.PlayBattleCrySound();
		OnNewRallyPoint();
	}
	void OnNewRallyPoint()
	{
		CanFight=false;
		CurrentState=UnitState.MoveToRallyPoint;
	}
	
	void OnNewRallyPointReached()
	{
		CanFight=true;

	}
	/// <summary>
	/// Called when [change target] by target acquisition
	/// </summary>
	/// <param name="target">Target.</param>
	bool OnChangeTarget(GameObject target){
		// Returns whether the target was accepted; while fighting is off, as during a move to a
		// rally point, the target is refused and the state is left unchanged.
		if(CanFight){
			combatController.targetEnemy=target;
			CurrentState=UnitState.Attack;
			return true;
		}
		else{
			return false;
		}
	}

	void OnNoAvailableTarget()
	{
		if((UnitState)CurrentState!=UnitState.Idle)
			CurrentState=UnitState.Idle;
	}

	void OnDeathAnimationCompleted()
	{
		// Removes the whole unit object.
		Destroy(this.gameObject);
	}

	void OnStartedAttackAnimation()
	{
		soundController.PlayAttackSound();
	}

	void OnTargetDied()
	{
		// Raised by the combat controller when its target is dead or inactive at attack time.
		CurrentState=UnitState.Idle;
	}

	void OnProjectileHit(){
		soundController.PlayHitSound();
	}

	// Unit Upgrade
	public void UpdateUnitAppearance(int appearanceID){
		// IDs 1 and 2 scale the sprite to 0.9, 3 scales it to 1.1, and 4 and 5 also switch to the
		// Red or Gold clip variant; other IDs change nothing.
		if(appearanceID==1){
			sprite.scale=new Vector3(0.9f,0.9f,1);
		}
		else if(appearanceID==2){
			sprite.scale=new Vector3(0.9f,0.9f,1);
		}
		else if(appearanceID==3){
			sprite.scale=new Vector3(1.1f,1.1f,1);
		}
		else if(appearanceID==4){
			animationController.AnimType=UnitRangeAnimationController.AnimationType.Red;
			sprite.scale=new Vector3(1.1f,1.1f,1);
		}
		else if(appearanceID==5){
			animationController.AnimType=UnitRangeAnimationController.AnimationType.Gold;
			sprite.scale=new Vector3(1.1f,1.1f,1);
		}
	}

	void UpdateUnit(){
		// Appearance is applied before the upgrade, and the battle cry plays on every non-null
		// assignment.
		UpdateUnitAppearance(unitData.Id);
		unitUpgradeController.Upgrade(unitData);
		targetAcquisition.SearchInterval=unitData.EnemySearchInterval;
		soundController.PlayBattleCrySound();
	}

	void OnNoTargetAvailable()
	{
		if((UnitState)CurrentState!=UnitState.Idle)
			CurrentState=UnitState.Idle;

		// Besides returning to Idle, clears the acquisition component's current enemy.
		targetAcquisition.SetCurrentEnemy(null);
	}
}
