/*
 * Turns Health events into repair requests and heals the object in timed steps while repairing is
 * on. Trigger enter and exit tell any IRepairer on the other collider that this controller came
 * into or left range. Each frame a damaged, idle controller raises OnRepairRequest, and while
 * IsRepairing is set, Repair adds repairRate through a cooldown gate.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(Health))]
public class RepairController : MonoBehaviour {

	public bool IsRepairing;
	public float repairRate;
	public float repairInterval;
	public Health health;
	public Action<RepairController> OnRepairRequest;
	public Action<RepairController> OnRepairFull;
	public Action<RepairController> OnObjectDestroyed;
	bool isRepairCooledDown = true;

	#region MonoBehaviour

	protected virtual void Awake() {
		health = GetComponent<Health>();
	}

	protected virtual void OnEnable() {
		health.OnHealthReduced += OnHealthReduced;
		health.OnHealthFull += OnHealthFull;
		health.OnHealthDead += OnHealthDead;
	}

	protected virtual void OnDisable() {
		health.OnHealthReduced -= OnHealthReduced;
		health.OnHealthFull -= OnHealthFull;
		health.OnHealthDead -= OnHealthDead;
		// Resets the gate so a cooldown cut short while disabled cannot leave repair blocked after
		// re-enabling.
		isRepairCooledDown = true;
	}

	protected virtual void OnTriggerEnter(Collider other) {
	        var repairer = other.gameObject.GetComponent(typeof(IRepairer)) as IRepairer;
	        if (repairer != null) {
	        	repairer.OnRepairControllerInRange(this);
	        }         
	}

	protected virtual void OnTriggerExit(Collider other) {
	        var repairer = other.gameObject.GetComponent(typeof(IRepairer)) as IRepairer;
	        if (repairer != null) {
	             repairer.OnRepairControllerExitRange(this);
	        }         
	}

	void Update() {
		// Fires every frame while damaged and not repairing, so listeners may receive the request
		// many times.
		if (!health.IsFullHealth() && !IsRepairing && OnRepairRequest != null) OnRepairRequest(this);
		if (IsRepairing) Repair();
	}

	void Repair() {
		// Heals once per repairInterval; for example, repairRate 5 and repairInterval 0.5 give at
		// most 10 health per second.
		if (!isRepairCooledDown) return;
		isRepairCooledDown = false;
		StartCoroutine("coCooldown");
		health.Add(repairRate);
	}

	IEnumerator coCooldown() {
		yield return new WaitForSeconds(repairInterval);
		isRepairCooledDown = true;
	}

	#endregion

	#region Public

	/// <summary>
	/// The base version ignores data and only sets the flag.
	/// </summary>
	public virtual void StartRepair(RepairData data = null) {
		IsRepairing = true;
	}

	public virtual void StopRepair() {
		IsRepairing = false;
	}

	#endregion

	#region Callbacks

	protected virtual void OnHealthReduced(float damage) {
		if (IsRepairing) return;
		if (OnRepairRequest != null) OnRepairRequest(this);
	}

	protected virtual void OnHealthFull() {
			if (OnRepairFull != null) OnRepairFull(this);
	}

	private void OnHealthDead() {
		if (OnObjectDestroyed != null) OnObjectDestroyed(this);
	}

	#endregion

}
