/*
 * Lets the hero throw rocks only while a rock is near. The rock detector's events turn the
 * target-acquisition component on and off and show or hide the radius preview. Acquisition events
 * set currentTarget and, if CanThrow allows, start attacking. Update then launches a projectile
 * whenever coCooldown has cleared, and damage is applied when the projectile controller reports a
 * hit. rockDetected remembers the detector state, so enabling the component or allowing throws
 * again brings acquisition back in line with it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeroRockThrowController : UnityEngine.MonoBehaviour {
	public GameObject parent;
	public TargetAcquisition targetAcquisition;
	public int rockEnterCount;
	public GameObject parentObject;
	public UnitProjectileMotionController projectileController;
	public HeroRockDetector rockDetector;
	public RadiusPreviewsHandler radiusPreviewHandler;
	public float baseAttackTime = 0.5f;
	public AttackDamage attackDamage;
	public float damageMultiplier;
	
	private bool canThrow = true;
	private bool isAttacking;
	private bool attackCooldowned = true;
    [SerializeField]
    private float radius;
	private bool rockDetected;
	private GameObject currentTarget;
	private float cooldownTimePassed;

    public bool CanThrow {
        get {
            return canThrow;
        }

        set {
            canThrow = value;

            if (!canThrow) {
                // Forbidding throws stops acquisition and drops the target. Allowing them again
                // enables acquisition only if a rock is present and asks it to refresh.
                targetAcquisition.enabled = false;
                StopHostilities();
            }else if (canThrow) {
                targetAcquisition.enabled = rockDetected;
                targetAcquisition.Refresh();
            }

        }
    }

    public float Radius {
        get {
            return radius;
        }

        set {
            radius = value;
            targetAcquisition.AttackRadius = radius;
        }
    }

    void Start() {
        targetAcquisition.enabled = true;
        // Ends up matching rockDetected, which is false unless a rock was reported before Start.
        targetAcquisition.enabled = rockDetected;
        targetAcquisition.KeepTargetingInRange = true;
    }
	
	void OnEnable() {
		targetAcquisition.enabled = rockDetected;
		rockDetector.OnRockInVicinity += OnRockInVicinity;
		rockDetector.OnRockOutOfVicinity += OnRockOutOfVicinity;
		
		targetAcquisition.OnTargetAcquired += OnTargetAcquired;
		targetAcquisition.OnTargetChosen += OnTargetChosen;
		targetAcquisition.OnTargetLost += OnTargetLost;
		projectileController.OnProjectileHitEnemy += OnProjectileHit;
	}
	
	void OnDisable() {
		targetAcquisition.enabled = false;
		rockDetector.OnRockInVicinity -= OnRockInVicinity;
		rockDetector.OnRockOutOfVicinity -= OnRockOutOfVicinity;
		targetAcquisition.OnTargetAcquired -= OnTargetAcquired;
		targetAcquisition.OnTargetChosen -= OnTargetChosen;
		targetAcquisition.OnTargetLost -= OnTargetLost;
		projectileController.OnProjectileHitEnemy -= OnProjectileHit;
		// Set so a throw can happen right after re-enabling, even if a cooldown coroutine was cut
		// short by deactivation.
		attackCooldowned = true;
	}
	
	// Update is called once per frame
	void Update () {	
		if (isAttacking) {
			ThrowRock();
		}
	}
	
	public void Reset() {
		rockEnterCount = 0;
		targetAcquisition.enabled = rockDetected = false;
		StopHostilities();
		
		if (radiusPreviewHandler != null) {
			radiusPreviewHandler.HideAttackRadiusPreview();
		}
	}
	
	void ThrowRock() {
		// A missing, dead or inactive target stops the attack and asks acquisition to refresh.
		// Every target needs a Health component.
		if (currentTarget == null || currentTarget.GetComponent<Health>().IsDead() || !currentTarget.activeSelf) {
			isAttacking = false;
			targetAcquisition.Refresh();
		}else {
			if (attackCooldowned) {
				// The flag is cleared before launching, so at most one rock goes out per
				// baseAttackTime; the direction runs from parentObject toward the target.
				attackCooldowned = false;
				StartCoroutine("coCooldown");
				projectileController.LaunchProjectileWithDirection(currentTarget, ObjectDirectionHelper.GetDirection(parentObject.transform.position, currentTarget.transform.position));
			}
		}
	}
	
	private float ComputeHeroDamage(AttackDamage damage) {
		return UnityEngine.Random.Range(damage.Min, damage.Max);
	}
	
	
	private void DealDamage() {
		if (currentTarget != null) {
			var typeData = currentTarget.GetComponent<MonsterTypeData>();
			float calculatedDamage = ComputeHeroDamage(attackDamage);
			// Flying monsters take the roll times damageMultiplier, so a roll of 10 with a
			// multiplier of 2 deals 20; other types take the roll as it is. A MonsterTypeData
			// component is required.
			calculatedDamage *= (typeData.Type == MonsterTypeData.MonsterType.Flying ? damageMultiplier : 1.0f);
			var receiver = currentTarget.GetComponent(typeof(IDamageReceiver)) as IDamageReceiver;
			receiver.TakeDamage(calculatedDamage, parent);
		}
	}
	
	private float ComputeRemainingCooldownTime() {
		float remainingCooldownTime = 0.0f;
		
		if (!attackCooldowned) {
			remainingCooldownTime = baseAttackTime - cooldownTimePassed;
		}
		
		return remainingCooldownTime;
	}
	
	void StopHostilities() {
		isAttacking = false;
		currentTarget = null;
	}
	
	
	IEnumerator coCooldown() {
		yield return new WaitForSeconds(baseAttackTime);
		attackCooldowned = true;
	}
	
	/// <summary>
	/// The detector reports the first rock and each rescan that finds one, and reports leaving once
	/// none is left, so a rock sets the count to one rather than adding to it.
	/// </summary>
	void OnRockInVicinity(GameObject rock) {
		rockEnterCount = 1;
		
		// Only an enter while acquisition is off shows the preview and enables it; later enters
		// just keep the count at one.
		if (!targetAcquisition.enabled) {
			if (radiusPreviewHandler != null) {
				radiusPreviewHandler.ShowAttackRadiusPreview(Radius);
			}
			targetAcquisition.enabled = rockDetected = true;
		}
	}
	
	void OnRockOutOfVicinity(GameObject rock) {
		rockEnterCount--;
		
		// Since every enter resets the count to one, a single leave event reaches zero and shuts
		// acquisition, targeting and the preview down.
		if (rockEnterCount == 0) {
			targetAcquisition.enabled = rockDetected = false;
			StopHostilities();
			
			if (radiusPreviewHandler != null) {
				radiusPreviewHandler.HideAttackRadiusPreview();
			}
		}
	}
	
	void StartAttack() {
		if (!canThrow) {
			return;
		}
		
		// Does nothing if an attack is already running.
		if (!isAttacking) {
			isAttacking = true;
		}
	}
	
	void OnTargetAcquired(GameObject enemy) {
		currentTarget = enemy;
		StartAttack();
	}
	
	void OnTargetChosen(GameObject enemy) {
		currentTarget = enemy;
		StartAttack();
	}
	
	void OnTargetLost(GameObject enemy) {
		// isAttacking is left set, so the next ThrowRock sees the null target, stops and refreshes
		// acquisition.
		currentTarget = null;
	}
	
	void OnProjectileHit(GameObject target, Vector3 location) {
		// Damage goes to whatever currentTarget is when the hit arrives, not to the target
		// argument.
		DealDamage();
	}
}
