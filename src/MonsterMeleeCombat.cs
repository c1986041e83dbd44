/*
 * Keeps a melee monster's combat bookkeeping: enemies following it, enemies engaged in melee with
 * it, and a current target taken from the engaged list. Each of Followed, UnFollowed, Engaged and
 * Disengaged hands off entirely to its OnX action when one is set, otherwise updates the lists and
 * fires the list-change actions. Attack chooses a west or east animation from relative x position
 * and starts a cooldown, while damage lands only when the animation controller's hit frame reaches
 * OnAttackHit. Refresh clears state and hooks those animation callbacks, which OnDisable unhooks.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.Linq;


[RequireComponent (typeof(MonsterMeleeAnimationController))]
[RequireComponent (typeof(Stats))]
public class MonsterMeleeCombat : MonoBehaviour {

	public MonsterMeleeCombatDelegate OnStartBattle;
	public MonsterMeleeCombatDelegate OnOutOfBattle;
	public MonsterMeleeCombatDelegate OnDying;
	public MonsterMeleeCombatDelegate OnAttacked;

	public MonsterMeleeCombatDelegate OnEnemyIsNear;	
	public MonsterMeleeCombatDirectionDelegate OnSetDirection;
	private MonsterMeleeAnimationController animationController;
	/// <summary>
	/// True when a new attack may start; Attack clears it and the CoolDown coroutine or
	/// ResetAttackState sets it again.
	/// </summary>
	private bool attackCoolDowned = true;

	bool canFight = true;
	public bool CanFight{
		// Turning fighting off drops the current target but leaves both enemy lists as they are.
		set{canFight = value; if(!canFight) currentEnemy =null;}
		get{return canFight;}
	}

	public float EngagementRadius = 100;
	private GameObject currentEnemy;
	private Stats stats;
	
	public List<GameObject> engagedMeleeEnemies;
	public List<GameObject> followingEnemies;
	public Action<GameObject> OnFollowed;
	public Action<GameObject> OnEngaged;
	public Action<GameObject> OnUnfollowed;
	public Action<GameObject> OnDisengaged;
	public Action<GameObject> OnFollowedEnemiesAdded;
	public Action<GameObject> OnEngagedEnemiesAdded;
	public Action<GameObject> OnFollowedEnemiesReduced;
	public Action<GameObject> OnEngagedEnemiesReduced;

	// Use this for initialization
	void Awake () {
		animationController = GetComponent<MonsterMeleeAnimationController>();
		stats = GetComponent<Stats> ();
	}

	void Start(){
		engagedMeleeEnemies = new List<GameObject>();
		engagedMeleeEnemies = new List<GameObject>();
		followingEnemies = new List<GameObject>();
	}
	

	void OnEnable(){
		// Listens for deaths only while enabled, so a dying target is replaced as soon as the
		// death is broadcast.
		Messenger<GameObject>.AddListener("EventObjectHasDied", OnObjectDied);
	}

	void OnDisable(){
		Messenger<GameObject>.RemoveListener("EventObjectHasDied", OnObjectDied);
		animationController.OnAttacked -= OnAttackHit;
		animationController.OnAttackAnimationComplete -= OnAttackAnimationComplete;
	}

	
	// Update is called once per frame
	void Update () {

	}

	void CheckNearEnemy(){
		foreach(GameObject current in followingEnemies){
			if(current != null && Vector2DHelper.DistanceBetwenPoints(current.transform.position, this.transform.position) <= EngagementRadius){
				if(OnEnemyIsNear != null)
					OnEnemyIsNear();
			}
		}
	}



	void DamageEnemy(){
		if(currentEnemy != null){
			IDamageReceiver damageReciver = currentEnemy.GetComponent(typeof(IDamageReceiver)) as IDamageReceiver;
			damageReciver.TakeDamage(stats.AttackDamage,this.gameObject);
		}
	}

	public void Refresh(){
		currentEnemy = null;
		engagedMeleeEnemies.Clear ();
		followingEnemies.Clear ();
		ResetAttackState ();

		// OnDisable removes one subscription of each, so each Refresh while enabled should be
		// matched by a disable; two would make every hit frame deal damage twice.
		animationController.OnAttacked += OnAttackHit;
		animationController.OnAttackAnimationComplete += OnAttackAnimationComplete;
	}

	public void UpdateTarget ()
	{
		CleanNullObjects(engagedMeleeEnemies);
		// The target is the oldest engaged enemy still present, active and alive; leaving battle
		// is signalled only when no enemy is following either.
		if (engagedMeleeEnemies.Count > 0) {
			currentEnemy = engagedMeleeEnemies.First ();
		} else {
			currentEnemy = null;
			if(followingEnemies.Count ==0 &&  OnOutOfBattle != null)
				OnOutOfBattle();
		}
	}

	public void EnemyCatchedUp ()
	{
		if(OnEnemyIsNear != null)
			OnEnemyIsNear();
	}

	public void ScheduleEnemyCatchedUp (float schedule)
	{
		// Cancelling first keeps at most one pending catch-up, so rescheduling restarts the delay
		// instead of stacking calls.
		CancelInvoke ("EnemyCatchedUp");
		Invoke("EnemyCatchedUp", schedule);
	}
	

	public void Followed (GameObject enemy)
	{
		if (OnFollowed != null) {
			OnFollowed (enemy);
		} 
		else {
			if (!followingEnemies.Contains (enemy)) {
				if (OnFollowedEnemiesAdded != null) {
					OnFollowedEnemiesAdded (enemy);
				}
				followingEnemies.Add (enemy);
			}
		}
	}

	public void UnFollowed(GameObject enemy){
		if (OnUnfollowed != null) {
			OnUnfollowed (enemy);
		} else {
			if (followingEnemies.Contains (enemy)) {
				if (OnFollowedEnemiesReduced != null) {
					OnFollowedEnemiesReduced (enemy);
				}
				followingEnemies.Remove (enemy);
				if (followingEnemies.Count == 0 && engagedMeleeEnemies.Count == 0 && OnOutOfBattle != null)
					OnOutOfBattle ();
			}
		}
	}
	
	public void Engaged (GameObject enemy)
	{
		if (OnEngaged != null) {
			OnEngaged(enemy);
		} else {
			if (followingEnemies.Contains (enemy)) {
				followingEnemies.Remove (enemy);
				if(OnFollowedEnemiesReduced != null)
				{
					OnFollowedEnemiesReduced(enemy);
				}
			}

			if(OnEngagedEnemiesAdded != null)
			{
				OnEngagedEnemiesAdded(enemy);
			}
			engagedMeleeEnemies.Add (enemy);
			
			// The enemy is recorded even when fighting is off, so it still counts in EnemyCount
			// and can become the target later.
			if (!CanFight)
				return;

			// Only the first engagement starts a battle; later ones wait in the list behind the
			// current target.
			if (currentEnemy == null) {
				StartBattle();
				UpdateTarget ();
			}
		}
	}
	
	public void Disengaged (GameObject enemy)
	{
		if (OnDisengaged != null) {
			OnDisengaged(enemy);
		} else {
			if(OnEngagedEnemiesReduced != null)
                OnEngagedEnemiesReduced(enemy);

			engagedMeleeEnemies.Remove (enemy);

			if (!CanFight)
				return;

			if (currentEnemy == enemy) {
				UpdateTarget ();
			}
		}
	}
	
	public void StartBattle ()
	{			
	    OnStartBattle();

	}

	public void Attack(){
		if (!CanFight)
			return;

		if (currentEnemy == null)
		{
			UpdateTarget();
			return;
		}


		if(AttackAvailable()){
			// Equal x counts as west, so an enemy straight above or below gets the west-facing
			// attack.
			if (transform.position.x >= currentEnemy.transform.position.x) {
				animationController.PlayAttackWest();
				OnSetDirection(Direction.West);
			}
			else{
				animationController.PlayAttackEast();
				OnSetDirection(Direction.East);
			}
			
			attackCoolDowned = false;
			StartCoroutine("CoolDown");
		}
	}

	public int EnemyCount ()
	{
		CleanNullObjects (followingEnemies);
		CleanNullObjects (engagedMeleeEnemies);
		return followingEnemies.Count + engagedMeleeEnemies.Count;
	}
	
	private float ComputeAttackCoolDown ()
	{
		// Attack speed is a percentage bonus dividing the base time: BaseAttackTime 2 with
		// IncreasedAttackSpeed 50 gives 2 / 1.5, about 1.33 seconds.
		float coolDown = stats.BaseAttackTime / (1f + stats.IncreasedAttackSpeed/100f);
		return coolDown;
	}
	
	IEnumerator CoolDown ()
	{
		float coolDown = ComputeAttackCoolDown ();
		yield return new WaitForSeconds (coolDown);
		attackCoolDowned = true;
	}
	

	
	bool AttackAvailable ()
	{
		return attackCoolDowned;
	}

	void ResetAttackState(){
		attackCoolDowned = true;
	}
	
	void OnObjectDied (GameObject objectDied)
	{
		// Deaths of engaged enemies other than the current target stay listed until
		// CleanNullObjects drops them in the next UpdateTarget or EnemyCount.
		if (currentEnemy == objectDied) {
			engagedMeleeEnemies.Remove (currentEnemy);
			currentEnemy = null;
			UpdateTarget();
		} 
	}

	
	void OnAttackAnimationComplete ()
	{
	}
	
	void OnAttackHit ()
	{
		// Runs on the attack clip's hit frame, so damage is timed by the animation rather than by
		// the Attack call.
		DamageEnemy ();
		OnAttacked ();		
	}

	private void CleanNullObjects (List<GameObject> list)
	{
		// Destroyed objects go first, then inactive ones, then those whose Health reports dead;
		// every remaining entry must carry a Health component.
		list.RemoveAll (item => item == null);
		list.RemoveAll (item => item.activeSelf == false);
		list.RemoveAll (item => item.GetComponent<Health>().IsDead());
	}
	
	public delegate void MonsterMeleeCombatDelegate();
	public delegate void MonsterMeleeCombatDirectionDelegate(Direction direction);


}
