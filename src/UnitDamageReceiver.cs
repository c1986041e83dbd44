using System;
using UnityEngine;

/// <summary>
/// Takes the hits aimed at a cave unit, from attackers and from map effects (the OnTakeDamage
/// event), and takes them off its Health. A disabled receiver takes nothing.
/// </summary>
[RequireComponent(typeof(Health))]
public class UnitDamageReceiver : MonoBehaviour, IDamageReceiver
{
	public Action<float, GameObject> OnDamageTaken;

	private Health health;

	void Awake()
	{
		health = GetComponent<Health>();
	}

	void OnEnable()
	{
		gameObject.AddEventListener<float, GameObject>(DamageReceiverMessages.EVENT_TAKE_DAMAGE, TakeDamage);
	}

	void OnDisable()
	{
		gameObject.RemoveEventListener<float, GameObject>(DamageReceiverMessages.EVENT_TAKE_DAMAGE, TakeDamage);
	}

	public void TakeDamage(float damage, GameObject caused)
	{
		if (!enabled || health.IsDead())
		{
			return;
		}

		if (OnDamageTaken != null)
		{
			OnDamageTaken(damage, caused);
		}

		health.Reduce(damage);
	}
}
