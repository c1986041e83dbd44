/*
 * Base class for a unit's combat. It listens to a target-acquisition component while enabled and
 * gives subclasses overridable hooks for when a target is acquired, chosen or lost. Subclasses
 * keep currentTarget and attackOnCooldown; coAttackCooldown clears that flag after BaseAttackTime.
 * DealDamage passes the amount it is given to the target's IDamageReceiver and names CombatOwner
 * as the source.
 */
using System;
using UnityEngine;
using System.Collections;

public class CombatController : UnityEngine.MonoBehaviour {
	public TargetAcquisition targetAcquisition;
	public GameObject CombatOwner;
	public AttackDamage AttackDamage;
	public float BaseAttackTime;

	[SerializeField]
	private float attackRadius;
	[SerializeField]
	private bool enableCombat = true;
	[SerializeField]
	private bool canFight = true;
	protected bool attackOnCooldown;
	protected GameObject currentTarget;
	
	public virtual bool EnableCombat {
		get {
			return enableCombat;
		}
		
		set {
			enableCombat = value;
			// Setting EnableCombat also toggles this behaviour, so OnEnable or OnDisable runs and
			// the acquisition subscriptions follow the flag.
			enabled = enableCombat;
		}
	}
	
	public virtual bool CanFight {
		get {
			return canFight;
		}
		
		set {
			canFight = value;
		}
	}
	
	public float AttackRadius {
		get {
			return attackRadius;
		}
		
		set {
			attackRadius = value;
			// Keeps the acquisition range in step with this value, so targetAcquisition must be
			// assigned before the setter is used.
			targetAcquisition.AttackRadius = attackRadius;
		}
	}
	
	protected virtual void Awake() {
	}
	
	// Use this for initialization
	protected virtual void Start () {
	}
	
	protected virtual void OnEnable() {
		// Unlike OnDisable this has no null check, so targetAcquisition must be assigned before
		// the component is enabled.
		targetAcquisition.enabled = true;
		targetAcquisition.OnTargetAcquired += OnTargetAcquired;
		targetAcquisition.OnTargetChosen += OnTargetChosen;
		targetAcquisition.OnTargetLost += OnTargetLost;
	}
	
	protected virtual void OnDisable() {
		if (targetAcquisition != null) {
			targetAcquisition.OnTargetAcquired -= OnTargetAcquired;
			targetAcquisition.OnTargetChosen -= OnTargetChosen;
			targetAcquisition.OnTargetLost -= OnTargetLost;
			targetAcquisition.enabled = false;
		}
	}
	
	protected virtual void OnTargetAcquired(GameObject enemy) {
	}
	
	protected virtual void OnTargetChosen(GameObject enemy) {
	}
	
	protected virtual void OnTargetLost(GameObject enemy) {
	}
	
	protected IEnumerator coAttackCooldown() {
		yield return new WaitForSeconds(BaseAttackTime);
		attackOnCooldown = false;
	}
	
	protected float ComputeCombatDamage() {
		// The float overload includes both ends: Min 2 and Max 5 yield any value from 2 to 5.
		return UnityEngine.Random.Range(AttackDamage.Min, AttackDamage.Max);
	}
	
	protected void DealDamage(float damage) {
		// The cast gives null when the target has no IDamageReceiver, and the damage is then
		// dropped; currentTarget itself must not be null.
		var receiver = currentTarget.GetComponent(typeof(IDamageReceiver)) as IDamageReceiver;

		if (receiver != null) {
			receiver.TakeDamage(damage, CombatOwner);
		}
	}
	
}
