using UnityEngine;

[RequireComponent(typeof(Health))]
public class UnitRegeneration : MonoBehaviour {

	public float regenerationRate = 1f;					//	this is also tick rate
	public float regenerationAmount = 10f;				//	the % of the unit's max hp regenerated each tick
	public float regenerationDelayInterval;				//	after this amount of time has passed continue regeneration
	public bool canRecoverFullHealth = true;			//	if true, unit will recover full health after clearing a wave

	private Health health;

	private bool canRegenerate = true;

	public bool CanRegenerate {
		get { return canRegenerate; }
		set {
			canRegenerate = value;
			if (canRegenerate) {
				Invoke("ScheduleRegeneration", regenerationDelayInterval);
			} else {
				CancelInvoke("ScheduleRegeneration");
				CancelInvoke("Regenerate");
			}
		}
	}

	void Awake() {
		health = GetComponent<Health>();
	}

	void OnEnable() {
		Messenger<float>.AddListener("EventWaveStartedEarly", OnWaveStartedEarly);

		if (canRegenerate) {
			CancelInvoke("ScheduleRegeneration");
			CancelInvoke("Regenerate");
			Invoke("ScheduleRegeneration", regenerationDelayInterval);
		}
	}

	void OnDisable() {
		Messenger<float>.RemoveListener("EventWaveStartedEarly", OnWaveStartedEarly);

		CancelInvoke("ScheduleRegeneration");
		CancelInvoke("Regenerate");
	}

	// after the delay has passed, start regenerating
	void ScheduleRegeneration() {
		// The first tick runs at once, then every regenerationRate seconds.
		InvokeRepeating("Regenerate", 0, regenerationRate);
	}

	void Regenerate() {
		// the amount to add is regeneration amount % of the unit's max hp
		float amountToAdd = health.MaxHP * regenerationAmount / 100f;
		health.Add(amountToAdd);

		// if it's a full health already then cancel invoking
		if (health.IsFullHealth()) {
			// Once stopped, ticks resume only after the delay is scheduled again.
			CancelInvoke("Regenerate");
		}
	}

	/// <summary>
	/// Restarts the quiet delay. Both invokes are cancelled first so a running repeat stops and no
	/// second schedule runs beside the new one.
	/// </summary>
	public void ResetRegenerationTriggerCooldown() {
		if (CanRegenerate) {
			CancelInvoke("ScheduleRegeneration");
			CancelInvoke("Regenerate");
			Invoke("ScheduleRegeneration", regenerationDelayInterval);
		}
	}

	void OnWaveStartedEarly(float time) {
		if (canRegenerate) {
			health.RecoverFullHealth();
		}
	}

	void OnWaveCleared(Wave wave) {
		if (canRecoverFullHealth) {
			health.RecoverFullHealth();
		}
	}
}
