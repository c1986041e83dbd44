/*
 * Damage-over-time effect that applies its damage to the host's damage receiver each time the base
 * effect plays.
 */
using UnityEngine;

public class QuakeDOT : Effect {
	public float damage;

	private IDamageReceiver damageReceiver;

	void Awake() {
		this.damageReceiver = GetComponent(typeof(IDamageReceiver)) as IDamageReceiver;
	}
	
	protected override void PlayFX() {
		base.PlayFX();
		damageReceiver.TakeDamage(damage, null);
	}
	
	public override void EndFX() {
		base.EndFX();
	}
}
